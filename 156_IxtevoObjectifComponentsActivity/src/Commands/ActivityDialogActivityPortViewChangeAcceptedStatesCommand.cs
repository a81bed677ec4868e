/*
 * Lets the user edit which states an activity port accepts through a dialog of checkable states.
 * QueryDialog fetches the available states from the activity dialog service and pre-ticks each one
 * whose entity id matches an already accepted state. UpdateDialogModel then reconciles the port's
 * AcceptedStates list with the ticks: newly ticked states add items, and cleared ticks remove
 * existing ones. Ids are compared without version in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Command for updating the accepted states in the activity port dialog
	/// </summary>
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class ActivityDialogActivityPortViewChangeAcceptedStatesCommand :
		UpdateViewWithDialogCmd<ActivityDialogActivityPortViewModel, AvailableAcceptedStatesViewModel>
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";
		private const string OperationId = "QueryAvailableAcceptedStates";

		/// <inheritdoc />
		public override AvailableAcceptedStatesViewModel QueryDialog(ActivityDialogActivityPortViewModel contextViewModel)
		{
			// The port view model is passed both as the context and as the operation input.
			var model = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
				contextViewModel, contextViewModel, new List<ViewModel>()) as AvailableAcceptedStatesViewModel;

			// A missing result, or one of another type (the as cast yields null), ends the query
			// with null instead of a dialog.
			if (model == null)
			{
				return null;
			}

			foreach (var state in model.States)
			{
				// Both branches assign IsSelected, so every state's tick reflects the port's
				// current list rather than any earlier value.
				if (contextViewModel.AcceptedStates.Any(s => s.StateElementId.EqualsIgnoreVersion(state.EntityId)))
				{
					state.IsSelected = true;
				}
				else
				{
					state.IsSelected = false;
				}
			}

			return model;
		}

		/// <inheritdoc />
		public override void UpdateDialogModel(ActivityDialogActivityPortViewModel contextViewModel, AvailableAcceptedStatesViewModel dialogModel, bool executeAsync)
		{
			foreach (var state in dialogModel.States)
			{
				if (state.IsSelected)
				{
					// Already accepted states are skipped so that confirming the dialog again does
					// not create duplicate entries.
					if (contextViewModel.AcceptedStates.Any(s => s.StateElementId.EqualsIgnoreVersion(state.EntityId)))
					{
						continue;
					}

					contextViewModel.CreateItemInAcceptedStates(true).Init(state.Name, state.EntityId, state.Icon);
				}
				else
				{
					// Unticked states that were never accepted are left alone; only an existing
					// matching entry is removed.
					var acceptedStateVm = contextViewModel.AcceptedStates.FirstOrDefault(s => s.StateElementId.EqualsIgnoreVersion(state.EntityId));
					if (acceptedStateVm != null)
					{
						contextViewModel.RemoveItemFromAcceptedStates(acceptedStateVm);
					}
				}
			}
		}
	}
}
