/*
 * Saves a requirements diagram lane dialog and closes its view. Execute first asks for
 * confirmation when an existing lane whose package changed would affect nodes. Cancel stops the
 * save, OK sets RemoveAllNodes, and any other answer clears it. SaveDialog then updates an
 * existing lane, inserts a new region when the dialog belongs to a region dialog, or otherwise
 * inserts a new lane. BeginExecute runs Execute on a background task and uses IsWorking to mark
 * the command busy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.NotDefined)]
    public class RequirementsDiagramLaneDialogSaveCommand : ViewModelCommand<RequirementsDiagramLaneDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(RequirementsDiagramLaneDialogModel contextViewModel, object contextView)
        {
            // Confirmation is asked only when GetConfirmMessage returns true; otherwise the save
            // goes ahead without a prompt.
            if (GetConfirmMessage(contextViewModel, out var message, out var title))
            {
                var answer = ViewModelService.ViewService.ConfirmOrCancel(message, title);
                if (answer == DialogResult.Cancel)
                {
                    return;
                }

                // Any answer other than OK or Cancel, for example No, saves with RemoveAllNodes
                // set to false.
                contextViewModel.RemoveAllNodes = answer == DialogResult.OK;
            }
            SaveDialog(contextViewModel);

            ViewModelService.ViewService.CloseView(contextView);
        }

        public void SaveDialog(RequirementsDiagramLaneDialogModel contextViewModel)
        {
            // A non-null EntityId means the lane already exists and is updated; without it a new
            // entity is inserted.
            if (contextViewModel.EntityId != null)
            {
                UpdateDialogModel(contextViewModel);
            }
            else if (contextViewModel.ParentViewModel is RequirementsDiagramRegionDialogModel)
            {
                // For a new lane inside a region dialog, the parent region dialog model is
                // inserted into the diagram's "RequirementsDiagramRegions" collection, and not the
                // lane itself.
                ViewModelService.InsertViewModelAndQueryResult<RequirementsDiagramRegionViewModel>(contextViewModel.Diagram, contextViewModel.ParentViewModel, "RequirementsDiagramRegions");
            }
            else
            {
                ViewModelService.InsertViewModelAndQueryResult<RequirementsDiagramLaneViewModel>(contextViewModel.Diagram, contextViewModel, "RequirementsDiagramLanes");
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
        }

        /// <summary>
        /// Returns true only when all four conditions hold for an existing lane. The localized
        /// message gets PackageName through string.Format.
        /// </summary>
        public bool GetConfirmMessage(RequirementsDiagramLaneDialogModel contextViewModel, out string message, out string title)
        {
            message = null;
            title = null;

            if (contextViewModel.EntityId != null  
                && contextViewModel.LaneHasNoveReferences
                && contextViewModel.PackageId != null
                && contextViewModel.PackageHasChanged)
            {
                message = string.Format(UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.LocalizeString("RequirementsDiagramLaneDialog_Message_MoveNodesAfterPackageChanged"), contextViewModel.PackageName);
                title = UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.LocalizeString("RequirementsDiagramLaneDialog_Title_Edit");
                return true;
            }

            return false;
        }

        /// <summary>
        /// The dialog model is both the operation context and an input. The diagram is added as an
        /// input only when it is set.
        /// </summary>
        private void UpdateDialogModel(RequirementsDiagramLaneDialogModel contextViewModel)
        {
            var inputViewModels = new List<ViewModel>();

            var diagram = contextViewModel.Diagram;
            if(diagram != null)
            {
                inputViewModels.Add(diagram);
            }

            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService",
                "UpdateRequirementDiagramLane",
                contextViewModel,
                new List<ViewModel> {contextViewModel },
                inputViewModels);
        }

        /// <summary>
        /// IsWorking is set before the task starts. The continuation clears it after a save, a
        /// cancelled confirmation or a fault, and reports each inner exception of a faulted task.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task task = Task.Factory.StartNew(() =>
            {
                Execute((RequirementsDiagramLaneDialogModel)contextViewModel, contextView);
            });

            task.ContinueWith((a) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
