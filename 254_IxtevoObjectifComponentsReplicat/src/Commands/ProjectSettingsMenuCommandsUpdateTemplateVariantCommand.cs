/*
 * Adds a project settings menu command that fetches an update-template-variant dialog model from
 * the replication service, shows it over the calling view and then removes it from the view model
 * factory. It is enabled by write access on the context or by administrator rights.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ProjectSettingsMenuCommandsUpdateTemplateVariantCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// The shown name is built from the base name, adjusted by the backstage menu service for
        /// the project stereotype.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);

        private static string ModelServiceId => "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        private static string GetTemplateVariantsId => "GetTemplateVariants";
        
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UpdateTemplateVariantDialogModel dialogModel = null;
            try
            {
                var filters = new List<RiaFramework.RiaFilter.Filter>();
                // Passes no view models and an empty filter array; the result is cast directly, so
                // any other return type throws here.
                dialogModel = (UpdateTemplateVariantDialogModel)ViewModelService.ExecuteOperation(
                    ModelServiceId, GetTemplateVariantsId, contextViewModel, new List<ViewModel>(), filters.ToArray(),
                    new List<ViewModel>(), false, null);
                if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                }
            }
            finally
            {
                // Runs after the dialog closes or after an exception; the model stays null if the
                // operation threw before returning.
                if (dialogModel != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                }
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Any one of the three grants is enough, and a null context only fails the first test.
            return contextViewModel is { HasWriteAccessKind: true } ||
                   ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }
    }
}
