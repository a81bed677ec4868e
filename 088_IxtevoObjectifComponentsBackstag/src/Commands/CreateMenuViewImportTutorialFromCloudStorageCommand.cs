/*
 * Lets database or organization administrators open the dialog for importing a tutorial project
 * from cloud storage out of the create menu. Execute builds the dialog model through
 * QueryViewModelToProceed under a busy cursor and then shows it modally against the calling view.
 * Building the model reuses two static helpers of the project template import command. The first
 * queries the available tutorial projects and the second loads them into the new model before it
 * is cached.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// ViewModelCommand CreateMenuViewImportTutorialFromCloudStorageCommand for ViewModel "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.CreateMenuViewModel".
    /// A ViewModelCommand handles the command logic of all view elements that references this command class by its command id.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class CreateMenuViewImportTutorialFromCloudStorageCommand : ProceedToNextViewCmd<CreateMenuViewModel, ImportProjectFromCloudStorageDialogModel>
    {
        public override void Execute(CreateMenuViewModel contextViewModel, object contextView)
        {
            ShowImportTutorialFromcloudStorageDialog(contextViewModel, contextView);
        }

        private void ShowImportTutorialFromcloudStorageDialog(CreateMenuViewModel contextViewModel, object contextView)
        {
            // The busy cursor covers the query of available projects and is reset before the
            // dialog opens, so the open dialog shows the normal cursor.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ImportProjectFromCloudStorageDialogModel));

            var queriedViewModel = QueryViewModelToProceed(contextViewModel);

            ViewModelService.CursorService.ResetOverrideCursor();

            ViewModelService.ViewService.ShowDialog(queriedViewModel, contextView);
        }

        public override ImportProjectFromCloudStorageDialogModel QueryViewModelToProceed(CreateMenuViewModel contextViewModel)
        {
            // here we add param for project type to be Tutorial
            var viewModelToProceed = new ImportProjectFromCloudStorageDialogModel();
            viewModelToProceed.InitNew(null);
            
            // The kind is set first because the following query reads it back from the model
            // instead of taking a separate constant.
            viewModelToProceed.ProjectKindToImport = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind.Tutorial;
            var toViewModel = CreateMenuViewImportProjectTemplateFromCloudStorageCommand.QueryAvailableProjects(viewModelToProceed.ProjectKindToImport, string.Empty);

            CreateMenuViewImportProjectTemplateFromCloudStorageCommand.RefreshAvailableTemplates(viewModelToProceed, toViewModel);

            ViewModelCache.CacheViewModel(viewModelToProceed);

            return viewModelToProceed;
        }

        public override bool IsAdministrativeCommand => true;

        public override bool IsVisible(CreateMenuViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            // A null context hides the command. Otherwise it is visible only while an application
            // service instance exists and the active user is a database or organization admin,
            // which matches IsAdministrativeCommand returning true.
            return ApplicationService.Instance != null && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
        }
    }
}
