/*
 * Assigns existing activity diagrams to a use case through a selection dialog. QueryDialog runs
 * the browser operation to build the dialog and limits it to writable activity diagrams; Execute
 * runs that operation again with the dialog's inputs, then ProcessSelection validates the choice
 * and calls the assignment operation on the use-case extension service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(100)]
    [GenericeCommandForEntityType(ModelActivityViewComponentConstants.UseCaseEntityTypeName)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseCommandsAssignActivityDiagramCommand : GenericExecuteWithDialogCmd<SelectElementsDialogModel>, IGenericConfigurableCommand
    {
        protected override string ModelServiceId => ModelActivityViewComponentConstants.UseCaseExtensionService;

        protected override string OperationId => ModelActivityViewComponentConstants.QueryBrowserForActivityDialogAssignmentOperationId;

        /// <summary>
        /// Only the use case the command was run on is refreshed after the browser operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, SelectElementsDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override SelectElementsDialogModel QueryDialog(ViewModel contextViewModel)
        {
            var inputViewModels = new List<ViewModel>();

            // No inputs, nothing to refresh and synchronous, because the dialog is needed at once;
            // the result is cast directly, so any other returned type throws InvalidCastException.
            var dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels, Enumerable.Empty<ViewModel>(), false);

            dialogModel.AddValidViewModelType(typeof(ActivityDiagramViewModel));

            dialogModel.RequiredAccessKind = AccessKind.Write;

            return dialogModel;
        }

        public override ViewModel Execute(ViewModel contextViewModel, SelectElementsDialogModel dialogModel, bool executeAsync)
        {
            // Takes the dialog model out of the view-model factory before any operation runs.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            var inputViewModels = GetInputViewModels(contextViewModel, dialogModel);

            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel, dialogModel);

            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, inputViewModels, viewModelsToRefresh, executeAsync);

            // Validation happens here, after the browser operation above has already run; its
            // return value is discarded and Execute always returns null.
            ProcessSelection(contextViewModel, dialogModel);

            return null;
        }

        public IEnumerable<ViewModel> ProcessSelection(ViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Rejects an empty selection and any selection holding a non-diagram; for example one
            // diagram plus one use case throws with the localized message.
            if (dialogModel.SelectedElements.Any(v => !(v is ActivityDiagramViewModel)) || !dialogModel.SelectedElements.Any())
            {
                throw new InvalidOperationException(LocalizationService.Localize("UseCaseViewCommandExtensionAssignActivityDiagramCommand_ActivityDiagrammMustBeSelected"));
            }

            // Get the retrieved Id of the root view model
            foreach (var entityId in contextViewModel.DevianceCommandContextEntityIds)
            {
                // Swaps the context for an EntityContextViewModel queried by each command-context
                // id typed as a use case; with several matches the last one wins, with none the
                // original context stays.
                if (entityId.EntityTypeId == ModelActivityViewComponentConstants.UseCaseEntityTypeName)
                    contextViewModel = ViewModelService.QueryViewModel<EntityContextViewModel>(entityId);
            }
            var viewModelsToRefresh = new List<ViewModel>();
            // Passes the selected diagrams with an empty filter array and an empty refresh list,
            // synchronously.
            ViewModelService.ExecuteOperation(ModelActivityViewComponentConstants.UseCaseExtensionService, ModelActivityViewComponentConstants.AssignUseCaseByActivityDiagramsOperationId, contextViewModel, dialogModel.SelectedElements, new Filter[0], viewModelsToRefresh, false);

            return null;
        }
    }
}
