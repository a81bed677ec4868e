/*
 * Opens the dialog for updating an organization's template variant and removes its view model from
 * the factory when the dialog closes. The dialog model is queried for the context view model and
 * shown modally. The finally block removes the instance whether the dialog was confirmed,
 * dismissed, or the query or display threw. The command is enabled for users with write access on
 * the context, database administrators, or admins in the current context.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationSettingsMenuViewModel")]
    [CommandPositionAttribute(100)]
    [CommandRequiredAccessRightAttribute(AccessKind.All)]
    public class ReplicationOrganizationMenuCommandsUpdateTemplateVariantCommand
      : ViewModelCommand<ViewModel>
    {
        private static string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        private static string GetTemplateVariantsId
        {
            get { return "GetTemplateVariants"; }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            UpdateOrganizationTemplateVariantDialogModel dialogModel = null;
            try
            {
                // The dialog model is built by the view model service from the context view model,
                // with the other two arguments given as 0 and null.
                dialogModel = ViewModelService.QueryViewModel<UpdateOrganizationTemplateVariantDialogModel>(
                        contextViewModel,
                        0,
                        null);
                if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                }
            }
            finally
            {
                // The null check covers a failed QueryViewModel, where no instance was created.
                if (dialogModel != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                }
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Any one of the three conditions is enough; a missing active user counts as not
            // administrator through the ?? false fallback.
            return (contextViewModel != null && contextViewModel.HasWriteAccessKind)
                   || (ApplicationService.ActiveDatabaseUser?.IsAdministrator ?? false)
                   || WorkspaceService.CurrentUserIsAdminInContext();
        }
    }
}
