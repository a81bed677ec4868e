using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for the <see cref="VersionControlCommitFileViewData"/>.
    /// </summary>
    [ViewModel(typeof(VersionControlCommitFileViewData))]
    public class VersionControlCommitFileViewModel : ValidatingViewModel
    {

        /// <summary>
        /// Stores the value of <see cref="FilePath"/>.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Stores the value of <see cref="Status"/>.
        /// </summary>
        private CommitFileStatus _status;
        /// <summary>
        /// Stores the value of <see cref="StereoTypeHierarchy"/>.
        /// </summary>
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Stores the value of <see cref="Name"/>.
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets or sets the full path of the file.
        /// </summary>
        /// <value>
        /// The full path of the file.
        /// </value>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    // Validate runs before the change is raised so bindings see the refreshed
                    // error state.
                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the commit status of the file.
        /// </summary>
        public CommitFileStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    Validate();
                    FirePropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stereo type hierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionControlCommitFileViewModel"/> class.
        /// </summary>
        public VersionControlCommitFileViewModel()
        {
            // must always be empty to prevent copy back
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Every step only clears its property's error, so validation never fails on these
            // fields.
            ValidateFilePath();
            ValidateStatus();
            ValidateStereoTypeHierarchy();
            ValidateName();
            // Also covers RevisionPointId, whose setter calls Validate too.
            ValidateRevisionPointId();
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateFilePath()
        {
            string validationError = null;
            SetValidationError("FilePath", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateStatus()
        {
            string validationError = null;
            SetValidationError("Status", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// Copies the model relevant parts of the <paramref name="viewData" /> into <c>this</c>.<br />
        /// Must not be called by clients, will be called from <see cref="ViewModel.Connect" /> method or
        /// <see cref="ViewModel.CopyFromData(RiaFramework.RiaViewData.ViewData)" /> method.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            VersionControlCommitFileViewData versionControlCommitFileViewData = (VersionControlCommitFileViewData)viewData;
            FilePath = versionControlCommitFileViewData.FilePath;
            Status = versionControlCommitFileViewData.Status;
            StereoTypeHierarchy = versionControlCommitFileViewData.StereoTypeHierarchy;
            Name = versionControlCommitFileViewData.Name;
            // Goes through the setter, which compares ignoring version, so a new version of the
            // same revision raises no change.
            RevisionPointId = versionControlCommitFileViewData.RevisionPointId;
        }

        /// <summary>
        /// Copies the model into the <paramref name="viewData" />.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            VersionControlCommitFileViewData versionControlCommitFileViewData = (VersionControlCommitFileViewData)viewData;
            versionControlCommitFileViewData.FilePath = FilePath;
            versionControlCommitFileViewData.Status = Status;
            versionControlCommitFileViewData.StereoTypeHierarchy = StereoTypeHierarchy;
            versionControlCommitFileViewData.Name = Name;
            // Copies back every field read in CopyFromViewData so the data and the model stay in
            // step.
            versionControlCommitFileViewData.RevisionPointId = RevisionPointId;
        }

        /// <summary>
        /// If this <see cref="ViewModel" /> is bound to any server side <see cref="ViewData">viewdata</see>,
        /// this method must return the <see cref="EntityId" /> of that viewdata.
        /// </summary>
        /// <returns>
        /// An enumeration of observed entity ids.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
            // The revision point is observed alongside the own id, each only when not null.
            if (RevisionPointId != null)
            {
                yield return RevisionPointId;
            }
    
        }

        /// <summary>
        /// Stores the value of <see cref="RevisionPointId"/>.
        /// </summary>
        private EntityId _revisionPointId;

        /// <summary>
        /// Gets or sets the id of the revision point.
        /// </summary>
        public EntityId RevisionPointId
        {
            get
            {
                return _revisionPointId;
            }
            set
            {
                EntityId oldData = _revisionPointId;
                _revisionPointId = value;
                // Validate runs on every set, even when the id is unchanged; only the notification
                // is guarded.
                Validate();
                // Notifies on a real change only: null to non-null, or a different entity ignoring
                // version; setting null after a value also notifies.
                if ((oldData == null && _revisionPointId != null) || (oldData != null && !oldData.EqualsIgnoreVersion(_revisionPointId)))
                {
                    FirePropertyChanged("RevisionPointId");
                }
            }
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateRevisionPointId()
        {
            string validationError = null;
            SetValidationError("RevisionPointId", validationError);
        }
    }
}
