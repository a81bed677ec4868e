/*
 * Holds one owning-stakeholder entry, mirrored from and to OwningStakeholdersViewData. The entry
 * is a weight, a source stakeholder's name, id and identifier, a server element id, and a
 * stereotype name and id. CopyFromViewData pushes each field through its setter, so most
 * assignments rerun the full Validate and may raise a change notification. The only rule is on the
 * weight: a negative value gets a localized error, and every other validator writes a null error.
 * Entity-id properties detect changes while ignoring version. Non-null ids are reported as
 * observed entities, and the source stakeholder id alone is the deviance-command context.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// ViewModel for OwningStakeholdersViewData.
    /// </summary>
    [ViewModel(typeof (OwningStakeholdersViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class OwningStakeholdersViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OwningStakeholdersViewModel" /> class.
        /// </summary>
        public OwningStakeholdersViewModel()
        { }

        /// <summary>
        /// Valid only at zero or above; ValidateWeight flags any negative value.
        /// </summary>
        private long _weight;

        /// <summary>
        /// Weight property.
        /// </summary>
        public long Weight
        {
            get { return _weight; }
            set
            {
                // Compares by value, so writing the same weight again neither revalidates nor
                // notifies.
                if (_weight != value)
                {
                    var oldValue = _weight;
                    _weight = value;
                    Validate();
                    FirePropertyChanged(nameof(Weight));
                }
            }
        }

        private string _sourceStakeholderName;

        /// <summary>
        /// SourceStakeholderName property.
        /// </summary>
        public string SourceStakeholderName
        {
            get { return _sourceStakeholderName; }
            set
            {
                // String inequality compares content, so assigning an equal string held in a
                // different instance is ignored.
                if (_sourceStakeholderName != value)
                {
                    var oldValue = _sourceStakeholderName;
                    _sourceStakeholderName = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceStakeholderName));
                }
            }
        }

        private EntityId _sourceStakeholderId;

        /// <summary>
        /// SourceStakeholderId property.
        /// </summary>
        public EntityId SourceStakeholderId
        {
            get { return _sourceStakeholderId; }
            set
            {
                EntityId oldValue = _sourceStakeholderId;
                // The field is always overwritten and revalidated, even when the notification
                // below is suppressed.
                _sourceStakeholderId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when the new id differs from
                // the old one ignoring version. Example: old id for an entity at version 3 and new
                // id for the same entity at version 4. The field takes the version-4 id, but no
                // event fires. Null replaced by null fires nothing.
                if ((oldValue == null && _sourceStakeholderId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceStakeholderId)))
                {
                    FirePropertyChanged(nameof(SourceStakeholderId));
                }
            }
        }

        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override void Validate()
        {
            // Every property validator runs on any single change, so the error set always reflects
            // all current values, not only the edited one.
            ValidateWeight();
            ValidateSourceStakeholderName();
            ValidateSourceStakeholderId();
            ValidateServerElementId();
            ValidateSourceStakeholderIdentifier();
            ValidateStakeholderStereoTypeName();
            ValidateStakeholderStereoTypeId();
        }
        private void ValidateWeight()
        {
            string error = null;
            // Example: Weight -1 sets the localized ValidationError_Weight message; 0 or 5 leaves
            // the error null.
            if (_weight < 0L)
            {
                error = LocalizationService.Localize("ValidationError_Weight");
            }
            // Called even when there is no error, so a weight that returns to zero or above
            // replaces the earlier error with null.
            SetValidationError(nameof(Weight), error);
        }
        private void ValidateSourceStakeholderName()
        {
            string error = null;
            SetValidationError(nameof(SourceStakeholderName), error);
        }
        private void ValidateSourceStakeholderId()
        {
            string error = null;
            SetValidationError(nameof(SourceStakeholderId), error);
        }

        /// <summary>
        /// See base class for overview.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedData = (OwningStakeholdersViewData)viewData;
            // Each assignment goes through its setter, so Validate can run several times during
            // one copy. The two stereotype setters at the end do not validate.
            Weight = typedData.Weight;
            SourceStakeholderName = typedData.SourceStakeholderName;
            SourceStakeholderId = typedData.SourceStakeholderId;
            ServerElementId = typedData.ServerElementId;
            SourceStakeholderIdentifier = typedData.SourceStakeholderIdentifier;
            StakeholderStereoTypeName = typedData.StakeholderStereoTypeName;
            StakeholderStereoTypeId = typedData.StakeholderStereoTypeId;
        }

        /// <summary>
        /// See base class for overview
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            OwningStakeholdersViewData typedViewData = (OwningStakeholdersViewData)viewData;

            // Only weight, source name, source id, server element id and identifier are written
            // back. The stereotype name and id reach this model only from view data or the
            // internal setters.
            typedViewData.Weight = Weight;
            typedViewData.SourceStakeholderName = SourceStakeholderName;
            typedViewData.SourceStakeholderId = SourceStakeholderId;
            typedViewData.ServerElementId = ServerElementId;
            typedViewData.SourceStakeholderIdentifier = SourceStakeholderIdentifier;
        }

        /// <summary>
        /// See base class overview
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields each non-null id in a fixed order: own entity, source stakeholder, server
            // element, stereotype. Nulls are skipped, so a model with no ids set yields nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceStakeholderId != null)
            {
                yield return SourceStakeholderId;
            }

            if (ServerElementId != null)
            {
                yield return ServerElementId;
            }

            if (StakeholderStereoTypeId != null)
            {
                yield return StakeholderStereoTypeId;
            }
        }

        private EntityId _serverElementId;

        /// <summary>
        /// ServerElementId property.
        /// </summary>
        public EntityId ServerElementId
        {
            get { return _serverElementId; }
            set
            {
                EntityId oldValue = _serverElementId;
                _serverElementId = value;
                Validate();
                // Same version-ignoring change rule as SourceStakeholderId: the field updates, but
                // a version-only change raises no notification.
                if ((oldValue == null && _serverElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
                {
                    FirePropertyChanged(nameof(ServerElementId));
                }
            }
        }
        private void ValidateServerElementId()
        {
            string error = null;
            SetValidationError(nameof(ServerElementId), error);
        }

        private string _sourceStakeholderIdentifier;

        /// <summary>
        /// SourceStakeholderIdentifier property.
        /// </summary>
        public string SourceStakeholderIdentifier
        {
            get { return _sourceStakeholderIdentifier; }
            set
            {
                if (_sourceStakeholderIdentifier != value)
                {
                    var oldValue = _sourceStakeholderIdentifier;
                    _sourceStakeholderIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceStakeholderIdentifier));
                }
            }
        }
        private void ValidateSourceStakeholderIdentifier()
        {
            string error = null;
            SetValidationError(nameof(SourceStakeholderIdentifier), error);
        }

        private string _stakeholderStereoTypeName;

        /// <summary>
        /// StakeholderStereoTypeName property.
        /// </summary>
        public string StakeholderStereoTypeName
        {
            get { return _stakeholderStereoTypeName; }
            internal set
            {
                // The internal setter raises a notification on change but does not call Validate.
                if (_stakeholderStereoTypeName != value)
                {
                    _stakeholderStereoTypeName = value;
                    FirePropertyChanged(nameof(StakeholderStereoTypeName));
                }
            }
        }

        private EntityId _stakeholderStereoTypeId;

        /// <summary>
        /// StakeholderStereoTypeId property.
        /// </summary>
        public EntityId StakeholderStereoTypeId
        {
            get { return _stakeholderStereoTypeId; }
            internal set
            {
                EntityId oldValue = _stakeholderStereoTypeId;
                _stakeholderStereoTypeId = value;
                // Compared ignoring version like the other ids. Unlike them, this setter skips
                // Validate.
                if ((oldValue == null && _stakeholderStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stakeholderStereoTypeId)))
                {
                    FirePropertyChanged(nameof(StakeholderStereoTypeId));
                }
            }
        }
        private void ValidateStakeholderStereoTypeName()
        {
            string error = null;

            // Writes a null error, so the stereotype name never reports a validation problem.
            SetValidationError(nameof(StakeholderStereoTypeName), error);
        }
        private void ValidateStakeholderStereoTypeId()
        {
            string error = null;

            // Writes a null error for the stereotype id as well.
            SetValidationError(nameof(StakeholderStereoTypeId), error);
        }
        internal void SetStakeholderStereoTypeName(string stereotypeName)
        {
            // Goes through the property, so a notification fires only when the name actually
            // changes.
            StakeholderStereoTypeName = stereotypeName;
        }

        /// <summary>
        /// See base class overview
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Supplies exactly one id, the source stakeholder's, as the context for deviance
            // commands, independent of EntityId.
            yield return SourceStakeholderId;
        }
    }
}
