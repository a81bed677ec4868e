/*
 * Carries the details of one file in an import: three timestamps, a size in bytes, an attributes
 * value held as a long, a checksum string, a name and a local file path. Seven of these round-trip
 * through ImportFileProductViewData in CopyFromViewData and CopyToViewData. LocalFilePath is never
 * copied in either direction and exists only on the view model. Every setter except
 * LocalFilePath's reruns Validate before raising PropertyChanged, and every validation helper
 * passes a null message, so no value is rejected.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ImportFileProductViewData))]
    public class ImportFileProductViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The setters compare these with !=, which looks only at ticks, so two values that differ
        /// only in DateTimeKind are treated as equal.
        /// </summary>
        private System.DateTime _fileCreationDate;
        private System.DateTime _fileModificationDate;
        private System.DateTime _fileAccessDate;
        /// <summary>
        /// Both numbers start at 0, so assigning 0 to a new instance is no change and raises
        /// nothing.
        /// </summary>
        private long _fileSizeInBytes;
        private long _fileAttributes;
        private string _checksum;
        private string _name;
        /// <summary>
        /// Changed only through its own setter, and neither copy method reads or writes it.
        /// </summary>
        private string _localFilePath;

        /// <summary>
        /// All fields keep their defaults until CopyFromViewData or the setters fill them:
        /// DateTime.MinValue for the dates, 0 for the numbers and null for the strings.
        /// </summary>
        public ImportFileProductViewModel()
        {
        }

        public System.DateTime FileCreationDate
        {
            get
            {
                return _fileCreationDate;
            }
            set
            {
                // Example: while the field is still DateTime.MinValue, assigning DateTime.MinValue
                // is no change, so neither Validate nor PropertyChanged runs.
                if (_fileCreationDate != value)
                {
                    System.DateTime fileCreationDate = _fileCreationDate;
                    _fileCreationDate = value;
                    Validate();
                    FirePropertyChanged("FileCreationDate");
                }
            }
        }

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
                    System.DateTime fileModificationDate = _fileModificationDate;
                    _fileModificationDate = value;
                    Validate();
                    FirePropertyChanged("FileModificationDate");
                }
            }
        }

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
                    System.DateTime fileAccessDate = _fileAccessDate;
                    _fileAccessDate = value;
                    Validate();
                    FirePropertyChanged("FileAccessDate");
                }
            }
        }

        public long FileSizeInBytes
        {
            get
            {
                return _fileSizeInBytes;
            }
            set
            {
                // Negative sizes are accepted, because ValidateFileSizeInBytes passes a null
                // message for any value.
                if (_fileSizeInBytes != value)
                {
                    long fileSizeInBytes = _fileSizeInBytes;
                    _fileSizeInBytes = value;
                    Validate();
                    FirePropertyChanged("FileSizeInBytes");
                }
            }
        }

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
                    long fileAttributes = _fileAttributes;
                    _fileAttributes = value;
                    Validate();
                    FirePropertyChanged("FileAttributes");
                }
            }
        }

        public string Checksum
        {
            get
            {
                return _checksum;
            }
            set
            {
                // The comparison is ordinal, so checksums that differ only in letter case, such as
                // "AB" and "ab", count as a change and revalidate.
                if (_checksum != value)
                {
                    string checksum = _checksum;
                    _checksum = value;
                    Validate();
                    FirePropertyChanged("Checksum");
                }
            }
        }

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
                    string name = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Also runs ValidateLocalFilePath, although the LocalFilePath setter never calls Validate.
        /// That check therefore runs only when some other validating property changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileCreationDate();
            ValidateFileModificationDate();
            ValidateFileAccessDate();
            ValidateFileSizeInBytes();
            ValidateFileAttributes();
            ValidateChecksum();
            ValidateName();
            ValidateLocalFilePath();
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

        private void ValidateName()
        {
            string message = null;
            SetValidationError("Name", message);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportFileProductViewData importFileProductViewData = (ImportFileProductViewData)(object)viewData;
            // Each assignment that differs runs Validate and PropertyChanged, so loading one file
            // can raise up to seven notifications, in this order.
            FileCreationDate = importFileProductViewData.FileCreationDate;
            FileModificationDate = importFileProductViewData.FileModificationDate;
            FileAccessDate = importFileProductViewData.FileAccessDate;
            FileSizeInBytes = importFileProductViewData.FileSizeInBytes;
            FileAttributes = importFileProductViewData.FileAttributes;
            Checksum = importFileProductViewData.Checksum;
            Name = importFileProductViewData.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ImportFileProductViewData importFileProductViewData = (ImportFileProductViewData)(object)viewData;
            // Mirrors CopyFromViewData with the same seven fields in the same order, leaving
            // LocalFilePath out.
            importFileProductViewData.FileCreationDate = FileCreationDate;
            importFileProductViewData.FileModificationDate = FileModificationDate;
            importFileProductViewData.FileAccessDate = FileAccessDate;
            importFileProductViewData.FileSizeInBytes = FileSizeInBytes;
            importFileProductViewData.FileAttributes = FileAttributes;
            importFileProductViewData.Checksum = Checksum;
            importFileProductViewData.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence when EntityId is null, and the single id otherwise.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        public string LocalFilePath
        {
            get
            {
                return _localFilePath;
            }
            set
            {
                // Raises PropertyChanged without calling Validate, unlike the other setters here.
                if (_localFilePath != value)
                {
                    _localFilePath = value;
                    FirePropertyChanged("LocalFilePath");
                }
            }
        }

        private void ValidateLocalFilePath()
        {
            string message = null;
            SetValidationError("LocalFilePath", message);
        }
    }
}
