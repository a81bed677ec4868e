/*
 * Names the two steps of the derive-requirements wizard, settings first.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums
{
    public enum DeriveRequirementsFromProjectDialogWizardStep
    {
        SettingsStep,

        RequirementsDeriveStep
    }
}
