/*
 * Holds the options for importing a local directory: the source path, recursion, whether to create
 * a root directory and whether to include empty directories. The constructor turns on Recursive,
 * CreateRootDirectory and ChangeCreateRootOptionAllowed. CopyFromViewData then loads the flags
 * from ImportDirectoryProductDialogViewData, locks the root option on under a
 * SystemPackageViewModel or OrgPackageViewModel parent, and clears LocalPath. Validate has one
 * real rule: LocalPath must name an existing directory. CopyToViewData returns the working folder
 * path and three flags, but not LocalPath.
 */
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ImportDirectoryProductDialogViewData))]
    public class ImportDirectoryProductDialogViewModel : ValidatingViewModel
    {
        private string _currentUserWorkingFolderPath;

        private string _localPath;

        private bool _recursive;

        private bool _createRootDirectory;

        /// <summary>
        /// Starts true from the constructor and becomes false only in CopyFromViewData for package
        /// parents. Its setter raises PropertyChanged without validating.
        /// </summary>
        private bool _changeCreateRootOptionAllowed;

        private bool _emptyDirectories;

        public ImportDirectoryProductDialogViewModel()
        {
            // The fields start false, so each of these assignments is a real change. Recursive and
            // CreateRootDirectory run Validate while LocalPath is still null, so a new instance
            // already carries the empty-path error.
            Recursive = true;
            CreateRootDirectory = true;
            ChangeCreateRootOptionAllowed = true;
        }

        public string CurrentUserWorkingFolderPath
        {
            get
            {
                return _currentUserWorkingFolderPath;
            }
            set
            {
                if (_currentUserWorkingFolderPath != value)
                {
                    string currentUserWorkingFolderPath = _currentUserWorkingFolderPath;
                    _currentUserWorkingFolderPath = value;
                    Validate();
                    FirePropertyChanged("CurrentUserWorkingFolderPath");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportDirectoryProductDialogViewData importDirectoryProductDialogViewData = (ImportDirectoryProductDialogViewData)(object)viewData;
            // Each differing value reruns Validate, which calls Directory.Exists whenever
            // LocalPath is nonempty.
            CurrentUserWorkingFolderPath = importDirectoryProductDialogViewData.CurrentUserWorkingFolderPath;
            Recursive = importDirectoryProductDialogViewData.Recursive;
            CreateRootDirectory = importDirectoryProductDialogViewData.CreateRootDirectory;
            EmptyDirectories = importDirectoryProductDialogViewData.EmptyDirectories;
            // For these two parent types the view data's CreateRootDirectory is overridden to true
            // and the option is locked. Other parents keep the view data value and the
            // constructor's permission.
            if (ParentViewModel is SystemPackageViewModel || ParentViewModel is OrgPackageViewModel)
            {
                CreateRootDirectory = true;
                ChangeCreateRootOptionAllowed = false;
            }
            // The view data's path is never read, so the dialog starts empty and shows the
            // empty-path error until LocalPath is set. Going from null to empty fires Validate,
            // while an already empty path raises nothing.
            LocalPath = string.Empty;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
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
                // Null and empty count as different here, but ValidateLocalPath rejects both with
                // the same message.
                if (_localPath != value)
                {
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

        public bool CreateRootDirectory
        {
            get
            {
                return _createRootDirectory;
            }
            set
            {
                if (_createRootDirectory != value)
                {
                    bool createRootDirectory = _createRootDirectory;
                    _createRootDirectory = value;
                    Validate();
                    FirePropertyChanged("CreateRootDirectory");
                }
            }
        }

        public bool ChangeCreateRootOptionAllowed
        {
            get
            {
                return _changeCreateRootOptionAllowed;
            }
            set
            {
                if (_changeCreateRootOptionAllowed != value)
                {
                    _changeCreateRootOptionAllowed = value;
                    FirePropertyChanged("ChangeCreateRootOptionAllowed");
                }
            }
        }

        /// <summary>
        /// Called from most setters, so changing any flag also rechecks LocalPath against the file
        /// system.
        /// </summary>
        protected override void Validate()
        {
            ValidateCurrentUserWorkingFolderPath();
            ValidateLocalPath();
            ValidateRecursive();
            ValidateCreateRootDirectory();
            ValidateChangeCreateRootOptionAllowed();
            ValidateEmptyDirectories();
        }

        private void ValidateCurrentUserWorkingFolderPath()
        {
            string message = null;
            SetValidationError("CurrentUserWorkingFolderPath", message);
        }

        private void ValidateLocalPath()
        {
            string message = null;
            // Null and empty are rejected first, so Directory.Exists never sees them. The message
            // text comes from LocalizationService under the given key.
            if (string.IsNullOrEmpty(_localPath))
            {
                message = (string)(object)LocalizationService.Localize("GenericDialog_Validation_DirectoryPathIsEmpty");
            }
            else if (!Directory.Exists(_localPath))
            {
                // Directory.Exists returns false instead of throwing for a missing folder, a path
                // naming a file or a path it cannot access, so all of these get the not-found
                // message. Example: "C:\data\report.txt" naming a file fails here.
                message = (string)(object)LocalizationService.Localize("GenericDialog_Validation_DirectoryNotFound");
            }
            SetValidationError("LocalPath", message);
        }

        private void ValidateRecursive()
        {
            string message = null;
            SetValidationError("Recursive", message);
        }

        private void ValidateCreateRootDirectory()
        {
            string message = null;
            SetValidationError("CreateRootDirectory", message);
        }

        private void ValidateChangeCreateRootOptionAllowed()
        {
            string message = null;
            SetValidationError("ChangeCreateRootOptionAllowed", message);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ImportDirectoryProductDialogViewData importDirectoryProductDialogViewData = (ImportDirectoryProductDialogViewData)(object)viewData;
            // LocalPath and ChangeCreateRootOptionAllowed are not written back. The view data
            // receives only the working folder path and the three option flags.
            importDirectoryProductDialogViewData.CurrentUserWorkingFolderPath = CurrentUserWorkingFolderPath;
            importDirectoryProductDialogViewData.Recursive = Recursive;
            importDirectoryProductDialogViewData.CreateRootDirectory = CreateRootDirectory;
            importDirectoryProductDialogViewData.EmptyDirectories = EmptyDirectories;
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
    }
}
