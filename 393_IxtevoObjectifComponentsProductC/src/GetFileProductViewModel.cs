/*
 * Holds the metadata of one file for display and editing: three timestamps, size, attribute bits,
 * checksum, two names, two working-folder paths, check-out state and path, plus an optional nested
 * import dialog view model. CopyFromViewData loads every value through its setter and gets or
 * creates the nested dialog through ViewModelFactory, while CopyToViewData writes back only part
 * of them. Each setter, when its value changes, reruns Validate, which calls all thirteen
 * per-property validators, and only then raises its change notification. The nested dialog is the
 * one child added beyond the base list, attached through AddChild or through its property, both of
 * which make this model its parent.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Both copy methods cast to the paired GetFileProductViewData type and throw
    /// InvalidCastException for any other.
    /// </summary>
    [ViewModel(typeof(GetFileProductViewData))]
    public class GetFileProductViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Until CopyFromViewData runs, fields keep their defaults: DateTime.MinValue for the
        /// dates, 0 for size and attributes, false for the check-out flag, and null for strings and
        /// the nested dialog.
        /// </summary>
        public GetFileProductViewModel()
        {
        }

        private System.DateTime _fileCreationDate;

        ///  The UTC date and time the file specified by [Local File Name] was created.
        public System.DateTime FileCreationDate
        {
            get
            {
                return _fileCreationDate;
            }
            set
            {
                // DateTime != compares ticks only, so a value with the same ticks that differs
                // just in Kind, such as Utc instead of Local, counts as equal and raises nothing.
                if (_fileCreationDate != value)
                {
                    var oldValue = _fileCreationDate;
                    _fileCreationDate = value;

                    // Validate reruns all thirteen validators before the notification, so
                    // listeners see the refreshed errors.
                    Validate();

                    FirePropertyChanged("FileCreationDate");
                }
            }
        }

        private System.DateTime _fileModificationDate;

        ///  The UTC date and time the file specified by [Local File Name] was last modified.
        public System.DateTime FileModificationDate
        {
            get
            {
                return _fileModificationDate;
            }
            set
            {
                if (_fileModificationDate != value)
                {
                    var oldValue = _fileModificationDate;
                    _fileModificationDate = value;

                    Validate();

                    FirePropertyChanged("FileModificationDate");
                }
            }
        }

        private System.DateTime _fileAccessDate;

        ///  The UTC date and time the file specified by [Local File Name] was last accessed.
        public System.DateTime FileAccessDate
        {
            get
            {
                return _fileAccessDate;
            }
            set
            {
                if (_fileAccessDate != value)
                {
                    var oldValue = _fileAccessDate;
                    _fileAccessDate = value;

                    Validate();

                    FirePropertyChanged("FileAccessDate");
                }
            }
        }

        private long _fileSizeInBytes;

        /// <summary>
        /// Held as a long and passed through unchanged in both copy directions.
        /// </summary>
        public long FileSizeInBytes
        {
            get
            {
                return _fileSizeInBytes;
            }
            set
            {
                if (_fileSizeInBytes != value)
                {
                    var oldValue = _fileSizeInBytes;
                    _fileSizeInBytes = value;

                    Validate();

                    FirePropertyChanged("FileSizeInBytes");
                }
            }
        }

        private long _fileAttributes;

        /// <summary>
        /// The attribute bits are kept as a raw long rather than a flags enum and copied through
        /// unchanged in both directions.
        /// </summary>
        public long FileAttributes
        {
            get
            {
                return _fileAttributes;
            }
            set
            {
                if (_fileAttributes != value)
                {
                    var oldValue = _fileAttributes;
                    _fileAttributes = value;

                    Validate();

                    FirePropertyChanged("FileAttributes");
                }
            }
        }

        private string _checksum;

        ///  Checksum of the file specified by [Local File Name]. 32 hex digits.
        public string Checksum
        {
            get
            {
                return _checksum;
            }
            set
            {
                // String != is an ordinal, case-sensitive comparison, so changing only the letter
                // case of the hex digits counts as a change and notifies.
                if (_checksum != value)
                {
                    var oldValue = _checksum;
                    _checksum = value;

                    Validate();

                    FirePropertyChanged("Checksum");
                }
            }
        }

        /// <summary>
        /// LocalFileName is loaded from view data but not written back by CopyToViewData.
        /// </summary>
        private string _localFileName;

        ///  The file name (not including the file extension) relative to the default working folder.
        public string LocalFileName
        {
            get
            {
                return _localFileName;
            }
            set
            {
                if (_localFileName != value)
                {
                    var oldValue = _localFileName;
                    _localFileName = value;

                    Validate();

                    FirePropertyChanged("LocalFileName");
                }
            }
        }

        private string _currentUserWorkingFolderPath;

        ///  The local file system path to the current user's working folder.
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
                    var oldValue = _currentUserWorkingFolderPath;
                    _currentUserWorkingFolderPath = value;

                    Validate();

                    FirePropertyChanged("CurrentUserWorkingFolderPath");
                }
            }
        }

        private string _defaultWorkingFolderPath;

        ///  The local file system path to the working folder configured as default.
        public string DefaultWorkingFolderPath
        {
            get
            {
                return _defaultWorkingFolderPath;
            }
            set
            {
                if (_defaultWorkingFolderPath != value)
                {
                    var oldValue = _defaultWorkingFolderPath;
                    _defaultWorkingFolderPath = value;

                    Validate();

                    FirePropertyChanged("DefaultWorkingFolderPath");
                }
            }
        }


        /// <summary>
        /// Each validator passes a null message under its property's name; the order follows the
        /// order of the properties in the class.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileCreationDate();
            ValidateFileModificationDate();
            ValidateFileAccessDate();
            ValidateFileSizeInBytes();
            ValidateFileAttributes();
            ValidateChecksum();
            ValidateLocalFileName();
            ValidateCurrentUserWorkingFolderPath();
            ValidateDefaultWorkingFolderPath();
            ValidateIsCheckedOutByCurrentUser();
            ValidateCheckOutPath();
            ValidateName();
            ValidateImportFileProductsDialogView();
        }

        private void ValidateFileCreationDate()
        {
            string message = null;

            SetValidationError("FileCreationDate", message);
        }

        private void ValidateFileModificationDate()
        {
            string message = null;

            SetValidationError("FileModificationDate", message);
        }

        private void ValidateFileAccessDate()
        {
            string message = null;

            SetValidationError("FileAccessDate", message);
        }

        private void ValidateFileSizeInBytes()
        {
            string message = null;

            SetValidationError("FileSizeInBytes", message);
        }

        private void ValidateFileAttributes()
        {
            string message = null;

            SetValidationError("FileAttributes", message);
        }

        private void ValidateChecksum()
        {
            string message = null;

            SetValidationError("Checksum", message);
        }

        private void ValidateLocalFileName()
        {
            string message = null;

            SetValidationError("LocalFileName", message);
        }

        private void ValidateCurrentUserWorkingFolderPath()
        {
            string message = null;

            SetValidationError("CurrentUserWorkingFolderPath", message);
        }

        private void ValidateDefaultWorkingFolderPath()
        {
            string message = null;

            SetValidationError("DefaultWorkingFolderPath", message);
        }

        /// <summary>
        /// Each setter fires only on change and then runs Validate, so one load can run it up to 13
        /// times, for the 12 scalar setters plus the dialog, each calling 13 validators: at most
        /// 169 SetValidationError calls.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GetFileProductViewData)viewData;

            FileCreationDate = data.FileCreationDate;
            FileModificationDate = data.FileModificationDate;
            FileAccessDate = data.FileAccessDate;
            FileSizeInBytes = data.FileSizeInBytes;
            FileAttributes = data.FileAttributes;
            Checksum = data.Checksum;
            LocalFileName = data.LocalFileName;
            CurrentUserWorkingFolderPath = data.CurrentUserWorkingFolderPath;
            DefaultWorkingFolderPath = data.DefaultWorkingFolderPath;
            IsCheckedOutByCurrentUser = data.IsCheckedOutByCurrentUser;
            CheckOutPath = data.CheckOutPath;
            Name = data.Name;

            // Reuses or creates the nested dialog through the factory with this model as parent,
            // or clears it when the view data has none; the setter then sets the parent link and
            // revalidates.
            ImportFileProductsDialogView = data.ImportFileProductsDialogView != null ? ViewModelFactory.GetOrCreate<ImportFileProductsDialogViewModel>(this, data.ImportFileProductsDialogView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the dates, size, attributes, checksum, CheckOutPath, Name and the
            // dialog; LocalFileName, both working-folder paths and IsCheckedOutByCurrentUser flow
            // only from view data into this model.
            var data = (GetFileProductViewData)viewData;

            data.FileCreationDate = FileCreationDate;
            data.FileModificationDate = FileModificationDate;
            data.FileAccessDate = FileAccessDate;
            data.FileSizeInBytes = FileSizeInBytes;
            data.FileAttributes = FileAttributes;
            data.Checksum = Checksum;
            data.CheckOutPath = CheckOutPath;
            data.Name = Name;

            // With no nested dialog, the view data receives null.
            data.ImportFileProductsDialogView = ImportFileProductsDialogView?.GetViewData<ImportFileProductsDialogViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's own id when it has one, otherwise nothing; the nested dialog's
            // id is not included.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private bool _isCheckedOutByCurrentUser;

        public bool IsCheckedOutByCurrentUser
        {
            get { return _isCheckedOutByCurrentUser; }
            set
            {
                // A change reruns Validate like every other setter in this class.
                if (_isCheckedOutByCurrentUser != value)
                {
                    var oldValue = _isCheckedOutByCurrentUser;
                    _isCheckedOutByCurrentUser = value;

                    Validate();

                    FirePropertyChanged("IsCheckedOutByCurrentUser");
                }
            }
        }

        private void ValidateIsCheckedOutByCurrentUser()
        {
            string message = null;

            SetValidationError("IsCheckedOutByCurrentUser", message);
        }

        /// <summary> The path to the checked out copy if the file is checked out. </summary>
        public string CheckOutPath
        {
            // The backing fields for this property, Name and the nested dialog are declared at the
            // end of the class; their placement does not affect their use here.
            get { return _checkOutPath; }
            set
            {
                if (_checkOutPath != value)
                {
                    string oldValue = _checkOutPath;
                    _checkOutPath = value;
                    Validate();

                    FirePropertyChanged("CheckOutPath");
                }
            }
        }

        private void ValidateCheckOutPath()
        {
            string message = null;

            SetValidationError("CheckOutPath", message);
        }

        private void ValidateName()
        {
            string message = null;

            SetValidationError("Name", message);
        }

        ///  The file name (not including the file extension) relative to the default working folder.
        public string Name
        {
            // Name carries the same description as LocalFileName but uses a separate field;
            // CopyToViewData writes Name back and leaves LocalFileName out.
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }


        public ImportFileProductsDialogViewModel ImportFileProductsDialogView
        {
            get { return _importFileProductsDialogView; }
            set
            {
                if (_importFileProductsDialogView != value)
                {
                    _importFileProductsDialogView = value;
                    // The new dialog gets this model as parent; null skips the call through the
                    // null-conditional.
                    _importFileProductsDialogView?.SetParentViewModel(this);
                    Validate();

                    FirePropertyChanged("ImportFileProductsDialogView");
                }
            }
        }

        private void ValidateImportFileProductsDialogView()
        {
            string message = null;

            SetValidationError("ImportFileProductsDialogView", message);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The nested dialog is the only child added after the base list.
            children.Add(_importFileProductsDialogView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ImportFileProductsDialogView))
            {
                // Assigns the field directly, so unlike the property setter it does not validate
                // or notify; the parent link is set below after every branch.
                _importFileProductsDialogView = (ImportFileProductsDialogViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        private string _checkOutPath;
        private string _name;
        private ImportFileProductsDialogViewModel _importFileProductsDialogView;
    }
}
