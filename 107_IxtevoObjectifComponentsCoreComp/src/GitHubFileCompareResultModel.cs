using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for the <see cref="GitHubFileCompareResultData"/>.
    /// </summary>
    [ViewModel(typeof(GitHubFileCompareResultData))]
    public class GitHubFileCompareResultModel : ValidatingViewModel
    {
        /// <summary>
        /// Later commit file.
        /// </summary>
        private GitHubFileResultModel _newerFile;

        /// <summary>
        /// Later commit file.
        /// </summary>
        /// <value>
        /// Later commit file.
        /// </value>
        public GitHubFileResultModel NewerFile
        {
            get
            {
                return _newerFile;
            }
            set
            {
                // Compares by reference, so only a different instance is re-parented and
                // announced.
                if (!ReferenceEquals(_newerFile, value))
                {
                    _newerFile = value;
                    if (_newerFile != null)
                    {
                        // Re-parents the new file so it belongs to this compare result; a replaced
                        // file keeps its old parent link.
                        _newerFile.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("NewerFile");
                }
            }
        }

        /// <summary>
        /// Earlier commit file.
        /// </summary>
        private GitHubFileResultModel _olderFile;

        /// <summary>
        /// Earlier commit file.
        /// </summary>
        /// <value>
        /// Earlier commit file.
        /// </value>
        public GitHubFileResultModel OlderFile
        {
            get
            {
                return _olderFile;
            }
            set
            {
                if (!ReferenceEquals(_olderFile, value))
                {
                    _olderFile = value;
                    if (_olderFile != null)
                    {
                        _olderFile.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("OlderFile");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GitHubFileCompareResultModel"/> class.
        /// </summary>
        public GitHubFileCompareResultModel()
        {
            // must alwas be empty to prevent copy back
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Every step only clears an error, so a missing older or newer file never makes the
            // result invalid.
            ValidateOlderFile();
            ValidateNewerFile();
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateOlderFile()
        {
            string validationError = null;
            SetValidationError("OlderFile", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateNewerFile()
        {
            string validationError = null;
            SetValidationError("NewerFile", validationError);
        }

        /// <summary>
        /// Gets the child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Both files are added even when null, so code walking the children must allow null
            // entries.
            children.Add(_olderFile);
            children.Add(_newerFile);
            return children;
        }

        /// <summary>
        /// Adds a child view model for the given property.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "OlderFile":
                    // Assigns the fields directly to avoid a change notification and validation
                    // during the child rebuild; the parent link is set after the switch.
                    _olderFile = (GitHubFileResultModel)childViewModel;
                    break;
                case "NewerFile":
                    _newerFile = (GitHubFileResultModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the model relevant parts of the <paramref name="viewData" /> into <c>this</c>.<br />
        /// Must not be called by clients, will be called from <see cref="ViewModel.Connect" /> method or
        /// <see cref="ViewModel.CopyFromData(RiaFramework.RiaViewData.ViewData)" /> method.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            GitHubFileCompareResultData gitHubDiffResultData = (GitHubFileCompareResultData)viewData;
            // GetOrCreate reuses an existing model for the same data; null data leaves the side
            // empty.
            OlderFile = gitHubDiffResultData.OlderFile != null ? ViewModelFactory.GetOrCreate<GitHubFileResultModel>(this, gitHubDiffResultData.OlderFile) : null;
            NewerFile = gitHubDiffResultData.NewerFile != null ? ViewModelFactory.GetOrCreate<GitHubFileResultModel>(this, gitHubDiffResultData.NewerFile) : null;
        }

        /// <summary>
        /// Copies the model into the <paramref name="viewData" />.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            GitHubFileCompareResultData gitHubDiffResultData = (GitHubFileCompareResultData)viewData;
            // Writes back the current view data of each child model, or null for an empty side, so
            // a missing file stays missing on the data side.
            gitHubDiffResultData.OlderFile = OlderFile != null ? OlderFile.GetViewData<GitHubFileResultData>() : null;
            gitHubDiffResultData.NewerFile = NewerFile != null ? NewerFile.GetViewData<GitHubFileResultData>() : null;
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
    
        }
    }
}
