/*
 * Holds the contents of a component as four child view model lists (text, binary, project and code
 * file entries) plus an install path, and maps them to and from ComponentContentData. Each list is
 * kept in a private ViewModelCollection and shown to callers read-only. Items enter a list only
 * through the CreateItemIn methods, AddChild or CopyFromViewData, and leave it through the
 * RemoveItemFrom methods. CopyFromViewData fills the path and all four lists from the data object,
 * CopyToViewData writes them back, and GetChildren reports every list item to the base class.
 */
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  [ViewModelAttribute(typeof(ComponentContentData))]
  ///<summary>
  ///ViewModel which displays the contents of a Component
  /// </summary>
  public class ComponentContentModel : ValidatingViewModel 
  {
    #region Privat members
      /// <summary>
      /// Backing field of ComponentInstallPath. CopyFromViewData also writes it through the
      /// property setter, so each change runs Validate and raises a change notification.
      /// </summary>
      private string _componentInstallPath;

    #endregion Privat members
    #region Children
      /// <summary>
      /// Writable storage for the children. The constructor wraps each list in a
      /// ReadOnlyObservableCollection, so bound views see adds and removes while outside code
      /// cannot edit the lists directly.
      /// </summary>
      private readonly ViewModelCollection<TextFileInfoModel> _textFileInfos = new ViewModelCollection<TextFileInfoModel>(); 
      private readonly ViewModelCollection<BinaryFileInfoModel> _binaryFileInfos = new ViewModelCollection<BinaryFileInfoModel>(); 
      private readonly ViewModelCollection<ProjectInfoModel> _projectInfos = new ViewModelCollection<ProjectInfoModel>(); 
      private readonly ViewModelCollection<CodeFileInfoModel> _codeFileInfos = new ViewModelCollection<CodeFileInfoModel>(); 
      /// <summary>
      /// The wrappers must be created here because the public list properties have private setters
      /// and would otherwise stay null.
      /// </summary>
      public ComponentContentModel()
      {
        TextFileInfos = new ReadOnlyObservableCollection<TextFileInfoModel>(_textFileInfos);
        BinaryFileInfos = new ReadOnlyObservableCollection<BinaryFileInfoModel>(_binaryFileInfos);
        ProjectInfos = new ReadOnlyObservableCollection<ProjectInfoModel>(_projectInfos);
        CodeFileInfos = new ReadOnlyObservableCollection<CodeFileInfoModel>(_codeFileInfos);
      }

    /// <summary>
    /// gets the items of ProjectInfos collection
    /// </summary>
    public ReadOnlyObservableCollection<ProjectInfoModel> ProjectInfos 
    { 
      get; 
      private set; 
    }
    /// <summary>
    /// Creates a child and appends it. With localInitialization true, the child is built here and
    /// InitNew gives it this model's EntityId and this model as its parent. With false, creation is
    /// left to ViewModelService.InitViewModel. The other CreateItemIn methods follow the same
    /// pattern.
    /// </summary>
    public ProjectInfoModel CreateItemInProjectInfos(bool localInitialization)
    {
      ProjectInfoModel child;
      if (localInitialization)
      {
        child = new ProjectInfoModel();
        child.InitNew(EntityId, this); 
      }
      else
      {
        child = ViewModelService.InitViewModel<ProjectInfoModel>(this);
      }
      _projectInfos.Add(this, child);
      return child;
    }
    public void RemoveItemFromProjectInfos(ProjectInfoModel item)
    {
      _projectInfos.Remove(item);
    }
    /// <summary>
    /// gets the items of TextFileInfos collection
    /// </summary>
    public ReadOnlyObservableCollection<TextFileInfoModel> TextFileInfos 
    { 
      get; 
      private set; 
    }
    public TextFileInfoModel CreateItemInTextFileInfos(bool localInitialization)
    {
      TextFileInfoModel child;
      if (localInitialization)
      {
        child = new TextFileInfoModel();
        child.InitNew(EntityId, this); 
      }
      else
      {
        child = ViewModelService.InitViewModel<TextFileInfoModel>(this);
      }
      _textFileInfos.Add(this, child);
      return child;
    }
    public void RemoveItemFromTextFileInfos(TextFileInfoModel item)
    {
      _textFileInfos.Remove(item);
    }
    /// <summary>
    /// gets the items of BinaryFileInfos collection
    /// </summary>
    public ReadOnlyObservableCollection<BinaryFileInfoModel> BinaryFileInfos 
    { 
      get; 
      private set; 
    }
    public BinaryFileInfoModel CreateItemInBinaryFileInfos(bool localInitialization)
    {
      BinaryFileInfoModel child;
      if (localInitialization)
      {
        child = new BinaryFileInfoModel();
        child.InitNew(EntityId, this); 
      }
      else
      {
        child = ViewModelService.InitViewModel<BinaryFileInfoModel>(this);
      }
      _binaryFileInfos.Add(this, child);
      return child;
    }
    public void RemoveItemFromBinaryFileInfos(BinaryFileInfoModel item)
    {
      _binaryFileInfos.Remove(item);
    }

    /// <summary>
    /// Also called from the ComponentInstallPath setter, so each path change refreshes the
    /// validation state of all five properties before listeners are notified.
    /// </summary>
    protected override void Validate()
    {
      ValidateProjectInfos();
      ValidateTextFileInfos();
      ValidateBinaryFileInfos();
      ValidateCodeFileInfos();
      ValidateComponentInstallPath();
    }
    /// <summary>
    /// Adds every item of the four lists to the base children, in text, binary, project, code
    /// order.
    /// </summary>
    protected override System.Collections.Generic.List<ViewModel> GetChildren()
    {
      var baseChildren = base.GetChildren();
      baseChildren.AddRange(_textFileInfos);
      baseChildren.AddRange(_binaryFileInfos);
      baseChildren.AddRange(_projectInfos);
      baseChildren.AddRange(_codeFileInfos);
      return baseChildren;
    }
    /// <summary>
    /// Routes a child to the list named by propertyName, and any other name goes to the base class.
    /// The casts throw InvalidCastException if the child's type does not match the named list. The
    /// parent is set after the add on every branch.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "TextFileInfos")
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
      childViewModel.SetParentViewModel(this);
    }
    /// <summary>
    /// The path goes through the property, so a changed value runs Validate and raises a change.
    /// Each list is then refilled from the matching data collection, and view data of another type
    /// fails the cast.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var castedViewData = (ComponentContentData)viewData;
        ComponentInstallPath = castedViewData.ComponentInstallPath;
      _textFileInfos.CopyFromViewDataCollection(this, castedViewData.TextFileInfos);
      _binaryFileInfos.CopyFromViewDataCollection(this, castedViewData.BinaryFileInfos);
      _projectInfos.CopyFromViewDataCollection(this, castedViewData.ProjectInfos);
      _codeFileInfos.CopyFromViewDataCollection(this, castedViewData.CodeFileInfos);
    }
    /// <summary>
    /// Writes the current path and a newly built view data collection for each list into the data
    /// object, replacing the lists it held before.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var castedViewData = (ComponentContentData)viewData;
      castedViewData.ComponentInstallPath = ComponentInstallPath;
      castedViewData.TextFileInfos = _textFileInfos.GetViewDataCollection<TextFileInfoData>();
      castedViewData.BinaryFileInfos = _binaryFileInfos.GetViewDataCollection<BinaryFileInfoData>();
      castedViewData.ProjectInfos = _projectInfos.GetViewDataCollection<ProjectInfoData>();
      castedViewData.CodeFileInfos = _codeFileInfos.GetViewDataCollection<CodeFileInfoData>();
    }


    /// <summary>
    /// Yields this model's EntityId when it is set and nothing when it is null, so a model without
    /// an entity observes no ids.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    /// <summary>
    /// gets the items of CodeFileInfos collection
    /// </summary>
    public ReadOnlyObservableCollection<CodeFileInfoModel> CodeFileInfos 
    { 
      get; 
      private set; 
    }
    public CodeFileInfoModel CreateItemInCodeFileInfos(bool localInitialization)
    {
      CodeFileInfoModel child;
      if (localInitialization)
      {
        child = new CodeFileInfoModel();
        child.InitNew(EntityId, this); 
      }
      else
      {
        child = ViewModelService.InitViewModel<CodeFileInfoModel>(this);
      }
      _codeFileInfos.Add(this, child);
      return child;
    }
    public void RemoveItemFromCodeFileInfos(CodeFileInfoModel item)
    {
      _codeFileInfos.Remove(item);
    }
    #endregion Children
    /// <summary>
    /// gets or sets the value of ComponentInstallPath
    /// </summary>
    public string ComponentInstallPath
    {
      get
      {
        return _componentInstallPath;
      }
      set
      {
        // Assigning the same string again does nothing: no validation and no event.
        if (_componentInstallPath != value)
        {
          _componentInstallPath = value;
          Validate();
          FirePropertyChanged("ComponentInstallPath");
        }
      }
    }

    /// <summary>
    /// Each Validate method records its result under its property's name through
    /// SetValidationError. All five currently pass a null error.
    /// </summary>
    private void ValidateComponentInstallPath()
    {
      var error = /*BEGIN SIMPLE_PROPERTY_VALICATION*/(string)null;/*END SIMPLE_PROPERTY_VALICATION*/;
      SetValidationError("ComponentInstallPath", error);
    }

    private void ValidateProjectInfos()
    {
      var error = /*BEGIN SIMPLE_COLLECTION_VALIDATION*/(string)null;/*END SIMPLE_COLLECTION_VALIDATION*/;
      SetValidationError("ProjectInfos", error);
    }

    private void ValidateTextFileInfos()
    {
      var error = /*BEGIN SIMPLE_COLLECTION_VALIDATION*/(string)null;/*END SIMPLE_COLLECTION_VALIDATION*/;
      SetValidationError("TextFileInfos", error);
    }

    private void ValidateBinaryFileInfos()
    {
      var error = /*BEGIN SIMPLE_COLLECTION_VALIDATION*/(string)null;/*END SIMPLE_COLLECTION_VALIDATION*/;
      SetValidationError("BinaryFileInfos", error);
    }

    private void ValidateCodeFileInfos()
    {
      var error = /*BEGIN SIMPLE_COLLECTION_VALIDATION*/(string)null;/*END SIMPLE_COLLECTION_VALIDATION*/;
      SetValidationError("CodeFileInfos", error);
    }
  }
}
