/*
 * Carries read-only project context for one history entry: the parent organization, the project
 * and the project's kind. CopyFromViewData in ActivityHistoryEntryViewModel feeds the internal
 * setters. GetObservedEntityIds yields ParentOrganizationId and ProjectId when they are set.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityHistoryEntryViewModel
    {
        #region Properties

        #region ParentOrganizationId

        /// <summary>Gets or sets ParentOrganizationId.</summary>
        public RiaFramework.RiaViewData.EntityId ParentOrganizationId
        {
            get
            {
                return _parentOrganizationId;
            }

            // Stores the value first. It then notifies only when an id appears where there was
            // none, or when EqualsIgnoreVersion reports a different entity. A new version of the
            // same entity is kept without a notification.
            internal set
            {
                var previousParentOrganizationId = _parentOrganizationId;
                _parentOrganizationId = value;
                if ((previousParentOrganizationId == null && _parentOrganizationId != null) || (previousParentOrganizationId != null && !previousParentOrganizationId.EqualsIgnoreVersion(_parentOrganizationId)))
                {
                    FirePropertyChanged(nameof(ParentOrganizationId));
                }
            }
        }

        #endregion

        #region ProjectProjectKind

        /// <summary>Gets ProjectProjectKind.</summary>
        public EntityComponent.EntityEnums.ProjectKind ProjectProjectKind
        {
            get
            {
                return _projectProjectKind;
            }

            // Enum values compare by value, so reassigning the same kind raises nothing.
            internal set
            {
                if (_projectProjectKind != value)
                {
                    _projectProjectKind = value;
                    FirePropertyChanged(nameof(ProjectProjectKind));
                }
            }
        }

        #endregion

        #region ProjectId

        /// <summary>Gets ProjectId.</summary>
        public RiaFramework.RiaViewData.EntityId ProjectId
        {
            get
            {
                return _projectId;
            }

            internal set
            {
                var previousProjectId = _projectId;
                _projectId = value;
                if ((previousProjectId == null && _projectId != null) || (previousProjectId != null && !previousProjectId.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged(nameof(ProjectId));
                }
            }
        }

        #endregion

        #endregion
        #region Fields

        /// <summary>
        /// Both id fields start as null, so GetObservedEntityIds yields neither until
        /// CopyFromViewData assigns them.
        /// </summary>
        private RiaFramework.RiaViewData.EntityId _parentOrganizationId = null;
        private EntityComponent.EntityEnums.ProjectKind _projectProjectKind;
        private RiaFramework.RiaViewData.EntityId _projectId = null;

        #endregion
    }
}
