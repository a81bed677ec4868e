/*
 * Edits a transition link through a ProcessTransitionLinkDialogModel dialog. CanExecute blocks
 * editing of transitions that leave an initial pseudo state or enter a final one, and SetupDialog
 * makes the dialog read-only without write access. After the base update, UpdateDialogModel
 * refreshes the state machine that owns the transition type, but only when the event has changed.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(2100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineTransitionLinkViewEditCommand : UpdateViewWithDialogCmd<ProcessStateMachineTransitionLinkViewModel,
		ProcessTransitionLinkDialogModel>
	{
		/// <summary>
		/// Does not call base.CanExecute. A null context or a semantic element of another type
		/// returns true; a link from a state to a state is editable, while a link whose source is a
		/// PseudoState with stereotype name InitialState is not, whatever its target.
		/// </summary>
		public override bool CanExecute(ProcessStateMachineTransitionLinkViewModel contextViewModel)
		{
			if (contextViewModel != null && contextViewModel.SemanticElement is ProcessStateMachineTransitionLinkSemanticViewModel)
			{
				var semanticElement = contextViewModel.SemanticElement as ProcessStateMachineTransitionLinkSemanticViewModel;
				if (semanticElement.SourceStateId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState" &&
				    semanticElement.SourceStereoTypeName == "InitialState")
				{
					return false; // Transitions directly going from 'Initial state' cannot be edited because their properties should be the same as the underlying path
				}
				else if (semanticElement.TargetStateId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.PseudoState" &&
				         semanticElement.TargetStereoTypeName == "FinalState")
				{
					return false; // Transitions directly going to 'Final state' cannot be edited because their properties should be the same as the underlying path
				}
			}

			return true;
		}

		public override void Execute(ProcessStateMachineTransitionLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override bool GetExecuteAsync(ProcessStateMachineTransitionLinkViewModel contextViewModel,
			ProcessTransitionLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		protected override void SetupDialog(ProcessStateMachineTransitionLinkViewModel contextViewModel, ProcessTransitionLinkDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

			// Unlike the state node command, write access is read here from the dialog model
			// itself, not from its semantic element.
			if (dialogModel.SemanticElement != null && !dialogModel.HasWriteAccessKind)
			{
				dialogModel.SemanticElement.IsReadOnly = true;
			}
		}

		public override void UpdateDialogModel(ProcessStateMachineTransitionLinkViewModel contextViewModel,
			ProcessTransitionLinkDialogModel dialogModel, bool executeAsync)
		{
			base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);


			// Only a changed event leads to a refresh.
			if (!dialogModel.SemanticElement.EventHasChanged)
			{
				return;
			}

			// A missing TransitionType or owner id ends here through the null-conditional;
			// otherwise the owner is looked up among the active context's available state machines
			// by EntityId, ignoring version, and refreshed with completion when found.
			var ownerId = contextViewModel.TransitionType?.OwnerEntityId;
			if (ownerId == null)
			{
				return;
			}

			var stateMachine = WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext()
				.Cast<AvailableStateMachineViewModel>()
				.FirstOrDefault(sm => sm.EntityId.EqualsIgnoreVersion(ownerId));

			if (stateMachine == null)
			{
				return;
			}

			ViewModelService.RefreshViewModel(stateMachine, completion: true);
		}
	}
}
