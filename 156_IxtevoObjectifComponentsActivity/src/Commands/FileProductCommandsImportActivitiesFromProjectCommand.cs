/*
 * Imports activities from an .mpp project file into an element or activity that the user picks.
 * CanExecute and IsVisible require artefact import rights, the base checks and a Name property
 * ending in .mpp. Execute gets a selection dialog from the browser service, filtered to
 * activities, and configures and shows it. Only when the user confirms with a selection does it
 * run the import against that element, under a wait cursor. The finally block resets the cursor
 * and removes the dialog model from the factory, whether the import ran, was skipped or threw.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// A command that imports activities from a project (mpp-file). 
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class FileProductCommandsImportActivitiesFromProjectCommand : GenericExecuteCmd
    {
        #region Constants
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;
        #endregion

        #region GenericExecuteCmd

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ImportProjectService";

        protected override string OperationId => "ImportActivitiesFromProject";

        #endregion

        #region Select dialog

        protected string SelectDialogModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected string SelectDialogOperationId => "QueryBrowserForSelectElementOrActivity";

        #endregion

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog model comes back from a service operation rather than being constructed.
            // A null or differently typed result is reported and the command stops before the try
            // block, so no cleanup runs for it.
            var dialogModel = ViewModelService.ExecuteOperation(
                    SelectDialogModelServiceId,
                    SelectDialogOperationId,
                    contextViewModel: contextViewModel,
                    inputViewModels: Enumerable.Empty<ViewModel>(),
                    inputFilters: GetSelectDialogFilters(), 
                    viewModelsToRefresh: Enumerable.Empty<ViewModel>()
               ) as SelectElementOrActivityDialogModel;

            if (dialogModel == null)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, "Failed to request dialog.");
                return;
            }

            try
            {
                this.SetupDialog(dialogModel); 

                // Cancelling the dialog, or confirming without a selection, skips the import, but
                // the finally block still runs.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView)
                    && dialogModel.SelectedElement != null)
                {
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SelectElementOrActivityDialogModel));

                    var inputViewModels = GetInputViewModels(dialogModel.SelectedElement);

                    // The selected element is passed as the third argument, followed by
                    // DevianceContextEntityId and input view models built from that element.
                    // Whether the call runs asynchronously is decided from the original context
                    // view model.
                    ViewModelService.ExecuteOperation(
                        ModelServiceId,
                        OperationId,
                        dialogModel.SelectedElement,
                        this.DevianceContextEntityId, 
                        inputViewModels,
                        Enumerable.Empty<ViewModel>(),
                        executeAsync: GetExecuteAsync(contextViewModel)
                        );

                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("ImportActivitiesFromProject_Message_Success"));
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
            {
                return false;
            }

            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // The name is read by reflection because the context is only known as a ViewModel, and
            // a missing property or null value disables the command. The check ignores case, so
            // "Plan.MPP" passes and "plan.mppx" does not.
            var nameProp = contextViewModel.GetType().GetProperty("Name");
            if (nameProp == null)
            {
                return false;
            }

            var fileName = nameProp.GetValue(contextViewModel, null);
            if (fileName == null)
            {
                return false;
            }

            return fileName.ToString().ToLowerInvariant().EndsWith(".mpp");
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Visibility mirrors CanExecute, so the command is hidden, not just disabled, for
            // non-.mpp files or missing rights.
            return CanExecute(contextViewModel);
        }

        #region Select dialog

        /// <summary>
        /// Limits the browser to items of the Activity type. This single condition has no earlier
        /// condition for its AND operator to join.
        /// </summary>
        protected IEnumerable<Filter> GetSelectDialogFilters()
        {
            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                    CombinationOperatorToPreviousCondition = Operator.AND
                }
            };

            return new[] { filter };
        }

        protected void SetupDialog(SelectElementOrActivityDialogModel dialogModel)
        {
            // Only CoreActivityViewModel items count as valid selections, and the dialog's reset
            // action is turned off.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");
            dialogModel.IsResetDisabled = true;
        }

        #endregion
    }
}
