/*
 * Lets the user pick, from a dialog, the step of the parent flow at which an alternate flow
 * returns. QueryDialog builds the dialog and fills it through SetupDialog, which offers only steps
 * after the flow's start step and preselects the current resume step. ProcessSelection stores the
 * pick, moves the flow in front of the resume step when that step lies earlier, and deselects
 * flows hidden with regard to this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Selects the step at which an alternate flow resumes
	/// </summary>
	[CommandPosition(2100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class UseCaseFlowViewSelectResumeStepCommand : SelectFromDialogAndProcessCmd<UseCaseFlowViewModel, SelectFlowStepDialogModel>
	{
		/// <summary>
		/// The ID of the Service-ViewModel to be used
		/// </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <summary>
		/// Name of the Operation being invoked on the ModelService
		/// </summary>
		protected override string OperationId => "QueryBrowser";

		///<summary>
		/// <see cref="SelectFromDialogCmd{ViewModel,DialogModel}.InitDialog"/>
		///</summary>
		///<returns><see cref="SelectFromDialogCmd{ViewModel,DialogModel}.InitDialog"/></returns>
		///<param name="contextViewModel"><see cref="SelectFromDialogCmd{ViewModel,DialogModel}.InitDialog"/></param>
		public override SelectFlowStepDialogModel QueryDialog(UseCaseFlowViewModel contextViewModel)
		{
			var dialogModel = new SelectFlowStepDialogModel {IsResumeStepSelect = true};
			dialogModel.InitNew(contextViewModel.EntityId, contextViewModel);
			// If setup throws, the half-built dialog is disposed before the exception is rethrown,
			// so no dialog outlives a failed query.
			try
			{
				SetupDialog(contextViewModel, dialogModel);
				return dialogModel;
			}
			catch
			{
				OnDisposeDialog(dialogModel);

				throw;
			}
		}

		/// <summary>
		/// Sets the properties of the given <paramref name="dialogModel"/>.
		/// </summary>
		/// <param name="contextViewModel">The context <see cref="ViewModel"/>.</param>
		/// <param name="dialogModel">The <see cref="DialogModel"/> to setup.</param>
		protected override void SetupDialog(UseCaseFlowViewModel contextViewModel, SelectFlowStepDialogModel dialogModel)
		{
			// A flow without a parent flow gets an unfilled dialog: no name, no steps and no
			// preselection.
			UseCaseFlowViewModel currentFlow = contextViewModel.ParentViewModel as UseCaseFlowViewModel;
			if (currentFlow == null)
			{
				return;
			}

			dialogModel.SetName(contextViewModel.Name);
			dialogModel.AddSteps(GetValidSteps(contextViewModel));
			// An empty ID means no resume step is set yet; an ID not found among the parent's
			// steps leaves SelectedStep null.
			if (contextViewModel.ResumeStepIntermediaryId != Guid.Empty)
			{
				var selectedStep = currentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == contextViewModel.ResumeStepIntermediaryId);
				dialogModel.SelectedStep = selectedStep;
			}
		}

		/// <summary>
		/// A resume step has to come after the start step, so a start step at position 2 offers
		/// positions 3 and up; every step is offered if no start step is found. The Where result is
		/// lazy and is evaluated when AddSteps enumerates it.
		/// </summary>
		private IEnumerable<UseCaseFlowStepViewModel> GetValidSteps(UseCaseFlowViewModel contextViewModel)
		{
			UseCaseFlowViewModel currentFlow = (UseCaseFlowViewModel)contextViewModel.ParentViewModel;
			IEnumerable<UseCaseFlowStepViewModel> validSteps = null;
			UseCaseFlowStepViewModel startStep = currentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == contextViewModel.StartStepIntermediaryId);
			if (startStep != null)
			{
				validSteps = currentFlow.UseCaseFlowSteps.Where(cur => cur.Position > startStep.Position);
			}
			else
			{
				validSteps = currentFlow.UseCaseFlowSteps;
			}
			return validSteps;
		}

		/// <summary>
		/// <see cref="SelectFromDialogAndProcessCmd{ViewModel,DialogModel}.ProcessSelection"/>
		/// </summary>
		/// <returns>
		/// <see cref="SelectFromDialogAndProcessCmd{ViewModel,DialogModel}.ProcessSelection"/>
		/// </returns>
		/// <param name="contextViewModel">
		/// <see cref="SelectFromDialogAndProcessCmd{ViewModel,DialogModel}.ProcessSelection"/>
		/// </param>
		/// <param name="dialogModel">
		/// <see cref="SelectFromDialogAndProcessCmd{ViewModel,DialogModel}.ProcessSelection"/>
		/// </param>
		public override IEnumerable<ViewModel> ProcessSelection(UseCaseFlowViewModel contextViewModel, SelectFlowStepDialogModel dialogModel)
		{
			UseCaseFlowViewModel currentFlow = contextViewModel.ParentViewModel as UseCaseFlowViewModel;
			UseCaseDialogModel useCaseDialog = contextViewModel.GetUseCaseDialog();
			if (currentFlow == null || useCaseDialog == null)
			{
				return Enumerable.Empty<ViewModel>();
			}
			if (dialogModel.SelectedStep != null)
			{
				contextViewModel.ResumeStepIntermediaryId = dialogModel.SelectedStep.IntermediaryId;
				// An earlier resume step pulls the flow forward. With the flow at 6 and the resume
				// step at 3, everything at 3 or above moves up one, the resume step goes to 4, and
				// the flow takes 3, directly in front of it.
				if (dialogModel.SelectedStep.Position < contextViewModel.Position)
				{
					long newFlowPosition = dialogModel.SelectedStep.Position;
					foreach (UseCaseFlowStepViewModel flowStep in currentFlow.UseCaseFlowSteps.Where(s => s.Position >= newFlowPosition))
					{
						flowStep.Position++;
					}

					foreach (UseCaseFlowViewModel alternateFlow in currentFlow.AlternativeUseCaseFlows.Where(s => s.Position >= newFlowPosition))
					{
						alternateFlow.Position++;
					}
					contextViewModel.Position = newFlowPosition;
					currentFlow.UpdateFlowAndStepPositions();
				}
			}
			else
			{
				// An empty pick clears both resume references, leaving the flow without a resume
				// step.
				contextViewModel.ResumeStepIntermediaryId = Guid.Empty;
				contextViewModel.ResumeStepId = null;
			}

			// Selected flows that are hidden with regard to this one lose their selection, along
			// with all flows nested under them.
			foreach (UseCaseFlowViewModel alternateFlow in contextViewModel.BasicFlow.GetAlternateFlowsRecursive())
			{
				if (alternateFlow.UiIsSelected)
				{
					if (alternateFlow != contextViewModel &&
					    HiddenFlowAndStepsService.IsHiddenByFlowOrParentFlow(alternateFlow, contextViewModel))
					{
						foreach (UseCaseFlowViewModel innerAlternateFlow in alternateFlow.GetAlternateFlowsRecursive())
						{
							innerAlternateFlow.UiIsSelected = false;
						}
						alternateFlow.UiIsSelected = false;
					}
				}
			}
			// Changes are made directly on the view models; every path returns an empty sequence.
			return Enumerable.Empty<ViewModel>();
		}
	}
}
