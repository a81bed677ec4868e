/*
 * Acts as the root of a package tree. Packages holds child view models of any ViewModel type, and
 * SubElements exposes them through an ObservableCompositeList for display. CopyFromViewData fills
 * the package list and the id to preload from a SystemContextViewData. GetObservedEntityIds
 * reports both that preload id and this view model's own EntityId. Name is looked up in
 * localization by the full type name, and the sort criterion is only stored and announced for
 * whatever binds to it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SystemContextViewData))]
	public class SystemContextViewModel : ViewModel
	{
        private ObservableCompositeList _subElements;

	
		public SystemContextViewModel() 
		{
			// _packages is declared further down, but field initializers run before the
			// constructor body, so it already exists here. Packages must be assigned before
			// InitSubElements, which adds Packages to the composite list.
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

			InitSubElements();		
		}

        public string Name
        {
            get
            {
                // The key is the full name of the runtime type, so a subclass is looked up under
                // its own name.
                var localization = LocalizationService.Localize(GetType().FullName);
                // A localization starting with "@" is not returned; Name then yields an empty
                // string rather than null.
                if (!localization.StartsWith("@"))
                {
                    return localization;
                }
                return string.Empty;
            }
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(Packages);
            
            _subElements = subElements;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Defaults to Name. The setter stores and notifies only when the value differs.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
	
		protected override void CopyFromViewData(ViewData viewData)
		{
			SystemContextViewData vd = (SystemContextViewData)viewData;
			// The preload id is set before the packages are copied in.
			EntityIdToPreload = vd.EntityIdToPreload;
			
			_packages.CopyFromViewDataCollection(this, vd.Packages);
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// Yields up to two ids, own id first; either one is left out when it is null.
			if (EntityIdToPreload != null)
			{
				yield return EntityIdToPreload;
			}
		}
	
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_packages.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Packages")
			{
				// Added without a cast, since Packages may hold any ViewModel.
				_packages.Add(childViewModel);
			}
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

        private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

		public ViewModel DisplayedChildViewModel { get; set; }
		
		private EntityId _entityIdToPreload;
		public EntityId EntityIdToPreload
		{
			get
			{
				return _entityIdToPreload;
			}
			internal set
			{
				EntityId old = _entityIdToPreload;
				_entityIdToPreload = value;
				// A change is announced when the id goes from null to a value, or when the old id
				// differs from the new one ignoring version. Null to null stays silent, and so
				// does a new id that differs only in version, even though it is still stored.
				if((old == null && _entityIdToPreload != null) || (old != null && !old.EqualsIgnoreVersion(_entityIdToPreload)))
				{
					FirePropertyChanged("EntityIdToPreload");
				}
			}
		}
	}
}
