/*
 * Wraps a binary file's name, raw bytes, extension, relative and absolute paths, stereotype name,
 * web-client install-copy flag and one nested FilePropertyInfoModel as a bindable view model
 * mapped to BinaryFileInfoData. CopyFromViewData pulls values in through the property setters, and
 * CopyToViewData writes them back, turning the nested model into its own view data. Each setter
 * that sees a change reruns the whole Validate pass before raising PropertyChanged, so a bulk copy
 * validates once per changed property. The nested model is tracked both through its property and
 * through the GetChildren and AddChild overrides.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Both copy methods cast the incoming ViewData to BinaryFileInfoData, so passing any other
    /// type throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(BinaryFileInfoData))]
    public class BinaryFileInfoModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // Strings compare by value here, so assigning an equal string skips validation and
                // notification.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private byte[] _content;
        public byte[] Content
        {
            get => _content;
            set
            {
                // Arrays compare by reference, so a new array with identical bytes still counts as
                // a change, while editing the current array in place triggers neither validation
                // nor PropertyChanged.
                if (_content != value)
                {
                    var oldValue = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        private string _extension;
        public string Extension
        {
            get => _extension;
            set
            {
                if (_extension != value)
                {
                    var oldValue = _extension;
                    _extension = value;
                    Validate();
                    FirePropertyChanged(nameof(Extension));
                }
            }
        }

        private string _relativePath;
        public string RelativePath
        {
            get => _relativePath;
            set
            {
                if (_relativePath != value)
                {
                    var oldValue = _relativePath;
                    _relativePath = value;
                    Validate();
                    FirePropertyChanged(nameof(RelativePath));
                }
            }
        }

        private string _absolutePath;
        public string AbsolutePath
        {
            get => _absolutePath;
            set
            {
                if (_absolutePath != value)
                {
                    var oldValue = _absolutePath;
                    _absolutePath = value;
                    Validate();
                    FirePropertyChanged(nameof(AbsolutePath));
                }
            }
        }

        private string _stereotypeName;
        public string StereotypeName
        {
            get => _stereotypeName;
            set
            {
                if (_stereotypeName != value)
                {
                    var oldValue = _stereotypeName;
                    _stereotypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(StereotypeName));
                }
            }
        }

        /// <summary>
        /// Runs all eight per-property checks in sequence, each writing the error for its own
        /// property-name key through SetValidationError. Since every check here passes null, a full
        /// pass leaves no error recorded under any of these keys.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateContent();
            ValidateExtension();
            ValidateRelativePath();
            ValidateAbsolutePath();
            ValidateStereotypeName();
            ValidateFilePropertyInfo();
            ValidateCopyToInstallDirWebClient();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateContent()
        {
            string validationError = null;
            SetValidationError("Content", validationError);
        }

        private void ValidateExtension()
        {
            string validationError = null;
            SetValidationError("Extension", validationError);
        }

        private void ValidateRelativePath()
        {
            string validationError = null;
            SetValidationError("RelativePath", validationError);
        }

        private void ValidateAbsolutePath()
        {
            string validationError = null;
            SetValidationError("AbsolutePath", validationError);
        }

        private void ValidateStereotypeName()
        {
            string validationError = null;
            SetValidationError("StereotypeName", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Cast fails with InvalidCastException if the view data is of another type.
            var locData = (BinaryFileInfoData)viewData;

            // Assigning through the setters rather than the fields means each value that differs
            // is validated and announced, while unchanged values raise nothing.
            Name = locData.Name;
            Content = locData.Content;
            Extension = locData.Extension;
            RelativePath = locData.RelativePath;
            AbsolutePath = locData.AbsolutePath;
            StereotypeName = locData.StereotypeName;
            CopyToInstallDirWebClient = locData.CopyToInstallDirWebClient;
            // The nested model is set last and obtained from ViewModelFactory with this model
            // passed in; null nested data yields a null FilePropertyInfo.
            FilePropertyInfo = locData.FilePropertyInfo != null ? ViewModelFactory.GetOrCreate<FilePropertyInfoModel>(this, locData.FilePropertyInfo) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var locData = (BinaryFileInfoData)viewData;

            locData.Name = Name;
            locData.Content = Content;
            locData.Extension = Extension;
            locData.RelativePath = RelativePath;
            locData.AbsolutePath = AbsolutePath;
            locData.StereotypeName = StereotypeName;
            locData.CopyToInstallDirWebClient = CopyToInstallDirWebClient;
            // The null-conditional leaves FilePropertyInfo null in the view data when no nested
            // model is set.
            locData.FilePropertyInfo = FilePropertyInfo?.GetViewData<FilePropertyInfoData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The sequence is empty when EntityId is null, otherwise it holds exactly that one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private FilePropertyInfoModel _filePropertyInfo;
        public FilePropertyInfoModel FilePropertyInfo
        {
            get => _filePropertyInfo;
            set
            {
                // Uses reference identity, so assigning the same instance again does nothing; a
                // new non-null model gets this as its parent before validation and notification.
                if (!ReferenceEquals(_filePropertyInfo, value))
                {
                    _filePropertyInfo = value;
                    if (_filePropertyInfo != null)
                    {
                        _filePropertyInfo.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(FilePropertyInfo));
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var res = base.GetChildren();
            // The field is appended as-is, so the list contains a null entry when no file property
            // info is set.
            res.Add(_filePropertyInfo);
            return res;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A child registered under "FilePropertyInfo" is written straight into the field,
            // bypassing the setter, so no Validate run and no PropertyChanged follow. The cast
            // throws if the child is not a FilePropertyInfoModel.
            if (propertyName == "FilePropertyInfo")
            {
                _filePropertyInfo = (FilePropertyInfoModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for both branches, so every added child gets this model as parent.
            childViewModel.SetParentViewModel(this);
        }

        private void ValidateFilePropertyInfos()
        {
            string validationError = null;
            SetValidationError("FilePropertyInfos", validationError);
        }

        private void ValidateFilePropertyInfo()
        {
            string validationError = null;
            SetValidationError("FilePropertyInfo", validationError);
        }

        private bool _copyToInstallDirWebClient;
        public bool CopyToInstallDirWebClient
        {
            get => _copyToInstallDirWebClient;
            set
            {
                // Bool comparison means only a real flip from false to true or back validates and
                // notifies.
                if (_copyToInstallDirWebClient != value)
                {
                    var oldValue = _copyToInstallDirWebClient;
                    _copyToInstallDirWebClient = value;
                    Validate();
                    FirePropertyChanged(nameof(CopyToInstallDirWebClient));
                }
            }
        }

        private void ValidateCopyToInstallDir()
        {
            string validationError = null;
            SetValidationError("CopyToInstallDir", validationError);
        }

        private void ValidateCopyToInstallDirWebClient()
        {
            string validationError = null;
            SetValidationError("CopyToInstallDirWebClient", validationError);
        }
    }
}
