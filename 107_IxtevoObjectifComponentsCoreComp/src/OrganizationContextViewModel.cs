/*
 * Presents an organization context to a tree view as two child lists, packages and resource pools,
 * and records one extra entity id to watch. CopyFromViewData copies EntityIdToPreload and fills
 * both private collections. AddChild routes children by property name into those same collections.
 * GetChildren lists base children, then packages, then resource pools. The public read-only
 * collections and the composite SubElements all read the private collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(OrganizationContextViewData))]
	public class OrganizationContextViewModel : ViewModel
	{
		private ObservableCompositeList _subElements;

		private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
		private ViewModelCollection<ViewModel> _resourcePools = new ViewModelCollection<ViewModel>();

		/// <summary>
		/// Both wrappers must exist before InitSubElements, which adds them to the composite list.
		/// </summary>
		public OrganizationContextViewModel()
		{
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
			ResourcePools = new ReadOnlyObservableCollection<ViewModel>(_resourcePools);
			InitSubElements();
		}

		public string Name
		{
			get
			{
				// Localized by the runtime type's full name; text starting with "@" yields an
				// empty name.
				string name = LocalizationService.Localize(GetType().FullName);

                if (name.StartsWith("@"))
                {
					return string.Empty;
                }

				return name;
			}
		}

		private void InitSubElements()
		{
			ObservableCompositeList observableCompositeList = new ObservableCompositeList();
			observableCompositeList.AddList(Packages);
			observableCompositeList.AddList(ResourcePools);
			_subElements = observableCompositeList;
		}

		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				// Notifies only when the criteria actually change.
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_packages.Cast<ViewModel>());
			children.AddRange(_resourcePools.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// A property name other than "Packages" or "ResourcePools" falls through to the base
		/// class; the parent link is set in every case.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Packages")
			{
				_packages.Add(childViewModel);
			}
			else if (propertyName == "ResourcePools")
			{
				_resourcePools.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			OrganizationContextViewData data = (OrganizationContextViewData)viewData;
			EntityIdToPreload = data.EntityIdToPreload;
			_packages.CopyFromViewDataCollection(this, data.Packages);
			_resourcePools.CopyFromViewDataCollection(this, data.ResourcePools);
		}

		/// <summary>
		/// Yields EntityId, then EntityIdToPreload, leaving out whichever is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (EntityIdToPreload != null)
			{
				yield return EntityIdToPreload;
			}
		}

		public ReadOnlyObservableCollection<ViewModel> ResourcePools { get; private set; }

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
				EntityId oldValue = _entityIdToPreload;
				_entityIdToPreload = value;
				// Notifies on null to a value, or when EqualsIgnoreVersion reports the old and new
				// ids unequal; the new value is stored either way.
				if (oldValue == null && _entityIdToPreload != null || oldValue != null && oldValue.EqualsIgnoreVersion(_entityIdToPreload) == false)
				{
					FirePropertyChanged("EntityIdToPreload");
				}
			}
		}
	}
}
