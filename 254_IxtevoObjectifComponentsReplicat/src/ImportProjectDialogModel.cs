/*
 * Backs the project import dialog: a file path, an optional recently-imported file setting, and
 * flags for the operation's progress and outcome. CopyFromViewData takes the path and setting from
 * the server data, and when a setting exists its Path replaces the copied path. CopyToViewData
 * writes the setting and path back. The constructor runs Validate at once, so a new dialog already
 * reports its null FilePath as an error.
 */
#region

using System.Collections.Generic;

using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion



namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// Represents a view model, which is used for a 'ImportProject' dialog.
    /// </summary>
    [ViewModel(
        typeof (ImportProjectDialogData))]
    public class ImportProjectDialogModel : ValidatingViewModel
    {
        #region Private fields

        private string _filePath;
        private bool _isImportInProgress;
        private bool _operationSucceeded;
        private bool _operationFailed;
        private bool _operationCanceled;
        private string _operationStatus;
        private RecentlyImportedXmiFileSettingViewModel _recentlyImportedXmiFileSetting;
        #endregion


        #region Constructor, initialization, disposal

        public ImportProjectDialogModel()
        {
            Validate();
        }

        #endregion


        #region Validation

        /// <summary>
        /// Only ValidateFilePath can set a message; every other check passes null and clears its
        /// property's error.
        /// </summary>
        protected override void Validate()
        {
            ValidateFilePath();
            ValidateIsImportInProgress();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationCanceled();
            ValidateOperationStatus();
            ValidateRecentlyImportedXmiFileSetting();
        }
        #endregion

        #region Synchronization

        /// <summary>
        /// Resets the succeeded, failed and canceled flags for the new session; OperationStatus
        /// keeps its previous text.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportProjectDialogData data =
                (ImportProjectDialogData) viewData;
            FilePath = data.FilePath;
            // A null setting in the data becomes null here. Otherwise ViewModelFactory supplies
            // the child view model, and the property setter makes this dialog its parent.
            RecentlyImportedXmiFileSetting = data.RecentlyImportedXmiFileSetting != null
                                                 ? ViewModelFactory.GetOrCreate<
                                                       RecentlyImportedXmiFileSettingViewModel>(
                                                       this,
                                                       data.RecentlyImportedXmiFileSetting)
                                                 : null;
            OperationFailed = false;
            OperationSucceeded = false;
            OperationCanceled = false;
            // This runs after FilePath was copied, so when a setting exists its Path wins. For
            // example, data path "a" with a setting path "b" leaves FilePath as "b".
            if (RecentlyImportedXmiFileSetting != null)
            {
                FilePath = RecentlyImportedXmiFileSetting.Path;
            }
        }

        /// <summary>
        /// A null setting is written back as null; otherwise the setting's own view data is
        /// attached.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ImportProjectDialogData) viewData;
            data.RecentlyImportedXmiFileSetting = RecentlyImportedXmiFileSetting != null
                                 ? RecentlyImportedXmiFileSetting.GetViewData<RecentlyImportedXmiFileSettingViewData>()
                                 : null;
            data.FilePath = FilePath;
        }
        /// <summary>
        /// Yields the dialog's EntityId when it is set, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
        #endregion
        #region Properties

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    string oldValue = _filePath;
                    _filePath = value;
                    // Validate runs before the notification, so bindings see the refreshed
                    // FilePath error when they react.
                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        public bool IsImportInProgress
        {
            get { return _isImportInProgress; }
            set
            {
                if (_isImportInProgress != value)
                {
                    var oldValue = _isImportInProgress;
                    _isImportInProgress = value;
                    Validate();
                    FirePropertyChanged("IsImportInProgress");
                }
            }
        }


        #endregion

        #region Validation

        private void ValidateIsImportInProgress()
        {
            string message = null;
            SetValidationError("IsImportInProgress", message);
        }

        /// <summary>
        /// Only null fails. An empty string passes, so the import can proceed with "" as its path.
        /// </summary>
        private void ValidateFilePath()
        {
            string message = null;
            if (_filePath == null) message = "<FilePath> must not be null.";
            SetValidationError("FilePath", message);
        }

        /// <summary>
        /// These result setters do not check equality and do not validate: every assignment raises
        /// a notification.
        /// </summary>
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        public bool OperationCanceled
        {
            get { return _operationCanceled; }
            set
            {
                _operationCanceled = value;
                FirePropertyChanged("OperationCanceled");
            }
        }
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        
        private void ValidateOperationSucceeded()
        {
            string message = null;
            SetValidationError("OperationSucceeded", message);
        }
        
        private void ValidateOperationFailed()
        {
            string message = null;
            SetValidationError("OperationFailed", message);
        }

        private void ValidateOperationCanceled()
        {
            string message = null;
            SetValidationError("OperationCanceled", message);
        }

        private void ValidateOperationStatus()
        {
            string message = null;
            SetValidationError("OperationStatus", message);
        }
        #endregion

        #region children

        public RecentlyImportedXmiFileSettingViewModel RecentlyImportedXmiFileSetting
        {
            get { return _recentlyImportedXmiFileSetting; }
            set
            {
                // On a real change the new setting is parented to this dialog, validated and
                // announced. Assigning null clears it without giving it a parent.
                if (_recentlyImportedXmiFileSetting != value)
                {
                    _recentlyImportedXmiFileSetting = value;
                    if (_recentlyImportedXmiFileSetting != null)
                        _recentlyImportedXmiFileSetting.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("RecentlyImportedXmiFileSetting");
                }
            }
        }

        private void ValidateRecentlyImportedXmiFileSetting()
        {
            string message = null;
            SetValidationError("RecentlyImportedXmiFileSetting", message);
        }

        #endregion

        #region Children handling (copying, saving, view model management)

        /// <summary>
        /// The setting is added even when it is null, so callers of the returned list may find a
        /// null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_recentlyImportedXmiFileSetting);
            return children;
        }

        /// <summary>
        /// Unlike the property setter, this assigns the field directly: no Validate runs and no
        /// RecentlyImportedXmiFileSetting notification is raised. The cast throws if the child has
        /// another type.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel,
                                         string propertyName)
        {
            if (propertyName == "RecentlyImportedXmiFileSetting")
            {
                _recentlyImportedXmiFileSetting =
                    (RecentlyImportedXmiFileSettingViewModel)
                    childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every routed child, including those passed to the base class, gets this dialog as
            // its parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
    }
}
