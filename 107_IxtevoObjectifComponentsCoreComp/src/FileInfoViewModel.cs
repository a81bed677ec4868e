using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Details of a single file: path, name and size, taken from and written back to
    /// FileInfoViewData.
    /// </summary>
    [ViewModel(typeof(FileInfoViewData))]
    public class FileInfoViewModel : ValidatingViewModel
    {
        #region Fields

        private string _filePath;

        private string _name;

        private long _fileSizeInBytes;

        #endregion Fields

        #region Constructors

        public FileInfoViewModel()
        {
        }

        #endregion Constructors
        
        #region Properties

        /// <summary>
        /// Gets or sets the filepath.
        /// </summary>
        /// <value>
        /// The filepath.
        /// </value>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // Validation and notification run only on a real change; assigning the same string
                // does nothing.
                if (_filePath != value)
                {
                    _filePath = value;
                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        #endregion Properties

        #region CopyFromViewData

        /// <summary>
        /// Copy all properties from view data.
        /// </summary>
        /// <param name="viewData">
        /// The view data.
        /// </param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var fileInfoViewData = (FileInfoViewData)viewData;
            // Each assignment goes through its setter, so a copy can run Validate up to three
            // times and fire up to three notifications.
            FilePath = fileInfoViewData.FilePath;
            Name = fileInfoViewData.Name;
            FileSizeInBytes = fileInfoViewData.FileSizeInBytes;
        }

        #endregion CopyFromViewData

        #region GetObservedEntityIds

        /// <summary>
        /// Gets the observed entity ids.
        /// </summary>
        /// <returns>
        /// The observed entity ids.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion GetObservedEntityIds

        #region Validation

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Every setter calls this full pass, so each validator must cope with the other fields
            // still being unset.
            ValidateFilePath();
            ValidateName();
            ValidateFileSizeInBytes();
        }

        private void ValidateFilePath()
        {
            // A null error clears any error on FilePath; no rule is enforced yet.
            string validationError = null;
            SetValidationError("FilePath", validationError);
        }

        #endregion Validation

        #region CopyToViewData

        /// <summary>
        /// Copies the ViewModel to a ViewData.
        /// </summary>
        /// <param name="viewData">
        /// The view data.
        /// </param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var fileInfoViewData = (FileInfoViewData)viewData;
            fileInfoViewData.FilePath = FilePath;
            fileInfoViewData.Name = Name;
            // The size is a long, so files larger than 2 GB keep their full byte count.
            fileInfoViewData.FileSizeInBytes = FileSizeInBytes;
        }

        #endregion CopyToViewData
        
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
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
        
        #region Name

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        #endregion Name
        
        /// <summary>
        /// Gets or sets the size of the file in bytes.
        /// </summary>
        /// <value>
        /// The size of the file in bytes.
        /// </value>
        public long FileSizeInBytes
        {
            get
            {
                return _fileSizeInBytes;
            }
            set
            {
                // Zero is the default size and also a valid value; setting 0 on a fresh instance
                // raises no event.
                if (_fileSizeInBytes != value)
                {
                    _fileSizeInBytes = value;
                    Validate();
                    FirePropertyChanged("FileSizeInBytes");
                }
            }
        }
        
        #region FileSizeInBytes

        private void ValidateFileSizeInBytes()
        {
            // No range is enforced, so negative sizes pass validation.
            string validationError = null;
            SetValidationError("FileSizeInBytes", validationError);
        }

        #endregion FileSizeInBytes
    }
}
