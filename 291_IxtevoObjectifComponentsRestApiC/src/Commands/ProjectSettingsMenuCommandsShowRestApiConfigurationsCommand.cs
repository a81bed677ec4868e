/*
 * Opens the REST API configurations pane from the project settings menu. The pane model is queried
 * under a wait cursor, cached, and set read-only without write access, then opened in the document
 * content host. Execution is gated by export/import rights rather than administrator status.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands {
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectSettingsMenuCommandsShowRestApiConfigurationsCommand :
        ProceedToNextViewCmd<ViewModel, RestApiConfigurationsPaneModel> {

        /// <summary>
        /// Three ExportImportRights flags are ORed into a single value for
        /// HasNecessaryExportImportRights; changing this set changes who may run the command.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REST_API = ExportImportRights.ServicesImportCli | ExportImportRights.ServicesImportGui | ExportImportRights.RestApis;

        protected override void ShowView(RestApiConfigurationsPaneModel viewModelToShow) {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override RestApiConfigurationsPaneModel QueryViewModelToProceed(ViewModel contextViewModel) {
            try {
                // The finally block restores the cursor whether or not the query succeeds.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());
                var model = ViewModelService.QueryViewModel<RestApiConfigurationsPaneModel>(contextViewModel, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(model);
                if (!model.HasWriteAccessKind) {
                    model.IsReadOnly = true;
                }
                return model;
            }
            finally {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        public override bool CanExecute(ViewModel contextViewModel) {
            // A null context always disables the command; otherwise the result rests only on the
            // rights check.
            return contextViewModel != null &&
                   ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_REST_API);
        }
    }
}
