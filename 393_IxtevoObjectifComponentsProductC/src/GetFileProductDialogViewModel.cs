/*
 * Backs a dialog for getting a file: it holds a target LocalPath, working-folder settings, one
 * nested file view model and a list of recently used path settings. CopyFromViewData loads the
 * scalars, reuses or creates the nested file view through ViewModelFactory, loads the recent-path
 * list, and then sets LocalPath to the current user's working folder. Most setters rerun Validate
 * over every property before notifying; the only validator that can yield a message is the
 * LocalPath one, which tests that the path resolves through Path.GetFullPath. CopyToViewData
 * returns the nested view, recent paths, LocalPath and UseWorkingFolders, and recent-path entries
 * can also be created or removed through the two public helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(GetFileProductDialogViewData))]
    public class GetFileProductDialogViewModel : ValidatingViewModel
    {
        private string _localPath;

        private bool _isCheckOutDialog;

        private bool _useWorkingFolders;

        /// <summary>
        /// Private, mutable list of recent-path entries; the constructor exposes it read-only, and
        /// entries enter through AddChild, CopyFromViewData or
        /// CreateItemInRecentlyUsedPathSettings.
        /// </summary>
        private ViewModelCollection<RecentlyUsedPathSettingViewModel> _recentlyUsedPathSettings = new ViewModelCollection<RecentlyUsedPathSettingViewModel>();

        public GetFileProductDialogViewModel()
        {
            RecentlyUsedPathSettings = new ReadOnlyObservableCollection<RecentlyUsedPathSettingViewModel>(_recentlyUsedPathSettings);
        }

        ///  Pathname of the file.
        public string LocalPath
        {
            get { return _localPath; }
            set
            {
                if (_localPath != value)
                {
                    string oldValue = _localPath;
                    _localPath = value;
                    // A change reruns every validator, including the GetFullPath check on this new
                    // value, before notifying.
                    Validate();

                    FirePropertyChanged("LocalPath");
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Adds the single nested file view after the base children, then each recent-path
            // entry in list order.
            children.Add(_getFileProductView);
            children.AddRange(_recentlyUsedPathSettings);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(GetFileProductView))
            {
                // Assigns the field directly, so unlike the GetFileProductView setter this raises
                // no validation or notification; the parent link is set below.
                _getFileProductView = (GetFileProductViewModel)childViewModel;
            }
            else if (propertyName == "RecentlyUsedPathSettings")
            {
                _recentlyUsedPathSettings.Add((RecentlyUsedPathSettingViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GetFileProductDialogViewData)viewData;

            // Scalars load through their setters, so each changed value revalidates and notifies.
            UseWorkingFolders = data.UseWorkingFolders;
            CurrentUserWorkingFolderPath = data.CurrentUserWorkingFolderPath;
            LocalPath = data.LocalPath;

            // Reuses or creates the nested view model through the factory with this dialog as
            // parent, or clears it when the view data has none; assigning through the property
            // also sets the parent and revalidates.
            GetFileProductView = data.GetFileProductView != null ? ViewModelFactory.GetOrCreate<GetFileProductViewModel>(this, data.GetFileProductView) : null;
            _recentlyUsedPathSettings.CopyFromViewDataCollection(this, data.RecentlyUsedPathSettings);
            // After loading, LocalPath is overwritten with the working-folder path: view data
            // carrying LocalPath "a" and working folder "w" leaves LocalPath as "w", with a
            // validation and notification at each assignment that changed it.
            LocalPath = CurrentUserWorkingFolderPath;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the dialog's own id when it has one, otherwise an empty sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public bool IsCheckOutDialog
        {
            get { return _isCheckOutDialog; }
            set
            {
                // Unlike most setters here, this one and FileProductIsRevision skip Validate and
                // only notify.
                if (_isCheckOutDialog != value)
                {
                    _isCheckOutDialog = value;

                    FirePropertyChanged("IsCheckOutDialog");
                }
            }
        }

        public GetFileProductViewModel GetFileProductView
        {
            get { return _getFileProductView; }
            set
            {
                if (_getFileProductView != value)
                {
                    _getFileProductView = value;
                    // The new child gets this dialog as parent before Validate runs; assigning
                    // null clears the child and skips the parent call through the
                    // null-conditional.
                    _getFileProductView?.SetParentViewModel(this);
                    Validate();

                    FirePropertyChanged("GetFileProductView");
                }
            }
        }

        /// <summary>
        /// Runs each property's validator in turn; only ValidateLocalPath can produce a message,
        /// the others pass null.
        /// </summary>
        protected override void Validate()
        {
            ValidateLocalPath();
            ValidateIsCheckOutDialog();
            ValidateUseWorkingFolders();
            ValidateCurrentUserWorkingFolderPath();
            ValidateRecentlyUsedPathSettings();
            ValidateFileProductIsRevision();
            ValidateGetFileProductView();
        }

        private void ValidateLocalPath()
        {
            string message = null;
            try
            {
                // The result is discarded; the call only tests that the path resolves. A null
                // LocalPath throws ArgumentNullException, so its message becomes the LocalPath
                // error, as does the message of any other exception GetFullPath raises.
                Path.GetFullPath(_localPath);
            }
            catch (Exception e)
            {
                message = e.Message;
            }
            SetValidationError("LocalPath", message);
        }

        private void ValidateGetFileType()
        {
            string message = null;

            SetValidationError("GetFileType", message);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GetFileProductDialogViewData)viewData;
            // With no nested view, the view data receives null.
            data.GetFileProductView = GetFileProductView?.GetViewData<GetFileProductViewData>();
            data.RecentlyUsedPathSettings = _recentlyUsedPathSettings.GetViewDataCollection<RecentlyUsedPathSettingViewData>();
            // CurrentUserWorkingFolderPath, IsCheckOutDialog and FileProductIsRevision are not
            // written back here.
            data.LocalPath = _localPath;
            data.UseWorkingFolders = _useWorkingFolders;
        }

        private void ValidateIsCheckOutDialog()
        {
            string message = null;

            SetValidationError("IsCheckOutDialog", message);
        }

        public bool UseWorkingFolders
        {
            get { return _useWorkingFolders; }
            set
            {
                if (_useWorkingFolders != value)
                {
                    var oldValue = _useWorkingFolders;
                    _useWorkingFolders = value;
                    Validate();

                    FirePropertyChanged("UseWorkingFolders");
                }
            }
        }

        private bool _fileProductIsRevision;
        public bool FileProductIsRevision
        {
            get { return _fileProductIsRevision; }
            set
            {
                if (_fileProductIsRevision != value)
                {
                    var oldValue = _fileProductIsRevision;
                    _fileProductIsRevision = value;

                    FirePropertyChanged("FileProductIsRevision");
                }
            }
        }

        private void ValidateUseWorkingFolders()
        {
            string message = null;

            SetValidationError("UseWorkingFolders", message);
        }

        private string _currentUserWorkingFolderPath;

        ///  The local file system path to the current user's working folder.
        public string CurrentUserWorkingFolderPath
        {
            get { return _currentUserWorkingFolderPath; }
            set
            {
                if (_currentUserWorkingFolderPath != value)
                {
                    string oldValue = _currentUserWorkingFolderPath;
                    _currentUserWorkingFolderPath = value;

                    Validate();

                    FirePropertyChanged("CurrentUserWorkingFolderPath");
                }
            }
        }

        private void ValidateCurrentUserWorkingFolderPath()
        {
            string message = null;

            SetValidationError("CurrentUserWorkingFolderPath", message);
        }

        /// <summary>
        /// Describes the latest paths where the user has checked out files and their perferred Path setting.
        /// </summary>
        public ReadOnlyObservableCollection<RecentlyUsedPathSettingViewModel> RecentlyUsedPathSettings { get; private set; }

        /// <summary>
        /// With localInitialization true, the entry is built here and initialized with this
        /// dialog's EntityId and this dialog as parent; otherwise ViewModelService builds it.
        /// Either way it is appended through the collection's Add overload that takes the parent,
        /// then returned to the caller.
        /// </summary>
        public RecentlyUsedPathSettingViewModel CreateItemInRecentlyUsedPathSettings(bool localInitialization)
        {
            RecentlyUsedPathSettingViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new RecentlyUsedPathSettingViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RecentlyUsedPathSettingViewModel>(this);
            }
            _recentlyUsedPathSettings.Add(this, viewModel);
            return viewModel;
        }

        private void ValidateShowUseWorkingFoldersCheckbox()
        {
            string message = null;

            SetValidationError("ShowUseWorkingFoldersCheckbox", message);
        }

        private void ValidateFileProductIsRevision()
        {
            string message = null;

            SetValidationError("FileProductIsRevision", message);
        }

        private GetFileProductViewModel _getFileProductView;

        private void ValidateGetFileProductView()
        {
            string message = null;

            SetValidationError("GetFileProductView", message);
        }

        public void RemoveItemFromRecentlyUsedPathSettings(RecentlyUsedPathSettingViewModel item)
        {
            // Removes from the private list; the read-only wrapper reflects the removal.
            _recentlyUsedPathSettings.Remove(item);
        }

        private void ValidateRecentlyUsedPathSettings()
        {
            string message = null;

            SetValidationError("RecentlyUsedPathSettings", message);
        }
    }
}
