/*
 * Presents one context-element row of the value-stream backlog dialog and keeps it in sync with a
 * CreateValueStreamsDialogBacklogContextViewData. CopyFromViewData loads every field through the
 * property setters, so each load runs that property's framework hook, Validate and change
 * notification. CopyToViewData writes back only the editable subset. After loading, the row
 * subscribes to its parent CreateValueStreamsDialogBacklogAssignmentViewModel, so the parent must
 * already be set when data is copied in. Through that subscription IsSelectedInSourceValueStreams
 * follows whether the parent's SelectedBacklog is this row's context element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with
    /// CreateValueStreamsDialogBacklogContextViewData, the type that both copy methods cast their
    /// argument to, so any other ViewData type makes those casts throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(CreateValueStreamsDialogBacklogContextViewData))]
    public class CreateValueStreamsDialogBacklogContextViewModel : ValidatingViewModel
    {
        #region Public Properties

        // AUTO-GENERATED PROPERTIES
        private bool _hierarchical = false;
        /// <summary>
        /// Data-property pattern: on a real change it stores the value, reports new and old values
        /// to AssignDataProperty, revalidates and then notifies. Position and StereoTypeHierarchy
        /// repeat it.
        /// </summary>
        public bool Hierarchical
        {
            get { return _hierarchical; }
            set
            {
                // The guard makes a same-value assignment do nothing: setting false while already
                // false skips the framework hook, validation and the event.
                if (_hierarchical != value)
                {
                    // The previous value must be read before the field is overwritten, because
                    // AssignDataProperty receives both the new and the old value.
                    var oldValue = _hierarchical; // required for AssignDataProperty marco
                    _hierarchical = value;
                    AssignDataProperty(_hierarchical, oldValue, nameof(Hierarchical)); // required for AssignDataProperty marco
                    // Validate reruns every validator, not just this property's, so each change
                    // refreshes all validation entries.
                    Validate();
                    FirePropertyChanged("Hierarchical");
                }
            }
        }

        private bool _isSource = false;
        public bool IsSource
        {
            get { return _isSource; }
            set
            {
                if (_isSource != value)
                {
                    var oldValue = _isSource; // required for AssignDataProperty marco
                    _isSource = value;
                    AssignDataProperty(_isSource, oldValue, nameof(IsSource)); // required for AssignDataProperty marco
                    Validate();
                    FirePropertyChanged("IsSource");
                }
            }
        }

        private string _contextElementName;
        /// <summary>
        /// Only CopyFromViewData fills this, and CopyToViewData never writes it back, so it has no
        /// AssignDataProperty call and no validation step.
        /// </summary>
        public string ContextElementName
        {
            get { return _contextElementName; }
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value; // readonly property (set via Ria)
                    FirePropertyChanged("ContextElementName");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value; // readonly property (set via Ria)
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private long _position = 0;
        /// <summary>
        /// Same flow as Hierarchical, compared as a long.
        /// </summary>
        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    var oldValue = _position; // required for AssignDataProperty marco
                    _position = value;
                    AssignDataProperty(_position, oldValue, nameof(Position)); // required for AssignDataProperty marco
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        private EntityId _contextElementId = null;
        /// <summary>
        /// Unlike the data properties, this setter has no equality guard. It always stores the
        /// value and runs AssignTransientProperty and Validate, and the comparison below only
        /// decides whether to notify.
        /// </summary>
        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            set
            {
                var oldValue = _contextElementId;
                _contextElementId = value;
                AssignTransientProperty(); // required AssignTransientProperty macro
                Validate();
                // Since && binds tighter than ||, this fires when the id goes from null to
                // non-null, or when a non-null old id differs ignoring version. Null to null fires
                // nothing, and an id that changes only its version, such as X v1 to X v2, also
                // fires nothing.
                if ((oldValue == null) && (_contextElementId != null) || (oldValue != null) && (!oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        private EntityId _stereoTypeId = null;
        /// <summary>
        /// Same transient-id flow as ContextElementId: stored and validated on every assignment,
        /// notified only on a version-insensitive change.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                AssignTransientProperty(); // required AssignTransientProperty macro
                Validate();
                if ((oldValue == null) && (_stereoTypeId != null) || (oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private EntityId _elementPositionId = null;
        /// <summary>
        /// Same transient-id flow as ContextElementId.
        /// </summary>
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            set
            {
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                AssignTransientProperty(); // required AssignTransientProperty macro
                Validate();
                if ((oldValue == null) && (_elementPositionId != null) || (oldValue != null) && (!oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        // CUSTOM PROPERTIES

        private bool _isSelectedInSourceValueStreams = false;
        /// <summary>
        /// View-only flag that never comes from view data. Only the parent subscription below sets
        /// it, so it skips AssignDataProperty and Validate.
        /// </summary>
        public bool IsSelectedInSourceValueStreams
        {
            get { return _isSelectedInSourceValueStreams; }
            set
            {
                if (_isSelectedInSourceValueStreams != value)
                {
                    _isSelectedInSourceValueStreams = value;
                    FirePropertyChanged("IsSelectedInSourceValueStreams");
                }
            }
        }

        /// <summary>
        /// Recomputed from the service on every read, and no change event is raised for it.
        /// Bindings therefore only refresh when something else prompts them.
        /// </summary>
        public bool IsContextElementInDifferentSessionContext
        {
            get
            {
                return !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(ContextElementId);
            }
        }

        #endregion


        #region Validation

        /// <summary>
        /// Runs all thirteen validators in a fixed order. Each one records a null error for its
        /// property, so validation never reports a problem here.
        /// </summary>
        protected override void Validate()
        {
            ValidateHierarchical();
            ValidateIsSource();
            ValidateContextElementName();
            ValidateStereoTypeName();
            ValidatePosition();
            ValidateContextElementId();
            ValidateStereoTypeId();
            ValidateElementPositionId();
            ValidateStereoTypeHierarchy();
            ValidateIsSelectedInSourceValueStreams();
            ValidateProjectId();
            ValidateProjectName();
            ValidateProjectStereoTypeHierarchy();
        }

        /// <summary>
        /// Records a null error, clearing any earlier entry for this property; every validator in
        /// this file does the same.
        /// </summary>
        private void ValidateHierarchical()
        {
            string error = null;
            SetValidationError("Hierarchical", error);
        }

        private void ValidateIsSource()
        {
            string error = null;
            SetValidationError("IsSource", error);
        }

        private void ValidateContextElementName()
        {
            string error = null;
            SetValidationError("ContextElementName", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateContextElementId()
        {
            string error = null;
            SetValidationError("ContextElementId", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateElementPositionId()
        {
            string error = null;
            SetValidationError("ElementPositionId", error);
        }

        #endregion


        #region Data -> View

        /// <summary>
        /// Assigning through the setters rather than the fields means each property runs its own
        /// hook, validation and notification during loading.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogBacklogContextViewData)viewData;

            Hierarchical = data.Hierarchical;
            IsSource = data.IsSource;
            ContextElementName = data.ContextElementName;
            StereoTypeName = data.StereoTypeName;
            Position = data.Position;
            // The id setters revalidate on every assignment but raise change events only when the
            // id differs ignoring version.
            ContextElementId = data.ContextElementId;
            StereoTypeId = data.StereoTypeId;
            ElementPositionId = data.ElementPositionId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            ProjectId = data.ProjectId;
            ProjectName = data.ProjectName;
            ProjectStereoTypeHierarchy = data.ProjectStereoTypeHierarchy;

            // Must come after the fields are filled and needs the parent already attached. Each
            // call subscribes one more handler to the parent.
            ObserveIsSelectedInSourceValueStreams();
        }

        /// <summary>
        /// Throws InvalidOperationException when no parent of type
        /// CreateValueStreamsDialogBacklogAssignmentViewModel is found.
        /// </summary>
        internal void ObserveIsSelectedInSourceValueStreams()
        {
            var parentAssignmentView = GetParentViewModel<CreateValueStreamsDialogBacklogAssignmentViewModel>();
            if (parentAssignmentView == null)
            {
                throw new InvalidOperationException("ParentViewModel must be assigned befor it can be observed");
            }

            parentAssignmentView.PropertyChanged += (s, e) =>
            {
                // Reacts only to SelectedBacklog changes with a non-null selection. When the
                // selection is cleared to null, the flag keeps its last value.
                if (e.PropertyName == nameof(parentAssignmentView.SelectedBacklog) && (parentAssignmentView.SelectedBacklog != null))
                {
                    // Compares ignoring version, so a selected backlog with the same id at a newer
                    // version still marks this row as selected.
                    IsSelectedInSourceValueStreams = parentAssignmentView.SelectedBacklog.EntityId.EqualsIgnoreVersion(ContextElementId);
                }
            };
        }

        #endregion


        #region View -> Data

        /// <summary>
        /// Writes back only Hierarchical, IsSource, Position and the three ids. Names, hierarchy
        /// strings and project fields flow one way, from data to view.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateValueStreamsDialogBacklogContextViewData)viewData;

            data.Hierarchical = Hierarchical;
            data.IsSource = IsSource;
            data.Position = Position;
            data.ContextElementId = ContextElementId;
            data.StereoTypeId = StereoTypeId;
            data.ElementPositionId = ElementPositionId;
        }

        #endregion


        #region Ria Context

        /// <summary>
        /// Yields the row's own id and then each non-null related id in a fixed order. Nulls are
        /// skipped, so an all-null row yields an empty sequence, and repeated ids are not filtered.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (ContextElementId != null)
                yield return ContextElementId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (ElementPositionId != null)
                yield return ElementPositionId;
            if (ProjectId != null)
                yield return ProjectId;
        }

        #endregion


        // CUSTOM CODE
        #region Public Properties

        private string _stereoTypeHierarchy;
        /// <summary>
        /// Follows the data-property pattern, though CopyToViewData does not write it back.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy; // required for AssignDataProperty marco
                    _stereoTypeHierarchy = value;
                    AssignDataProperty(_stereoTypeHierarchy, oldValue, nameof(StereoTypeHierarchy)); // required for AssignDataProperty marco
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion

        #region Validation

        private void ValidatePosition()
        {
            string error = null;
            SetValidationError("Position", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        #endregion

        #region ProjectProperties

        private EntityId _projectId;
        /// <summary>
        /// Same transient-id flow as ContextElementId: stored and validated on every assignment,
        /// notified only on a version-insensitive change.
        /// </summary>
        public EntityId ProjectId
        {
            get => _projectId;
            set
            {
                var oldValue = _projectId;
                _projectId = value;
                AssignTransientProperty();
                Validate();
                if (oldValue == null && _projectId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId))
                {
                    FirePropertyChanged(nameof(ProjectId));
                }
            }
        }


        private string _projectName;
        /// <summary>
        /// Unlike the id setters, this one has an equality guard, but it uses
        /// AssignTransientProperty instead of AssignDataProperty.
        /// </summary>
        public string ProjectName
        {
            get => _projectName;
            set
            {
                if (_projectName != value)
                {
                    var oldValue = _projectName;
                    _projectName = value;
                    AssignTransientProperty();
                    Validate();
                    FirePropertyChanged(nameof(ProjectName));
                }
            }
        }

        private string _projectStereoTypeHierarchy;
        /// <summary>
        /// Same guarded transient flow as ProjectName.
        /// </summary>
        public string ProjectStereoTypeHierarchy
        {
            get => _projectStereoTypeHierarchy;
            set
            {
                if (_projectStereoTypeHierarchy != value)
                {
                    var oldValue = _projectStereoTypeHierarchy;
                    _projectStereoTypeHierarchy = value;
                    AssignTransientProperty();
                    Validate();
                    FirePropertyChanged(nameof(ProjectStereoTypeHierarchy));
                }
            }
        }
        /// <summary>
        /// Records a null error for the view-only selection flag.
        /// </summary>
        private void ValidateIsSelectedInSourceValueStreams()
        {
            string error = null;
            SetValidationError("IsSelectedInSourceValueStreams", error);
        }

        private void ValidateProjectId()
        {
            var error = default(string);
            SetValidationError(nameof(ProjectId), error);
        }

        private void ValidateProjectName()
        {
            var error = default(string);
            SetValidationError(nameof(ProjectName), error);
        }

        private void ValidateProjectStereoTypeHierarchy()
        {
            var error = default(string);
            SetValidationError(nameof(ProjectStereoTypeHierarchy), error);
        }

        #endregion

    }
}
