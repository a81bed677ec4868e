/*
 * Holds the single on/off choice of whether quality assessment output opens automatically, and
 * moves it between the dialog's view data and the bound view. CopyFromViewData loads the flag
 * through the property setter, so loading also re-runs validation and raises a change
 * notification. CopyToViewData writes the flag back, and the model observes only its own entity
 * id.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(QualityAssessmentOutputSettingsDialogData))]
    public class QualityAssessmentOutputSettingsDialogModel : ValidatingViewModel
    {
        private bool _automaticallyOpenQualityAssessmentOutput;

        public bool AutomaticallyOpenQualityAssessmentOutput
        {
            get
            {
                return _automaticallyOpenQualityAssessmentOutput;
            }

            set
            {
                // Assigning the current value does nothing: there is no validation and no change
                // notification. Validation runs before the notification so listeners see the
                // updated error state.
                if (_automaticallyOpenQualityAssessmentOutput != value)
                {
                    _automaticallyOpenQualityAssessmentOutput = value;
                    Validate();
                    FirePropertyChanged(nameof(AutomaticallyOpenQualityAssessmentOutput));
                }
            }
        }

        public QualityAssessmentOutputSettingsDialogModel()
        {
        }

        protected override void Validate()
        {
            ValidateAutomaticallyOpenQualityAssessmentOutput();
        }

        private void ValidateAutomaticallyOpenQualityAssessmentOutput()
        {
            string error = null;

            SetValidationError(nameof(AutomaticallyOpenQualityAssessmentOutput), error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes view data of any other
            // type.
            var data = (QualityAssessmentOutputSettingsDialogData)viewData;

            AutomaticallyOpenQualityAssessmentOutput = data.AutomaticallyOpenQualityAssessmentOutput;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((QualityAssessmentOutputSettingsDialogData)viewData).AutomaticallyOpenQualityAssessmentOutput = AutomaticallyOpenQualityAssessmentOutput;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no entity id the sequence is empty, so nothing is observed.
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
