/*
 * Holds two view-level settings of the backlog: the stereotype hierarchy string and the settings
 * child model. Each setter acts only when the value really changes. It then reruns the full
 * `Validate` pass before raising change notifications, so listeners see up-to-date errors.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    public partial class RequirementsBacklogViewModel
    {
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    // The string indexer serves "StereoTypeHierarchy" as a key, so bindings that
                    // go through `Item[]` must refresh too.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;

            SetValidationError("StereoTypeHierarchy", validationError);
        }

        private ActivityBacklogSettingsViewModel _viewSettings;
        public ActivityBacklogSettingsViewModel ViewSettings
        {
            get { return _viewSettings; }
            set
            {
                if (_viewSettings != value)
                {
                    _viewSettings = value;

                    // Links the new settings model back to this backlog; assigning null skips this
                    // step.
                    _viewSettings?.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("ViewSettings");
                }
            }
        }
        private void ValidateViewSettings()
        {
            string validationError = null;

            // Always records null, which clears any error for `ViewSettings`.
            SetValidationError("ViewSettings", validationError);
        }
    }
}
