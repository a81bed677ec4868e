/*
 * Defines the preview dialog's bindable properties. Each property is backed by a field from the
 * main class file and raises FirePropertyChanged with its own name only when the new value differs
 * from the stored one. FileSizeInBytes, Name, Content, FilePosition and FilesInDirectory have
 * internal setters, so outside this assembly they are read-only and are filled by
 * CopyFromViewData. MimeType and Path have public setters that any holder can assign.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    public partial class ShowFileProductDialogViewModel
    {
        #region FileSizeInBytes
        
        public long FileSizeInBytes
        {
            get { return _fileSizeInBytes; }
            internal set
            {
                // Skips the notification when the size is unchanged; for example, copying 1024
                // over 1024 raises nothing.
                if (_fileSizeInBytes != value)
                {
                    long oldValue = _fileSizeInBytes;
                    _fileSizeInBytes = value;
                    // The field is written before notifying, so listeners that read the property
                    // in their handler see the new value.
                    FirePropertyChanged("FileSizeInBytes");
                }
            }
        }
        #endregion
        #region Name
        
        public string Name
        {
            get { return _name; }
            internal set
            {
                // String != compares contents, so assigning an equal but separate string raises no
                // notification, while going from null to an empty string does count as a change.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion
        #region Content
        
        public string Content
        {
            get { return _content; }
            internal set
            {
                if (_content != value)
                {
                    string oldValue = _content;
                    _content = value;
                    FirePropertyChanged("Content");
                }
            }
        }
        #endregion
        #region FilePosition
        
        public long FilePosition
        {
            get { return _filePosition; }
            internal set
            {
                if (_filePosition != value)
                {
                    long oldValue = _filePosition;
                    _filePosition = value;
                    FirePropertyChanged("FilePosition");
                }
            }
        }

        #endregion
        #region FilesInDirectory
        
        public long FilesInDirectory
        {
            get { return _filesInDirectory; }
            internal set
            {
                if (_filesInDirectory != value)
                {
                    long oldValue = _filesInDirectory;
                    _filesInDirectory = value;
                    FirePropertyChanged("FilesInDirectory");
                }
            }
        }
        #endregion

        public ShowFileProductDialogViewModel()
        {
        }

        public string MimeType
        {
            get { return _mimeType; }
            // Unlike the internal setters above, this one is public and is not fed by
            // CopyFromViewData.
            set
            {
                if (_mimeType != value)
                {
                    _mimeType = value;
                    FirePropertyChanged("MimeType");
                }
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    _path = value;
                    FirePropertyChanged("Path");
                }
            }
        }
    }
}
