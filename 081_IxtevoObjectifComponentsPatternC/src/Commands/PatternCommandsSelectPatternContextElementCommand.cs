/*
 * Lets the user pick the context element of a Pattern through a dialog built by the
 * PatternContextElementService. QueryDialog asks that service for the dialog model and Execute
 * shows it. On confirmation, ProcessSelection sends the chosen element back through a second
 * operation, and then PatternService refreshes the stereotype commands. Once the dialog model
 * exists, it is released through OnDisposeDialog on every path.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PatternCommandsSelectPatternContextElementCommand : GenericExecuteWithDialogCmd<SelectPatternContextElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.PatternComponent.PatternServices.PatternContextElementService";
        protected override string OperationId => "QuerySelectPatternContextElementDialog";
        
        /// <summary>
        /// This is the second operation of the same model service, and it stores the selection
        /// after the dialog closes.
        /// </summary>
        private string UpdatePatternContextElementOperationId => "UpdatePatternContextElement";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            // The finally block releases the dialog whether the user confirms or cancels, or an
            // exception escapes from ShowDialog or ProcessSelection.
            try
            {
                var resultBool = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                if (resultBool)
                {
                    ProcessSelection(dialogModel, contextViewModel); //Do the work here
                    // This runs only after ProcessSelection has issued the update operation.
                    PatternService.RefreshStereotypesWithPatternCommands(dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        public override SelectPatternContextElementDialogModel QueryDialog(ViewModel contextViewModel)
        {
            IEnumerable<ViewModel> inputViewModels = new List<ViewModel>();
            IEnumerable<Filter> filters = new List<Filter>();
            IEnumerable<ViewModel> outputViewModels = new List<ViewModel>();
            
            // The direct cast throws if the service returns a model of another type.
            var dialogModel = (SelectPatternContextElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId,
                inputViewModels, filters, outputViewModels);
            // If SetupDialog fails, the dialog is released before the exception is rethrown, so
            // callers never receive a half-prepared model.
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

        public ViewModel ProcessSelection(SelectPatternContextElementDialogModel dialogModel, ViewModel contextViewModel)
        {
            var selectedModel = dialogModel.SelectedElement;
            // Records the id of the selection, or null when nothing was selected; the selected
            // model, possibly null, is then passed to the update operation.
            dialogModel.SelectedElementEntityId = selectedModel?.EntityId;
            
            ViewModelService.ExecuteOperation(ModelServiceId, UpdatePatternContextElementOperationId, contextViewModel, DevianceContextEntityId,
                selectedModel, new List<ViewModel>());
            
            // Clears IsWorking and always returns null; Execute ignores the result.
            IsWorking = false;
            return null;
        }
    }
}
