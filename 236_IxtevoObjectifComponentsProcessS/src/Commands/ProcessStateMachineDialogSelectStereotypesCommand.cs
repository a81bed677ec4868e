/*
 * Lets the user pick stereotypes for a process state machine dialog and attaches the chosen ones
 * as context stereotypes. Execute gets the picker model from a service operation, shows it, and
 * merges the selection into the dialog model. Stereotypes the service reports as already in use
 * are gathered instead of added, then reported together through PrintStereotypesInUseErrorMessage
 * once the loop ends. Execute only calls add methods, so entries the user leaves unselected are
 * not removed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDialogSelectStereotypesCommand : ViewModelCommand<ProcessStateMachineDialogModel>
	{
		public override void Execute(ProcessStateMachineDialogModel contextViewModel, object contextView)
		{
			var model = (SelectStereoTypesDialogModel) ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService",
				"QueryBrowserForContextStereoTypes", contextViewModel, contextViewModel, new List<ViewModel>(), false);

			// A cancelled dialog leaves the context stereotypes untouched.
			if (!ViewModelService.ViewService.ShowDialog(model, contextView))
			{
				return;
			}

			var stereotypesInUse = new List<ContextStereoTypeViewModel>();
			foreach (ViewModel vm in model.SelectedElements)
			{
				var selectedStereotype = vm as SystemStereoTypeSimpleViewModel;
				// Only SystemStereoTypeSimpleViewModel selections count, and any already present
				// by EntityId, ignoring version, are skipped.
				if (selectedStereotype != null && !contextViewModel.ContextStereoTypes.Any(s => s.EntityId.EqualsIgnoreVersion(selectedStereotype.EntityId)))
				{
					// A stereotype that was attached before is re-added as its original instance
					// and skips the in-use check.
					var stereotype = contextViewModel.OriginalContextStereoTypes.FirstOrDefault(cs => cs.EntityId.EqualsIgnoreVersion(selectedStereotype.EntityId));
					if (stereotype != null)
					{
						contextViewModel.AddItemToContextStereoTypes(stereotype);
						continue;
					}

					var newInstance = new ContextStereoTypeViewModel();
					// The new link pairs the stereotype's id with this state machine's EntityId.
					newInstance.Init(selectedStereotype.EntityId, contextViewModel.EntityId);

					// The stereotype is already a concept of the process state machine (viewmodel) so is not coming from the queryservice. Hence, initialize the name explicitly.
					newInstance.SetName(selectedStereotype.Name);

					// In-use stereotypes are collected rather than attached, so all of them can be
					// named in one error.
					if (CheckStereotypeInUse(contextViewModel, newInstance))
					{
						stereotypesInUse.Add(newInstance);
						continue;

					}

					contextViewModel.AddItemToContextStereoTypes(newInstance);
				}
			}

			if (stereotypesInUse.Any())
			{
				PrintStereotypesInUseErrorMessage(stereotypesInUse);
			}
		}

		private bool CheckStereotypeInUse(ProcessStateMachineDialogModel contextViewModel, ContextStereoTypeViewModel stereoType)
		{
			const string componentId = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";
			const string operation = "CheckStereotypeInUse";

			// Runs the same service's CheckStereotypeInUse operation on the candidate and reads
			// its BooleanResult.
			var model = (ResultViewModel)ViewModelService.ExecuteOperation(componentId, operation, contextViewModel, stereoType, Enumerable.Empty<ViewModel>(), false);

			return model.BooleanResult;
		}

		private void PrintStereotypesInUseErrorMessage(IEnumerable<ContextStereoTypeViewModel> stereotypesInUse)
		{
			if (stereotypesInUse == null || !stereotypesInUse.Any())
			{
				return;
			}

			// One stereotype gets the singular message; several are joined with "', '", so the
			// names A, B and C become A', 'B', 'C for the plural message.
			if (stereotypesInUse.Count() == 1)
			{
				ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("ProcessStateMachine_Exception_StereotypeAlreadyInUse",
					stereotypesInUse.FirstOrDefault().Name)));
				return;
			}

			ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("ProcessStateMachine_Exception_StereotypesAlreadyInUse",
				string.Join("', '", stereotypesInUse.Select(s => s.Name)))));
		} // PrintStereotypesInUseErrorMessage
	}
}
