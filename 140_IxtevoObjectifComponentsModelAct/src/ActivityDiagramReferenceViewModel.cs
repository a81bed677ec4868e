/*
 * Presents a reference to an activity diagram, with its name, stereotype name and stereotype
 * hierarchy, as a validating view model tied to ActivityDiagramReferenceViewData. CopyFromViewData
 * fills every property through its setter, so each changed value raises its property-changed
 * notification, while CopyToViewData writes back only the two entity ids. Setting either id or the
 * hierarchy reruns Validate, which clears the error held for each of the five properties. The
 * non-null ids make up the observed-entity list, and the diagram id alone forms the deviance
 * command context.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Registers this class as the view model for ActivityDiagramReferenceViewData and enables only
    /// the Generic extended command kind.
    /// </summary>
    [ViewModel(typeof(ActivityDiagramReferenceViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Generic)]
    public class ActivityDiagramReferenceViewModel : ValidatingViewModel
    {
        public ActivityDiagramReferenceViewModel() { }

        private string _name;
        private string _stereoTypeName;
        private EntityId _activityDiagramId;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        public string Name
        {
            get => _name;
            // Settable only inside the assembly; unlike the id setters, it raises the notification
            // only on a real change and never runs Validate.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged();
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged();
                }
            }
        }

        public EntityId ActivityDiagramId
        {
            get => _activityDiagramId;
            // Validate runs before the change test. The notification fires when the id goes from
            // null to a value, or when the old id is not EqualsIgnoreVersion to the new one; so
            // the same entity at a newer version, or null replaced by null, stays silent.
            set
            {
                EntityId oldValue = _activityDiagramId;
                _activityDiagramId = value;
                Validate();
                if ((oldValue == null && _activityDiagramId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityDiagramId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Every check below sets a null error, so a full pass clears any validation error held for
        /// these five properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateActivityDiagramId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateActivityDiagramId()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityDiagramId), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type. Each value goes
            // through its setter, so notifications and validation run for every field that
            // changes.
            ActivityDiagramReferenceViewData data = (ActivityDiagramReferenceViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            ActivityDiagramId = data.ActivityDiagramId;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityDiagramReferenceViewData data = (ActivityDiagramReferenceViewData)viewData;
            // Only the ids travel back; Name, StereoTypeName and StereoTypeHierarchy are read from
            // the view data but never written to it.
            data.ActivityDiagramId = ActivityDiagramId;
            data.StereoTypeId = StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids in fixed order: this model's own id, the diagram id, then the
            // stereotype id, skipping any that are null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ActivityDiagramId != null)
            {
                yield return ActivityDiagramId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yielded as it stands, with no null filter, unlike in GetObservedEntityIds.
            yield return ActivityDiagramId;
        }

        public override bool IsReferenceViewModel => true;
    }
}
