/*
 * Keeps one UML class's data as bindable state, mirroring SystemClassViewData. CopyFromViewData
 * loads the scalar properties and refills eight private child collections, passing this instance
 * as each child's parent. Each collection is exposed through a read-only wrapper and also merged
 * into SubElements for the tree view. CopyToViewData sends back only position, element position
 * id, syntax tree and assigned language, then clears the local syntax tree. Validate runs one
 * validator per property, each passing a null message to SetValidationError. GetObservedEntityIds
 * reports which entity ids this view model tracks.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
  /// <summary>
  /// ViewModel class for the composit Entity System class
  /// </summary>
  [ViewModel(typeof(SystemClassViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
  public class SystemClassViewModel : ValidatingViewModel
  {
    /// <summary>
    /// Starts at Name, so a new node sorts its sub-elements by name until the setter changes it.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

    private bool _isExpanded;

    /// <summary>
    /// Built once by InitSubElements in the constructor; no setter replaces it, so bindings always
    /// see the same instance.
    /// </summary>
    private ObservableCompositeList _subElements;
    private string _technicalName;
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private List<object> _syntaxTree;
    private string _assignedLanguage;
    private long _position;
    private EntityId _elementPositionId;
    private string _templateParameterString;
    private bool _isPartial;
    private string _stereoTypeHierarchy;

    /// <summary>
    /// The mutable backing lists; outside code sees them only through the read-only wrappers, so
    /// items are added only by AddChild or CopyFromViewDataCollection.
    /// </summary>
    private readonly ViewModelCollection<SystemClassViewModel> _embeddedClasses = new ViewModelCollection<SystemClassViewModel>();
    private readonly ViewModelCollection<AttributeViewModel> _attributes = new ViewModelCollection<AttributeViewModel>();
    private readonly ViewModelCollection<ClassPropertyViewModel> _classProperties = new ViewModelCollection<ClassPropertyViewModel>();
    private readonly ViewModelCollection<MethodViewModel> _methods = new ViewModelCollection<MethodViewModel>();
    private readonly ViewModelCollection<ClassEventViewModel> _classEvents = new ViewModelCollection<ClassEventViewModel>();
    private readonly ViewModelCollection<DelegateViewModel> _delegates = new ViewModelCollection<DelegateViewModel>();
    private readonly ViewModelCollection<EnumerationViewModel> _embeddedEnumerations = new ViewModelCollection<EnumerationViewModel>();
    private readonly ViewModelCollection<ClassUninterpretedTextFieldViewModel> _uninterpretedTextFields = new ViewModelCollection<ClassUninterpretedTextFieldViewModel>();

    /// <summary>
    /// Constructor.
    /// </summary>
    public SystemClassViewModel()
    {
      // Init all readonly collections
      EmbeddedClasses = new ReadOnlyObservableCollection<SystemClassViewModel>(_embeddedClasses);
      // InitSubElements reads these public wrapper properties, so every wrapper has to be assigned
      // before that call at the end of the constructor.
      Attributes = new ReadOnlyObservableCollection<AttributeViewModel>(_attributes);
      ClassProperties = new ReadOnlyObservableCollection<ClassPropertyViewModel>(_classProperties);
      Methods = new ReadOnlyObservableCollection<MethodViewModel>(_methods);
      ClassEvents = new ReadOnlyObservableCollection<ClassEventViewModel>(_classEvents);
      Delegates = new ReadOnlyObservableCollection<DelegateViewModel>(_delegates);
      EmbeddedEnumerations = new ReadOnlyObservableCollection<EnumerationViewModel>(_embeddedEnumerations);
      UninterpretedTextFields = new ReadOnlyObservableCollection<ClassUninterpretedTextFieldViewModel>(_uninterpretedTextFields);

      // Runs last, after all eight wrappers exist.
      InitSubElements();
    }

    private void InitSubElements()
    {
      // Make a observable list combined by all the sub element lists in correct order
      ObservableCompositeList tempSubElements = new ObservableCompositeList();
      // The order of AddList calls sets the order of groups in SubElements: embedded classes,
      // enumerations, delegates, attributes, properties, methods, events, then text fields.
      tempSubElements.AddList(EmbeddedClasses);
      tempSubElements.AddList(EmbeddedEnumerations);
      tempSubElements.AddList(Delegates);
      tempSubElements.AddList(Attributes);
      tempSubElements.AddList(ClassProperties);
      tempSubElements.AddList(Methods);
      tempSubElements.AddList(ClassEvents);
      tempSubElements.AddList(UninterpretedTextFields);
      // The field is assigned only after the composite list holds all eight lists.
      _subElements = tempSubElements;
    }

    /// <summary>
    /// How the tree node should be sorted
    /// </summary>
    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get { return _subElementsSortCriteria; }
      set
      {
        // Unlike most data setters here, this one does not call Validate; it only raises the
        // change notification.
        if (_subElementsSortCriteria != value)
        {
          _subElementsSortCriteria = value;
          FirePropertyChanged(nameof(SubElementsSortCriteria));
        }
      }
    }
    /// <summary>
    /// If the tree node is expanded or not
    /// </summary>
    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        if (_isExpanded != value)
        {
          _isExpanded = value;
          FirePropertyChanged(nameof(IsExpanded));
        }
      }
    }

    /// <summary>
    ///   Copies model data from the corresponding view data
    /// </summary>
    /// <param name="viewData">RIA view data for the class</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // The direct cast throws InvalidCastException if the framework passes view data of another
      // type.
      var data = (SystemClassViewData)viewData;

      // Each assignment goes through its setter, and several of them (SyntaxTree,
      // AssignedLanguage, Position, ElementPositionId, TemplateParameterString,
      // StereoTypeHierarchy) call Validate. A full refresh can therefore run the complete Validate
      // pass several times.
      TechnicalName = data.TechnicalName;
      Name = data.Name;
      StereoTypeName = data.StereoTypeName;
      StereoTypeId = data.StereoTypeId;
      // SyntaxTree compares references, so copying in the same list instance raises no
      // notification even if the list's contents changed.
      SyntaxTree = data.SyntaxTree;
      AssignedLanguage = data.AssignedLanguage;
      Position = data.Position;
      ElementPositionId = data.ElementPositionId;
      TemplateParameterString = data.TemplateParameterString;
      IsPartial = data.IsPartial;
      StereoTypeHierarchy = data.StereoTypeHierarchy;
      // Passing this lets each collection attach this view model as the parent of the children it
      // creates or updates.
      _embeddedClasses.CopyFromViewDataCollection(this, data.EmbeddedClasses);
      _attributes.CopyFromViewDataCollection(this, data.Attributes);
      _classProperties.CopyFromViewDataCollection(this, data.ClassProperties);
      _methods.CopyFromViewDataCollection(this, data.Methods);
      _classEvents.CopyFromViewDataCollection(this, data.ClassEvents);
      _delegates.CopyFromViewDataCollection(this, data.Delegates);
      _embeddedEnumerations.CopyFromViewDataCollection(this, data.EmbeddedEnumerations);
      _uninterpretedTextFields.CopyFromViewDataCollection(this, data.UninterpretedTextFields);
    }

    /// <summary>
    ///   Copies model data to the corresponding view data
    /// </summary>
    /// <param name="viewData">RIA view data for the class</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (SystemClassViewData)viewData;

      // Only these four values travel back. Name, TechnicalName, stereotype data, IsPartial,
      // StereoTypeHierarchy and TemplateParameterString are never written to the view data here.
      data.Position = Position;
      data.ElementPositionId = ElementPositionId;
      // Reads the field rather than the property, then clears it below. For example, a first call
      // sends the tree, and a second call in the same transaction sends null.
      data.SyntaxTree = _syntaxTree;
      // Only copy the syntax tree of the UML class the first time the property is assigned in the transaction.
      // Prevent that the content of all nodes are distributed to all Uml Embedded Classes
      SyntaxTree = null;
      // AssignedLanguage is not affected by clearing the syntax tree just before.
      data.AssignedLanguage = AssignedLanguage;
    }

    /// <summary>
    /// Get the ids of all observed view data entities
    /// </summary>
    /// <returns></returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // As an iterator, this runs lazily when enumerated. It yields zero to three ids, skipping
      // any null one, in the order own id, stereotype id, element position id.
      if (EntityId != null)
      {
        yield return EntityId;
      }

      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }

      if (ElementPositionId != null)
      {
        yield return ElementPositionId;
      }
    }

    /// <summary>
    /// Observable list of all sub elements in the model
    /// </summary>
    public ObservableCompositeList SubElements
    {
      // Read-only; changes inside the eight child collections flow through the composite list
      // rather than through this property.
      get { return _subElements; }
    }

    /// <summary>
    /// View model list with all nested uml embedded classes
    /// </summary>
    public ReadOnlyObservableCollection<SystemClassViewModel> EmbeddedClasses { get; private set; }

    /// <summary>
    /// View model list with all model element children
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      // Extends the list returned by the base class. The order here differs from SubElements:
      // classes, attributes, properties, methods, events, delegates, enumerations, then text
      // fields.
      var baseList = base.GetChildren();
      baseList.AddRange(_embeddedClasses.Cast<ViewModel>());
      baseList.AddRange(_attributes.Cast<ViewModel>());
      baseList.AddRange(_classProperties.Cast<ViewModel>());
      baseList.AddRange(_methods.Cast<ViewModel>());
      baseList.AddRange(_classEvents.Cast<ViewModel>());
      baseList.AddRange(_delegates.Cast<ViewModel>());
      baseList.AddRange(_embeddedEnumerations.Cast<ViewModel>());
      baseList.AddRange(_uninterpretedTextFields.Cast<ViewModel>());

      return baseList;
    }

    /// <summary>
    /// Add a child view model to the correct child list
    /// </summary>
    /// <param name="childViewModel">View model to be added</param>
    /// <param name="propertyName"></param>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The property name must equal the nameof of one of the public collection properties. The
      // cast in each branch throws if the child is not of the matching view model type.
      switch (propertyName)
      {
        case nameof(EmbeddedClasses):
          _embeddedClasses.Add((SystemClassViewModel)childViewModel);
          break;

        case nameof(Attributes):
          _attributes.Add((AttributeViewModel)childViewModel);
          break;

        case nameof(ClassProperties):
          _classProperties.Add((ClassPropertyViewModel)childViewModel);
          break;

        case nameof(Methods):
          _methods.Add((MethodViewModel)childViewModel);
          break;

        case nameof(ClassEvents):
          _classEvents.Add((ClassEventViewModel)childViewModel);
          break;

        case nameof(Delegates):
          _delegates.Add((DelegateViewModel)childViewModel);
          break;

        case nameof(EmbeddedEnumerations):
          _embeddedEnumerations.Add((EnumerationViewModel)childViewModel);
          break;

        case nameof(UninterpretedTextFields):
          _uninterpretedTextFields.Add((ClassUninterpretedTextFieldViewModel)childViewModel);
          break;

        default:
          // Any unrecognized property name is passed to the base class to handle.
          base.AddChild(childViewModel, propertyName);
          break;
      }
      // The parent is set for every branch, including the default branch, and only after the child
      // is stored.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// View model collection of attributes
    /// </summary>
    public ReadOnlyObservableCollection<AttributeViewModel> Attributes { get; private set; }

    /// <summary>
    /// View model collection of class properties
    /// </summary>
    public ReadOnlyObservableCollection<ClassPropertyViewModel> ClassProperties { get; private set; }

    /// <summary>
    /// View model collection of methods
    /// </summary>
    public ReadOnlyObservableCollection<MethodViewModel> Methods { get; private set; }

    /// <summary>
    /// Setter is internal and does not call Validate; it notifies only when the string actually
    /// differs.
    /// </summary>
    public string TechnicalName
    {
      get { return _technicalName; }
      internal set
      {
        if(_technicalName != value)
        {
          _technicalName = value;
          FirePropertyChanged(nameof(TechnicalName));
        }
      }
    }

    /// <summary>
    ///   The name of the Uml element
    /// </summary>
    public string Name
    {
      get { return _name; }
      internal set
      {
        // String comparison with != is by value, so assigning an equal string raises no
        // notification.
        if(_name != value)
        {
          _name = value;
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      internal set
      {
        if(_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        // The new id is always stored, even when no notification follows. The event fires when
        // going from null to an id, or when EqualsIgnoreVersion reports a difference. Assigning
        // null over null fires nothing.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    /// <summary>
    /// Gets/sets a representation of the syntax tree
    /// </summary>
    public List<object> SyntaxTree
    {
      get { return _syntaxTree; }
      set
      {
        // Reference comparison: a different list with identical contents still counts as a change
        // and triggers Validate plus notification.
        if (_syntaxTree != value)
        {
          _syntaxTree = value;
          Validate();
          FirePropertyChanged(nameof(SyntaxTree));
        }
      }
    }

    /// <summary>
    /// Gets/sets the location (language) assigned to the diagram element, empty if not set
    /// </summary>
    public string AssignedLanguage
    {
      get { return _assignedLanguage; }
      set
      {
        // Validate runs before the notification, so listeners already see the updated validation
        // state.
        if (_assignedLanguage != value)
        {
          _assignedLanguage = value;
          Validate();
          FirePropertyChanged(nameof(AssignedLanguage));
        }
      }
    }

    /// <summary>
    /// Validate the view model content (in practice by calling all methods VaidateX())
    /// </summary>
    protected override void Validate()
    {
      // Calls the per-property validators in a fixed order. Each validator passes a null message
      // for its property name, so the full pass covers every data and collection property listed.
      ValidateSubElementsSortCriteria();
      ValidateIsExpanded();
      ValidateEmbeddedClasses();
      ValidateAttributes();
      ValidateClassProperties();
      ValidateMethods();
      ValidateTechnicalName();
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateSyntaxTree();
      ValidateAssignedLanguage();
      ValidateClassEvents();
      ValidateDelegates();
      ValidateEmbeddedEnumerations();
      ValidateUninterpretedTextFields();
      ValidatePosition();
      ValidateElementPositionId();
      ValidateTemplateParameterString();
      ValidateIsPartial();
      ValidateStereoTypeHierarchy();
    }

    private void ValidateTechnicalName()
    {
      // No condition is tested; the message is always null for TechnicalName.
      string message = null;
      SetValidationError(nameof(TechnicalName), message);
    }

    private void ValidateName()
    {
      string message = null;
      SetValidationError(nameof(Name), message);
    }

    private void ValidateStereoTypeName()
    {
      string message = null;
      SetValidationError(nameof(StereoTypeName), message);
    }

    private void ValidateStereoTypeId()
    {
      string message = null;
      SetValidationError(nameof(StereoTypeId), message);
    }

    private void ValidateSyntaxTree()
    {
      string message = null;
      SetValidationError(nameof(SyntaxTree), message);
    }

    private void ValidateAssignedLanguage()
    {
      string message = null;
      SetValidationError(nameof(AssignedLanguage), message);
    }

    /// <summary>
    /// View model collection of class events
    /// </summary>
    public ReadOnlyObservableCollection<ClassEventViewModel> ClassEvents { get; private set; }

    /// <summary>
    /// View model collection of delegates
    /// </summary>
    public ReadOnlyObservableCollection<DelegateViewModel> Delegates { get; private set; }

    /// <summary>
    /// View model collection of embedded enumerations
    /// </summary>
    public ReadOnlyObservableCollection<EnumerationViewModel> EmbeddedEnumerations { get; private set; }

    /// <summary>
    /// View model collection of uninterpreted textfields
    /// </summary>
    public ReadOnlyObservableCollection<ClassUninterpretedTextFieldViewModel> UninterpretedTextFields { get; private set; }

    /// <summary>
    /// The drawn position of the element.
    /// </summary>
    public long Position
    {
      get { return _position; }
      set
      {
        // Only a different value triggers Validate and the notification; for example, assigning 5
        // over 5 does nothing.
        if (_position != value)
        {
          _position = value;
          Validate();
          FirePropertyChanged(nameof(Position));
        }
      }
    }

    /// <summary>
    /// For non-nested elements, this is null.
    /// For nested elements this is the id of the ElementPosition element that holds the relative position to its parent element on the same diagram.
    /// </summary>
    public EntityId ElementPositionId
    {
      get { return _elementPositionId; }
      set
      {
        // Same notification rule as StereoTypeId. Here, though, Validate runs on every assignment,
        // even one that changes nothing.
        EntityId oldValue = _elementPositionId;
        _elementPositionId = value;
        Validate();
        if((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
        {
          FirePropertyChanged(nameof(ElementPositionId));
        }
      }
    }

    private void ValidatePosition()
    {
      string message = null;
      SetValidationError(nameof(Position), message);
    }

    private void ValidateElementPositionId()
    {
      string message = null;
      SetValidationError(nameof(ElementPositionId), message);
    }

    public string TemplateParameterString
    {
      get { return _templateParameterString; }
      set
      {
        // Like the other validating setters, it updates the field first, then validates, then
        // notifies.
        if (_templateParameterString != value)
        {
          _templateParameterString = value;
          Validate();
          FirePropertyChanged(nameof(TemplateParameterString));
        }
      }
    }

    private void ValidateTemplateParameterString()
    {
      string message = null;
      SetValidationError(nameof(TemplateParameterString), message);
    }

    public bool IsPartial
    {
      get { return _isPartial; }
      // Internal setter without a Validate call, in contrast to the public setters around it.
      internal set
      {
        if(_isPartial != value)
        {
          _isPartial = value;
          FirePropertyChanged(nameof(IsPartial));
        }
      }
    }

    private void ValidateIsPartial()
    {
      string message = null;
      SetValidationError(nameof(IsPartial), message);
    }

    /// <summary>
    /// Part of the full Validate pass, even though the SubElementsSortCriteria setter never calls
    /// Validate itself.
    /// </summary>
    private void ValidateSubElementsSortCriteria()
    {
      string message = null;
      SetValidationError(nameof(SubElementsSortCriteria), message);
    }

    private void ValidateIsExpanded()
    {
      string message = null;
      SetValidationError(nameof(IsExpanded), message);
    }

    /// <summary>
    /// Fully qualified name for the owner opf the class
    /// </summary>
    public string StereoTypeHierarchy
    {
      // Getter and setter for StereoTypeHierarchy, which is copied in from view data but never
      // written back by CopyToViewData.
      get { return _stereoTypeHierarchy; }
      set
      {
        // An equal string leaves the field untouched and skips both Validate and the notification.
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    }

    private void ValidateStereoTypeHierarchy()
    {
      string message = null;
      SetValidationError(nameof(StereoTypeHierarchy), message);
    }

    /// <summary>
    /// Collection validators use the public property names, so any errors are keyed the same way
    /// bindings refer to the lists.
    /// </summary>
    private void ValidateEmbeddedClasses()
    {
      string message = null;
      SetValidationError(nameof(EmbeddedClasses), message);
    }

    private void ValidateAttributes()
    {
      string message = null;
      SetValidationError(nameof(Attributes), message);
    }

    private void ValidateClassProperties()
    {
      string message = null;
      SetValidationError(nameof(ClassProperties), message);
    }

    private void ValidateMethods()
    {
      string message = null;
      SetValidationError(nameof(Methods), message);
    }

    private void ValidateClassEvents()
    {
      string message = null;
      SetValidationError(nameof(ClassEvents), message);
    }

    private void ValidateDelegates()
    {
      string message = null;
      SetValidationError(nameof(Delegates), message);
    }

    private void ValidateEmbeddedEnumerations()
    {
      string message = null;
      SetValidationError(nameof(EmbeddedEnumerations), message);
    }

    private void ValidateUninterpretedTextFields()
    {
      // The last collection validator. Like the others, it never inspects the collection's items.
      string message = null;
      SetValidationError(nameof(UninterpretedTextFields), message);
    }
  }
}
