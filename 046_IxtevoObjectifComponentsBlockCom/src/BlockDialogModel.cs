using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  /// <summary>
  /// ViewModel for the BlockDialog
  /// </summary>
  [ViewModel(typeof(BlockDialogData))]
  public class BlockDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
  {
    /// <summary>
    /// Backing Field for Name
    /// </summary>
    private string _name;

    /// <summary>
    /// Backing Field for IsEncapsulated
    /// </summary>
    private bool _isEncapsulated;

    /// <summary>
    /// Backing Field for Description
    /// </summary>
    private string _description;

    /// <summary>
    /// Backing Field for IsReadOnly
    /// </summary>
    private bool _isReadOnly;

    /// <summary>
    /// Backing Field for TabPositionSettings
    /// </summary>
    private string _tabPositionSettings;

    /// <summary>
    /// Backing Field for Element
    /// </summary>
    private ElementStateViewModel _element;

    /// <summary>
    /// Backing field for <see cref="Identifier"/>
    /// </summary>
    private string _identifier;
   
    /// <summary>
    /// Backing Field for <see cref="SourceCodeDirectoryName"/>
    /// </summary>
    private string _sourceCodeDirectoryName;

    /// <summary>
    /// Backing Field for <see cref="SourceCodeDirectoryId"/>
    /// </summary>
    private EntityId _sourceCodeDirectoryId;

    /// <summary>
    /// Backing Field for CanOpenSourceCodeDirectory
    /// </summary>
    private bool _canOpenSourceCodeDirectory;

    /// <summary>
    /// additional children for the diagram
    /// </summary>
    private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

    /// <summary>
    /// Action to Process the Result of the OpenAsDialog() Datadefinition
    /// </summary>
    public Action<ViewModel> ProcessResultAction { get; set; }

    #region ChildActivityActionDerivedBlockRshps
    /// <summary>
    /// Backing Field for <see cref="ChildActivityActionDerivedBlockRshps"/>
    /// </summary>
    private readonly ViewModelCollection<ActivityActionDerivedBlockRshpViewModel> _childActivityActionDerivedBlockRshps = new ViewModelCollection<ActivityActionDerivedBlockRshpViewModel>();
    #endregion
    /// <summary>
    /// Initializes a new instance of the BlockDialogModel class.
    /// </summary>
    public BlockDialogModel()
    {
      ChildActivityActionDerivedBlockRshps = new ReadOnlyObservableCollection<ActivityActionDerivedBlockRshpViewModel>(_childActivityActionDerivedBlockRshps);
      AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
      
      // Observing both collections lets changes inside derived links or additional children reach
      // this dialog's change tracking.
      ObserveChildren(_childActivityActionDerivedBlockRshps);
      ObserveChildren(_additionalChildren);
    }

    /// <summary>
    /// Name of the Dialog
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          var oldValue = _name;
          _name = value;
          // Validation runs before the change notification, so bindings that react to Name already
          // see its updated error state.
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    /// <summary>
    /// Represents and sets the Encapsulated property
    /// </summary>
    public bool IsEncapsulated
    {
      get { return _isEncapsulated; }
      set
      {
        if (_isEncapsulated != value)
        {
          var oldValue = _isEncapsulated;
          _isEncapsulated = value;
          Validate();
          FirePropertyChanged(nameof(IsEncapsulated));
        }
      }
    }

    /// <summary>
    /// Gets or sets the associated StereoType
    /// </summary>
    public ElementStateViewModel Element
    {
      get { return _element; }
      set
      {
        if (!ReferenceEquals(_element, value))
        {
          _element = value;
          _element?.SetParentViewModel(this);
          Validate();
          FirePropertyChanged(nameof(Element));
        }
      }
    }

    /// <inheritdoc/>
    protected override void Validate()
    {
      // Every setter reruns the whole chain, so an error on one field, such as an empty name, is
      // recomputed whenever any other field changes.
      ValidateName();
      ValidateIsEncapsulated();
      ValidateElement();
      ValidateDescription();
      ValidateIsReadOnly();
      ValidateAdditionalChildren();
      ValidateTabPositionSettings();
      ValidateIdentifier();
      ValidateSourceCodeDirectoryName();
      ValidateSourceCodeDirectoryId();
      ValidateCanOpenSourceCodeDirectory();
      ValidateChildActivityActionDerivedBlockRshps();
      ValidateIsCreateFromActivityActionDerivedBlockDialog();
      ValidateProcessResultAction();
      ValidateDialogSettings();
    }

    #region Validate
    /// <summary>
    /// Name
    /// </summary>
    private void ValidateName()
    {
      String validationError = null;
      // Null and empty names are rejected; a name of only spaces passes.
      if (String.IsNullOrEmpty(_name))
      {
        validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      }
      SetValidationError(nameof(Name), validationError);
    }

    /// <summary>
    /// IsEncapsulated
    /// </summary>
    private void ValidateIsEncapsulated()
    {
      String validationError = null;
      SetValidationError(nameof(IsEncapsulated), validationError);
    }

    /// <summary>
    /// Valdiates the chosen Stereotype state
    /// </summary>
    private void ValidateElement()
    {
      String validationError = null;
      // A chosen element without a stereotype id counts as missing, the same as having no element.
      if (_element == null
        || _element.StereoTypeId == null)
      {
        validationError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
      }
      SetValidationError(nameof(Element), validationError);
    }
    #endregion

    #region GetChildren, AddChild
    /// <summary>
    /// Returns all known children, irrespective of diagram/non-diagram child, of the view model.
    /// </summary>
    /// <returns>list of all children of this view model</returns>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      // The element and dialog settings are added even when null, so consumers of the child list
      // must skip null entries.
      children.Add(_element);
      children.AddRange(_childActivityActionDerivedBlockRshps.Cast<ViewModel>());
      children.Add(_dialogSettings);
      children.AddRange(_additionalChildren.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Adds a new subordinated ViewModel. Only called during initialization.
    /// </summary>
    /// <param name="childViewModel">viewmodel for the child</param>
    /// <param name="propertyName">name of the member property hosting this relationship at its parent</param>
    /// <exception cref="ApplicationException">thrown when an unknown child ViewModel is passed.</exception>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "Element")
      {
        // This assigns the field directly, bypassing the Element setter, so neither validation nor
        // a change notification runs here.
        _element = (ElementStateViewModel)childViewModel;
      }
      else if (propertyName == "ChildActivityActionDerivedBlockRshps")
      {
        _childActivityActionDerivedBlockRshps.Add((ActivityActionDerivedBlockRshpViewModel)childViewModel);
      }
      else if (propertyName == "DialogSettings")
      {
        _dialogSettings = (DialogSettingsViewModel) childViewModel;
      }
      else if (propertyName == "AdditionalChildren")
      {
        _additionalChildren.Add(childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }
    #endregion

    #region Initialize by ViewData

    /// <inheritdoc/>
    protected override void CopyFromViewData(ViewData viewData)
    {
      BlockDialogData blockDialogData = (BlockDialogData)viewData;
      // Each assignment goes through its setter and so triggers a full Validate; fields copied
      // later are still unset while the earlier validations run.
      Name = blockDialogData.Name;
      IsEncapsulated = blockDialogData.IsEncapsulated;
      Description = blockDialogData.Description;
      TabPositionSettings = blockDialogData.TabPositionSettings;
      Identifier = blockDialogData.Identifier;
      SourceCodeDirectoryName = blockDialogData.SourceCodeDirectoryName;
      // Assigning the id also recomputes CanOpenSourceCodeDirectory from it.
      SourceCodeDirectoryId = blockDialogData.SourceCodeDirectoryId;
      // Element is copied after the text fields, so until this line the stereotype check reports
      // it as missing.
      Element = blockDialogData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, blockDialogData.Element);
      _childActivityActionDerivedBlockRshps.CopyFromViewDataCollection(this, blockDialogData.ChildActivityActionDerivedBlockRshps);
      DialogSettings = blockDialogData.DialogSettings == null ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, blockDialogData.DialogSettings);
      _additionalChildren.CopyFromViewDataCollection(this, blockDialogData.AdditionalChildren);
    }

    /// <inheritdoc/>
    protected override void CopyToViewData(ViewData viewData)
    {
      BlockDialogData blockDialogData = (BlockDialogData)viewData;
      blockDialogData.Name = Name;
      blockDialogData.IsEncapsulated = IsEncapsulated;
      blockDialogData.Description = Description;
      blockDialogData.Identifier = Identifier;
      blockDialogData.SourceCodeDirectoryName = SourceCodeDirectoryName;
      blockDialogData.SourceCodeDirectoryId = SourceCodeDirectoryId;
      // A null Element or DialogSettings is written back as null view data.
      blockDialogData.Element = Element?.GetViewData<ElementStateViewData>();
      blockDialogData.ChildActivityActionDerivedBlockRshps = _childActivityActionDerivedBlockRshps.GetViewDataCollection<ActivityActionDerivedBlockRshpViewData>();
      blockDialogData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
      blockDialogData.TabPositionSettings = TabPositionSettings;
    }
    #endregion

    #region CollectObservedEntities
    /// <summary>
    /// Get all entities (other than the current one) that contain data that is read by this viewmodel.
    /// </summary>
    /// <returns></returns>
    // ReSharper disable CSharpWarnings::CS1591 No documentation needed.
    // ReSharper disable UnusedMember.Local
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      // Watching the source directory entity keeps its name and access state current when it
      // changes elsewhere.
      if (SourceCodeDirectoryId != null)
      {
        yield return SourceCodeDirectoryId;
      }
    }
    #endregion

    /// <summary>
    /// Description
    /// </summary>
    public string Description
    {
      get { return _description; }
      set
      {
        if (_description != value)
        {
          var oldValue = _description;
          _description = value;
          Validate();
          FirePropertyChanged(nameof(Description));
        }
      }
    }

    #region Validate
    /// <summary>
    /// Description
    /// </summary>
    private void ValidateDescription()
    {
      String validationError = null;
      SetValidationError(nameof(Description), validationError);
    }
    #endregion

    /// <summary>
    /// IsReadOnly
    /// </summary>
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged(nameof(IsReadOnly));
        }
      }
    }

    #region Validate
    /// <summary>
    /// IsReadOnly
    /// </summary>
    private void ValidateIsReadOnly()
    {
      String validationError = null;
      SetValidationError(nameof(IsReadOnly), validationError);
    }
    #endregion

    /// <summary>
    /// AdditionalChildren
    /// </summary>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

    /// <summary>
    /// Not localized Data about tab positions
    /// </summary>
    public string TabPositionSettings
    {
      get { return _tabPositionSettings; }
      set
      {
        if (_tabPositionSettings != value)
        {
          var oldValue = _tabPositionSettings;
          _tabPositionSettings = value;
          Validate();
          FirePropertyChanged(nameof(TabPositionSettings));
        }
      }
    }

    #region Validate
    /// <summary>
    /// TabPositionSettings
    /// </summary>
    private void ValidateTabPositionSettings()
    {
      String validationError = null;
      SetValidationError(nameof(TabPositionSettings), validationError);
    }

    /// <summary>
    /// AdditionalChildren
    /// </summary>
    private void ValidateAdditionalChildren()
    {
      String validationError = null;
      SetValidationError(nameof(AdditionalChildren), validationError);
    }
    #endregion

    /// <summary>
    /// Block Identifier
    /// </summary>
    public string Identifier
    {
      get { return _identifier; }
      set
      {
        if (_identifier != value)
        {
          var oldValue = _identifier;
          _identifier = value;
          Validate();
          FirePropertyChanged(nameof(Identifier));
        }
      }
    }

    #region Validate
    /// <summary>
    /// Identifier
    /// </summary>
    private void ValidateIdentifier()
    {
      String validationError = null;
      SetValidationError(nameof(Identifier), validationError);
    }
    #endregion

      /// <summary>
    /// Represents and sets the Block's SourceCodeDirectoryName property
    /// </summary>
    public string SourceCodeDirectoryName
    {
      get { return _sourceCodeDirectoryName; }
      set
      {
        if (_sourceCodeDirectoryName != value)
        {
          var oldValue = _sourceCodeDirectoryName;
          _sourceCodeDirectoryName = value;
          Validate();
          FirePropertyChanged(nameof(SourceCodeDirectoryName));
        }
      }
    }

    /// <summary>
    /// Represents and sets the Block's SourceCodeDirectory property
    /// </summary>
    public EntityId SourceCodeDirectoryId
    {
      get { return _sourceCodeDirectoryId; }
      set
      {
        var oldValue = _sourceCodeDirectoryId;
        _sourceCodeDirectoryId = value;
        // Opening needs an id with list access that is not a stub of a deleted revision; the
        // null-conditional means ids that are not RevisionEntityId never count as deleted stubs.
        CanOpenSourceCodeDirectory = _sourceCodeDirectoryId != null && _sourceCodeDirectoryId.HasListAccessKind() && !((_sourceCodeDirectoryId as RevisionEntityId)?.IsDeletedRevisionStub ?? false);
        // Unlike the other setters, this one stores, recomputes and validates even when the same
        // id is assigned again.
        Validate();
        // Notification ignores the id version, so swapping to a newer version of the same
        // directory stays silent.
        if (oldValue == null && _sourceCodeDirectoryId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceCodeDirectoryId))
        {
          FirePropertyChanged(nameof(SourceCodeDirectoryId));
        }
      }
    }

    #region Validate
    /// <summary>
    /// SourceCodeDirectoryName
    /// </summary>
    private void ValidateSourceCodeDirectoryName()
    {
      String validationError = null;
      SetValidationError(nameof(SourceCodeDirectoryName), validationError);
    }


    /// <summary>
    /// SourceCodeDirectoryId
    /// </summary>
    private void ValidateSourceCodeDirectoryId()
    {
      String validationError = null;
      SetValidationError(nameof(SourceCodeDirectoryId), validationError);
    }
    #endregion

    /// <summary>
    /// CanOpenSourceCodeDirectory
    /// </summary>
    public bool CanOpenSourceCodeDirectory
    {
      get { return _canOpenSourceCodeDirectory; }
      set
      {
        if (_canOpenSourceCodeDirectory == value)
        {
          return;
        }
        _canOpenSourceCodeDirectory = value;
        FirePropertyChanged(nameof(CanOpenSourceCodeDirectory));
      }
    }

    /// <summary>
    /// Validation for CanOpenSourceCodeDirectory
    /// </summary>
    private void ValidateCanOpenSourceCodeDirectory()
    {
      String validationError = null;
      SetValidationError(nameof(CanOpenSourceCodeDirectory), validationError);
    }

    /// <summary>
    /// Indicates if the Dialog was created from an BlockDialog Rule
    /// This property is not supposed to be viewmodeldata driven
    /// </summary>
    internal bool IsCreateFromActivityActionDerivedBlockDialog { get; set; }

    /// <summary>
    /// Validation for BlockDialog_Rule
    /// </summary>
    private void ValidateIsCreateFromUseCaseDerivedBlockDialog()
    {
      String validationError = null;
      SetValidationError("IsCreateFromUseCaseDerivedBlockDialog", validationError);
    }

    #region Child Collection: ChildActivityActionDerivedBlockRshps

    /// <summary>
    /// ChildActivityActionDerivedBlockRshps
    /// </summary>
    public ReadOnlyObservableCollection<ActivityActionDerivedBlockRshpViewModel> ChildActivityActionDerivedBlockRshps { get; private set; }

    /// <summary>
    /// Creates a new item in the collection <see cref="ChildActivityActionDerivedBlockRshps"/>
    /// </summary>
    /// <param name="localInitialization">true if initialization is intended to act locally only, without synchronization to server</param>
    public ActivityActionDerivedBlockRshpViewModel CreateItemInChildActivityActionDerivedBlockRshps(bool localInitialization)
    {
      ActivityActionDerivedBlockRshpViewModel result;
      if (localInitialization)
      {
        result = new ActivityActionDerivedBlockRshpViewModel();
        // A local item is bound to this dialog's entity id and created without contacting the
        // server.
        result.InitNew(EntityId, this);
      }
      else
      {
        // The non-local path asks the view model service to create and initialise the item.
        result = ViewModelService.InitViewModel<ActivityActionDerivedBlockRshpViewModel>(this, 0);
      }
      // The item is added with this dialog as owner, so it joins the observed collection.
      _childActivityActionDerivedBlockRshps.Add(this, result);
      return result;
    }

    /// <summary>
    /// Removes an item from the collection <see cref="ChildActivityActionDerivedBlockRshps"/>
    /// </summary>
    /// <param name="item">item to be removed</param>
    public void RemoveItemFromChildActivityActionDerivedBlockRshps(ActivityActionDerivedBlockRshpViewModel item)
    {
      _childActivityActionDerivedBlockRshps.Remove(item);
    }
    #endregion

    #region Validate

    /// <summary>
    /// ChildActivityActionDerivedBlockRshps
    /// </summary>
    private void ValidateChildActivityActionDerivedBlockRshps()
    {
      String validationError = null;
      SetValidationError("ChildActivityActionDerivedBlockRshps", validationError);
    }

    /// <summary>
    /// BlockDialog_Create_From_UseCaseDerivedBlockDialog_Rule
    /// </summary>
    private void ValidateIsCreateFromActivityActionDerivedBlockDialog()
    {
      String validationError = null;
      SetValidationError(nameof(IsCreateFromActivityActionDerivedBlockDialog), validationError);
    }

    /// <summary>
    /// Validation ProcessResultAction
    /// </summary>
    private void ValidateProcessResultAction()
    {
      String validationError = null;
      SetValidationError("ProcessResultAction", validationError);
    }
    #endregion

    /// <summary>
    /// Backing Field for <see cref="DialogSettings"/>
    /// </summary>
    private DialogSettingsViewModel _dialogSettings;

    /// <summary>
    /// DialogSettings
    /// </summary>
    public DialogSettingsViewModel DialogSettings
    {
      get { return _dialogSettings; }
      set
      {
        if (!ReferenceEquals(_dialogSettings, value))
        {
          _dialogSettings = value;
          _dialogSettings?.SetParentViewModel(this);
          Validate();
          FirePropertyChanged(nameof(DialogSettings));
        }
      }
    }

    #region Validate
    /// <summary>
    /// Validation: DialogSettings
    /// </summary>
    private void ValidateDialogSettings()
    {
      String validationError = null;
      SetValidationError("DialogSettings", validationError);
    }
    #endregion

    #region Custom
    /// <inheritdoc/>
    public long GetCustomWidth()
    {
      // Without dialog settings the custom width is 0, and the same holds for the height below.
      return _dialogSettings?.Width ?? 0;
    }

    /// <inheritdoc/>
    public long GetCustomHeight()
    {
      return _dialogSettings?.Height ?? 0;
    }
    #endregion
  }
}
