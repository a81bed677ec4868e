/*
 * Holds the editable settings of one project in a view model tree: a long list of scalar values
 * plus child collections of code files, references, text files, binary files and assigned
 * variations, and one optional build file child. CopyFromViewData fills the model from a
 * ProjectInfoData object through the public setters, and CopyToViewData writes every value and
 * child back into one. Most setters act only on a changed value, rerun Validate, which walks every
 * per-property check, and then raise the change notification; the ProjectEntityId setter validates
 * on every call. Children enter through the CreateItemIn methods, AddChild or CopyFromViewData,
 * and the overrides of GetChildren and GetObservedEntityIds report the child tree and the watched
 * entity ids to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Binds this view model to ProjectInfoData; both copy methods cast their ViewData argument to
    /// that type, so passing any other data type throws InvalidCastException at the first line of
    /// either method.
    /// </summary>
    [ViewModel(typeof(ProjectInfoData))]
    public class ProjectInfoModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields of the scalar properties. Each is written only inside its own property
        /// setter, so every change to one of them passes through Validate and the change
        /// notification.
        /// </summary>
        private string _name;
        private string _absolutePath;
        private string _language;
        private string _relativePath;
        private string _outputPath;
        /// <summary>
        /// A Guid field starts as Guid.Empty, so ProjectId reads as Guid.Empty until a setter or
        /// CopyFromViewData assigns another value.
        /// </summary>
        private Guid _projectId;
        private string _deploymentTargetKind;
        private string _strongNameFilePath;
        private string _assemblyName;
        private string _assemblyOutputType;
        private string _assemblyExtension;
        /// <summary>
        /// Unlike the scalar fields, this one is also written directly by AddChild, which skips the
        /// setter and therefore skips Validate and the BuildFileInfo change notification.
        /// </summary>
        private BuildFileInfoModel _buildFileInfo;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter rather than with !=, and yielded by
        /// GetObservedEntityIds whenever it is not null.
        /// </summary>
        private EntityId _projectEntityId;
        private string _projectStereoTypeName;
        private string _preConditionXml;
        private bool _copyOutputToRoot;
        private bool _action_Impersonate;
        private string _action_CommandParameterString;
        private string _action_ExecutionKind;
        private string _action_ReturnBehaviour;
        private string _action_AfterOrBefore;
        private string _action_AfterOrBeforeAction;
        private string _action_Condition;
        private bool _isWindowsService;
        private string _windowsServiceDescription;
        private string _appIconPath;
        private bool _showInStartmenu;
        private string _protectionKind;
        private bool _isWebApplication;
        private bool _copyOutputToInstallDirWebClient;
        private string _registerCustomExtensionXml;
        private bool _setClientOrServerProjectIcon;
        private bool _generateDocumentationFile;
        private string _startmenuShortcutName;
        private bool _appendVersionToStartmenuShortcutName;
        private bool _appendProductShortNamePrefixToStartmenuShortcutName;

        /// <summary>
        /// The child collections are readonly and private; outside code only sees the read-only
        /// wrappers built in the constructor, so items can be added or removed only through the
        /// CreateItemIn and RemoveItemFrom methods, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ReferenceInfoModel> _referenceInfos = new ViewModelCollection<ReferenceInfoModel>();
        private readonly ViewModelCollection<CodeFileInfoModel> _codeFileInfos = new ViewModelCollection<CodeFileInfoModel>();
        private readonly ViewModelCollection<BinaryFileInfoModel> _binaryFileInfos = new ViewModelCollection<BinaryFileInfoModel>();
        private readonly ViewModelCollection<TextFileInfoModel> _textFileInfos = new ViewModelCollection<TextFileInfoModel>();
        private readonly ViewModelCollection<VariationInfoModel> _assignedVariations = new ViewModelCollection<VariationInfoModel>();

        /// <summary>
        /// Builds the read-only views once; the wrapper properties have private setters and are
        /// assigned nowhere else, so each view stays bound to its collection for the model's whole
        /// life.
        /// </summary>
        public ProjectInfoModel()
        {
            // ReadOnlyObservableCollection is a live view over the wrapped collection, so items
            // later added to _codeFileInfos show up here and raise collection change events to
            // bound views without any reassignment.
            CodeFileInfos = new ReadOnlyObservableCollection<CodeFileInfoModel>(_codeFileInfos);

            ReferenceInfos = new ReadOnlyObservableCollection<ReferenceInfoModel>(_referenceInfos);
            TextFileInfos = new ReadOnlyObservableCollection<TextFileInfoModel>(_textFileInfos);
            BinaryFileInfos = new ReadOnlyObservableCollection<BinaryFileInfoModel>(_binaryFileInfos);

            AssignedVariations = new ReadOnlyObservableCollection<VariationInfoModel>(_assignedVariations);
        }

        #region Name

        /// <summary>
        /// Setter pattern shared by most scalar properties: return at once when the value is
        /// unchanged, store the new value, rerun the full Validate, then raise the notification for
        /// this property only.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // String != compares by value, ordinally, and treats null and an empty string as
                // different, so replacing null with "" counts as a change and triggers Validate
                // and a notification.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validate runs before FirePropertyChanged, so any handler of the notification
                    // already finds every validation entry refreshed for the new value.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Same compare, store, validate, notify pattern as Name; ValidateAbsolutePath below passes
        /// null for this property whatever path is stored.
        /// </summary>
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

        /// <summary>
        /// Same pattern as Name; the stored value is any string, since ValidateLanguage never
        /// inspects it.
        /// </summary>
        public string Language
        {
            get => _language;
            set
            {
                if (_language != value)
                {
                    var oldValue = _language;
                    _language = value;
                    Validate();
                    FirePropertyChanged(nameof(Language));
                }
            }
        }

        #endregion Name

        #region CodeFileInfos

        /// <summary>
        /// Read-only view over _codeFileInfos; items are added by CreateItemInSyntaxTreeView,
        /// CreateItemInCodeFileInfos, AddChild and CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<CodeFileInfoModel> CodeFileInfos { get; private set; }

        /// <summary>
        /// Works exactly like CreateItemInCodeFileInfos and appends to the same _codeFileInfos
        /// collection, so an item created here is also listed in CodeFileInfos, returned by
        /// GetChildren and written out by CopyToViewData.
        /// </summary>
        public CodeFileInfoModel CreateItemInSyntaxTreeView(bool localInitialization)
        {
            CodeFileInfoModel result;

            // With localInitialization true the item is built in place and initialised with this
            // model's EntityId and this model as arguments to InitNew; otherwise ViewModelService
            // builds it with this model as the first argument.
            if (localInitialization)
            {
                result = new CodeFileInfoModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<CodeFileInfoModel>(this, 0, null);
            }
            // This two-argument Add receives this model as well as the item, while AddChild uses
            // the one-argument Add and then calls SetParentViewModel itself.
            _codeFileInfos.Add(this, result);
            return result;
        }

        /// <summary>
        /// Only removes the item from the collection; no Validate call follows, and nothing here
        /// changes the item's parent link.
        /// </summary>
        public void RemoveItemFromSyntaxTreeView(CodeFileInfoModel item)
        {
            _codeFileInfos.Remove(item);
        }

        #endregion CodeFileInfos

        #region BuildFileInfo

        /// <summary>
        /// The single optional build file child; null is a valid value and means no build file is
        /// set.
        /// </summary>
        public BuildFileInfoModel BuildFileInfo
        {
            get => _buildFileInfo;

            set
            {
                // Assigning the same instance again returns immediately, so SetParentViewModel,
                // Validate and the notification run only when a different value is stored.
                if (_buildFileInfo != value)
                {
                    _buildFileInfo = value;

                    // Only a non-null new value gets this model as its parent; the instance being
                    // replaced is left untouched by this setter.
                    if (_buildFileInfo != null)
                        _buildFileInfo.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged(nameof(BuildFileInfo));
                }
            }
        }

        #endregion BuildFileInfo

        /// <summary>
        /// Recomputes every per-property validation entry, so changing any single property
        /// refreshes all of them. Each check called here currently hands null to
        /// SetValidationError, so the result never depends on the stored values; a new property
        /// needs its own check added to this list to be included.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateAbsolutePath();
            ValidateLanguage();
            ValidateCodeFileInfos();
            ValidateBuildFileInfo();
            ValidateReferenceInfos();
            ValidateRelativePath();
            ValidateOutputPath();
            ValidateProjectId();
            ValidateDeploymentTargetKind();
            ValidateStrongNameFilePath();
            ValidateAssemblyName();
            ValidateAssemblyOutputType();
            ValidateAssemblyExtension();
            ValidateBinaryFileInfos();
            ValidateTextFileInfos();
            ValidateProjectEntityId();
            ValidateProjectStereoTypeName();
            ValidatePreConditionXml();
            ValidateCopyOutputToRoot();
            ValidateAction_Impersonate();
            ValidateAction_CommandParameterString();
            ValidateAction_ExecutionKind();
            ValidateAction_ReturnBehaviour();
            ValidateAction_AfterOrBefore();
            ValidateAction_AfterOrBeforeAction();
            ValidateAction_Condition();
            ValidateIsWindowsService();
            ValidateWindowsServiceDescription();
            ValidateAppIconPath();
            ValidateShowInStartmenu();
            ValidateProtectionKind();
            ValidateIsWebApplication();
            ValidateCopyOutputToInstallDirWebClient();
            ValidateAssignedVariations();
            ValidateRegisterCustomExtensionXml();
            ValidateSetClientOrServerProjectIcon();
            ValidateGenerateDocumentationFile();
            ValidateStartmenuShortcutName();
            ValidateAppendVersionToStartmenuShortcutName();
            ValidateAppendProductShortNamePrefixToStartmenuShortcutName();
        }

        #region Name

        /// <summary>
        /// Passes null for Name whatever the stored value is, including null or an empty string.
        /// </summary>
        private void ValidateName()
        {
            string result = null;
            SetValidationError(nameof(Name), result);
        }

        #endregion Name

        #region Language

        /// <summary>
        /// Passes null for Language on every call, so no stored language value produces a different
        /// result.
        /// </summary>
        private void ValidateLanguage()
        {
            string result = null;
            SetValidationError(nameof(Language), result);
        }

        #endregion Language

        /// <summary>
        /// Starts from the base class list and appends this model's children in a fixed order: code
        /// files, the build file, references, text files, binary files, then assigned variations.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.AddRange(_codeFileInfos.Cast<ViewModel>());

            // Appended as is, with no null check, so when no build file is set the returned list
            // holds a null entry in this position.
            result.Add(_buildFileInfo);

            result.AddRange(_referenceInfos.Cast<ViewModel>());

            result.AddRange(_textFileInfos.Cast<ViewModel>());

            result.AddRange(_binaryFileInfos.Cast<ViewModel>());

            result.AddRange(_assignedVariations.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Routes a child to the member named by propertyName, compared against the nameof values
        /// of the public properties; for example "TextFileInfos" puts the child into
        /// _textFileInfos.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(CodeFileInfos):
                    // Each branch casts with a direct cast, so a child of the wrong type for its
                    // property name throws InvalidCastException before anything is stored.
                    _codeFileInfos.Add((CodeFileInfoModel)childViewModel);
                    break;
                case nameof(BuildFileInfo):
                    // Stores the build file in the field directly, bypassing the BuildFileInfo
                    // setter, so no Validate call and no BuildFileInfo notification follow; the
                    // parent link is set after the switch instead.
                    _buildFileInfo = (BuildFileInfoModel)childViewModel;
                    break;
                case nameof(ReferenceInfos):
                    _referenceInfos.Add((ReferenceInfoModel)childViewModel);
                    break;
                case nameof(TextFileInfos):
                    _textFileInfos.Add((TextFileInfoModel)childViewModel);
                    break;
                case nameof(BinaryFileInfos):
                    _binaryFileInfos.Add((BinaryFileInfoModel)childViewModel);
                    break;
                case nameof(AssignedVariations):
                    _assignedVariations.Add((VariationInfoModel)childViewModel);
                    break;
                default:
                    // Names not listed here go to the base class, so properties handled by the
                    // base keep working.
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after every branch, the default one included, so every child passed in gets
            // this model as its parent once it has been stored.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies every value from the data object into this model. Scalars come first and go
        /// through the public setters, then the five child collections and the build file are
        /// rebuilt from the data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProjectInfoData)viewData;

            // Assigning through the setters means each value that differs from the current one
            // reruns the full Validate and raises its own notification; for example, loading data
            // where three values differ runs Validate three times and raises three notifications,
            // while equal values stay silent.
            this.Name = data.Name;

            #region RelativePath

            this.RelativePath = data.RelativePath;

            #endregion RelativePath

            #region AbsolutePath

            this.AbsolutePath = data.AbsolutePath;

            #endregion AbsolutePath

            #region Language

            this.Language = data.Language;

            #endregion Language

            #region OutputPath

            this.OutputPath = data.OutputPath;

            #endregion OutputPath

            #region ProjectId

            // ProjectId is a Guid, so this compares by value and a data object holding Guid.Empty
            // resets the id to its default.
            this.ProjectId = data.ProjectId;

            #endregion ProjectId

            #region DeploymentTargetKind

            this.DeploymentTargetKind = data.DeploymentTargetKind;

            #endregion DeploymentTargetKind

            #region StrongNameFilePath

            this.StrongNameFilePath = data.StrongNameFilePath;

            #endregion StrongNameFilePath

            #region AssemblyName

            this.AssemblyName = data.AssemblyName;

            #endregion AssemblyName

            #region AssemblyExtension

            this.AssemblyExtension = data.AssemblyExtension;

            #endregion AssemblyExtension

            #region AssemblyOutputType

            this.AssemblyOutputType = data.AssemblyOutputType;

            #endregion AssemblyOutputType

            #region ProjectEntityId

            // The ProjectEntityId setter has no equality guard, so this line always runs Validate,
            // even when the same id is loaded again.
            this.ProjectEntityId = data.ProjectEntityId;

            #endregion ProjectEntityId

            #region ProjectStereoTypeName

            this.ProjectStereoTypeName = data.ProjectStereoTypeName;

            #endregion ProjectStereoTypeName

            #region PreConditionXml

            this.PreConditionXml = data.PreConditionXml;

            #endregion PreConditionXml

            #region CopyOutputToRoot

            this.CopyOutputToRoot = data.CopyOutputToRoot;

            #endregion CopyOutputToRoot

            #region Action_Impersonate

            this.Action_Impersonate = data.Action_Impersonate;

            #endregion Action_Impersonate

            #region Action_CommandParameterString

            this.Action_CommandParameterString = data.Action_CommandParameterString;

            #endregion Action_CommandParameterString

            #region Action_ExecutionKind

            this.Action_ExecutionKind = data.Action_ExecutionKind;

            #endregion Action_ExecutionKind

            #region Action_ReturnBehaviour

            this.Action_ReturnBehaviour = data.Action_ReturnBehaviour;

            #endregion Action_ReturnBehaviour

            #region Action_AfterOrBefore

            this.Action_AfterOrBefore = data.Action_AfterOrBefore;

            #endregion Action_AfterOrBefore

            #region Action_AfterOrBeforeAction

            this.Action_AfterOrBeforeAction = data.Action_AfterOrBeforeAction;

            #endregion Action_AfterOrBeforeAction

            #region Action_Condition

            this.Action_Condition = data.Action_Condition;

            #endregion Action_Condition

            #region IsWindowsService

            this.IsWindowsService = data.IsWindowsService;

            #endregion IsWindowsService

            #region WindowsServiceDescription

            this.WindowsServiceDescription = data.WindowsServiceDescription;

            #endregion WindowsServiceDescription

            #region AppIconPath

            this.AppIconPath = data.AppIconPath;

            #endregion AppIconPath

            #region ShowInStartmenu

            this.ShowInStartmenu = data.ShowInStartmenu;

            #endregion ShowInStartmenu

            #region ProtectionKind

            this.ProtectionKind = data.ProtectionKind;

            #endregion ProtectionKind

            #region IsWebApplication

            this.IsWebApplication = data.IsWebApplication;

            #endregion IsWebApplication

            #region CopyOutputToInstallDirWebClient

            this.CopyOutputToInstallDirWebClient = data.CopyOutputToInstallDirWebClient;

            #endregion CopyOutputToInstallDirWebClient

            #region RegisterCustomExtensionXml

            this.RegisterCustomExtensionXml = data.RegisterCustomExtensionXml;

            #endregion RegisterCustomExtensionXml

            #region SetClientOrServerProjectIcon

            this.SetClientOrServerProjectIcon = data.SetClientOrServerProjectIcon;

            #endregion SetClientOrServerProjectIcon

            #region GenerateDocumentationFile

            this.GenerateDocumentationFile = data.GenerateDocumentationFile;

            #endregion GenerateDocumentationFile

            #region StartmenuShortcutName

            this.StartmenuShortcutName = data.StartmenuShortcutName;

            #endregion StartmenuShortcutName

            #region AppendVersionToStartmenuShortcutName

            this.AppendVersionToStartmenuShortcutName = data.AppendVersionToStartmenuShortcutName;

            #endregion AppendVersionToStartmenuShortcutName

            #region AppendProductShortNamePrefixToStartmenuShortcutName

            this.AppendProductShortNamePrefixToStartmenuShortcutName = data.AppendProductShortNamePrefixToStartmenuShortcutName;

            #endregion AppendProductShortNamePrefixToStartmenuShortcutName

            #region CodeFileInfos

            // Hands this model in as the parent so the collection can match or build child models
            // from data.CodeFileInfos; the other collections below are loaded the same way.
            _codeFileInfos.CopyFromViewDataCollection(this, data.CodeFileInfos);

            #endregion CodeFileInfos

            #region BuildFileInfo

            // A null BuildFileInfo in the data clears the child; otherwise ViewModelFactory
            // supplies a model for that data, and going through the setter sets its parent and
            // runs Validate when the instance differs.
            BuildFileInfo = data.BuildFileInfo != null ? ViewModelFactory.GetOrCreate<BuildFileInfoModel>(this, data.BuildFileInfo) : null;

            #endregion BuildFileInfo

            #region ReferenceInfos

            _referenceInfos.CopyFromViewDataCollection(this, data.ReferenceInfos);

            #endregion ReferenceInfos

            #region TextFileInfos

            _textFileInfos.CopyFromViewDataCollection(this, data.TextFileInfos);

            #endregion TextFileInfos

            #region BinaryFileInfos

            _binaryFileInfos.CopyFromViewDataCollection(this, data.BinaryFileInfos);

            #endregion BinaryFileInfos

            #region AssignedVariations

            // Assigned variations are loaded last, after every scalar value and the other
            // collections.
            _assignedVariations.CopyFromViewDataCollection(this, data.AssignedVariations);

            #endregion AssignedVariations
        }

        /// <summary>
        /// Writes every value of this model into the data object in the same order as
        /// CopyFromViewData, overwriting whatever the data object held; scalar values are copied
        /// one to one.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProjectInfoData)viewData;

            // Reads through the public getters, which return the backing fields unchanged, so null
            // strings are written out as null.
            data.Name = Name;

            #region RelativePath

            data.RelativePath = RelativePath;

            #endregion RelativePath

            #region AbsolutePath

            data.AbsolutePath = AbsolutePath;

            #endregion AbsolutePath

            #region Language

            data.Language = Language;

            #endregion Language

            #region OutputPath

            data.OutputPath = OutputPath;

            #endregion OutputPath

            #region ProjectId

            data.ProjectId = ProjectId;

            #endregion ProjectId

            #region DeploymentTargetKind

            data.DeploymentTargetKind = DeploymentTargetKind;

            #endregion DeploymentTargetKind

            #region StrongNameFilePath

            data.StrongNameFilePath = StrongNameFilePath;

            #endregion StrongNameFilePath

            #region AssemblyName

            data.AssemblyName = AssemblyName;

            #endregion AssemblyName

            #region AssemblyExtension

            data.AssemblyExtension = AssemblyExtension;

            #endregion AssemblyExtension

            #region AssemblyOutputType

            data.AssemblyOutputType = AssemblyOutputType;

            #endregion AssemblyOutputType

            #region ProjectEntityId

            data.ProjectEntityId = ProjectEntityId;

            #endregion ProjectEntityId

            #region ProjectStereoTypeName

            data.ProjectStereoTypeName = ProjectStereoTypeName;

            #endregion ProjectStereoTypeName

            #region PreConditionXml

            data.PreConditionXml = PreConditionXml;

            #endregion PreConditionXml

            #region CopyOutputToRoot

            data.CopyOutputToRoot = CopyOutputToRoot;

            #endregion CopyOutputToRoot

            #region Action_Impersonate

            data.Action_Impersonate = Action_Impersonate;

            #endregion Action_Impersonate

            #region Action_CommandParameterString

            data.Action_CommandParameterString = Action_CommandParameterString;

            #endregion Action_CommandParameterString

            #region Action_ExecutionKind

            data.Action_ExecutionKind = Action_ExecutionKind;

            #endregion Action_ExecutionKind

            #region Action_ReturnBehaviour

            data.Action_ReturnBehaviour = Action_ReturnBehaviour;

            #endregion Action_ReturnBehaviour

            #region Action_AfterOrBefore

            data.Action_AfterOrBefore = Action_AfterOrBefore;

            #endregion Action_AfterOrBefore

            #region Action_AfterOrBeforeAction

            data.Action_AfterOrBeforeAction = Action_AfterOrBeforeAction;

            #endregion Action_AfterOrBeforeAction

            #region Action_Condition

            data.Action_Condition = Action_Condition;

            #endregion Action_Condition

            #region IsWindowsService

            data.IsWindowsService = IsWindowsService;

            #endregion IsWindowsService

            #region WindowsServiceDescription

            data.WindowsServiceDescription = WindowsServiceDescription;

            #endregion WindowsServiceDescription

            #region AppIconPath

            data.AppIconPath = AppIconPath;

            #endregion AppIconPath

            #region ShowInStartmenu

            data.ShowInStartmenu = ShowInStartmenu;

            #endregion ShowInStartmenu

            #region ProtectionKind

            data.ProtectionKind = ProtectionKind;

            #endregion ProtectionKind

            #region IsWebApplication

            data.IsWebApplication = IsWebApplication;

            #endregion IsWebApplication

            #region CopyOutputToInstallDirWebClient

            data.CopyOutputToInstallDirWebClient = CopyOutputToInstallDirWebClient;

            #endregion CopyOutputToInstallDirWebClient

            #region RegisterCustomExtensionXml

            data.RegisterCustomExtensionXml = RegisterCustomExtensionXml;

            #endregion RegisterCustomExtensionXml

            #region SetClientOrServerProjectIcon

            data.SetClientOrServerProjectIcon = SetClientOrServerProjectIcon;

            #endregion SetClientOrServerProjectIcon

            #region GenerateDocumentationFile

            data.GenerateDocumentationFile = GenerateDocumentationFile;

            #endregion GenerateDocumentationFile

            #region StartmenuShortcutName

            data.StartmenuShortcutName = StartmenuShortcutName;

            #endregion StartmenuShortcutName

            #region AppendVersionToStartmenuShortcutName

            data.AppendVersionToStartmenuShortcutName = AppendVersionToStartmenuShortcutName;

            #endregion AppendVersionToStartmenuShortcutName

            #region AppendProductShortNamePrefixToStartmenuShortcutName

            data.AppendProductShortNamePrefixToStartmenuShortcutName = AppendProductShortNamePrefixToStartmenuShortcutName;

            #endregion AppendProductShortNamePrefixToStartmenuShortcutName

            #region CodeFileInfos

            // Converts the current child models into a fresh data collection and assigns it,
            // replacing any collection the data object held before.
            data.CodeFileInfos = _codeFileInfos.GetViewDataCollection<CodeFileInfoData>();

            #endregion CodeFileInfos

            #region BuildFileInfo

            // With no build file set, the null-conditional operator leaves null in the data rather
            // than calling GetViewData.
            data.BuildFileInfo = BuildFileInfo?.GetViewData<BuildFileInfoData>();

            #endregion BuildFileInfo

            #region ReferenceInfos

            data.ReferenceInfos = _referenceInfos.GetViewDataCollection<ReferenceInfoData>();

            #endregion ReferenceInfos

            #region TextFileInfos

            data.TextFileInfos = _textFileInfos.GetViewDataCollection<TextFileInfoData>();

            #endregion TextFileInfos

            #region BinaryFileInfos

            data.BinaryFileInfos = _binaryFileInfos.GetViewDataCollection<BinaryFileInfoData>();

            #endregion BinaryFileInfos

            #region AssignedVariations

            data.AssignedVariations = _assignedVariations.GetViewDataCollection<VariationInfoData>();

            #endregion AssignedVariations
        }

        /// <summary>
        /// An iterator, so nothing runs until the caller enumerates it. It yields zero, one or two
        /// ids: this model's own EntityId, then ProjectEntityId, each only when not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The base EntityId is checked on its own, so a model with no EntityId can still yield
            // its ProjectEntityId.
            if (this.EntityId != null)
                yield return this.EntityId;
            if (ProjectEntityId != null)
                yield return ProjectEntityId;
        }

        #region ReferenceInfos

        /// <summary>
        /// Read-only view over _referenceInfos, filled by CreateItemInReferenceInfos, AddChild and
        /// CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ReferenceInfoModel> ReferenceInfos { get; private set; }

        #endregion ReferenceInfos

        #region RelativePath

        /// <summary>
        /// Same compare, store, validate, notify pattern as Name; ValidateRelativePath passes null
        /// for every value.
        /// </summary>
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

        #endregion RelativePath

        #region OutputPath

        /// <summary>
        /// Same pattern as Name, storing any string including null.
        /// </summary>
        public string OutputPath
        {
            get => _outputPath;
            set
            {
                if (_outputPath != value)
                {
                    var oldValue = _outputPath;
                    _outputPath = value;
                    Validate();
                    FirePropertyChanged(nameof(OutputPath));
                }
            }
        }

        /// <summary>
        /// Passes null for OutputPath regardless of the stored path.
        /// </summary>
        private void ValidateOutputPath()
        {
            string result = null;
            SetValidationError(nameof(OutputPath), result);
        }

        #endregion OutputPath

        #region ProjectId

        /// <summary>
        /// Guid != compares the full 128-bit value, so only a genuinely different id triggers
        /// Validate and the notification.
        /// </summary>
        public Guid ProjectId
        {
            get => _projectId;
            set
            {
                if (_projectId != value)
                {
                    var oldValue = _projectId;
                    _projectId = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectId));
                }
            }
        }

        /// <summary>
        /// Passes null for ProjectId, so Guid.Empty is not singled out by this check.
        /// </summary>
        private void ValidateProjectId()
        {
            string result = null;
            SetValidationError(nameof(ProjectId), result);
        }

        #endregion ProjectId

        #region DeploymentTargetKind

        /// <summary>
        /// Same pattern as Name; any string is stored as given, since ValidateDeploymentTargetKind
        /// does not inspect it.
        /// </summary>
        public string DeploymentTargetKind
        {
            get => _deploymentTargetKind;
            set
            {
                if (_deploymentTargetKind != value)
                {
                    var oldValue = _deploymentTargetKind;
                    _deploymentTargetKind = value;
                    Validate();
                    FirePropertyChanged(nameof(DeploymentTargetKind));
                }
            }
        }

        private void ValidateDeploymentTargetKind()
        {
            string result = null;
            SetValidationError(nameof(DeploymentTargetKind), result);
        }

        #endregion DeploymentTargetKind

        #region StrongNameFilePath

        /// <summary>
        /// Same pattern as Name; the string is stored without any check on its content.
        /// </summary>
        public string StrongNameFilePath
        {
            get => _strongNameFilePath;
            set
            {
                if (_strongNameFilePath != value)
                {
                    var oldValue = _strongNameFilePath;
                    _strongNameFilePath = value;
                    Validate();
                    FirePropertyChanged(nameof(StrongNameFilePath));
                }
            }
        }

        private void ValidateStrongNameFilePath()
        {
            string result = null;
            SetValidationError(nameof(StrongNameFilePath), result);
        }

        #endregion StrongNameFilePath

        #region AssemblyName

        /// <summary>
        /// Same pattern as Name; ValidateAssemblyName passes null for every value.
        /// </summary>
        public string AssemblyName
        {
            get => _assemblyName;
            set
            {
                if (_assemblyName != value)
                {
                    var oldValue = _assemblyName;
                    _assemblyName = value;
                    Validate();
                    FirePropertyChanged(nameof(AssemblyName));
                }
            }
        }

        #endregion AssemblyName

        #region AssemblyOutputType

        /// <summary>
        /// Same pattern as Name; the output type is stored as a free string.
        /// </summary>
        public string AssemblyOutputType
        {
            get => _assemblyOutputType;
            set
            {
                if (_assemblyOutputType != value)
                {
                    var oldValue = _assemblyOutputType;
                    _assemblyOutputType = value;
                    Validate();
                    FirePropertyChanged(nameof(AssemblyOutputType));
                }
            }
        }

        #endregion AssemblyOutputType

        #region AssemblyExtension

        /// <summary>
        /// Same pattern as Name; the extension is stored exactly as given, with no normalisation.
        /// </summary>
        public string AssemblyExtension
        {
            get => _assemblyExtension;
            set
            {
                if (_assemblyExtension != value)
                {
                    var oldValue = _assemblyExtension;
                    _assemblyExtension = value;
                    Validate();
                    FirePropertyChanged(nameof(AssemblyExtension));
                }
            }
        }

        #endregion AssemblyExtension

        #region AbsolutePath

        /// <summary>
        /// Passes null for AbsolutePath on every call.
        /// </summary>
        private void ValidateAbsolutePath()
        {
            string result = null;
            SetValidationError(nameof(AbsolutePath), result);
        }

        #endregion AbsolutePath

        #region RelativePath

        private void ValidateRelativePath()
        {
            string result = null;
            SetValidationError(nameof(RelativePath), result);
        }

        #endregion RelativePath

        #region AssemblyName

        private void ValidateAssemblyName()
        {
            string result = null;
            SetValidationError(nameof(AssemblyName), result);
        }

        #endregion AssemblyName

        #region AssemblyOutputType

        private void ValidateAssemblyOutputType()
        {
            string result = null;
            SetValidationError(nameof(AssemblyOutputType), result);
        }

        #endregion AssemblyOutputType

        #region AssemblyExtension

        private void ValidateAssemblyExtension()
        {
            string result = null;
            SetValidationError(nameof(AssemblyExtension), result);
        }

        #endregion AssemblyExtension

        #region ReferenceInfos

        /// <summary>
        /// Same creation logic as CreateItemInCodeFileInfos, applied to the reference collection;
        /// the new item is appended and returned to the caller.
        /// </summary>
        public ReferenceInfoModel CreateItemInReferenceInfos(bool localInitialization)
        {
            ReferenceInfoModel result;

            if (localInitialization)
            {
                result = new ReferenceInfoModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ReferenceInfoModel>(this, 0, null);
            }
            // The new reference is appended at the end, so CopyToViewData writes references in
            // creation order after any loaded ones.
            _referenceInfos.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the given reference; no validation or notification of this model follows here.
        /// </summary>
        public void RemoveItemFromReferenceInfos(ReferenceInfoModel item)
        {
            _referenceInfos.Remove(item);
        }

        #endregion ReferenceInfos

        #region CodeFileInfos

        /// <summary>
        /// With localInitialization true the item is created with new and initialised by InitNew
        /// with this model's EntityId and this model; otherwise ViewModelService builds it. Either
        /// way it is appended to _codeFileInfos and returned.
        /// </summary>
        public CodeFileInfoModel CreateItemInCodeFileInfos(bool localInitialization)
        {
            CodeFileInfoModel result;

            if (localInitialization)
            {
                result = new CodeFileInfoModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<CodeFileInfoModel>(this, 0, null);
            }
            _codeFileInfos.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from the same collection that CreateItemInSyntaxTreeView and
        /// CreateItemInCodeFileInfos fill, so it also works for items added by either method.
        /// </summary>
        public void RemoveItemFromCodeFileInfos(CodeFileInfoModel item)
        {
            _codeFileInfos.Remove(item);
        }

        #endregion CodeFileInfos

        #region BuildFileInfo

        /// <summary>
        /// Passes null for BuildFileInfo, so a model without a build file gets the same result as
        /// one with.
        /// </summary>
        private void ValidateBuildFileInfo()
        {
            string result = null;
            SetValidationError(nameof(BuildFileInfo), result);
        }

        #endregion BuildFileInfo

        #region BinaryFileInfos

        /// <summary>
        /// Read-only view over _binaryFileInfos, bound once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<BinaryFileInfoModel> BinaryFileInfos { get; private set; }

        /// <summary>
        /// Same creation logic as CreateItemInCodeFileInfos, appending a binary file item that
        /// CopyToViewData later writes into BinaryFileInfos.
        /// </summary>
        public BinaryFileInfoModel CreateItemInBinaryFileInfos(bool localInitialization)
        {
            BinaryFileInfoModel result;

            if (localInitialization)
            {
                result = new BinaryFileInfoModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<BinaryFileInfoModel>(this, 0, null);
            }
            _binaryFileInfos.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from _binaryFileInfos only; no Validate call follows.
        /// </summary>
        public void RemoveItemFromBinaryFileInfos(BinaryFileInfoModel item)
        {
            _binaryFileInfos.Remove(item);
        }

        #endregion BinaryFileInfos

        #region TextFileInfos

        /// <summary>
        /// Read-only view over _textFileInfos, bound once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<TextFileInfoModel> TextFileInfos { get; private set; }

        /// <summary>
        /// Same creation logic as CreateItemInCodeFileInfos, appending a text file item and
        /// returning it.
        /// </summary>
        public TextFileInfoModel CreateItemInTextFileInfos(bool localInitialization)
        {
            TextFileInfoModel result;

            if (localInitialization)
            {
                result = new TextFileInfoModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<TextFileInfoModel>(this, 0, null);
            }
            _textFileInfos.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from _textFileInfos only; no Validate call follows.
        /// </summary>
        public void RemoveItemFromTextFileInfos(TextFileInfoModel item)
        {
            _textFileInfos.Remove(item);
        }

        #endregion TextFileInfos

        #region ProjectEntityId

        /// <summary>
        /// Unlike the other setters, this one always stores the value and reruns Validate, and
        /// decides afterwards whether to notify, using EqualsIgnoreVersion instead of !=.
        /// </summary>
        public EntityId ProjectEntityId
        {
            get => _projectEntityId;
            set
            {
                var oldValue = _projectEntityId;
                _projectEntityId = value;
                Validate();

                // Notifies when the id goes from null to non-null, or when the old id does not
                // equal the new one while ignoring version. For example, replacing an id with one
                // that differs only in version stores the new id but raises no notification; null
                // replaced by null raises none either.
                if ((oldValue == null && _projectEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectEntityId)))
                    FirePropertyChanged(nameof(ProjectEntityId));
            }
        }

        #endregion ProjectEntityId

        #region ProjectStereoTypeName

        /// <summary>
        /// Same compare, store, validate, notify pattern as Name.
        /// </summary>
        public string ProjectStereoTypeName
        {
            get => _projectStereoTypeName;
            set
            {
                if (_projectStereoTypeName != value)
                {
                    var oldValue = _projectStereoTypeName;
                    _projectStereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Passes null for ProjectEntityId, including when no project id is set.
        /// </summary>
        private void ValidateProjectEntityId()
        {
            string result = null;
            SetValidationError(nameof(ProjectEntityId), result);
        }

        /// <summary>
        /// Passes null for ProjectStereoTypeName on every call.
        /// </summary>
        private void ValidateProjectStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(ProjectStereoTypeName), result);
        }

        #endregion ProjectStereoTypeName

        #region PreConditionXml

        /// <summary>
        /// Same pattern as Name; the XML is kept as a plain string and is not parsed or checked for
        /// well-formedness here.
        /// </summary>
        public string PreConditionXml
        {
            get => _preConditionXml;
            set
            {
                if (_preConditionXml != value)
                {
                    var oldValue = _preConditionXml;
                    _preConditionXml = value;
                    Validate();
                    FirePropertyChanged(nameof(PreConditionXml));
                }
            }
        }

        /// <summary>
        /// Passes null for PreConditionXml, so malformed XML is not flagged by this check.
        /// </summary>
        private void ValidatePreConditionXml()
        {
            string result = null;
            SetValidationError(nameof(PreConditionXml), result);
        }

        #endregion PreConditionXml

        #region CopyOutputToRoot

        /// <summary>
        /// Bool setters follow the same pattern; the guard means writing the current value again,
        /// for example true over true, does nothing.
        /// </summary>
        public bool CopyOutputToRoot
        {
            get => _copyOutputToRoot;
            set
            {
                if (_copyOutputToRoot != value)
                {
                    var oldValue = _copyOutputToRoot;
                    _copyOutputToRoot = value;
                    Validate();
                    FirePropertyChanged(nameof(CopyOutputToRoot));
                }
            }
        }

        #endregion CopyOutputToRoot

        #region Action_Impersonate

        /// <summary>
        /// First of the Action_ settings; each has its own field, setter and check and is copied in
        /// both copy methods.
        /// </summary>
        public bool Action_Impersonate
        {
            get => _action_Impersonate;
            set
            {
                if (_action_Impersonate != value)
                {
                    var oldValue = _action_Impersonate;
                    _action_Impersonate = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_Impersonate));
                }
            }
        }

        #endregion Action_Impersonate

        #region Action_CommandParameterString

        /// <summary>
        /// Same pattern as Name; the parameter string is stored verbatim.
        /// </summary>
        public string Action_CommandParameterString
        {
            get => _action_CommandParameterString;
            set
            {
                if (_action_CommandParameterString != value)
                {
                    var oldValue = _action_CommandParameterString;
                    _action_CommandParameterString = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_CommandParameterString));
                }
            }
        }

        #endregion Action_CommandParameterString

        #region Action_ExecutionKind

        /// <summary>
        /// Same pattern as Name; the kind is a free string, not an enum, so any text is accepted.
        /// </summary>
        public string Action_ExecutionKind
        {
            get => _action_ExecutionKind;
            set
            {
                if (_action_ExecutionKind != value)
                {
                    var oldValue = _action_ExecutionKind;
                    _action_ExecutionKind = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_ExecutionKind));
                }
            }
        }

        #endregion Action_ExecutionKind

        #region Action_ReturnBehaviour

        /// <summary>
        /// Same pattern as Name, storing any string.
        /// </summary>
        public string Action_ReturnBehaviour
        {
            get => _action_ReturnBehaviour;
            set
            {
                if (_action_ReturnBehaviour != value)
                {
                    var oldValue = _action_ReturnBehaviour;
                    _action_ReturnBehaviour = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_ReturnBehaviour));
                }
            }
        }

        #endregion Action_ReturnBehaviour

        #region Action_AfterOrBefore

        /// <summary>
        /// Same pattern as Name, storing any string.
        /// </summary>
        public string Action_AfterOrBefore
        {
            get => _action_AfterOrBefore;
            set
            {
                if (_action_AfterOrBefore != value)
                {
                    var oldValue = _action_AfterOrBefore;
                    _action_AfterOrBefore = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_AfterOrBefore));
                }
            }
        }

        #endregion Action_AfterOrBefore

        #region Action_AfterOrBeforeAction

        /// <summary>
        /// Same pattern as Name, storing any string.
        /// </summary>
        public string Action_AfterOrBeforeAction
        {
            get => _action_AfterOrBeforeAction;
            set
            {
                if (_action_AfterOrBeforeAction != value)
                {
                    var oldValue = _action_AfterOrBeforeAction;
                    _action_AfterOrBeforeAction = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_AfterOrBeforeAction));
                }
            }
        }
        /// <summary>
        /// Passes null for CopyOutputToRoot whether the flag is true or false.
        /// </summary>
        private void ValidateCopyOutputToRoot()
        {
            string result = null;
            SetValidationError(nameof(CopyOutputToRoot), result);
        }

        #endregion Action_AfterOrBeforeAction

        #region Action_Condition

        /// <summary>
        /// Same pattern as Name; the condition is kept as an unparsed string.
        /// </summary>
        public string Action_Condition
        {
            get => _action_Condition;
            set
            {
                if (_action_Condition != value)
                {
                    var oldValue = _action_Condition;
                    _action_Condition = value;
                    Validate();
                    FirePropertyChanged(nameof(Action_Condition));
                }
            }
        }

        #endregion Action_Condition

        /// <summary>
        /// Each Action_ check below passes null for its own property name and never reads the
        /// stored value.
        /// </summary>
        private void ValidateAction_Impersonate()
        {
            string result = null;
            SetValidationError(nameof(Action_Impersonate), result);
        }

        private void ValidateAction_CommandParameterString()
        {
            string result = null;
            SetValidationError(nameof(Action_CommandParameterString), result);
        }

        private void ValidateAction_ExecutionKind()
        {
            string result = null;
            SetValidationError(nameof(Action_ExecutionKind), result);
        }

        private void ValidateAction_ReturnBehaviour()
        {
            string result = null;
            SetValidationError(nameof(Action_ReturnBehaviour), result);
        }

        private void ValidateAction_AfterOrBefore()
        {
            string result = null;
            SetValidationError(nameof(Action_AfterOrBefore), result);
        }

        private void ValidateAction_AfterOrBeforeAction()
        {
            string result = null;
            SetValidationError(nameof(Action_AfterOrBeforeAction), result);
        }

        private void ValidateAction_Condition()
        {
            string result = null;
            SetValidationError(nameof(Action_Condition), result);
        }

        #region IsWindowsService

        /// <summary>
        /// Same bool setter pattern as CopyOutputToRoot.
        /// </summary>
        public bool IsWindowsService
        {
            get => _isWindowsService;
            set
            {
                if (_isWindowsService != value)
                {
                    var oldValue = _isWindowsService;
                    _isWindowsService = value;
                    Validate();
                    FirePropertyChanged(nameof(IsWindowsService));
                }
            }
        }

        #endregion IsWindowsService

        #region WindowsServiceDescription

        /// <summary>
        /// Same pattern as Name; the description is stored even when IsWindowsService is false,
        /// since no setter here looks at another property.
        /// </summary>
        public string WindowsServiceDescription
        {
            get => _windowsServiceDescription;
            set
            {
                if (_windowsServiceDescription != value)
                {
                    var oldValue = _windowsServiceDescription;
                    _windowsServiceDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(WindowsServiceDescription));
                }
            }
        }

        /// <summary>
        /// Passes null for IsWindowsService on every call.
        /// </summary>
        private void ValidateIsWindowsService()
        {
            string result = null;
            SetValidationError(nameof(IsWindowsService), result);
        }

        /// <summary>
        /// Passes null for WindowsServiceDescription, including null or empty text.
        /// </summary>
        private void ValidateWindowsServiceDescription()
        {
            string result = null;
            SetValidationError(nameof(WindowsServiceDescription), result);
        }

        #endregion WindowsServiceDescription

        #region AppIconPath

        /// <summary>
        /// Same pattern as Name; the path is stored without checking that a file exists.
        /// </summary>
        public string AppIconPath
        {
            get => _appIconPath;
            set
            {
                if (_appIconPath != value)
                {
                    var oldValue = _appIconPath;
                    _appIconPath = value;
                    Validate();
                    FirePropertyChanged(nameof(AppIconPath));
                }
            }
        }

        /// <summary>
        /// Passes null for AppIconPath on every call.
        /// </summary>
        private void ValidateAppIconPath()
        {
            string result = null;
            SetValidationError(nameof(AppIconPath), result);
        }

        #endregion AppIconPath

        #region ShowInStartmenu

        /// <summary>
        /// Same bool setter pattern as CopyOutputToRoot.
        /// </summary>
        public bool ShowInStartmenu
        {
            get => _showInStartmenu;
            set
            {
                if (_showInStartmenu != value)
                {
                    var oldValue = _showInStartmenu;
                    _showInStartmenu = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowInStartmenu));
                }
            }
        }

        /// <summary>
        /// Passes null for ShowInStartmenu on every call.
        /// </summary>
        private void ValidateShowInStartmenu()
        {
            string result = null;
            SetValidationError(nameof(ShowInStartmenu), result);
        }

        #endregion ShowInStartmenu

        #region ProtectionKind

        /// <summary>
        /// Same pattern as Name; the kind is a free string.
        /// </summary>
        public string ProtectionKind
        {
            get => _protectionKind;
            set
            {
                if (_protectionKind != value)
                {
                    var oldValue = _protectionKind;
                    _protectionKind = value;
                    Validate();
                    FirePropertyChanged(nameof(ProtectionKind));
                }
            }
        }

        /// <summary>
        /// Passes null for ProtectionKind on every call.
        /// </summary>
        private void ValidateProtectionKind()
        {
            string result = null;
            SetValidationError(nameof(ProtectionKind), result);
        }

        #endregion ProtectionKind

        #region IsWebApplication

        /// <summary>
        /// Same bool setter pattern as CopyOutputToRoot.
        /// </summary>
        public bool IsWebApplication
        {
            get => _isWebApplication;
            set
            {
                if (_isWebApplication != value)
                {
                    var oldValue = _isWebApplication;
                    _isWebApplication = value;
                    Validate();
                    FirePropertyChanged(nameof(IsWebApplication));
                }
            }
        }

        /// <summary>
        /// Same bool setter pattern; its value is kept separately from IsWebApplication, which
        /// neither setter reads.
        /// </summary>
        public bool CopyOutputToInstallDirWebClient
        {
            get => _copyOutputToInstallDirWebClient;
            set
            {
                if (_copyOutputToInstallDirWebClient != value)
                {
                    var oldValue = _copyOutputToInstallDirWebClient;
                    _copyOutputToInstallDirWebClient = value;
                    Validate();
                    FirePropertyChanged(nameof(CopyOutputToInstallDirWebClient));
                }
            }
        }

        /// <summary>
        /// Passes null for CopyOutputToInstallDirWebClient on every call.
        /// </summary>
        private void ValidateCopyOutputToInstallDirWebClient()
        {
            string result = null;
            SetValidationError(nameof(CopyOutputToInstallDirWebClient), result);
        }

        /// <summary>
        /// Passes null for IsWebApplication on every call.
        /// </summary>
        private void ValidateIsWebApplication()
        {
            string result = null;
            SetValidationError(nameof(IsWebApplication), result);
        }

        #endregion IsWebApplication

        #region AssignedVariations

        /// <summary>
        /// Read-only view over _assignedVariations, filled by CreateItemInAssignedVariations,
        /// AddChild and CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<VariationInfoModel> AssignedVariations { get; private set; }

        /// <summary>
        /// Passes null for CodeFileInfos whatever the collection holds, including when it is empty.
        /// </summary>
        private void ValidateCodeFileInfos()
        {
            string result = null;
            SetValidationError(nameof(CodeFileInfos), result);
        }

        /// <summary>
        /// Same creation logic as CreateItemInCodeFileInfos, appending a variation item and
        /// returning it.
        /// </summary>
        public VariationInfoModel CreateItemInAssignedVariations(bool localInitialization)
        {
            VariationInfoModel result;

            if (localInitialization)
            {
                result = new VariationInfoModel();
                result.InitNew(base.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<VariationInfoModel>(this, 0, null);
            }
            _assignedVariations.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the variation from _assignedVariations only; no Validate call follows.
        /// </summary>
        public void RemoveItemFromAssignedVariations(VariationInfoModel item)
        {
            _assignedVariations.Remove(item);
        }

        /// <summary>
        /// Passes null for ReferenceInfos, so an empty reference list gives the same result as a
        /// full one.
        /// </summary>
        private void ValidateReferenceInfos()
        {
            string result = null;
            SetValidationError(nameof(ReferenceInfos), result);
        }

        /// <summary>
        /// Passes null for BinaryFileInfos on every call.
        /// </summary>
        private void ValidateBinaryFileInfos()
        {
            string result = null;
            SetValidationError(nameof(BinaryFileInfos), result);
        }

        /// <summary>
        /// Passes null for TextFileInfos on every call.
        /// </summary>
        private void ValidateTextFileInfos()
        {
            string result = null;
            SetValidationError(nameof(TextFileInfos), result);
        }

        /// <summary>
        /// Passes null for AssignedVariations on every call.
        /// </summary>
        private void ValidateAssignedVariations()
        {
            string result = null;
            SetValidationError(nameof(AssignedVariations), result);
        }

        #endregion AssignedVariations

        #region RegisterCustomExtensionXml

        /// <summary>
        /// Same pattern as Name; the XML is stored as an unparsed string.
        /// </summary>
        public string RegisterCustomExtensionXml
        {
            get => _registerCustomExtensionXml;
            set
            {
                if (_registerCustomExtensionXml != value)
                {
                    var oldValue = _registerCustomExtensionXml;
                    _registerCustomExtensionXml = value;
                    Validate();
                    FirePropertyChanged(nameof(RegisterCustomExtensionXml));
                }
            }
        }

        /// <summary>
        /// Passes null for RegisterCustomExtensionXml on every call.
        /// </summary>
        private void ValidateRegisterCustomExtensionXml()
        {
            string result = null;
            SetValidationError(nameof(RegisterCustomExtensionXml), result);
        }

        #endregion RegisterCustomExtensionXml

        #region SetClientOrServerProjectIcon

        /// <summary>
        /// Same bool setter pattern as CopyOutputToRoot.
        /// </summary>
        public bool SetClientOrServerProjectIcon
        {
            get => _setClientOrServerProjectIcon;
            set
            {
                if (_setClientOrServerProjectIcon != value)
                {
                    var oldValue = _setClientOrServerProjectIcon;
                    _setClientOrServerProjectIcon = value;
                    Validate();
                    FirePropertyChanged(nameof(SetClientOrServerProjectIcon));
                }
            }
        }

        /// <summary>
        /// Passes null for SetClientOrServerProjectIcon on every call.
        /// </summary>
        private void ValidateSetClientOrServerProjectIcon()
        {
            string result = null;
            SetValidationError(nameof(SetClientOrServerProjectIcon), result);
        }

        #endregion SetClientOrServerProjectIcon

        #region GenerateDocumentationFile

        /// <summary>
        /// Same bool setter pattern as CopyOutputToRoot.
        /// </summary>
        public bool GenerateDocumentationFile
        {
            get => _generateDocumentationFile;
            set
            {
                if (_generateDocumentationFile != value)
                {
                    var oldValue = _generateDocumentationFile;
                    _generateDocumentationFile = value;
                    Validate();
                    FirePropertyChanged(nameof(GenerateDocumentationFile));
                }
            }
        }

        /// <summary>
        /// Passes null for GenerateDocumentationFile on every call.
        /// </summary>
        private void ValidateGenerateDocumentationFile()
        {
            string result = null;
            SetValidationError(nameof(GenerateDocumentationFile), result);
        }

        #endregion GenerateDocumentationFile

        #region StartmenuShortcutName

        /// <summary>
        /// Same pattern as Name; the shortcut name is stored as given, and the two append flags
        /// below are separate values that this setter does not combine with it.
        /// </summary>
        public string StartmenuShortcutName
        {
            get => _startmenuShortcutName;
            set
            {
                if (_startmenuShortcutName != value)
                {
                    var oldValue = _startmenuShortcutName;
                    _startmenuShortcutName = value;
                    Validate();
                    FirePropertyChanged(nameof(StartmenuShortcutName));
                }
            }
        }

        /// <summary>
        /// Same bool setter pattern as CopyOutputToRoot.
        /// </summary>
        public bool AppendVersionToStartmenuShortcutName
        {
            get => _appendVersionToStartmenuShortcutName;
            set
            {
                if (_appendVersionToStartmenuShortcutName != value)
                {
                    var oldValue = _appendVersionToStartmenuShortcutName;
                    _appendVersionToStartmenuShortcutName = value;
                    Validate();
                    FirePropertyChanged(nameof(AppendVersionToStartmenuShortcutName));
                }
            }
        }

        /// <summary>
        /// Passes null for StartmenuShortcutName, including an empty name.
        /// </summary>
        private void ValidateStartmenuShortcutName()
        {
            string result = null;
            SetValidationError(nameof(StartmenuShortcutName), result);
        }

        /// <summary>
        /// Passes null for AppendVersionToStartmenuShortcutName on every call.
        /// </summary>
        private void ValidateAppendVersionToStartmenuShortcutName()
        {
            string result = null;
            SetValidationError(nameof(AppendVersionToStartmenuShortcutName), result);
        }

        /// <summary>
        /// Same bool setter pattern; it is the last scalar copied by both CopyFromViewData and
        /// CopyToViewData.
        /// </summary>
        public bool AppendProductShortNamePrefixToStartmenuShortcutName
        {
            get => _appendProductShortNamePrefixToStartmenuShortcutName;
            set
            {
                if (_appendProductShortNamePrefixToStartmenuShortcutName != value)
                {
                    var oldValue = _appendProductShortNamePrefixToStartmenuShortcutName;
                    _appendProductShortNamePrefixToStartmenuShortcutName = value;
                    Validate();
                    FirePropertyChanged(nameof(AppendProductShortNamePrefixToStartmenuShortcutName));
                }
            }
        }

        /// <summary>
        /// Last check called by Validate; like the others it passes null for its property on every
        /// call.
        /// </summary>
        private void ValidateAppendProductShortNamePrefixToStartmenuShortcutName()
        {
            string result = null;
            SetValidationError(nameof(AppendProductShortNamePrefixToStartmenuShortcutName), result);
        }

        #endregion StartmenuShortcutName
    }
}
