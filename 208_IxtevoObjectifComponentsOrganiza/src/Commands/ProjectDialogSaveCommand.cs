using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ProjectDialogSaveCommand : ViewModelCommand<ProjectDialogModel>
    {
        /// <summary>
        /// Both prompts must be accepted before the dialog closes. Declining either one returns
        /// early and leaves the dialog open and registered.
        /// </summary>
        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            // This is computed before any prompt runs. It is true only for a change into Archived
            // from another status, so saving a project that was already archived does not ask
            // again.
            bool isArchiveProject = contextViewModel.ProjectStatus == ProjectStatusKind.Archived &&
                                    contextViewModel.OldProjectStatus != ProjectStatusKind.Archived;
            // Templates skip this prompt. For other projects it appears only when the tutorial
            // flag differs from its original value, and the message key depends on whether the
            // flag is being set or cleared.
            if (!contextViewModel.IsTemplate && !(contextViewModel.IsTutorial == contextViewModel.IsTutorialOriginalValue))
            {
                var caption = "ProjectDialog_Confirm_SetTutorial_QuestionCaption";
                var message = contextViewModel.IsTutorial
                    ? "ProjectDialog_Confirm_SetTutorial_QuestionMessage"
                    : "ProjectDialog_Confirm_ResetTutorial_QuestionMessage";
                if (!ViewModelService.ViewService.Confirm(LocalizationService.Localize(message),
                        LocalizationService.Localize(caption)))
                {
                    return;
                }
            }

            if (isArchiveProject)
            {
                var caption = "ProjectDialog_Confirm_ArchiveProject_QuestionCaption";
                var message = "ProjectDialog_Confirm_ArchiveProject_QuestionMessage";
                if (!ViewModelService.ViewService.Confirm(LocalizationService.Localize(message),
                        LocalizationService.Localize(caption)))
                {
                    return;
                }
            }

            // This step and CloseView run only after every required confirmation is accepted.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            ViewModelService.ViewService.CloseView(contextView, true);
        }
    }
}
