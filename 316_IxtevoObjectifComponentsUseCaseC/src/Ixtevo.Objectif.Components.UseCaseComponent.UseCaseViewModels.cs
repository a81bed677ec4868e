/*
 * View models for the use case dialogs: a persona history dialog that lists history entries, each
 * wrapping one element history entry, and three link dialogs, each wrapping one relationship
 * dialog model that holds a name, a note, an element, tab settings and a read-only flag. Data
 * comes in through CopyFromViewData. It passes through property setters that attach the child view
 * models to their parent, run validation where the class has it, and raise change notifications.
 * The link and relationship models also write their state back through CopyToViewData. Children
 * are registered by property name in AddChild and listed in GetChildren, and each model observes
 * only its own EntityId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Pairs this model with PersonaHistoryEntryData. CopyFromViewData casts its argument to that
    /// type, so passing any other ViewData class throws an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(PersonaHistoryEntryData))]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.GenericDynamic,  SupportedExtendedViewModelCommandKind.Generic )]
    public class PersonaHistoryEntryModel : ViewModel
    {
      /// <summary>
      /// Backing field for the single nested view model. The private setter and AddChild both write
      /// it, and GetChildren reads it.
      /// </summary>
      private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView;

      public PersonaHistoryEntryModel()
      {
      }

      /// <summary>
      /// Takes the base children and appends the nested history entry view, so a walk of the tree
      /// from this model also reaches the element entry.
      /// </summary>
      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.Add(_elementHistoryEntryView);
        return c;
      }

      /// <summary>
      /// A child registered under "ElementHistoryEntryView" is stored in the field, and any other
      /// name goes to the base class. The field is assigned directly rather than through the
      /// property, so no change notification is raised on this path. The parent link is set
      /// afterwards whatever the name.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "ElementHistoryEntryView":
            _elementHistoryEntryView = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel)childViewModel;
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// A non-null nested entry is resolved through ViewModelFactory.GetOrCreate with this model
      /// as owner, and a null one sets the property to null. Because the assignment goes through
      /// the property setter, the parent link and notification handling apply.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (PersonaHistoryEntryData)viewData;
       ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;
      }

      public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementHistoryEntryViewModel ElementHistoryEntryView
      {
        get
        {
           return _elementHistoryEntryView;
        }

        // Private setter, so from outside the value changes only through CopyFromViewData.
        // Assigning the same reference does nothing. A new non-null value is attached to this
        // model before PropertyChanged fires, so listeners see it already parented.
        private set
        {
          if (_elementHistoryEntryView != value)
          {
            _elementHistoryEntryView = value;
            if(_elementHistoryEntryView != null)
            {
              _elementHistoryEntryView.SetParentViewModel(this);
            }
            FirePropertyChanged("ElementHistoryEntryView");
          }
        }
      }
      /// <summary>
      /// Yields this model's own EntityId as the only observed entity, or an empty sequence when
      /// EntityId is null.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Backs the persona history dialog: a name, a list of entry models, and status values for an
    /// operation and a revision command.
    /// </summary>
    [ViewModel(typeof(PersonaHistoryDialogData))]
    public class PersonaHistoryDialogModel : ViewModel
    {
      private bool _operationSucceeded;
      /// <summary>
      /// Assigns and notifies on every write, even when the value is unchanged.
      /// IsRevisionCommandWorking and Name, by contrast, notify only on a change.
      /// </summary>
      public bool OperationSucceeded
      {
        get
        {
           return _operationSucceeded;
        }

        set
        {
           _operationSucceeded = value;
          FirePropertyChanged("OperationSucceeded");
        }
      }
      /// <summary>
      /// Notifies on every write in the same way as OperationSucceeded. The two flags are set
      /// independently of each other.
      /// </summary>
      private bool _operationFailed;
      public bool OperationFailed
      {
        get
        {
           return _operationFailed;
        }

        set
        {
           _operationFailed = value;
          FirePropertyChanged("OperationFailed");
        }
      }
      /// <summary>
      /// Status text shown alongside the operation flags. It raises PropertyChanged on each
      /// assignment, including an assignment of null.
      /// </summary>
      private string _operationStatus;
      public string OperationStatus
      {
        get
        {
           return _operationStatus;
        }

        set
        {
           _operationStatus = value;
          FirePropertyChanged("OperationStatus");
        }
      }
      private bool _isRevisionCommandWorking;
      public bool IsRevisionCommandWorking
      {
        get
        {
           return _isRevisionCommandWorking;
        }

        // Only a real change raises notification. Setting true twice in a row fires once, and the
        // second write is ignored.
        set
        {
          if (_isRevisionCommandWorking != value)
          {
             _isRevisionCommandWorking = value;
            FirePropertyChanged("IsRevisionCommandWorking");
          }
        }
      }
      private string _name;
      public string Name
      {
        get
        {
           return _name;
        }

        // CopyFromViewData writes this from the view data. The internal accessor keeps code in
        // other assemblies from setting it.
        internal set
        {
          if (_name != value)
          {
             _name = value;
            FirePropertyChanged("Name");
          }
        }
      }
      /// <summary>
      /// The mutable list that owns the entries. CreateItemInHistoryEntries,
      /// RemoveItemFromHistoryEntries, AddChild and CopyFromViewData all change it through this
      /// field.
      /// </summary>
      private readonly ViewModelCollection<PersonaHistoryEntryModel> _historyEntries = new ViewModelCollection<PersonaHistoryEntryModel>();
      /// <summary>
      /// Read-only wrapper exposed for binding. It wraps _historyEntries instead of copying it, so
      /// adds and removes on the inner list show up here and raise collection notifications.
      /// </summary>
      public ReadOnlyObservableCollection<PersonaHistoryEntryModel> HistoryEntries { get; private set; }
      public PersonaHistoryDialogModel()
      {
        // The wrapper is built in the constructor, so HistoryEntries is set as soon as the model
        // exists and always points at the same inner list.
        HistoryEntries = new ReadOnlyObservableCollection<PersonaHistoryEntryModel>(_historyEntries);
      }
      /// <summary>
      /// With localInitialization true, the entry is constructed here and initialised with this
      /// dialog's EntityId and this model. Otherwise ViewModelService.InitViewModel builds it with
      /// this model, 0 and null as arguments. In both cases the entry is added with this model
      /// passed to Add and then returned to the caller.
      /// </summary>
      public PersonaHistoryEntryModel CreateItemInHistoryEntries( bool localInitialization)
      {
        PersonaHistoryEntryModel item;
        if ( localInitialization)
        {
          item = new PersonaHistoryEntryModel();
          item.InitNew(EntityId, this);
        }
        else
        {
          item = ViewModelService.InitViewModel<PersonaHistoryEntryModel>(this, 0, null);
        }
        _historyEntries.Add(this, item);
        return item;
      }
      /// <summary>
      /// Takes the given entry out of the list. Nothing else about the entry is changed here.
      /// </summary>
      public void RemoveItemFromHistoryEntries( PersonaHistoryEntryModel item)
      {
        _historyEntries.Remove(item);
      }

      /// <summary>
      /// Appends every history entry after the base children, in list order.
      /// </summary>
      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.AddRange(_historyEntries.Cast<ViewModel>());
        return c;
      }

      /// <summary>
      /// Entries registered under "HistoryEntries" go into the list through the one-argument Add,
      /// whereas CreateItemInHistoryEntries passes this model as well. The parent link is set
      /// afterwards for every name.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "HistoryEntries":
            _historyEntries.Add((PersonaHistoryEntryModel)childViewModel);
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// Copies the name through the internal setter, then hands the data's HistoryEntries to the
      /// list's CopyFromViewDataCollection, typed to PersonaHistoryEntryData, with this model as
      /// owner.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (PersonaHistoryDialogData)viewData;
       Name = data.Name;
       _historyEntries.CopyFromViewDataCollection<PersonaHistoryEntryData>(this, data.HistoryEntries);
      }
      /// <summary>
      /// Observes only its own entity, and nothing when EntityId is null.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Link dialog for a needs relationship. It wraps one NeedsRshipDialogModel and writes that
    /// model back into NeedsLinkDialogData on CopyToViewData.
    /// </summary>
    [ViewModel(typeof(NeedsLinkDialogData))]
    public class NeedsLinkDialogModel : ValidatingViewModel
    {
      /// <summary>
      /// Single nested relationship model. It is reachable through the SemanticElement property,
      /// AddChild and GetChildren.
      /// </summary>
      private NeedsRshipDialogModel _semanticElement;
      public NeedsRshipDialogModel SemanticElement
      {
        get
        {
           return _semanticElement;
        }

        // When the reference changes, a non-null value is attached to this model, Validate runs,
        // and then PropertyChanged fires, so the validation state is up to date before listeners
        // react.
        set
        {
          if (_semanticElement != value)
          {
            _semanticElement = value;
            if(_semanticElement != null)
            {
              _semanticElement.SetParentViewModel(this);
            }
            Validate();
            FirePropertyChanged("SemanticElement");
          }
        }
      }

      public NeedsLinkDialogModel()
      {
      }

      /// <summary>
      /// Checks only SemanticElement. The nested model runs its own Validate over its own
      /// properties.
      /// </summary>
      protected override void Validate()
      {
        ValidateSemanticElement();
      }

      /// <summary>
      /// Appends the wrapped relationship model to the base children.
      /// </summary>
      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.Add(_semanticElement);
        return c;
      }

      /// <summary>
      /// A child registered as "SemanticElement" is stored directly in the field, so neither
      /// Validate nor a change notification runs on this path, unlike the property setter.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "SemanticElement":
            _semanticElement = (NeedsRshipDialogModel)childViewModel;
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// A null nested value in the data clears the property. Otherwise the model comes from
      /// ViewModelFactory.GetOrCreate with this model as owner, and the setter then validates and
      /// notifies.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (NeedsLinkDialogData)viewData;
       SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<NeedsRshipDialogModel>(this, data.SemanticElement) : null;
      }

      /// <summary>
      /// Writes the nested model back as NeedsRshipDialogData through GetViewData, and a null
      /// SemanticElement becomes null in the data.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData)
      {
        var data = (NeedsLinkDialogData)viewData;
       data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<NeedsRshipDialogData>() : null;
      }

      /// <summary>
      /// Always passes a null result for "SemanticElement" to SetValidationError.
      /// </summary>
      private void ValidateSemanticElement()
      {
        string validationResult = null;
        SetValidationError($"SemanticElement", validationResult);
      }

      /// <summary>
      /// Gets whether this view model (that is isolated for Semantic elements)
      /// is readonly, based on the semantic element property.
      /// </summary>
      public bool IsReadOnly
      {
        // Example: with SemanticElement null this returns false, and with a nested model whose
        // IsReadOnly is true it returns true. This class raises no notification for IsReadOnly
        // when the nested flag changes.
        get
        {
          return SemanticElement != null && SemanticElement.IsReadOnly;
        }
      }
      /// <summary>
      /// Observes only its own entity, if it has one.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Relationship model behind the needs link dialog. It holds the name, note, linked element,
    /// tab settings and a read-only flag.
    /// </summary>
    [ViewModel(typeof(NeedsRshipDialogData))]
    public class NeedsRshipDialogModel : ValidatingViewModel
    {
      private string _name;
      public string Name
      {
        get
        {
           return _name;
        }

        // Each real change runs the full Validate, which calls all five property checks, and then
        // notifies.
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
      private string _note;
      public string Note
      {
        get
        {
           return _note;
        }

        // Same pattern as Name: an unchanged value is ignored, and a changed one validates and
        // notifies.
        set
        {
          if (_note != value)
          {
             _note = value;
            Validate();
            FirePropertyChanged("Note");
          }
        }
      }
      private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel _element;
      public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel Element
      {
        get
        {
           return _element;
        }

        // On a change, a non-null element is attached to this model before validation and
        // notification.
        set
        {
          if (_element != value)
          {
            _element = value;
            if(_element != null)
            {
              _element.SetParentViewModel(this);
            }
            Validate();
            FirePropertyChanged("Element");
          }
        }
      }
      private string _tabPositionSettings;
      public string TabPositionSettings
      {
        get
        {
           return _tabPositionSettings;
        }

        // Stored as an opaque string. It is copied to and from view data unchanged.
        set
        {
          if (_tabPositionSettings != value)
          {
             _tabPositionSettings = value;
            Validate();
            FirePropertyChanged("TabPositionSettings");
          }
        }
      }
      private bool _isReadOnly;
      public bool IsReadOnly
      {
        get
        {
           return _isReadOnly;
        }

        // Notifies on change but does not call Validate. Neither copy method reads or writes this
        // flag.
        set
        {
          if (_isReadOnly != value)
          {
             _isReadOnly = value;
            FirePropertyChanged("IsReadOnly");
          }
        }
      }

      public NeedsRshipDialogModel()
      {
      }

      /// <summary>
      /// Runs the five checks in a fixed order, including ValidateIsReadOnly, even though the
      /// IsReadOnly setter never triggers Validate.
      /// </summary>
      protected override void Validate()
      {
        ValidateName();
        ValidateNote();
        ValidateElement();
        ValidateTabPositionSettings();
        ValidateIsReadOnly();
      }

      /// <summary>
      /// Appends the linked element to the base children.
      /// </summary>
      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.Add(_element);
        return c;
      }

      /// <summary>
      /// A child registered as "Element" is stored directly, which skips Validate and the
      /// notification that the property setter would run.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "Element":
            _element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel)childViewModel;
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// Assigns in the order Name, Note, TabPositionSettings, Element. Each changed value triggers
      /// Validate, so a copy in which all four differ runs Validate four times. IsReadOnly keeps
      /// its current value.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (NeedsRshipDialogData)viewData;
       Name = data.Name;
       Note = data.Note;
       TabPositionSettings = data.TabPositionSettings;
       Element = data.Element != null ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel>(this, data.Element) : null;
      }

      /// <summary>
      /// The element is converted with GetViewData to ElementViewData, and a null element stays
      /// null in the data.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData)
      {
        var data = (NeedsRshipDialogData)viewData;
        data.Name = Name;
        data.Note = Note;
        data.Element = Element != null ? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
        data.TabPositionSettings = TabPositionSettings;
      }

      /// <summary>
      /// Passes a null result for "Name" to SetValidationError. The other four checks below do the
      /// same for their own property names.
      /// </summary>
      private void ValidateName()
      {
        string validationResult = null;
        SetValidationError($"Name", validationResult);
      }

      private void ValidateNote()
      {
        string validationResult = null;
        SetValidationError($"Note", validationResult);
      }

      private void ValidateElement()
      {
        string validationResult = null;
        SetValidationError($"Element", validationResult);
      }

      private void ValidateTabPositionSettings()
      {
        string validationResult = null;
        SetValidationError($"TabPositionSettings", validationResult);
      }

      private void ValidateIsReadOnly()
      {
        string validationResult = null;
        SetValidationError($"IsReadOnly", validationResult);
      }
      /// <summary>
      /// Yields this model's own EntityId when it is set, and nothing otherwise.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Link dialog for a persona–scenario relationship. It has the same structure as
    /// NeedsLinkDialogModel but wraps a PersonaScenarioRshpDialogModel.
    /// </summary>
    [ViewModel(typeof(PersonaScenarioLinkDialogData))]
    public class PersonaScenarioLinkDialogModel : ValidatingViewModel
    {
      private PersonaScenarioRshpDialogModel _semanticElement;
      public PersonaScenarioRshpDialogModel SemanticElement
      {
        get
        {
           return _semanticElement;
        }

        // On a change, a non-null value is attached to this model, Validate runs, and then
        // PropertyChanged fires.
        set
        {
          if (_semanticElement != value)
          {
            _semanticElement = value;
            if(_semanticElement != null)
            {
              _semanticElement.SetParentViewModel(this);
            }
            Validate();
            FirePropertyChanged("SemanticElement");
          }
        }
      }

      public PersonaScenarioLinkDialogModel()
      {
      }

      /// <summary>
      /// Checks only SemanticElement. The nested model validates its own properties.
      /// </summary>
      protected override void Validate()
      {
        ValidateSemanticElement();
      }

      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.Add(_semanticElement);
        return c;
      }

      /// <summary>
      /// Storing the child directly skips the setter's Validate and notification. The parent link
      /// is still set after the switch.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "SemanticElement":
            _semanticElement = (PersonaScenarioRshpDialogModel)childViewModel;
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// A null nested value clears the property. A non-null one is resolved through
      /// ViewModelFactory.GetOrCreate and assigned through the setter.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (PersonaScenarioLinkDialogData)viewData;
       SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<PersonaScenarioRshpDialogModel>(this, data.SemanticElement) : null;
      }

      /// <summary>
      /// Converts the nested model to PersonaScenarioRshpDialogData, or writes null when there is
      /// none.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData)
      {
        var data = (PersonaScenarioLinkDialogData)viewData;
       data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<PersonaScenarioRshpDialogData>() : null;
      }

      private void ValidateSemanticElement()
      {
        string validationResult = null;
        SetValidationError($"SemanticElement", validationResult);
      }

      /// <summary>
      /// Gets whether this view model (that is isolated for Semantic elements)
      /// is readonly, based on the semantic element property.
      /// </summary>
      public bool IsReadOnly
      {
        // False whenever SemanticElement is null. Otherwise it mirrors the nested model's flag.
        get
        {
          return SemanticElement != null && SemanticElement.IsReadOnly;
        }
      }
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Relationship model for the persona–scenario link, with the same five properties as
    /// NeedsRshipDialogModel.
    /// </summary>
    [ViewModel(typeof(PersonaScenarioRshpDialogData))]
    public class PersonaScenarioRshpDialogModel : ValidatingViewModel
    {
      private string _name;
      public string Name
      {
        get
        {
           return _name;
        }

        // A changed name re-runs all five checks before notifying.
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
      private string _note;
      public string Note
      {
        get
        {
           return _note;
        }

        set
        {
          if (_note != value)
          {
             _note = value;
            Validate();
            FirePropertyChanged("Note");
          }
        }
      }
      private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel _element;
      public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel Element
      {
        get
        {
           return _element;
        }

        // A non-null element is attached to this model before Validate and notification.
        set
        {
          if (_element != value)
          {
            _element = value;
            if(_element != null)
            {
              _element.SetParentViewModel(this);
            }
            Validate();
            FirePropertyChanged("Element");
          }
        }
      }
      private string _tabPositionSettings;
      public string TabPositionSettings
      {
        get
        {
           return _tabPositionSettings;
        }

        set
        {
          if (_tabPositionSettings != value)
          {
             _tabPositionSettings = value;
            Validate();
            FirePropertyChanged("TabPositionSettings");
          }
        }
      }
      private bool _isReadOnly;
      public bool IsReadOnly
      {
        get
        {
           return _isReadOnly;
        }

        // Changes notify without validating, and the copy methods leave this flag out.
        set
        {
          if (_isReadOnly != value)
          {
             _isReadOnly = value;
            FirePropertyChanged("IsReadOnly");
          }
        }
      }

      public PersonaScenarioRshpDialogModel()
      {
      }

      /// <summary>
      /// Calls the five property checks in declaration order.
      /// </summary>
      protected override void Validate()
      {
        ValidateName();
        ValidateNote();
        ValidateElement();
        ValidateTabPositionSettings();
        ValidateIsReadOnly();
      }

      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.Add(_element);
        return c;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "Element":
            _element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel)childViewModel;
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// The four copied values go through their setters, so each changed one validates and
      /// notifies. IsReadOnly is not taken from the data.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (PersonaScenarioRshpDialogData)viewData;
       Name = data.Name;
       Note = data.Note;
       TabPositionSettings = data.TabPositionSettings;
       Element = data.Element != null ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel>(this, data.Element) : null;
      }

      /// <summary>
      /// The element is written back as ElementViewData, and null stays null.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData)
      {
        var data = (PersonaScenarioRshpDialogData)viewData;
        data.Name = Name;
        data.Note = Note;
        data.Element = Element != null ? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
        data.TabPositionSettings = TabPositionSettings;
      }

      /// <summary>
      /// Passes null as the result for "Name", as each check in this class does for its own
      /// property.
      /// </summary>
      private void ValidateName()
      {
        string validationResult = null;
        SetValidationError($"Name", validationResult);
      }

      private void ValidateNote()
      {
        string validationResult = null;
        SetValidationError($"Note", validationResult);
      }

      private void ValidateElement()
      {
        string validationResult = null;
        SetValidationError($"Element", validationResult);
      }

      private void ValidateTabPositionSettings()
      {
        string validationResult = null;
        SetValidationError($"TabPositionSettings", validationResult);
      }

      private void ValidateIsReadOnly()
      {
        string validationResult = null;
        SetValidationError($"IsReadOnly", validationResult);
      }
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Link dialog that wraps a PersonaScenSpecializeUseCaseRshpDialogModel. It follows the same
    /// copy, child and validation pattern as the other link dialogs.
    /// </summary>
    [ViewModel(typeof(PersonaScenSpecializeUseCaseLinkDialogData))]
    public class PersonaScenSpecializeUseCaseLinkDialogModel : ValidatingViewModel
    {
      private PersonaScenSpecializeUseCaseRshpDialogModel _semanticElement;
      public PersonaScenSpecializeUseCaseRshpDialogModel SemanticElement
      {
        get
        {
           return _semanticElement;
        }

        // Same order as the other link dialogs: attach to this model, validate, then notify.
        set
        {
          if (_semanticElement != value)
          {
            _semanticElement = value;
            if(_semanticElement != null)
            {
              _semanticElement.SetParentViewModel(this);
            }
            Validate();
            FirePropertyChanged("SemanticElement");
          }
        }
      }

      public PersonaScenSpecializeUseCaseLinkDialogModel()
      {
      }

      /// <summary>
      /// Checks only SemanticElement. Nested validation belongs to the wrapped model.
      /// </summary>
      protected override void Validate()
      {
        ValidateSemanticElement();
      }

      protected override System.Collections.Generic.List<ViewModel> GetChildren()
      {
        var c = base.GetChildren(); 
        c.Add(_semanticElement);
        return c;
      }

      /// <summary>
      /// Direct field assignment skips the setter's validation and notification.
      /// </summary>
      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        switch(propertyName)
        {
          case "SemanticElement":
            _semanticElement = (PersonaScenSpecializeUseCaseRshpDialogModel)childViewModel;
            break;
          default:
            base.AddChild(childViewModel, propertyName);
            break;
        }
        childViewModel.SetParentViewModel(this);
      }

      /// <summary>
      /// Null data clears the property, and otherwise the nested model comes from
      /// ViewModelFactory.GetOrCreate with this model as owner.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData)
      {
        var data = (PersonaScenSpecializeUseCaseLinkDialogData)viewData;
       SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<PersonaScenSpecializeUseCaseRshpDialogModel>(this, data.SemanticElement) : null;
      }

      /// <summary>
      /// Writes the nested model back as PersonaScenSpecializeUseCaseRshpDialogData, or null when
      /// none is set.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData)
      {
        var data = (PersonaScenSpecializeUseCaseLinkDialogData)viewData;
       data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<PersonaScenSpecializeUseCaseRshpDialogData>() : null;
      }

      private void ValidateSemanticElement()
      {
        string validationResult = null;
        SetValidationError($"SemanticElement", validationResult);
      }

      /// <summary>
      /// Gets whether this view model (that is isolated for Semantic elements)
      /// is readonly, based on the semantic element property.
      /// </summary>
      public bool IsReadOnly
      {
        // False without a nested model. Otherwise it returns the nested model's IsReadOnly.
        get
        {
          return SemanticElement != null && SemanticElement.IsReadOnly;
        }
      }
      /// <summary>
      /// The only observed entity is this model's own EntityId, when it is set.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId; 
        }
      }
    }
}
