using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// Holds the list of requirement states of a project that can be picked for the chart.
	/// </summary>
	[ViewModel(typeof(SelectRequirementStatesFromProjectViewData))]
	public  class SelectRequirementStatesFromProjectViewModel : ViewModel
	{
		/// <summary>
		/// Backing list. It is exposed read-only through RequirementStates, so changes go through
		/// the create, remove and AddChild members.
		/// </summary>
		private readonly ViewModelCollection<RequirementStateFromProjectViewModel> _requirementStates = new ViewModelCollection<RequirementStateFromProjectViewModel>();
		/// <summary>
		/// Gets the requirementStates items.
		/// </summary>
		public ReadOnlyObservableCollection<RequirementStateFromProjectViewModel> RequirementStates { get; private set; }

		/// <summary>
		/// Creates a new item in RequirementStates.
		/// </summary>
		/// <param name="localInitialization">Specifies, whether local initialization is demanded or not.</param>
		/// <returns>The newly created item.</returns>
		public RequirementStateFromProjectViewModel CreateItemInRequirementStates(bool localInitialization)
		{
			RequirementStateFromProjectViewModel newModel;
			// Local initialization gives the new state this view model's EntityId and this view
			// model as parent. Otherwise the view model service creates it.
			if (localInitialization)
			{
				newModel = new RequirementStateFromProjectViewModel();
				newModel.InitNew(EntityId, this);
			}
			else
			{
				newModel = ViewModelService.InitViewModel<RequirementStateFromProjectViewModel>(this, 0, null);
			}
			// The owner-aware Add is used here, while AddChild uses the plain overload.
			_requirementStates.Add(this, newModel);
			return newModel;
		}

		/// <summary>
		/// Removes an item from RequirementStates.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromRequirementStates(RequirementStateFromProjectViewModel item)
		{
			_requirementStates.Remove(item);
		}

		/// <summary>
		/// Plain constructor.<br />
		/// Used during the MVVM-Framework view model creation process.
		/// </summary>
		public SelectRequirementStatesFromProjectViewModel()
		{
			// Created once, as a live read-only view over _requirementStates.
			RequirementStates = new ReadOnlyObservableCollection<RequirementStateFromProjectViewModel>(_requirementStates);
		}

		/// <summary>
		/// Retrieves the the child view models of this view model instance.<br />
		/// The result list must contain all child view models which could be added via <see cref="AddChild" />.
		/// </summary>
		/// <returns>The list of child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			// The states are appended so that every child AddChild can add is included.
			var children = base.GetChildren();
			children.AddRange(_requirementStates.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Adds the given child view model to their parent.
		/// </summary>
		/// <param name="childViewModel">The child view model.</param>
		/// <param name="propertyName">The name of the child view models collection property.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "RequirementStates":
					// The cast throws if a child of another type arrives under this property name.
					_requirementStates.Add((RequirementStateFromProjectViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// The parent is set for every child, whichever branch took it.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies the data from a particular view data object to the corresponding view model instance.
		/// </summary>
		/// <param name="viewData">The source view data object.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (SelectRequirementStatesFromProjectViewData)viewData;

			// The states are synced from the view data. Nothing else is copied at this level.
			_requirementStates.CopyFromViewDataCollection(this, typedViewData.RequirementStates);
		}
		
		/// <summary>
		/// Retrieves the ids of the model entities, which should be observed by the Notification-Framework automatically.<br />
		/// If an update notification is received for one of these entities, the view model is refreshed.
		/// </summary>
		/// <returns>The list of observed model entity ids.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (null != EntityId)
			{
				yield return EntityId;
			}
			
		}

	}
}
