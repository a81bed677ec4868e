using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Implementation of PackageInfoModel
    /// </summary>
    [ViewModel(typeof(PackageInfoData))]
    public partial class PackageInfoModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Name, AbsolutePath, Language and GenerateKind are stored as given. The setters do not
        /// check for null or empty values, and no Validate method ever reports an error for them.
        /// </summary>
        private string _name;
        private string _absolutePath;
        private string _language;
        private long _generateKind;
        /// <summary>
        /// These five lists are owned by this model, and only this model changes them. Outside code
        /// sees them through the read-only wrappers built in the constructor, so items can be added
        /// only through the CreateItemIn and AddChild paths and removed only through the
        /// RemoveItemFrom methods.
        /// </summary>
        private readonly ViewModelCollection<ComponentInfoModel> _componentInfos = new ViewModelCollection<ComponentInfoModel>();
        private readonly ViewModelCollection<TextFileInfoModel> _textFileInfos = new ViewModelCollection<TextFileInfoModel>();
        private readonly ViewModelCollection<BinaryFileInfoModel> _binaryFileInfos = new ViewModelCollection<BinaryFileInfoModel>();
        private readonly ViewModelCollection<ProjectInfoModel> _projectInfos = new ViewModelCollection<ProjectInfoModel>();
        private readonly ViewModelCollection<CodeFileInfoModel> _codeFileInfos = new ViewModelCollection<CodeFileInfoModel>();

        #endregion //Fields

        #region Public CLR Properties

        #endregion //Public CLR Properties

        #region Constructor

        /// <summary>
        /// Each read-only wrapper is a live view over its backing list, so it must be built once,
        /// here. Replacing a backing list later would leave the public property showing the old
        /// list.
        /// </summary>
        public PackageInfoModel()
        {
            ComponentInfos = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ComponentInfoModel>(_componentInfos);
            TextFileInfos = new System.Collections.ObjectModel.ReadOnlyObservableCollection<TextFileInfoModel>(_textFileInfos);
            BinaryFileInfos = new System.Collections.ObjectModel.ReadOnlyObservableCollection<BinaryFileInfoModel>(_binaryFileInfos);
            ProjectInfos = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectInfoModel>(_projectInfos);
            CodeFileInfos = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CodeFileInfoModel>(_codeFileInfos);
        }
        #endregion //Constructor

        #region Public and Overriden Methods

        #endregion //Public and Overriden Methods

        #region Children

        #region _componentInfos
        /// <summary>
        /// Returns the value of 1:* association  
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "To keep the viewmodel simple array type properties are used in viewmodels and viewdatas")]
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ComponentInfoModel> ComponentInfos { get; private set; }

        /// <summary>
        /// Creates a new item in the ComponentInfoViews collection
        /// </summary>
        /// <param name="localInitialization">If true, ViewModel initialization is made locally, else a requirement for initialization is sent to servers</param>
        /// <returns>The newly created item</returns>
        public ComponentInfoModel CreateItemInComponentInfoViews(bool localInitialization)
        {
            // Two ways to create an item. The local path builds the child and calls InitNew with
            // this model's EntityId. The remote path lets ViewModelService initialise the child
            // from this model. Either way, the child is only added to the list after it has been
            // initialised.
            ComponentInfoModel item;
            if (localInitialization)
            {
                item = new ComponentInfoModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ComponentInfoModel>(this);
            }
            // This overload also takes this model as the owner, unlike the single-argument Add
            // used in AddChild. That single-argument call is followed by SetParentViewModel
            // instead.
            _componentInfos.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the ComponentInfoViews collection
        /// </summary>
        /// <param name="item">Item to be removed</param>
        public void RemoveItemFromComponentInfoViews(ComponentInfoModel item)
        {
            _componentInfos.Remove(item);
        }

        /// <summary>
        /// Every property setter calls this, so one change re-runs all nine checks. Each check sets
        /// its error to null, so any validation error on these properties is cleared after every
        /// change. A rule added to one check therefore runs on every property change.
        /// </summary>
        protected override void Validate()
        {
            ValidateComponentInfos();
            ValidateTextFileInfos();
            ValidateBinaryFileInfos();
            ValidateProjectInfos();
            ValidateName();
            ValidateAbsolutePath();
            ValidateCodeFileInfos();
            ValidateLanguage();
            ValidateGenerateKind();
        }

        /// <summary>
        /// The base children come first, then the five lists in a fixed order. Anything that walks
        /// the tree sees children in the order this method returns them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> res = base.GetChildren();
            res.AddRange(_componentInfos.Cast<ViewModel>());
            res.AddRange(_textFileInfos.Cast<ViewModel>());
            res.AddRange(_binaryFileInfos.Cast<ViewModel>());
            res.AddRange(_projectInfos.Cast<ViewModel>());
            res.AddRange(_codeFileInfos.Cast<ViewModel>());
            return res;
        }

        /// <summary>
        /// This method is called after new child is added to this view
        /// </summary>
        /// <param name="childViewModel">Child view model</param>
        /// <param name="propertyName">Property which has the child view model</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name must match one of the five collection property names exactly. Any
            // other name goes to the base class. A wrong list type for a matching name fails at
            // the cast with an InvalidCastException.
            if (propertyName == "ComponentInfos")
            {
                _componentInfos.Add((ComponentInfoModel)childViewModel);
            }
            else if (propertyName == "TextFileInfos")
            {
                _textFileInfos.Add((TextFileInfoModel)childViewModel);
            }
            else if (propertyName == "BinaryFileInfos")
            {
                _binaryFileInfos.Add((BinaryFileInfoModel)childViewModel);
            }
            else if (propertyName == "ProjectInfos")
            {
                _projectInfos.Add((ProjectInfoModel)childViewModel);
            }
            else if (propertyName == "CodeFileInfos")
            {
                _codeFileInfos.Add((CodeFileInfoModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent is set for every branch, including the base-class branch. This runs after
            // the item is added, so the child is already in a list when it gets its parent.
            childViewModel.SetParentViewModel(this);
        }
        #endregion //_componentInfos

        #endregion //Children

        #region CopyValues
        /// <summary>
        /// Copies the viewmodel properties from the given viewdata 
        /// </summary>
        /// <param name="viewData">ViewData to read from</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not a PackageInfoData. Each
            // scalar is set through its property, so every value that differs re-runs Validate and
            // raises PropertyChanged. Values that are equal are skipped.
            PackageInfoData data = (PackageInfoData) viewData;
            Name = data.Name;
            AbsolutePath = data.AbsolutePath;
            Language = data.Language;
            GenerateKind = data.GenerateKind;
            // The lists are copied after the scalar values. Each copy receives this model as the
            // owner of the items it creates.
            _componentInfos.CopyFromViewDataCollection(this, data.ComponentInfos);
            _textFileInfos.CopyFromViewDataCollection(this, data.TextFileInfos);
            _binaryFileInfos.CopyFromViewDataCollection(this, data.BinaryFileInfos);
            _projectInfos.CopyFromViewDataCollection(this, data.ProjectInfos);
            _codeFileInfos.CopyFromViewDataCollection(this, data.CodeFileInfos);
        }

        /// <summary>
        /// Copies the viewmodel properties to the given viewdata
        /// </summary>
        /// <param name="viewData">ViewData to write to</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Each list is written as a new view-data collection built from the current items. The
            // data object takes the current values and lists rather than merging them with what it
            // already holds.
            PackageInfoData data = (PackageInfoData) viewData;
            data.Name = Name;
            data.AbsolutePath = AbsolutePath;
            data.Language = Language;
            data.GenerateKind = GenerateKind;
            data.ComponentInfos = _componentInfos.GetViewDataCollection<ComponentInfoData>();
            data.TextFileInfos = _textFileInfos.GetViewDataCollection<TextFileInfoData>();
            data.BinaryFileInfos = _binaryFileInfos.GetViewDataCollection<BinaryFileInfoData>();
            data.ProjectInfos = _projectInfos.GetViewDataCollection<ProjectInfoData>();
            data.CodeFileInfos = _codeFileInfos.GetViewDataCollection<CodeFileInfoData>();
        }
        #endregion //CopyValues

        #region PeerObservation
        /// <summary>
        /// Returns the EntityId instances that need to be observed for peer updates
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no EntityId, for example before InitNew has run, nothing is observed and the
            // sequence is empty. Otherwise it holds exactly one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion //PeerObservation

        #region Properties

        #region _componentInfos
        /// <summary>
        /// Creates a new item in the ComponentInfos collection
        /// </summary>
        /// <param name="localInitialization">If true, ViewModel initialization is made locally, else a requirement for initialization is sent to servers</param>
        /// <returns>The newly created item</returns>
        public ComponentInfoModel CreateItemInComponentInfos(bool localInitialization)
        {
            // This works the same as CreateItemInComponentInfoViews. Both add to the same
            // ComponentInfos list.
            ComponentInfoModel item;
            if (localInitialization)
            {
                item = new ComponentInfoModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ComponentInfoModel>(this);
            }
            // The item is added with this model as its owner, and only after initialisation has
            // finished.
            _componentInfos.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the ComponentInfos collection
        /// </summary>
        /// <param name="item">Item to be removed</param>
        public void RemoveItemFromComponentInfos(ComponentInfoModel item)
        {
            // Removing an item that is not in the list is passed straight to the list, which
            // decides what happens. No check is made here first.
            _componentInfos.Remove(item);
        }

        #endregion //_componentInfos

        #region _textFileInfos
        /// <summary>
        /// Returns the value of 1:* association  
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "To keep the viewmodel simple array type properties are used in viewmodels and viewdatas")]
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<TextFileInfoModel> TextFileInfos { get; private set; }

        /// <summary>
        /// Creates a new item in the TextFileInfos collection
        /// </summary>
        /// <param name="localInitialization">If true, ViewModel initialization is made locally, else a requirement for initialization is sent to servers</param>
        /// <returns>The newly created item</returns>
        public TextFileInfoModel CreateItemInTextFileInfos(bool localInitialization)
        {
            // Text file items are created in the same two ways as component items. The item is
            // initialised before it is added.
            TextFileInfoModel item;
            if (localInitialization)
            {
                item = new TextFileInfoModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<TextFileInfoModel>(this);
            }
            _textFileInfos.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the TextFileInfos collection
        /// </summary>
        /// <param name="item">Item to be removed</param>
        public void RemoveItemFromTextFileInfos(TextFileInfoModel item)
        {
            _textFileInfos.Remove(item);
        }

        #endregion //_textFileInfos

        #region _binaryFileInfos
        /// <summary>
        /// Returns the value of 1:* association  
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "To keep the viewmodel simple array type properties are used in viewmodels and viewdatas")]
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<BinaryFileInfoModel> BinaryFileInfos { get; private set; }

        /// <summary>
        /// Creates a new item in the BinaryFileInfos collection
        /// </summary>
        /// <param name="localInitialization">If true, ViewModel initialization is made locally, else a requirement for initialization is sent to servers</param>
        /// <returns>The newly created item</returns>
        public BinaryFileInfoModel CreateItemInBinaryFileInfos(bool localInitialization)
        {
            // Binary file items are created in the same two ways as component items. The item is
            // initialised before it is added.
            BinaryFileInfoModel item;
            if (localInitialization)
            {
                item = new BinaryFileInfoModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<BinaryFileInfoModel>(this);
            }
            _binaryFileInfos.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the BinaryFileInfos collection
        /// </summary>
        /// <param name="item">Item to be removed</param>
        public void RemoveItemFromBinaryFileInfos(BinaryFileInfoModel item)
        {
            _binaryFileInfos.Remove(item);
        }

        #endregion //_binaryFileInfos

        #region _projectInfos
        /// <summary>
        /// Returns the value of 1:* association  
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "To keep the viewmodel simple array type properties are used in viewmodels and viewdatas")]
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectInfoModel> ProjectInfos { get; private set; }

        /// <summary>
        /// Creates a new item in the ProjectInfos collection
        /// </summary>
        /// <param name="localInitialization">If true, ViewModel initialization is made locally, else a requirement for initialization is sent to servers</param>
        /// <returns>The newly created item</returns>
        public ProjectInfoModel CreateItemInProjectInfos(bool localInitialization)
        {
            // Project items are created in the same two ways as component items. The item is
            // initialised before it is added.
            ProjectInfoModel item;
            if (localInitialization)
            {
                item = new ProjectInfoModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectInfoModel>(this);
            }
            _projectInfos.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the ProjectInfos collection
        /// </summary>
        /// <param name="item">Item to be removed</param>
        public void RemoveItemFromProjectInfos(ProjectInfoModel item)
        {
            _projectInfos.Remove(item);
        }

        #endregion //_projectInfos

        #region Name
        /// <summary>
        /// Name
        ///            
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Setting the same value does nothing: no hooks run, no validation runs and no
                // event is raised. The string comparison is by value, and null equals only null.
                if (_name != value)
                {
                    // Order: the changing hook still sees the old field value, then the field is
                    // updated, then validation runs, so errors are in place before PropertyChanged
                    // tells any bound views. The changed hook runs last.
                    OnNameChanging(_name, value);
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                    OnNameChanged();
                }
            }
        }
        /// <summary>
        /// This method is called before Name property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnNameChanging(string oldValue, string newValue);

        /// <summary>
        /// This method is called after Name property value is changed
        /// </summary>
        partial void OnNameChanged();

        /// <summary>
        /// This always sets the Name error to null. Any earlier error for Name is cleared each time
        /// Validate runs.
        /// </summary>
        private void ValidateName()
        {
            string errorBeforeValidate = null;
            SetValidationError("Name", errorBeforeValidate);
        }
        #endregion //Name

        #region AbsolutePath
        /// <summary>
        /// AbsolutePath
        ///            
        /// </summary>
        public string AbsolutePath
        {
            get
            {
                return _absolutePath;
            }
            set
            {
                // This follows the same order as Name: changing hook, store the value, validate,
                // notify, changed hook. Equal values are skipped.
                if (_absolutePath != value)
                {
                    OnAbsolutePathChanging(_absolutePath, value);
                    _absolutePath = value;
                    Validate();
                    FirePropertyChanged("AbsolutePath");
                    OnAbsolutePathChanged();
                }
            }
        }
        /// <summary>
        /// This method is called before AbsolutePath property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnAbsolutePathChanging(string oldValue, string newValue);

        /// <summary>
        /// This method is called after AbsolutePath property value is changed
        /// </summary>
        partial void OnAbsolutePathChanged();

        private void ValidateAbsolutePath()
        {
            string errorBeforeValidate = null;
            SetValidationError("AbsolutePath", errorBeforeValidate);
        }
        #endregion //AbsolutePath

        #region _codeFileInfos
        /// <summary>
        /// Returns the value of 1:* association  
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "To keep the viewmodel simple array type properties are used in viewmodels and viewdatas")]
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CodeFileInfoModel> CodeFileInfos { get; private set; }

        /// <summary>
        /// Creates a new item in the CodeFileInfos collection
        /// </summary>
        /// <param name="localInitialization">If true, ViewModel initialization is made locally, else a requirement for initialization is sent to servers</param>
        /// <returns>The newly created item</returns>
        public CodeFileInfoModel CreateItemInCodeFileInfos(bool localInitialization)
        {
            // Code file items are created in the same two ways as component items. The item is
            // initialised before it is added.
            CodeFileInfoModel item;
            if (localInitialization)
            {
                item = new CodeFileInfoModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CodeFileInfoModel>(this);
            }
            _codeFileInfos.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an item from the CodeFileInfos collection
        /// </summary>
        /// <param name="item">Item to be removed</param>
        public void RemoveItemFromCodeFileInfos(CodeFileInfoModel item)
        {
            _codeFileInfos.Remove(item);
        }

        #endregion //_codeFileInfos

        #region Language
        /// <summary>
        /// Language
        ///            
        /// </summary>
        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                // This follows the same order as Name. Equal values do nothing.
                if (_language != value)
                {
                    OnLanguageChanging(_language, value);
                    _language = value;
                    Validate();
                    FirePropertyChanged("Language");
                    OnLanguageChanged();
                }
            }
        }
        /// <summary>
        /// This method is called before Language property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnLanguageChanging(string oldValue, string newValue);

        /// <summary>
        /// This method is called after Language property value is changed
        /// </summary>
        partial void OnLanguageChanged();

        private void ValidateLanguage()
        {
            string errorBeforeValidate = null;
            SetValidationError("Language", errorBeforeValidate);
        }
        #endregion //Language

        #region GenerateKind
        /// <summary>
        /// GenerateKind
        ///            
        /// </summary>
        public long GenerateKind
        {
            get
            {
                return _generateKind;
            }
            set
            {
                // The value is compared as a long, so only a value that actually differs runs the
                // hooks, validation and notification.
                if (_generateKind != value)
                {
                    OnGenerateKindChanging(_generateKind, value);
                    _generateKind = value;
                    Validate();
                    FirePropertyChanged("GenerateKind");
                    OnGenerateKindChanged();
                }
            }
        }
        /// <summary>
        /// This method is called before GenerateKind property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnGenerateKindChanging(long oldValue, long newValue);

        /// <summary>
        /// This method is called after GenerateKind property value is changed
        /// </summary>
        partial void OnGenerateKindChanged();

        private void ValidateGenerateKind()
        {
            string errorBeforeValidate = null;
            SetValidationError("GenerateKind", errorBeforeValidate);
        }
        #endregion //GenerateKind

        #endregion //Properties

        #region Validation

        /// <summary>
        /// Each list check sets a null error without looking at the items. Errors inside child
        /// models are not passed up to this property.
        /// </summary>
        private void ValidateComponentInfos()
        {
            // If all model properties within the component ViewModel are ok, error needs to be set to null.
            string errorBeforeValidate = null;
            SetValidationError("ComponentInfos", errorBeforeValidate);
        }

        private void ValidateTextFileInfos()
        {
            // If all model properties within the component ViewModel are ok, error needs to be set to null.
            string errorBeforeValidate = null;
            SetValidationError("TextFileInfos", errorBeforeValidate);
        }

        private void ValidateBinaryFileInfos()
        {
            // If all model properties within the component ViewModel are ok, error needs to be set to null.
            string errorBeforeValidate = null;
            SetValidationError("BinaryFileInfos", errorBeforeValidate);
        }

        private void ValidateProjectInfos()
        {
            // If all model properties within the component ViewModel are ok, error needs to be set to null.
            string errorBeforeValidate = null;
            SetValidationError("ProjectInfos", errorBeforeValidate);
        }

        private void ValidateCodeFileInfos()
        {
            // If all model properties within the component ViewModel are ok, error needs to be set to null.
            string errorBeforeValidate = null;
            SetValidationError("CodeFileInfos", errorBeforeValidate);
        }
        #endregion //Validation
    }
}
