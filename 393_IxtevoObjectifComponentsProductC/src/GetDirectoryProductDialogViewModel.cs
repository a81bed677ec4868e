/*
 * Holds the options for fetching a directory product to a local path, in either a check-out mode
 * or a download mode: the target path, the recursion and folder flags, and a list of recently used
 * paths. CopyFromViewData fills the state from GetDirectoryProductDialogViewData, then replaces
 * LocalPath with the working folder path and turns working folders off for a revision.
 * CopyToViewData sends back only the recently used paths, LocalPath and UseWorkingFolders. Most
 * setters rerun Validate, and only the LocalPath check there can produce a message. Setting
 * IsCheckOutDialog overwrites Recursive with one of two stored per-mode flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The casts in CopyFromViewData and CopyToViewData assume the view data is
    /// GetDirectoryProductDialogViewData, the type named here, and any other ViewData type makes
    /// them throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(GetDirectoryProductDialogViewData))]
    public class GetDirectoryProductDialogViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Comes from the view data and is copied into LocalPath on every load, so it becomes the
        /// starting target path.
        /// </summary>
        private string _currentUserWorkingFolderPath;

        private string _localPath;

        private bool _recursive;

        private bool _useWorkingFolders;

        /// <summary>
        /// Private backing list, exposed only through the read-only RecentlyUsedPathSettings
        /// wrapper and changed through the Create and Remove methods, AddChild and
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<RecentlyUsedPathSettingViewModel> _recentlyUsedPathSettings = new ViewModelCollection<RecentlyUsedPathSettingViewModel>();

        /// <summary>
        /// Set from IsRevisionViewModel on load, and when true it forces UseWorkingFolders off.
        /// </summary>
        private bool _directoryProductIsRevision;

        private bool _isCheckOutDialog;

        private bool _emptyDirectories;

        private bool _makeAsNewWorkingFolderPath;

        /// <summary>
        /// The two modes keep separate recursion flags, so switching IsCheckOutDialog brings back
        /// the flag stored for the chosen mode.
        /// </summary>
        private bool _recursiveCheckOut;

        private bool _recursiveDownload;

        public GetDirectoryProductDialogViewModel()
        {
            // ReadOnlyObservableCollection wraps the list it is given instead of copying it, so
            // later additions and removals in _recentlyUsedPathSettings appear through
            // RecentlyUsedPathSettings and raise its change events.
            RecentlyUsedPathSettings = new ReadOnlyObservableCollection<RecentlyUsedPathSettingViewModel>((ObservableCollection<RecentlyUsedPathSettingViewModel>)(object)_recentlyUsedPathSettings);
        }

        public string CurrentUserWorkingFolderPath
        {
            get
            {
                return _currentUserWorkingFolderPath;
            }
            set
            {
                // Only a real change reruns validation and raises PropertyChanged, so assigning
                // the same string, or null over null, does nothing. The other validating setters
                // follow the same pattern.
                if (_currentUserWorkingFolderPath != value)
                {
                    string currentUserWorkingFolderPath = _currentUserWorkingFolderPath;
                    _currentUserWorkingFolderPath = value;
                    Validate();
                    FirePropertyChanged("CurrentUserWorkingFolderPath");
                }
            }
        }

        /// <summary>
        /// Every check runs on each change, so one property change refreshes the message of every
        /// field. All checks but ValidateLocalPath pass a null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateCurrentUserWorkingFolderPath();
            ValidateLocalPath();
            ValidateRecursive();
            ValidateUseWorkingFolders();
            ValidateIsCheckOutDialog();
            ValidateRecentlyUsedPathSettings();
            ValidateDirectoryProductIsRevision();
            ValidateEmptyDirectories();
            ValidateMakeAsNewWorkingFolderPath();
            ValidateRecursiveCheckOut();
            ValidateRecursiveDownload();
        }

        private void ValidateCurrentUserWorkingFolderPath()
        {
            string message = null;
            SetValidationError("CurrentUserWorkingFolderPath", message);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            GetDirectoryProductDialogViewData getDirectoryProductDialogViewData = (GetDirectoryProductDialogViewData)(object)viewData;
            // Each assignment goes through its setter, so a value that differs from the current
            // one triggers Validate and PropertyChanged.
            CurrentUserWorkingFolderPath = getDirectoryProductDialogViewData.CurrentUserWorkingFolderPath;
            UseWorkingFolders = getDirectoryProductDialogViewData.UseWorkingFolders;
            Recursive = getDirectoryProductDialogViewData.Recursive;
            // The view data's LocalPath is applied here but is always replaced by
            // CurrentUserWorkingFolderPath below, and bindings can see both values through
            // PropertyChanged.
            LocalPath = getDirectoryProductDialogViewData.LocalPath;
            EmptyDirectories = getDirectoryProductDialogViewData.EmptyDirectories;
            MakeAsNewWorkingFolderPath = getDirectoryProductDialogViewData.MakeAsNewWorkingFolderPath;
            RecursiveCheckOut = getDirectoryProductDialogViewData.RecursiveCheckOut;
            RecursiveDownload = getDirectoryProductDialogViewData.RecursiveDownload;
            // Loads the recently used path items from the view data, passing this view model as
            // owner.
            _recentlyUsedPathSettings.CopyFromViewDataCollection(this, getDirectoryProductDialogViewData.RecentlyUsedPathSettings);
            // Example: with LocalPath "D:\old" and CurrentUserWorkingFolderPath "C:\work" in the
            // view data, LocalPath ends as "C:\work", and that value is the one validated.
            LocalPath = CurrentUserWorkingFolderPath;
            DirectoryProductIsRevision = IsRevisionViewModel;
            // Runs after UseWorkingFolders was copied, so a revision overrides whatever the view
            // data said.
            if (DirectoryProductIsRevision)
            {
                UseWorkingFolders = false;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            GetDirectoryProductDialogViewData getDirectoryProductDialogViewData = (GetDirectoryProductDialogViewData)(object)viewData;
            // Only these three members flow back. Recursive, EmptyDirectories,
            // MakeAsNewWorkingFolderPath and the per-mode recursion flags are not written to the
            // view data.
            getDirectoryProductDialogViewData.RecentlyUsedPathSettings = _recentlyUsedPathSettings.GetViewDataCollection<RecentlyUsedPathSettingViewData>();
            getDirectoryProductDialogViewData.LocalPath = _localPath;
            getDirectoryProductDialogViewData.UseWorkingFolders = _useWorkingFolders;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence when EntityId is null, and the single id otherwise.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        public string LocalPath
        {
            get
            {
                return _localPath;
            }
            set
            {
                if (_localPath != value)
                {
                    string localPath = _localPath;
                    _localPath = value;
                    Validate();
                    FirePropertyChanged("LocalPath");
                }
            }
        }

        public bool Recursive
        {
            get
            {
                return _recursive;
            }
            set
            {
                if (_recursive != value)
                {
                    bool recursive = _recursive;
                    _recursive = value;
                    Validate();
                    FirePropertyChanged("Recursive");
                }
            }
        }

        public bool UseWorkingFolders
        {
            get
            {
                return _useWorkingFolders;
            }
            set
            {
                if (_useWorkingFolders != value)
                {
                    bool useWorkingFolders = _useWorkingFolders;
                    _useWorkingFolders = value;
                    Validate();
                    FirePropertyChanged("UseWorkingFolders");
                }
            }
        }

        public bool DirectoryProductIsRevision
        {
            get
            {
                return _directoryProductIsRevision;
            }
            set
            {
                // Unlike the other setters, this one does not call Validate, so a change only
                // raises PropertyChanged.
                if (_directoryProductIsRevision != value)
                {
                    bool directoryProductIsRevision = _directoryProductIsRevision;
                    _directoryProductIsRevision = value;
                    FirePropertyChanged("DirectoryProductIsRevision");
                }
            }
        }

        private void ValidateLocalPath()
        {
            string message = null;
            try
            {
                // GetFullPath is called only to see whether it throws. Null throws
                // ArgumentNullException and an empty string throws ArgumentException, and that
                // exception text becomes the LocalPath error. A relative path such as "data"
                // resolves against the current directory and passes, and the directory is not
                // required to exist.
                _ = Path.GetFullPath(_localPath);
            }
            catch (Exception ex)
            {
                // Any exception type is caught, so a failure of GetFullPath becomes a validation
                // message and does not escape from the setter that called Validate.
                message = ex.Message;
            }
            SetValidationError("LocalPath", message);
        }

        private void ValidateRecursive()
        {
            string message = null;
            SetValidationError("Recursive", message);
        }

        public bool IsCheckOutDialog
        {
            get
            {
                return _isCheckOutDialog;
            }
            set
            {
                // Recursive is taken from the mode being set. Download
                // mode gives RecursiveDownload and check-out mode gives RecursiveCheckOut. This
                // runs even when the value is unchanged.
                Recursive = ((!value) ? RecursiveDownload : RecursiveCheckOut);
                // Recursive above may already have changed and raised its own PropertyChanged
                // before this check. Example: with RecursiveCheckOut true and RecursiveDownload
                // false, setting true twice leaves Recursive true and raises IsCheckOutDialog only
                // once.
                if (_isCheckOutDialog != value)
                {
                    _isCheckOutDialog = value;
                    FirePropertyChanged("IsCheckOutDialog");
                }
            }
        }

        private void ValidateIsCheckOutDialog()
        {
            string message = null;
            SetValidationError("IsCheckOutDialog", message);
        }

        private void ValidateUseWorkingFolders()
        {
            string message = null;
            SetValidationError("UseWorkingFolders", message);
        }

        public ReadOnlyObservableCollection<RecentlyUsedPathSettingViewModel> RecentlyUsedPathSettings { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is built here and initialized with this view
        /// model's EntityId and this as parent. When it is false, ViewModelService.InitViewModel
        /// receives this and creates it. In both cases the item is appended to the list and
        /// returned.
        /// </summary>
        public RecentlyUsedPathSettingViewModel CreateItemInRecentlyUsedPathSettings(bool localInitialization)
        {
            RecentlyUsedPathSettingViewModel recentlyUsedPathSettingViewModel;
            if (localInitialization)
            {
                recentlyUsedPathSettingViewModel = new RecentlyUsedPathSettingViewModel();
                recentlyUsedPathSettingViewModel.InitNew(EntityId, (ViewModel)(object)this);
            }
            else
            {
                recentlyUsedPathSettingViewModel = ViewModelService.InitViewModel<RecentlyUsedPathSettingViewModel>(this, 0, null);
            }
            // Uses the two-argument Add with this as owner, while AddChild uses the one-argument
            // Add and sets the parent itself.
            _recentlyUsedPathSettings.Add(this, recentlyUsedPathSettingViewModel);
            return recentlyUsedPathSettingViewModel;
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_recentlyUsedPathSettings.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The name must match exactly, including case, and any other name is handed to the
            // base class.
            if (propertyName == "RecentlyUsedPathSettings")
            {
                _recentlyUsedPathSettings.Add((RecentlyUsedPathSettingViewModel)(object)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after both branches, so every child passed in gets this view model as parent.
            childViewModel.SetParentViewModel((ViewModel)(object)this);
        }

        private void ValidateDirectoryProductIsRevision()
        {
            string message = null;
            SetValidationError("DirectoryProductIsRevision", message);
        }

        public bool EmptyDirectories
        {
            get
            {
                return _emptyDirectories;
            }
            set
            {
                if (_emptyDirectories != value)
                {
                    bool emptyDirectories = _emptyDirectories;
                    _emptyDirectories = value;
                    Validate();
                    FirePropertyChanged("EmptyDirectories");
                }
            }
        }

        private void ValidateEmptyDirectories()
        {
            string message = null;
            SetValidationError("EmptyDirectories", message);
        }

        public bool MakeAsNewWorkingFolderPath
        {
            get
            {
                return _makeAsNewWorkingFolderPath;
            }
            set
            {
                if (_makeAsNewWorkingFolderPath != value)
                {
                    bool makeAsNewWorkingFolderPath = _makeAsNewWorkingFolderPath;
                    _makeAsNewWorkingFolderPath = value;
                    Validate();
                    FirePropertyChanged("MakeAsNewWorkingFolderPath");
                }
            }
        }

        private void ValidateMakeAsNewWorkingFolderPath()
        {
            string message = null;
            SetValidationError("MakeAsNewWorkingFolderPath", message);
        }

        public void RemoveItemFromRecentlyUsedPathSettings(RecentlyUsedPathSettingViewModel item)
        {
            // Only takes the item out of the list, and nothing here resets its parent or reruns
            // validation.
            _recentlyUsedPathSettings.Remove(item);
        }

        private void ValidateRecursiveCheckOut()
        {
            string message = null;
            SetValidationError("RecursiveCheckOut", message);
        }

        public bool RecursiveCheckOut
        {
            get
            {
                return _recursiveCheckOut;
            }
            set
            {
                if (_recursiveCheckOut != value)
                {
                    bool recursiveCheckOut = _recursiveCheckOut;
                    _recursiveCheckOut = value;
                    Validate();
                    FirePropertyChanged("RecursiveCheckOut");
                }
            }
        }

        private void ValidateRecursiveDownload()
        {
            string message = null;
            SetValidationError("RecursiveDownload", message);
        }

        public bool RecursiveDownload
        {
            get
            {
                return _recursiveDownload;
            }
            set
            {
                if (_recursiveDownload != value)
                {
                    bool recursiveDownload = _recursiveDownload;
                    _recursiveDownload = value;
                    Validate();
                    FirePropertyChanged("RecursiveDownload");
                }
            }
        }

        private void ValidateRecentlyUsedPathSettings()
        {
            string message = null;
            SetValidationError("RecentlyUsedPathSettings", message);
        }
    }
}
