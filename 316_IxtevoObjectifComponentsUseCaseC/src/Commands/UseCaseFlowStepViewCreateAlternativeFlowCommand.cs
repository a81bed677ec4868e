/*
 * Inserts a new alternate flow next to the clicked step. A helper picks the flow that will own the
 * new flow, plus the step it starts after and the step it resumes at. Execute frees a position
 * slot in that owner, then creates, names and links the new flow and seeds it with one Alternate
 * step. Finally it deselects flows that are hidden with regard to the new one and selects the new
 * flow and its step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Create Alternative Flow for UseCase
	/// </summary>
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class UseCaseFlowStepViewCreateAlternativeFlowCommand : ViewModelCommand<UseCaseFlowStepViewModel>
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
			UseCaseFlowViewModel newAlternateFlowParentFlow;
			UseCaseFlowStepViewModel newAlternateFlowStartStep;
			UseCaseFlowStepViewModel newAlternateFlowResumeStep;
			// The owner stays null when the clicked step is neither Base nor Alternate, and
			// nothing is created then.
			GetNewAlternateFlowStartResumeStep(contextViewModel, out newAlternateFlowParentFlow, out newAlternateFlowStartStep, out newAlternateFlowResumeStep);
			if (newAlternateFlowParentFlow == null)
			{
				return;
			}

			// The new flow sits right after its start step, so a start step at position 3 gives
			// position 4.
			long newAlternateFlowPosition = 0;
			if (newAlternateFlowStartStep != null)
			{
				newAlternateFlowPosition = newAlternateFlowStartStep.Position + 1;
			}
			else
			{
				// Without a start step, the flow goes in front of the owner's lowest step but
				// never below 0: lowest positions 5 and 0 give 4 and 0, and an owner with no steps
				// gives 0.
				if (newAlternateFlowParentFlow.UseCaseFlowSteps.Count > 0)
				{
					long minPosition = newAlternateFlowParentFlow.UseCaseFlowSteps.Select(cur => cur.Position).Min();
					newAlternateFlowPosition = Math.Max(minPosition - 1, 0);
				}
			}

			// Steps and alternate flows share one position sequence in the owner, so everything at
			// or after the slot moves up by one first; with the slot at 4, a step at 4 becomes 5.
			foreach (UseCaseFlowViewModel alternateFlow in newAlternateFlowParentFlow.AlternativeUseCaseFlows.Where(cur => cur.Position >= newAlternateFlowPosition))
			{
				alternateFlow.Position = alternateFlow.Position + 1;
			}

			foreach (UseCaseFlowStepViewModel alternateFlow in newAlternateFlowParentFlow.UseCaseFlowSteps.Where(cur => cur.Position >= newAlternateFlowPosition))
			{
				alternateFlow.Position = alternateFlow.Position + 1;
			}

			UseCaseFlowViewModel newAlternateFlow = newAlternateFlowParentFlow.CreateItemInAlternativeUseCaseFlows(true);
			// The number is checked against every alternate flow under the basic flow at any
			// depth, so names stay unique across the whole tree.
			newAlternateFlow.Name = GetNewAlternateFlowName(newAlternateFlowParentFlow.BasicFlow.GetAlternateFlowsRecursive());
			newAlternateFlow.Position = newAlternateFlowPosition;
			if (newAlternateFlowStartStep != null)
			{
				newAlternateFlow.StartStepIntermediaryId = newAlternateFlowStartStep.IntermediaryId;
			}
			if (newAlternateFlowResumeStep != null)
			{
				newAlternateFlow.ResumeStepIntermediaryId = newAlternateFlowResumeStep.IntermediaryId;
			}

			// create default step
			UseCaseFlowStepViewModel defaultAlternateFlowStep = newAlternateFlow.CreateItemInUseCaseFlowSteps(true);
			defaultAlternateFlowStep.FlowStepKind = FlowStepKind.Alternate;
			defaultAlternateFlowStep.InitFlowStepName();

			foreach (UseCaseFlowViewModel alternateFlow in newAlternateFlow.BasicFlow.GetAlternateFlowsRecursive())
			{
				if (alternateFlow.UiIsSelected)
				{
					// A selected flow other than the new one that the service reports as hidden
					// with regard to the new flow is deselected, together with all flows nested
					// under it.
					if (alternateFlow != newAlternateFlow && 
					    HiddenFlowAndStepsService.IsHiddenByFlowOrParentFlow(alternateFlow, newAlternateFlow))
					{
						foreach (UseCaseFlowViewModel innerAlternateFlow in alternateFlow.GetAlternateFlowsRecursive())
						{
							innerAlternateFlow.UiIsSelected = false;
						}
						alternateFlow.UiIsSelected = false;
					}
				}
			}

			newAlternateFlow.UiIsSelected = true;
			// Selecting the step is queued on the current dispatcher at SystemIdle priority, so it
			// runs only after this method, including UpdateSteps, has returned.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
			{
				defaultAlternateFlowStep.UiIsSelected = true;
			}), DispatcherPriority.SystemIdle);

			newAlternateFlow.UpdateSteps();
		}

		/// <summary>
		/// Returns the localized base name with the smallest free number from 1 upward; with "X 1"
		/// and "X 3" taken, it returns "X 2".
		/// </summary>
		private string GetNewAlternateFlowName(IEnumerable<UseCaseFlowViewModel> existingFlows)
		{
			string defaultFlowName = LocalizationService.Localize("StoriesControl_AlternateFlowName");
			List<string> existingFlowNames = existingFlows.Select(cur => cur.Name).ToList();
			for (int i = 1; i < Int32.MaxValue; i++)
			{
				string flowName = string.Format("{0} {1}", defaultFlowName, i);
				if (!existingFlowNames.Contains(flowName))
				{
					return flowName;
				}
			}
			return defaultFlowName;
		}
		/// <summary>
		/// For a Base step, the new flow spans the clicked step inside the step's own flow: it
		/// starts after the step before it and resumes at the step after it, so steps 1, 2, 3 with
		/// 2 clicked give start 1 and resume 3.
		/// </summary>
		private void GetNewAlternateFlowStartResumeStep(UseCaseFlowStepViewModel contextViewModel, out UseCaseFlowViewModel newAlternateFlowParentFlow, out UseCaseFlowStepViewModel newAlternateFlowStartStep, out UseCaseFlowStepViewModel newAlternateFlowResumeStep)
		{
			UseCaseFlowViewModel flowViewModel = null;
			UseCaseFlowStepViewModel startStep = null;
			UseCaseFlowStepViewModel resumeStep = null;

			UseCaseFlowViewModel stepFlow = (UseCaseFlowViewModel)contextViewModel.ParentViewModel;
			if (contextViewModel.FlowStepKind == FlowStepKind.Base)
			{
				flowViewModel = stepFlow;
				startStep = GetPreviousStep(flowViewModel.UseCaseFlowSteps, contextViewModel.Position);
				resumeStep = GetNextStep(flowViewModel.UseCaseFlowSteps, contextViewModel.Position);
			}
			else if (contextViewModel.FlowStepKind == FlowStepKind.Alternate)
			{
				flowViewModel = stepFlow;
				startStep = GetPreviousStep(flowViewModel.UseCaseFlowSteps, contextViewModel.Position);
				resumeStep = GetNextStep(flowViewModel.UseCaseFlowSteps, contextViewModel.Position);
				// The clicked step is first in its alternate flow, so there is nothing to start
				// after; the new flow moves up one level and reuses that flow's start and resume
				// steps in the parent.
				if (startStep == null)
				{
					flowViewModel = (UseCaseFlowViewModel)stepFlow.ParentViewModel;
					startStep = flowViewModel.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == stepFlow.StartStepIntermediaryId);
					resumeStep = flowViewModel.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == stepFlow.ResumeStepIntermediaryId);
				}
			}

			newAlternateFlowParentFlow = flowViewModel;
			newAlternateFlowResumeStep = resumeStep;
			newAlternateFlowStartStep = startStep;
		}

		/// <summary>
		/// Returns the step with the smallest position above sourcePosition, or null if there is
		/// none; on equal positions, the first in enumeration order wins.
		/// </summary>
		private UseCaseFlowStepViewModel GetNextStep(IEnumerable<UseCaseFlowStepViewModel> steps, long sourcePosition)
		{
			List<long> nextPositions = steps.Select(cur => cur.Position).Where(pos => pos > sourcePosition).ToList();
			if (nextPositions.Count == 0)
			{
				return null;
			}
			long nexStepPosition = nextPositions.Min();
			return steps.First(cur => cur.Position == nexStepPosition);
		}

		/// <summary>
		/// Mirrors GetNextStep: it returns the step with the largest position below sourcePosition,
		/// or null.
		/// </summary>
		private UseCaseFlowStepViewModel GetPreviousStep(IEnumerable<UseCaseFlowStepViewModel> steps, long sourcePosition)
		{
			List<long> previousPositions = steps.Select(cur => cur.Position).Where(pos => pos < sourcePosition).ToList();
			if (previousPositions.Count == 0)
			{
				return null;
			}
			long previousStepPosition = previousPositions.Max();
			return steps.First(cur => cur.Position == previousStepPosition);
		}
	}
}
