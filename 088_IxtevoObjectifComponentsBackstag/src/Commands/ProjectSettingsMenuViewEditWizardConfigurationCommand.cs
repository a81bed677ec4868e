/*
 * Edits the project wizard configuration of the project settings menu through a dialog. Both
 * overrides only pass their arguments on to the base dialog command, so its behaviour is what
 * runs.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(400)]
    public class ProjectSettingsMenuViewEditWizardConfigurationCommand : UpdateViewWithDialogCmd<ProjectSettingsMenuViewModel, ProjectWizardConfigurationDialogModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(ProjectSettingsMenuViewModel contextViewModel, ProjectWizardConfigurationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ProjectSettingsMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
