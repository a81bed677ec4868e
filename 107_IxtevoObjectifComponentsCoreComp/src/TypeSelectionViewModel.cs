/*
 * Holds the list of TypeSelectionTypeViewModel entries offered for selection and fills it from a
 * TypeSelectionViewData. Items are created, attached by property name or copied in, each time into
 * the private collection behind the read-only Types wrapper. GetChildren reports them to the base
 * class after its own children. No validation runs here; the class derives from ViewModel
 * directly.
 */
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(TypeSelectionViewData))]
	public class TypeSelectionViewModel : ViewModel
	{
        private readonly ViewModelCollection<TypeSelectionTypeViewModel> _types = new ViewModelCollection<TypeSelectionTypeViewModel>();

	
		public TypeSelectionViewModel() 
		{
			Types = new ReadOnlyObservableCollection<TypeSelectionTypeViewModel>(_types);

		}

        public ReadOnlyObservableCollection<TypeSelectionTypeViewModel> Types { get; private set; }

        /// <summary>
        /// True builds the item here and calls InitNew with this view model's EntityId and itself.
        /// False lets ViewModelService create it from this, 0 and null. Either way the item ends up
        /// in Types.
        /// </summary>
        public TypeSelectionTypeViewModel CreateItemInTypes(bool localInitialization)
		{
            TypeSelectionTypeViewModel item;

            if (localInitialization)
            {
                item = new TypeSelectionTypeViewModel();
                item.InitNew(EntityId, this);
			}
            else
            {
                item = ViewModelService.InitViewModel<TypeSelectionTypeViewModel>(this, 0, null);
            }
			_types.Add(this, item);

			return item;
		}

        public void RemoveItemFromTypes(TypeSelectionTypeViewModel item)
		{
			// The removal shows through the Types wrapper, which raises collection-changed for it.
			_types.Remove(item);
		}				

	
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_types.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the exact name Types goes into this list. Other names are passed to the base
			// class, and the parent is set in both cases.
			if (propertyName == "Types")
			{
				_types.Add((TypeSelectionTypeViewModel)childViewModel);
			}
			else
				base.AddChild(childViewModel, propertyName);
			
			childViewModel.SetParentViewModel(this);
		}
	
		protected override void CopyFromViewData(ViewData viewData)
		{
			TypeSelectionViewData vd = (TypeSelectionViewData)viewData;
			// The cast throws InvalidCastException if another ViewData type is passed in.
			_types.CopyFromViewDataCollection(this, vd.Types);
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

	}
}
