/*
 * Supplies the validation for AutomaticallyOpenQualityAssessmentOutput, which always records a
 * null error for that property.
 */
#region


#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

public partial class CognitiveServicesSettingsViewModel
{
    partial void ValidateAutomaticallyOpenQualityAssessmentOutput()
    {
        const string validationError = null;

        this.SetValidationError(nameof(this.AutomaticallyOpenQualityAssessmentOutput), validationError);
    }
}
