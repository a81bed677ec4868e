/*
 * Decides where a requirement item on a user story board may be dropped among the state columns.
 * IsDroppableOn accepts only requirement-like entity types dragged within the same top-most view
 * model. It also requires the target state to be reachable by workflow from the item's current
 * state, looked up in the active project's state machines. When the drop is executed as a move,
 * CanExecuteDropOnMove additionally checks change-state access on the item's current state
 * context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
	public class UserStoryBoardPaneDroppable : ViewModelDroppable<UserStoryBoardRealizeRequirementViewModel, UserStoryBoardStateViewModel>
	{
		/// <summary>
		/// Without a state context entity this falls back to the base rule. Otherwise only the
		/// change-state access of that entity decides.
		/// </summary>
		protected override bool CanExecuteDropOnMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			EntityId currentStateContextEntityId = ((UserStoryBoardRealizeRequirementViewModel)dragViewModel).CurrentStateContextEntityId;
			bool result;
			if (currentStateContextEntityId == null)
			{
				result = base.CanExecuteDropOnMove(dragViewModel, targetViewModel, dropType);
			}
			else
			{
				result = currentStateContextEntityId.HasChangeStateAccessKind();
			}
			return result;
		}

		public override bool IsDroppableOn(UserStoryBoardRealizeRequirementViewModel dragViewModel, UserStoryBoardStateViewModel targetViewModel, DragDropType dropType)
		{
			if (!this.IsRequirement(dragViewModel))
			{
				return false;
			}

			if (dragViewModel.TopMostViewModel != targetViewModel.TopMostViewModel)
			{
				return false;
			}

			// Finding the property is not enough: a null current state id still rejects the drop.
			if (TryGetCurrentStateId(dragViewModel, out EntityId currentStateId) && currentStateId != null && this.IsTransitionToStateAllowed(currentStateId, targetViewModel.EntityId))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Prüft, ob der Ziel-Status laut Workflow vom aktuellen Status erreichbar ist.
		/// Dies ist unabhängig von Berechtigungen.
		/// </summary>
		private bool IsTransitionToStateAllowed(EntityId currentStateId, EntityId targetStateId)
		{
			if (!(WorkspaceService.GetActiveProject() is ProjectViewModel projectViewModel))
			{
				return false;
			}

			// All states of all available state machines are searched, and the first one matching
			// the current state id, ignoring version, wins.
			var currentState = projectViewModel.AvailableStateMachines
				.SelectMany(cur => cur.States)
				.FirstOrDefault(state => currentStateId.EqualsIgnoreVersion(state.EntityId));

			if (currentState == null)
			{
				return false;
			}

			// The drop is allowed only if the target column's id matches one of the states
			// accessible from the current state, ignoring version.
			return currentState.GetAccessibleStates().Any(s => s.EntityId.EqualsIgnoreVersion(targetStateId));
		}

		/// <summary>
		/// Versucht den aktuellen Status der Requirement-Beziehung zu ermitteln.
		/// </summary>
		private bool TryGetCurrentStateId(ViewModel contextViewModel, out EntityId currentStateId)
		{
			currentStateId = null;
			var propertyCandidates = new[] { "CurrentStateId", "RequirementCurrentStateId" };

			// "CurrentStateId" is tried before "RequirementCurrentStateId". The first property
			// that exists ends the search, even if its value is null or not an EntityId.
			foreach (var propertyName in propertyCandidates)
			{
				var propertyInfo = contextViewModel.GetType().GetProperty(propertyName);
				if (propertyInfo != null)
				{
					currentStateId = propertyInfo.GetValue(contextViewModel) as EntityId;
					return true;
				}
			}
			return false;
		}

		private bool IsRequirement(ViewModel viewModel)
		{
			// Accepts three entity type ids. Any exception thrown while reading the id is treated
			// as "not a requirement".
			try
			{
				return viewModel.EntityId != null
					&& (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
						|| (viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")
						|| (viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference"));
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Copy drops onto the board are not offered.
		/// </summary>
		public override bool IsCopyAllowed => false;
	}
}
