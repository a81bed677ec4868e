/*
 * Wraps a text file's name, string content, extension, relative and absolute paths, stereotype
 * name, code page, repository timestamp, web-client install-copy flag, UUID and one nested
 * FilePropertyInfoModel as a bindable view model mapped to TextFileInfoData. CopyFromViewData
 * fills the model through its setters and CopyToViewData writes every value back, converting the
 * nested model into its own view data. Each setter that sees a change reruns the full Validate
 * pass and then raises PropertyChanged for that property. FilePath is derived on each read from
 * AbsolutePath, Name and Extension rather than stored.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Both copy methods cast to TextFileInfoData, so any other ViewData type throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(TextFileInfoData))]
    public class TextFileInfoModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _content;
        public string Content
        {
            get => _content;
            set
            {
                // Content is a string here, so equality is by value: setting identical text again
                // raises no validation or notification.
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

        /// <summary>
        /// Runs eleven per-property checks, each writing its own key through SetValidationError.
        /// All of them pass null, so one pass leaves no error stored under any of these keys.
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
            ValidateCodePage();
            ValidateRepositoryTimeStamp();
            ValidateCopyToInstallDirWebClient();
            ValidateUuid();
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

        private void ValidateRelativeGeneratePath()
        {
            string validationError = null;
            SetValidationError("RelativeGeneratePath", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Cast fails with InvalidCastException for view data of another type.
            var locData = (TextFileInfoData)viewData;

            // Values flow through the setters, so every changed property triggers its own full
            // Validate pass and PropertyChanged; with ten changed scalars plus a new nested model
            // that is eleven passes.
            Name = locData.Name;
            Content = locData.Content;
            Extension = locData.Extension;
            RelativePath = locData.RelativePath;
            AbsolutePath = locData.AbsolutePath;
            StereotypeName = locData.StereotypeName;
            CodePage = locData.CodePage;
            RepositoryTimeStamp = locData.RepositoryTimeStamp;
            CopyToInstallDirWebClient = locData.CopyToInstallDirWebClient;
            Uuid = locData.Uuid;
            // The nested model is assigned last, fetched from ViewModelFactory with this model
            // passed in; null nested data gives a null FilePropertyInfo.
            FilePropertyInfo = locData.FilePropertyInfo != null ? ViewModelFactory.GetOrCreate<FilePropertyInfoModel>(this, locData.FilePropertyInfo) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var locData = (TextFileInfoData)viewData;

            locData.Name = Name;
            locData.Content = Content;
            locData.Extension = Extension;
            locData.RelativePath = RelativePath;
            locData.AbsolutePath = AbsolutePath;
            locData.StereotypeName = StereotypeName;
            locData.CodePage = CodePage;
            locData.RepositoryTimeStamp = RepositoryTimeStamp;
            locData.CopyToInstallDirWebClient = CopyToInstallDirWebClient;
            locData.Uuid = Uuid;
            // Yields null in the view data when no nested model is set.
            locData.FilePropertyInfo = FilePropertyInfo?.GetViewData<FilePropertyInfoData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Empty when EntityId is null, otherwise exactly one id.
            if (EntityId != null)
            {
                yield return EntityId;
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

        private void ValidateStereotypeName()
        {
            string validationError = null;
            SetValidationError("StereotypeName", validationError);
        }

        private FilePropertyInfoModel _filePropertyInfo;
        public FilePropertyInfoModel FilePropertyInfo
        {
            get => _filePropertyInfo;
            set
            {
                // Reference identity decides change; a new non-null model is given this as parent
                // before Validate and PropertyChanged run.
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
            // The field is added even when null, so consumers of this list see a null entry when
            // no file property info exists.
            res.Add(_filePropertyInfo);
            return res;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The "FilePropertyInfo" child is stored directly in the field, skipping the setter's
            // Validate and PropertyChanged. The cast throws if the child is not a
            // FilePropertyInfoModel.
            if (propertyName == "FilePropertyInfo")
            {
                _filePropertyInfo = (FilePropertyInfoModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Applies to both branches, so every added child ends up parented to this model.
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
        /// <summary>
        /// Code page is held as a 64-bit number; any value that differs from the current one
        /// validates and notifies.
        /// </summary>
        private long _codePage;
        public long CodePage
        {
            get => _codePage;
            set
            {
                if (_codePage != value)
                {
                    var oldValue = _codePage;
                    _codePage = value;
                    Validate();
                    FirePropertyChanged(nameof(CodePage));
                }
            }
        }

        private void ValidateCodePage()
        {
            string validationError = null;
            SetValidationError("CodePage", validationError);
        }

        private DateTime _repositoryTimeStamp;
        public DateTime RepositoryTimeStamp
        {
            get => _repositoryTimeStamp;
            set
            {
                // DateTime inequality compares ticks only, so two timestamps with equal ticks but
                // different Kind count as unchanged and raise nothing.
                if (_repositoryTimeStamp != value)
                {
                    var oldValue = _repositoryTimeStamp;
                    _repositoryTimeStamp = value;
                    Validate();
                    FirePropertyChanged(nameof(RepositoryTimeStamp));
                }
            }
        }

        private void ValidateRepositoryTimeStamp()
        {
            string validationError = null;
            SetValidationError("RepositoryTimeStamp", validationError);
        }

        /// <summary>
        /// Recomputed on every read, with no separator between Name and Extension, so Extension
        /// must carry its own dot: AbsolutePath "C:\out", Name "readme", Extension ".txt" gives
        /// "C:\out\readme.txt", while Extension "txt" gives "C:\out\readmetxt". A null Name or
        /// Extension concatenates as empty. Path.Combine throws ArgumentNullException when
        /// AbsolutePath is null.
        /// </summary>
        public string FilePath => System.IO.Path.Combine(AbsolutePath, Name + Extension);


        private bool _copyToInstallDirWebClient;
        public bool CopyToInstallDirWebClient
        {
            get => _copyToInstallDirWebClient;
            set
            {
                // Only an actual change of the flag validates and notifies.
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

        private string _uuid;
        public string Uuid
        {
            get => _uuid;
            set
            {
                // Compared as a plain ordinal string, so identifiers differing only in letter case
                // count as different values.
                if (_uuid != value)
                {
                    var oldValue = _uuid;
                    _uuid = value;
                    Validate();
                    FirePropertyChanged(nameof(Uuid));
                }
            }
        }

        private void ValidateUuid()
        {
            string validationError = null;
            SetValidationError("Uuid", validationError);
        }

    }
}
