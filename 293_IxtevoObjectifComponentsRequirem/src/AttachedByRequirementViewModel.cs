/*
 * Holds read-only display data about a requirement related to an element: its name, stereotype
 * name, current state name and icon, and the ids of the requirement, its stereotype and its state.
 * CopyFromViewData fills it by pushing each AttachedByRequirementViewData value through an
 * internal setter, so listeners get a property change notification for each value that changed.
 * GetObservedEntityIds exposes whichever ids are set. GetDevianceCommandContextEntityIds supplies
 * the requirement id as the command context.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{

    /// <summary>
    /// A view model for <see cref="AttachedByRequirement">AttachedByRequirement</see> elements.
    /// </summary>
    [ViewModel(typeof(AttachedByRequirementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic, SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class AttachedByRequirementViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Backing fields written only through the internal setters below, which CopyFromViewData
        /// calls; code outside the assembly can read the properties but not set them.
        /// </summary>
        private string _requirementName;
        private string _requirementStereoTypeName;
        private byte[] _requirementCurrentStateIcon;
        private string _requirementCurrentStateName;
        private EntityId _requirementId;
        private EntityId _requirementStereoTypeId;
        private EntityId _requirementCurrentStateId;

        #endregion

        #region Properties

        public string RequirementName
        {
            get
            {
                return _requirementName;
            }

            // Raises a change notification only when the new string differs by value; assigning
            // the same text again does nothing.
            internal set
            {
                if (_requirementName != value)
                {
                    _requirementName = value;
                    FirePropertyChanged(nameof(RequirementName));
                }
            }
        }

        public string RequirementStereoTypeName
        {
            get
            {
                return _requirementStereoTypeName;
            }

            internal set
            {
                if (_requirementStereoTypeName != value)
                {
                    _requirementStereoTypeName = value;
                    FirePropertyChanged(nameof(RequirementStereoTypeName));
                }
            }
        }

        public byte[] RequirementCurrentStateIcon
        {
            get
            {
                return _requirementCurrentStateIcon;
            }

            // Arrays compare by reference here, so a new array holding the same bytes still counts
            // as a change and raises the notification.
            internal set
            {
                if (_requirementCurrentStateIcon != value)
                {
                    _requirementCurrentStateIcon = value;
                    FirePropertyChanged(nameof(RequirementCurrentStateIcon));
                }
            }
        }

        public string RequirementCurrentStateName
        {
            get
            {
                return _requirementCurrentStateName;
            }

            internal set
            {
                if (_requirementCurrentStateName != value)
                {
                    _requirementCurrentStateName = value;
                    FirePropertyChanged(nameof(RequirementCurrentStateName));
                }
            }
        }

        public EntityId RequirementId
        {
            get
            {
                return _requirementId;
            }

            internal set
            {
                // The previous id is kept so the notification can be decided after the field has
                // already been replaced.
                EntityId requirementIdOld = _requirementId;

                _requirementId = value;

                // Notifies when the id goes from null to set, or when it names a different entity.
                // A new id for the same entity that differs only in version is stored without a
                // notification, and the same test is used by the two id setters below.
                if (requirementIdOld == null && _requirementId != null ||
                    requirementIdOld != null && !requirementIdOld.EqualsIgnoreVersion(_requirementId))
                {
                    FirePropertyChanged(nameof(RequirementId));
                }
            }
        }

        public EntityId RequirementStereoTypeId
        {
            get
            {
                return _requirementStereoTypeId;
            }

            internal set
            {
                EntityId requirementStereoTypeIdOld = _requirementStereoTypeId;

                _requirementStereoTypeId = value;

                if (requirementStereoTypeIdOld == null && _requirementStereoTypeId != null ||
                    requirementStereoTypeIdOld != null && !requirementStereoTypeIdOld.EqualsIgnoreVersion(_requirementStereoTypeId))
                {
                    FirePropertyChanged(nameof(RequirementStereoTypeId));
                }
            }
        }

        public EntityId RequirementCurrentStateId
        {
            get
            {
                return _requirementCurrentStateId;
            }

            internal set
            {
                EntityId requirementCurrentStateIdOld = _requirementCurrentStateId;

                _requirementCurrentStateId = value;

                if (requirementCurrentStateIdOld == null && _requirementCurrentStateId != null ||
                    requirementCurrentStateIdOld != null && !requirementCurrentStateIdOld.EqualsIgnoreVersion(_requirementCurrentStateId))
                {
                    FirePropertyChanged(nameof(RequirementCurrentStateId));
                }
            }
        }

        #endregion

        #region Constructors & Initialization
        public AttachedByRequirementViewModel()
        {
        }
        #endregion

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Each assignment goes
        /// through its setter, so every changed value raises its own notification in the order
        /// listed here.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            AttachedByRequirementViewData ownViewData = (AttachedByRequirementViewData)viewData;
            RequirementName = ownViewData.RequirementName;
            RequirementStereoTypeName = ownViewData.RequirementStereoTypeName;
            RequirementCurrentStateIcon = ownViewData.RequirementCurrentStateIcon;
            RequirementCurrentStateName = ownViewData.RequirementCurrentStateName;
            RequirementId = ownViewData.RequirementId;
            RequirementStereoTypeId = ownViewData.RequirementStereoTypeId;
            RequirementCurrentStateId = ownViewData.RequirementCurrentStateId;
        }

        /// <summary>
        /// Lists this view model's own id and the three related ids, skipping any that are null;
        /// with only EntityId and RequirementId set, the sequence has two items.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (RequirementId != null)
            {
                yield return RequirementId;
            }
            if (RequirementStereoTypeId != null)
            {
                yield return RequirementStereoTypeId;
            }
            if (RequirementCurrentStateId != null)
            {
                yield return RequirementCurrentStateId;
            }
        }
        
        /// <summary>
        /// Yields exactly one element, RequirementId, as the context for deviance commands.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return RequirementId;
        }
        
    }
    
}
