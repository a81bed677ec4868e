using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for the <see cref="GitHubFileResultData"/>.
    /// </summary>
    [ViewModel(typeof(GitHubFileResultData))]
    public class GitHubFileResultModel : ValidatingViewModel
    {

        /// <summary>
        /// Stores the value of <see cref="ServerTempFilePath"/>.
        /// </summary>
        private string _serverTempFilePath;
        /// <summary>
        /// Stores the value of <see cref="CommitId"/>.
        /// </summary>
        private string _commitId;
        /// <summary>
        /// Stores the value of <see cref="GitHubFilePath"/>.
        /// </summary>
        private string _gitHubFilePath;
        /// <summary>
        /// Stores the value of <see cref="Name"/>.
        /// </summary>
        private string _name;
        /// <summary>
        /// Stores the value of <see cref="FileSizeInBytes"/>.
        /// </summary>
        private long _fileSizeInBytes;

        /// <summary>
        /// The ID of the repositry which stores the file.
        /// </summary>
        private string _repositoryId;

        /// <summary>
        /// The ID of the repositry which stores the file.
        /// </summary>
        /// <value>
        /// The ID of the repositry which stores the file.
        /// </value>
        public string RepositoryId
        {
            get { return _repositoryId; }
            set
            {
                if (_repositoryId == value)
                    return;
                _repositoryId = value;
                // Validate runs before the change is raised, like the other setters.
                Validate();
                FirePropertyChanged("RepositoryId");
            }
        }

        /// <summary>
        /// The temp file path.
        /// </summary>
        /// <value>
        /// The temp file path.
        /// </value>
        public string ServerTempFilePath
        {
            get
            {
                return _serverTempFilePath;
            }
            set
            {
                if (_serverTempFilePath != value)
                {
                    _serverTempFilePath = value;
                    Validate();
                    FirePropertyChanged("ServerTempFilePath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the commit id.
        /// </summary>
        /// <value>
        /// The commit id.
        /// </value>
        public string CommitId
        {
            get
            {
                return _commitId;
            }
            set
            {
                if (_commitId != value)
                {
                    _commitId = value;
                    Validate();
                    FirePropertyChanged("CommitId");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GitHubFileResultModel"/> class.
        /// </summary>
        public GitHubFileResultModel()
        {
            // must alwas be empty to prevent copy back
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Each step only clears the error for its property, so any value, including null or a
            // zero size, passes.
            ValidateRepositoryId();
            ValidateServerTempFilePath();
            ValidateCommitId();
            ValidateGitHubFilePath();
            ValidateName();
            ValidateFileSizeInBytes();
        }
        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateRepositoryId()
        {
            string validationError = null;
            SetValidationError("RepositoryId", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateServerTempFilePath()
        {
            string validationError = null;
            SetValidationError("ServerTempFilePath", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateCommitId()
        {
            string validationError = null;
            SetValidationError("CommitId", validationError);
        }

        /// <summary>
        /// Copies the model relevant parts of the <paramref name="viewData" /> into <c>this</c>.<br />
        /// Must not be called by clients, will be called from <see cref="ViewModel.Connect" /> method or
        /// <see cref="ViewModel.CopyFromData(RiaFramework.RiaViewData.ViewData)" /> method.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            GitHubFileResultData gitHubFileResultData = (GitHubFileResultData)viewData;
            // Each assignment goes through its setter, so unchanged values raise no notification.
            RepositoryId = gitHubFileResultData.RepositoryId;
            ServerTempFilePath = gitHubFileResultData.ServerTempFilePath;
            CommitId = gitHubFileResultData.CommitId;
            GitHubFilePath = gitHubFileResultData.GitHubFilePath;
            Name = gitHubFileResultData.Name;
            FileSizeInBytes = gitHubFileResultData.FileSizeInBytes;
        }

        /// <summary>
        /// Copies the model into the <paramref name="viewData" />.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            GitHubFileResultData gitHubFileResultData = (GitHubFileResultData)viewData;
            // Must cover the same six fields as CopyFromViewData, or a value is lost on the round
            // trip.
            gitHubFileResultData.RepositoryId = RepositoryId;
            gitHubFileResultData.ServerTempFilePath = ServerTempFilePath;
            gitHubFileResultData.CommitId = CommitId;
            gitHubFileResultData.GitHubFilePath = GitHubFilePath;
            gitHubFileResultData.Name = Name;
            gitHubFileResultData.FileSizeInBytes = FileSizeInBytes;
        }

        /// <summary>
        /// If this <see cref="ViewModel" /> is bound to any server side <see cref="ViewData">viewdata</see>,
        /// this method must return the <see cref="EntityId" /> of that viewdata.
        /// </summary>
        /// <returns>
        /// An enumeration of observed entity ids.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Only the model's own id is observed; it is skipped while null.
            if (EntityId != null) {
                yield return EntityId;
            }
    
        }

        /// <summary>
        /// The path of the file in GitHub.
        /// </summary>
        /// <value>
        /// The path of the file in GitHub.
        /// </value>
        public string GitHubFilePath
        {
            get
            {
                return _gitHubFilePath;
            }
            set
            {
                if (_gitHubFilePath != value)
                {
                    _gitHubFilePath = value;
                    Validate();
                    FirePropertyChanged("GitHubFilePath");
                }
            }
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateGitHubFilePath()
        {
            string validationError = null;
            SetValidationError("GitHubFilePath", validationError);
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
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
        /// Gets or sets the size of the file in bytes.
        /// </summary>
        public long FileSizeInBytes
        {
            get
            {
                return _fileSizeInBytes;
            }
            set
            {
                // Exact comparison of a long; a zero size is accepted like any other.
                if (_fileSizeInBytes != value)
                {
                    _fileSizeInBytes = value;
                    Validate();
                    FirePropertyChanged("FileSizeInBytes");
                }
            }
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
        /// Validates the attribute value.
        /// </summary>
        private void ValidateFileSizeInBytes()
        {
            string validationError = null;
            SetValidationError("FileSizeInBytes", validationError);
        }

        /// <summary>
        /// Creates a new <see cref="FileInfoViewModel"/> based on the properties of the current <see cref="GitHubFileResultModel"/>.
        /// </summary>
        /// <returns>
        /// A new instance of <see cref="FileInfoViewModel"/> that has been initialized with the same property values as the current object.
        /// </returns>
        public FileInfoViewModel ToFileInfoViewModel()
        {
            // The server temp path becomes the FilePath and the GitHub path is not used.
            // Repository and commit id are dropped as well, so the result only knows the local
            // temp copy.
            return new FileInfoViewModel
            {
                FilePath = _serverTempFilePath,
                Name     = _name,
                FileSizeInBytes = _fileSizeInBytes
            };
        }
    }
}
