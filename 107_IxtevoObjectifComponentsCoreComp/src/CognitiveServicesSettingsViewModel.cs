/*
 * Holds one boolean setting, AutomaticallyOpenQualityAssessmentOutput, and keeps it in step with
 * CognitiveServicesSettingsViewData. CopyFromViewData loads the value through the property setter
 * and CopyToViewData writes it back. Each real change runs validation before it raises
 * PropertyChanged.
 */
#region

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(CognitiveServicesSettingsViewData))]
public partial class CognitiveServicesSettingsViewModel : ValidatingViewModel
{
    private bool _automaticallyOpenQualityAssessmentOutput;

    public bool AutomaticallyOpenQualityAssessmentOutput
    {
        get => this._automaticallyOpenQualityAssessmentOutput;
        // An unchanged value returns early, so neither validation nor a change event runs.
        // Validate comes before FirePropertyChanged, so listeners already see the updated error
        // state.
        set
        {
            if (this._automaticallyOpenQualityAssessmentOutput == value)
            {
                return;
            }

            _ = this._automaticallyOpenQualityAssessmentOutput;

            this._automaticallyOpenQualityAssessmentOutput = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.AutomaticallyOpenQualityAssessmentOutput));
        }
    }

    /// <summary>
    /// The only check is the partial method defined in the other part of this partial class; a
    /// partial method with no implementation would make this call do nothing.
    /// </summary>
    protected override void Validate()
    {
        this.ValidateAutomaticallyOpenQualityAssessmentOutput();
    }

    partial void ValidateAutomaticallyOpenQualityAssessmentOutput();

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException if any other ViewData type is passed in.
        CognitiveServicesSettingsViewData viewDataTyped = (CognitiveServicesSettingsViewData)viewData;

        this.AutomaticallyOpenQualityAssessmentOutput = viewDataTyped.AutomaticallyOpenQualityAssessmentOutput;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        CognitiveServicesSettingsViewData viewDataTyped = (CognitiveServicesSettingsViewData)viewData;

        viewDataTyped.AutomaticallyOpenQualityAssessmentOutput = this.AutomaticallyOpenQualityAssessmentOutput;
    }

    /// <summary>
    /// Yields the model's own id only when it is set, so a model without an id yields nothing.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }
    }
}
