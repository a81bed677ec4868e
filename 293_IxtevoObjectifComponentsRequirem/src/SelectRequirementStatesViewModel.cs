/*
 * Holds the list of requirement states offered for selection. The list is filled either from view
 * data in CopyFromViewData or one item at a time through the create and remove methods. Children
 * the framework adds under the RequirementStates name go into the same backing list, and
 * GetChildren reports them after the base class's own children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/** ViewModel for SelectRequirementStatesMO. */
	[ViewModel(typeof(SelectRequirementStatesViewData))]
	public class SelectRequirementStatesViewModel : ViewModel
	{

		private readonly ViewModelCollection<RequirementStateViewModel> _requirementStates = new ViewModelCollection<RequirementStateViewModel>();

		public SelectRequirementStatesViewModel()
		{
			RequirementStates = new ReadOnlyObservableCollection<RequirementStateViewModel>(_requirementStates);
		}
		
		public RequirementStateViewModel CreateItemInRequirementStates(bool localInitialization)
		{
            RequirementStateViewModel vm;
			// Local initialization builds the state here and initializes it with this list's
			// EntityId and this view model as parent; otherwise the view model service creates it.
			if (localInitialization)
			{
				vm = new RequirementStateViewModel();
                vm.InitNew(EntityId, this);
			}
          	else
          	{
          	    vm = ViewModelService.InitViewModel<RequirementStateViewModel>(this);
          	}
			// The item is added with this view model as owner before it is returned, so the caller
			// gets an item already in RequirementStates.
			_requirementStates.Add(this, vm);
			return vm;
		}
		public void RemoveItemFromRequirementStates(RequirementStateViewModel item)
		{
			_requirementStates.Remove(item);
		}

		protected override List<ViewModel> GetChildren()
		{
			var childList = base.GetChildren();
			childList.AddRange(_requirementStates.Cast<ViewModel>());
			return childList;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
		    if (propertyName == nameof(RequirementStates))
		        _requirementStates.Add((RequirementStateViewModel) childViewModel);
		    else
		        base.AddChild(childViewModel, propertyName);

            // Every child, whichever collection takes it, gets this view model as its parent.
            childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SelectRequirementStatesViewData) viewData;
			_requirementStates.CopyFromViewDataCollection(this, data.RequirementStates);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
				yield return EntityId;
		}

    /** Specific data */
		public ReadOnlyObservableCollection<RequirementStateViewModel> RequirementStates { get; private set; }
	}
}
