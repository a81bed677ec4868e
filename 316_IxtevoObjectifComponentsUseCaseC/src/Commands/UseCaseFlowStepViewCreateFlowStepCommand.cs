using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Create FlowStep after FlowStep
	/// </summary>
	[CommandPosition(600)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class UseCaseFlowStepViewCreateFlowStepCommand : 
		ViewModelCommand<UseCaseFlowStepViewModel>
	{
		/// <summary>
		/// <see cref="ICommand.Execute"/>
		/// </summary>
		/// <param name="contextViewModel">
		/// <see cref="ICommand.Execute"/>
		/// </param>
		/// <param name="contextView">
		/// <see cref="ICommand.Execute"/>
		/// </param>
		public override void Execute(UseCaseFlowStepViewModel contextViewModel, object contextView)
		{
			// Steps are only added inside a flow; a step whose parent is not a flow makes this a
			// no-op.
			UseCaseFlowViewModel currentFlow = contextViewModel.ParentViewModel as UseCaseFlowViewModel;
			if (currentFlow == null)
			{
				return;
			}
			
			// Steps and alternative flows share one position sequence in the flow. Everything at
			// or after the slot is shifted up by one so the new step can take it, e.g. after step
			// 3 the slot is 4 and old 4 becomes 5.
			long newStepPosition = contextViewModel.Position + 1;
			foreach (UseCaseFlowStepViewModel flowStep in currentFlow.UseCaseFlowSteps.Where(s => s.Position >= newStepPosition))
			{
				flowStep.Position++;
			}

			foreach (UseCaseFlowViewModel alternateFlow in currentFlow.AlternativeUseCaseFlows.Where(s => s.Position >= newStepPosition))
			{
				alternateFlow.Position++;
			}

			UseCaseFlowStepViewModel newSuccessorStep = currentFlow.CreateItemInUseCaseFlowSteps(true);
			newSuccessorStep.Position = newStepPosition;
			newSuccessorStep.FlowStepKind = contextViewModel.FlowStepKind;
			newSuccessorStep.InitFlowStepName();

			// Must run after the new step has its IntermediaryId, which is copied into the
			// alternative flows.
			UpdateAlternateFlows(contextViewModel, newSuccessorStep, currentFlow);

			contextViewModel.UiIsSelected = false;
			// Selection is deferred to idle priority so it lands after the view has built the new
			// step's container.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
			{
				newSuccessorStep.UiIsSelected = true;
			}), DispatcherPriority.SystemIdle);

			currentFlow.UpdateSteps();
		}

		/// <summary>
		/// update the intermediaryIds of the alternate flows.
		/// Typically, alternate flows continue after a step. While adding a step into the flow, the connection is handled 
		/// by this method.
		/// </summary>
		/// <param name="stepViewModel"></param>
		/// <param name="newStepViewModel"></param>
		/// <param name="flowViewModel"></param>
		private void UpdateAlternateFlows(UseCaseFlowStepViewModel stepViewModel, UseCaseFlowStepViewModel newStepViewModel, UseCaseFlowViewModel flowViewModel)
		{
			// Only visible (selected) alternative flows are rewired, so a flow that started after
			// the context step now starts after the inserted step.
			IList<UseCaseFlowViewModel> flows = flowViewModel.GetAlternateFlowsRecursive().Where(flow => flow.UiIsSelected).ToList();
			foreach (UseCaseFlowViewModel flow in flows)
			{
				if (flow.StartStepIntermediaryId == stepViewModel.IntermediaryId)
				{
					flow.StartStepIntermediaryId = newStepViewModel.IntermediaryId;
				}
			}
		}
	}
}
