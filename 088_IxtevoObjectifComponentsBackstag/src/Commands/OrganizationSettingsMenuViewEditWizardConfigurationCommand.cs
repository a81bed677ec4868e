/*
 * Opens the organization wizard configuration dialog from the organization settings menu. It is
 * built on UpdateViewWithDialogCmd with OrganizationWizardConfigurationDialogModel as the input
 * model, and both overrides only forward to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Ändern von Organisations-Einstellungen
    /// </summary>
    [CommandPosition(300)]
    public class OrganizationSettingsMenuViewEditWizardConfigurationCommand : UpdateViewWithDialogCmd<OrganizationSettingsMenuViewModel, OrganizationWizardConfigurationDialogModel>
    {
        /// <summary>
        /// Returns the base class decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(OrganizationSettingsMenuViewModel contextViewModel, OrganizationWizardConfigurationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Adds nothing to the base Execute; the call is forwarded as is.
        /// </summary>
        public override void Execute(OrganizationSettingsMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
