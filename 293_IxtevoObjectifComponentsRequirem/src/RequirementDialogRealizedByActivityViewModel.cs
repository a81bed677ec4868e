/*
 * Holds one activity that realizes a requirement in the requirement dialog: client and server
 * element ids, a hit stereotype id, and the activity's name, id, stereotype name, stereotype id
 * and stereotype hierarchy. CopyFromViewData fills all eight properties through their setters,
 * while CopyToViewData writes back only the two element ids. The id setters compare with
 * EqualsIgnoreVersion, so an id that differs only in version is stored without raising
 * PropertyChanged. Each validator clears its property's error, so Validate clears all eight.
 * Internal Set methods let other code in the assembly set the owner id and activity details.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>Kravdialog: Realiseras av aktivitet</summary>
    [ViewModel(typeof(RequirementDialogRealizedByActivityViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementDialogRealizedByActivityViewModel : ValidatingViewModel
    {
        private EntityId _clientElementId;
        /// <summary>Klientens element-id</summary>
        public EntityId ClientElementId
        {
            get => _clientElementId;
            // The field is overwritten and Validate runs on every assignment, even an unchanged
            // one; only notification depends on the comparison. For example, null to null raises
            // nothing, null to an id raises, and id A at one version to A at another version is
            // stored silently.
            set
            {
                EntityId oldValue = _clientElementId;
                _clientElementId = value;

                Validate();

                // When the new value is null and the old one is not, the event depends on how
                // EqualsIgnoreVersion treats a null argument.
                if (oldValue == null && _clientElementId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _serverElementId;
        /// <summary>Serverns element-id</summary>
        public EntityId ServerElementId
        {
            get => _serverElementId;
            // Same store, validate, then compare order as ClientElementId.
            set
            {
                EntityId oldValue = _serverElementId;
                _serverElementId = value;

                Validate();

                if (oldValue == null && _serverElementId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _stereoTypeId;
        /// <summary>Stereotyp på aktivitetskrav-träffen</summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            // Internal and, unlike the element ids, runs no validation; only the
            // version-insensitive comparison decides notification.
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if (oldValue == null && _stereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private string _activityName;
        /// <summary>Aktivitetens namn</summary>
        public string ActivityName
        {
            get => _activityName;
            internal set
            {
                // String != compares by ordinal value, so a change in case alone counts as a
                // change.
                if (_activityName != value)
                {
                    _activityName = value;
                    FirePropertyChanged();
                }
            }
        }
        private string _activityStereoTypeName;
        /// <summary>Stereotyp på aktiviteten</summary>
        public string ActivityStereoTypeName
        {
            get => _activityStereoTypeName;
            internal set
            {
                if (_activityStereoTypeName != value)
                {
                    _activityStereoTypeName = value;
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _activityId;
        /// <summary>Aktivitetens id</summary>
        public EntityId ActivityId
        {
            get => _activityId;
            internal set
            {
                EntityId oldValue = _activityId;
                _activityId = value;

                if (oldValue == null && _activityId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _activityStereoTypeId;
        /// <summary>Aktivitetens stereotyp id</summary>
        public EntityId ActivityStereoTypeId
        {
            get => _activityStereoTypeId;
            internal set
            {
                EntityId oldValue = _activityStereoTypeId;
                _activityStereoTypeId = value;

                if (oldValue == null && _activityStereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_activityStereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private string _activityStereoTypeHierarchy;
        /// <summary>Aktivitetens stereotyphierarki</summary>
        public string ActivityStereoTypeHierarchy
        {
            get => _activityStereoTypeHierarchy;
            // Public and validates, unlike the other activity setters, and only when the text
            // actually changes.
            set
            {
                if (_activityStereoTypeHierarchy != value)
                {
                    _activityStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Runs all eight validators in property order; each passes a null message, so any call
        /// clears the errors for all eight properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateClientElementId();
            ValidateServerElementId();
            ValidateStereoTypeId();
            ValidateActivityName();
            ValidateActivityStereoTypeName();
            ValidateActivityId();
            ValidateActivityStereoTypeId();
            ValidateActivityStereoTypeHierarchy();
        }

        private void ValidateClientElementId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ClientElementId), errorMessage);
        }

        private void ValidateServerElementId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ServerElementId), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        private void ValidateActivityName()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ActivityName), errorMessage);
        }

        private void ValidateActivityStereoTypeName()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ActivityStereoTypeName), errorMessage);
        }

        private void ValidateActivityId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ActivityId), errorMessage);
        }

        private void ValidateActivityStereoTypeId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ActivityStereoTypeId), errorMessage);
        }

        private void ValidateActivityStereoTypeHierarchy()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ActivityStereoTypeHierarchy), errorMessage);
        }

        /// <summary>
        /// Every value goes through its setter, so each may raise its own notification; the
        /// ClientElementId and ServerElementId setters always call Validate, and the hierarchy
        /// setter calls it when the text changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementDialogRealizedByActivityViewData myViewData = (RequirementDialogRealizedByActivityViewData)viewData;

            ClientElementId = myViewData.ClientElementId;
            ServerElementId = myViewData.ServerElementId;
            StereoTypeId = myViewData.StereoTypeId;
            ActivityName = myViewData.ActivityName;
            ActivityStereoTypeName = myViewData.ActivityStereoTypeName;
            ActivityId = myViewData.ActivityId;
            ActivityStereoTypeId = myViewData.ActivityStereoTypeId;
            ActivityStereoTypeHierarchy = myViewData.ActivityStereoTypeHierarchy;
        }

        /// <summary>
        /// Only the two element ids go back to view data; the activity and stereotype values flow
        /// one way, from view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementDialogRealizedByActivityViewData myViewData = (RequirementDialogRealizedByActivityViewData)viewData;

            myViewData.ClientElementId = ClientElementId;
            myViewData.ServerElementId = ServerElementId;
        }

        /// <summary>
        /// Gathers every non-null id, starting with this model's own; the names and the hierarchy
        /// string are plain text and are not observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ClientElementId != null)
            {
                yield return ClientElementId;
            }

            if (ServerElementId != null)
            {
                yield return ServerElementId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (ActivityId != null)
            {
                yield return ActivityId;
            }

            if (ActivityStereoTypeId != null)
            {
                yield return ActivityStereoTypeId;
            }
        }

        /// <summary>
        /// Sets OwnerEntityId, inherited from the base view model, from code inside the assembly.
        /// </summary>
        internal void SetOwnerEntityId(EntityId ownerEntityId)
        {
            OwnerEntityId = ownerEntityId;
        }

        internal void SetActivityName(string activityName)
        {
            ActivityName = activityName;
        }

        internal void SetActivityId(EntityId activityEntityId)
        {
            ActivityId = activityEntityId;
        }

        internal void SetActivityStereoTypeName(string activityStereotypeName)
        {
            ActivityStereoTypeName = activityStereotypeName;
        }

        /// <summary>
        /// Yields ActivityId without a null check, so the sequence always has exactly one element,
        /// even when no activity id is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return ActivityId;
        }
    }
}
