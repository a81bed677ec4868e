/*
 * Maintains a shared part of a multi-edge diagram element: a waypoint string plus two child lists,
 * one of following shared parts and one of unique parts. Each list lives in a private
 * ViewModelCollection. A ReadOnlyObservableCollection wraps each list for outside readers, and
 * changes to either list go to ChildPartsChanged. Children are added through the Create methods,
 * through AddChild when the framework attaches them by property name, or through CopyFromViewData,
 * which rebuilds both lists from a GoalOrSharedPartViewData. CopyToViewData writes the same three
 * values back. GetChildren and the two base-type collection overrides expose the children to the
 * framework.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// The attribute pairs this view model with GoalOrSharedPartViewData, the type that
	/// CopyFromViewData and CopyToViewData cast their argument to.
	/// </summary>
	[ViewModel(typeof (GoalOrSharedPartViewData))]
	public class GoalOrSharedPartViewModel
		: MultiEdgeSharedPartViewModel
	{
		
		#region Constructors
		
        public GoalOrSharedPartViewModel()
            :base()
        {
            // The backing collections must exist before the handlers, wrappers and observation
            // below can be attached to them.
            _followingGoalOrSharedParts = new ViewModelCollection<GoalOrSharedPartViewModel>();
            _uniqueGoalOrParts = new ViewModelCollection<GoalOrUniquePartViewModel>();

            // Both lists share one handler, so any add or remove in either list reaches
            // ChildPartsChanged.
            _followingGoalOrSharedParts.CollectionChanged += ChildPartsChanged;
            _uniqueGoalOrParts.CollectionChanged += ChildPartsChanged;

            // The wrappers are live read-only views, so they show later changes to the private
            // lists without being rebuilt.
            FollowingGoalOrSharedParts = new ReadOnlyObservableCollection<GoalOrSharedPartViewModel>(_followingGoalOrSharedParts);
            UniqueGoalOrParts = new ReadOnlyObservableCollection<GoalOrUniquePartViewModel>(_uniqueGoalOrParts);

            ObserveChildren(_followingGoalOrSharedParts);
            ObserveChildren(_uniqueGoalOrParts);
        }
		
		#endregion
		
		#region Properties
		
		private string _waypointsAsString;
		
		public override string WaypointsAsString {
			get {
				return _waypointsAsString;
			}
			set {
				// Assigning an equal string does nothing; only a real change runs Validate and
				// raises the notification.
				if (_waypointsAsString != value)
				{
					var oldValue = _waypointsAsString;
					
					_waypointsAsString = value;
					
					Validate();
					FirePropertyChanged("WaypointsAsString");
					
				}
			}
		}
		
		private readonly ViewModelCollection<GoalOrSharedPartViewModel> _followingGoalOrSharedParts;
		public ReadOnlyObservableCollection<GoalOrSharedPartViewModel> FollowingGoalOrSharedParts
		    {get; private set;}
		
		/// <summary>
		/// If localInitialization is true, the item is built here and InitNew gets this part's
		/// EntityId and this as parent. Otherwise ViewModelService creates it with this and 0.
		/// Either way the item is appended to the following list and returned.
		/// </summary>
		public GoalOrSharedPartViewModel CreateItemInFollowingGoalOrSharedParts(bool localInitialization)
		{
		    GoalOrSharedPartViewModel item;
		
		    if (localInitialization)
		    {
		        item = new GoalOrSharedPartViewModel();
		        item.InitNew(EntityId, this);
		    }
		    else
		    {
				item = ViewModelService.InitViewModel<GoalOrSharedPartViewModel>(this, 0);
		    }
		
		    _followingGoalOrSharedParts.Add(this, item);
		    return item;
		}
		
		public void RemoveItemFromFollowingGoalOrSharedParts(GoalOrSharedPartViewModel item)
		{
		    _followingGoalOrSharedParts.Remove(item);
		}
		
		private readonly ViewModelCollection<GoalOrUniquePartViewModel> _uniqueGoalOrParts;
		public ReadOnlyObservableCollection<GoalOrUniquePartViewModel> UniqueGoalOrParts
		    {get; private set;}
		
		/// <summary>
		/// Same two creation paths as CreateItemInFollowingGoalOrSharedParts, but the item goes
		/// into the unique-part list.
		/// </summary>
		public GoalOrUniquePartViewModel CreateItemInUniqueGoalOrParts(bool localInitialization)
		{
		    GoalOrUniquePartViewModel item;
		
		    if (localInitialization)
		    {
		        item = new GoalOrUniquePartViewModel();
		        item.InitNew(EntityId, this);
		    }
		    else
		    {
				item = ViewModelService.InitViewModel<GoalOrUniquePartViewModel>(this, 0);
		    }
		
		    _uniqueGoalOrParts.Add(this, item);
		    return item;
		}
		
		public void RemoveItemFromUniqueGoalOrParts(GoalOrUniquePartViewModel item)
		{
		    _uniqueGoalOrParts.Remove(item);
		}
			

		#endregion

		#region Validation

		/// <summary>
		/// Runs the check for each of this part's properties in turn.
		/// </summary>
		protected override void Validate()
		{
			ValidateWaypointsAsString();
			
			ValidateFollowingGoalOrSharedParts();
			ValidateUniqueGoalOrParts();
		}

		/// <summary>
		/// Passes a null error for the property, so SetValidationError records no error for it.
		/// </summary>
		private void ValidateWaypointsAsString()
		{
			string validationError = null;
			
			SetValidationError("WaypointsAsString", validationError);
		}

		private void ValidateFollowingGoalOrSharedParts()
		{
			string validationError = null;
			
			SetValidationError("FollowingGoalOrSharedParts", validationError);
		}

		private void ValidateUniqueGoalOrParts()
		{
			string validationError = null;
			
			SetValidationError("UniqueGoalOrParts", validationError);
		}

		#endregion
		
		#region Children handling
		
		/// <summary>
		/// Returns the base class's children, then all following shared parts, then all unique
		/// parts.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_followingGoalOrSharedParts.Cast<ViewModel>());
			result.AddRange(_uniqueGoalOrParts.Cast<ViewModel>());

			return result;
		}
		
		/// <summary>
		/// The property name chooses the target list, and unknown names go to the base class. In
		/// every branch the child gets this as its parent afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "FollowingGoalOrSharedParts")
			{
				_followingGoalOrSharedParts.Add((GoalOrSharedPartViewModel) childViewModel);
			}
			else if (propertyName == "UniqueGoalOrParts")
			{
				_uniqueGoalOrParts.Add((GoalOrUniquePartViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// The waypoints go through the property setter, so a changed value validates and notifies.
		/// The two lists are rebuilt from the data's collections with this as owner.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (GoalOrSharedPartViewData) viewData;
			
			WaypointsAsString = data.WaypointsAsString;
			_followingGoalOrSharedParts.CopyFromViewDataCollection(this, data.FollowingGoalOrSharedParts);
			_uniqueGoalOrParts.CopyFromViewDataCollection(this, data.UniqueGoalOrParts);
			
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (GoalOrSharedPartViewData) viewData;
			
			data.WaypointsAsString = WaypointsAsString;
			data.FollowingGoalOrSharedParts = _followingGoalOrSharedParts.GetViewDataCollection<GoalOrSharedPartViewData>();
			data.UniqueGoalOrParts = _uniqueGoalOrParts.GetViewDataCollection<GoalOrUniquePartViewData>();
		}
		#endregion

		#region Properties observed
		
		/// <summary>
		/// Only this part's own entity is observed, and nothing is yielded while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
			    yield return this.EntityId;
			}
		}
		
		#endregion
		
		#region Readonly collections for MultiEdgeSharedPartViewModel
		/// <summary>
		/// Each read builds a new ObservableCollection from the current list. Items added to it do
		/// not reach _followingGoalOrSharedParts, and it does not follow later changes.
		/// </summary>
		public override ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts 
		=> new ObservableCollection<MultiEdgeSharedPartViewModel>(_followingGoalOrSharedParts.Cast<MultiEdgeSharedPartViewModel>());
		/// <summary>
		/// Also a fresh snapshot on each read, built from the unique-part list.
		/// </summary>
		public override ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts 
		=> new ObservableCollection<MultiEdgeUniquePartViewModel>(_uniqueGoalOrParts.Cast<MultiEdgeUniquePartViewModel>());
		#endregion

	}
}
