/*
 * Lets the user pick, from a dialog, the step of the parent flow after which an alternate flow
 * starts. QueryDialog builds the dialog, allows resetting only for flows directly under the basic
 * flow, and fills it through SetupDialog, which offers steps before the resume step and preselects
 * the current start step. ProcessSelection stores the pick and moves the flow behind a start step
 * that lies later. An empty pick clears the start step for top-level flows and is refused with an
 * error for nested ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Selects the step after which an alternate flow starts
	/// </summary>
	[CommandPosition(2000)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class UseCaseFlowViewSelectStartStepCommand : SelectFromDialogAndProcessCmd<UseCaseFlowViewModel, SelectFlowStepDialogModel>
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
			var dialogModel = new SelectFlowStepDialogModel();
			// Resetting to no start step is offered only when the flow's parent is the basic flow,
			// which matches the check ProcessSelection makes on an empty pick.
			dialogModel.CanReset = contextViewModel.BasicFlow == contextViewModel.ParentViewModel;
			dialogModel.InitNew(contextViewModel.EntityId, contextViewModel);
			try
			{
				SetupDialog(contextViewModel, dialogModel);
				return dialogModel;
			}
			catch
			{
				// A failure during setup disposes the dialog before rethrowing, so the caller
				// never receives a half-initialized dialog.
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
			UseCaseFlowViewModel currentFlow = contextViewModel.ParentViewModel as UseCaseFlowViewModel;
			if (currentFlow == null)
			{
				return;
			}

			dialogModel.SetName(contextViewModel.Name);
			dialogModel.AddSteps(GetValidSteps(contextViewModel));
			// Only a non-empty start ID is looked up; if it matches no step of the parent flow,
			// nothing is preselected.
			if (contextViewModel.StartStepIntermediaryId != Guid.Empty)
			{
				var selectedStep = currentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == contextViewModel.StartStepIntermediaryId);
				dialogModel.SelectedStep = selectedStep;
			}
		}

		/// <summary>
		/// A start step has to precede the resume step, so a resume step at position 5 offers only
		/// positions below 5. If no resume step is found in the parent, every step is offered.
		/// </summary>
		private IEnumerable<UseCaseFlowStepViewModel> GetValidSteps(UseCaseFlowViewModel contextViewModel)
		{
			UseCaseFlowViewModel currentFlow = (UseCaseFlowViewModel)contextViewModel.ParentViewModel;
			IEnumerable<UseCaseFlowStepViewModel> validSteps = null;
			UseCaseFlowStepViewModel resumeStep = currentFlow.UseCaseFlowSteps.FirstOrDefault(cur => cur.IntermediaryId == contextViewModel.ResumeStepIntermediaryId);
			if (resumeStep != null)
			{
				validSteps = currentFlow.UseCaseFlowSteps.Where(cur => cur.Position < resumeStep.Position);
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
				contextViewModel.StartStepIntermediaryId = dialogModel.SelectedStep.IntermediaryId;
				// A later start step pushes the flow back to the slot just behind it. With the
				// flow at 2 and the start step at 5, the slot is 6: whatever sits at 6 or above
				// moves up one, and the flow takes 6.
				if (dialogModel.SelectedStep.Position > contextViewModel.Position)
				{
					long newFlowPosition = dialogModel.SelectedStep.Position + 1;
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
				// For a flow nested inside another alternate flow, an empty pick reports an error
				// and returns before anything changes, including the deselection below.
				if (contextViewModel.ParentViewModel != contextViewModel.BasicFlow)
				{
					ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("UseCaseFlowViewSelectStartStepCommand_DeepAlternateFlowHasToHaveStartStep"), string.Empty));
					return Enumerable.Empty<ViewModel>();
				}
				// A flow directly under the basic flow may have no start step, so both start
				// references are cleared.
				contextViewModel.StartStepIntermediaryId = Guid.Empty;
				contextViewModel.StartStepId = null;
			}



			// Selected flows reported as hidden with regard to this one are deselected, together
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
			// Every path, including the error path, returns an empty sequence; the results live in
			// the changed view models.
			return Enumerable.Empty<ViewModel>();
		}
	}
}
