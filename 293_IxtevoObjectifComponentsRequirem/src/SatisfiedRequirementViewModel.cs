/*
 * Holds one satisfied requirement: its name, stereotype name and stereotype hierarchy, a client
 * element id, RequirementtId and the stereotype id. CopyFromViewData sets all six through their
 * setters, while CopyToViewData writes back only the name, client element id, RequirementtId and
 * stereotype id, leaving stereotype name and hierarchy one-way. Id setters compare with
 * EqualsIgnoreVersion, so a version-only difference is stored without raising PropertyChanged.
 * Each validator passes a null message, so Validate clears the errors of all six properties. The
 * observed ids and the deviance command context come from the same id properties.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>Kravställt krav</summary>
    [ViewModel(typeof(SatisfiedRequirementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class SatisfiedRequirementViewModel : ValidatingViewModel
    {
        private string _requirementName;
        /// <summary>Namn på det kravställda kravet</summary>
        public string RequirementName
        {
            get => _requirementName;
            // Validates and notifies only when the name text changes, compared by ordinal value.
            set
            {
                if (_requirementName != value)
                {
                    _requirementName = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        private string _requirementStereoTypeName;
        /// <summary>Namn på stereotypen till det kravställda kravet</summary>
        public string RequirementStereoTypeName
        {
            get => _requirementStereoTypeName;
            // Internal and without validation, unlike the name setter above.
            internal set
            {
                if (_requirementStereoTypeName != value)
                {
                    _requirementStereoTypeName = value;
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _clientElementId;
        /// <summary>Klientens element-id</summary>
        public EntityId ClientElementId
        {
            get => _clientElementId;
            // Stores and validates on every assignment; notification fires on null to id, or when
            // ids differ ignoring version.
            set
            {
                EntityId oldValue = _clientElementId;
                _clientElementId = value;

                Validate();

                if (oldValue == null && _clientElementId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _requirementtId;
        /// <summary>Id på det kravställda kravet</summary>
        public EntityId RequirementtId
        {
            get => _requirementtId;
            // Same pattern; for example, RequirementtId X at one version replaced by X at a newer
            // version is stored and validated but raises no notification.
            set
            {
                EntityId oldValue = _requirementtId;
                _requirementtId = value;

                Validate();

                if (oldValue == null && _requirementtId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementtId))
                {
                    FirePropertyChanged();
                }
            }
        }
        private EntityId _requirementStereoTypeId;
        /// <summary>Id för stereotypen till det kravställda kravet</summary>
        public EntityId RequirementStereoTypeId
        {
            get => _requirementStereoTypeId;
            // Same store, validate, compare sequence as the other id setters.
            set
            {
                EntityId oldValue = _requirementStereoTypeId;
                _requirementStereoTypeId = value;

                Validate();

                if (oldValue == null && _requirementStereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementStereoTypeId))
                {
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Runs six validators, one per property, so every call clears all six error entries.
        /// </summary>
        protected override void Validate()
        {
            ValidateRequirementName();
            ValidateRequirementStereoTypeName();
            ValidateClientElementId();
            ValidateRequirementtId();
            ValidateRequirementStereoTypeId();
            ValidateRequirementStereoTypeHierarchy();
        }

        private void ValidateRequirementName()
        {
            string? errorMessage = null;
            SetValidationError(nameof(RequirementName), errorMessage);
        }

        private void ValidateClientElementId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(ClientElementId), errorMessage);
        }

        private void ValidateRequirementtId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(RequirementtId), errorMessage);
        }

        private void ValidateRequirementStereoTypeId()
        {
            string? errorMessage = null;
            SetValidationError(nameof(RequirementStereoTypeId), errorMessage);
        }

        /// <summary>
        /// A single copy runs Validate three to five times: always from ClientElementId,
        /// RequirementtId and RequirementStereoTypeId, plus once each from RequirementName and
        /// RequirementStereoTypeHierarchy when their text changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SatisfiedRequirementViewData myViewData = (SatisfiedRequirementViewData)viewData;

            RequirementName = myViewData.RequirementName;
            RequirementStereoTypeName = myViewData.RequirementStereoTypeName;
            ClientElementId = myViewData.ClientElementId;
            RequirementtId = myViewData.RequirementtId;
            RequirementStereoTypeId = myViewData.RequirementStereoTypeId;
            RequirementStereoTypeHierarchy = myViewData.RequirementStereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast requires the matching view data type and throws InvalidCastException for
            // any other.
            SatisfiedRequirementViewData myViewData = (SatisfiedRequirementViewData)viewData;

            myViewData.RequirementName = RequirementName;
            myViewData.ClientElementId = ClientElementId;
            myViewData.RequirementtId = RequirementtId;
            myViewData.RequirementStereoTypeId = RequirementStereoTypeId;
        }

        /// <summary>
        /// Collects the non-null ids, starting with this model's own entity; stereotype name and
        /// hierarchy are strings and are not observed.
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

            if (RequirementtId != null)
            {
                yield return RequirementtId;
            }

            if (RequirementStereoTypeId != null)
            {
                yield return RequirementStereoTypeId;
            }
        }

        private void ValidateRequirementStereoTypeName()
        {
            string? errorMessage = null;
            SetValidationError(nameof(RequirementStereoTypeName), errorMessage);
        }

        private string _requirementStereoTypeHierarchy;
        /// <summary>Stereotyphierarki för det kravställda kravet</summary>
        public string RequirementStereoTypeHierarchy
        {
            // Validates and notifies only when the hierarchy text changes; it is still set last in
            // CopyFromViewData.
            get => _requirementStereoTypeHierarchy;
            set
            {
                if (_requirementStereoTypeHierarchy != value)
                {
                    _requirementStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateRequirementStereoTypeHierarchy()
        {
            string? errorMessage = null;
            SetValidationError(nameof(RequirementStereoTypeHierarchy), errorMessage);
        }

        /// <summary>
        /// Yields RequirementtId without a null check, so the sequence always has exactly one
        /// element, even when no requirement id is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return RequirementtId;
        }
    }
}
