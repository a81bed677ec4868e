/*
 * Moves the derive-requirements wizard back to its settings step. Execute first resets the
 * dialog's operation status and then sets ExecutedStep to SettingsStep. It changes no other state,
 * and the command requires write access.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DeriveRequirementsFromProjectDialogSetSettingsStepCommand :
        ViewModelCommand<DeriveRequirementsFromProjectDialogModel>
    {
        #region State

        #endregion State

        #region Methods

        public override void Execute(DeriveRequirementsFromProjectDialogModel contextViewModel, object? contextView)
        {
            // The reset comes before the step change, so the settings step starts without any
            // status left from an earlier run.
            contextViewModel.ResetOperationStatus();
            contextViewModel.ExecutedStep = DeriveRequirementsFromProjectDialogWizardStep.SettingsStep;
        }

        #endregion Methods
    }
}
