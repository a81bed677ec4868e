/*
 * Six view models in three matching pairs mirror goal link dialog view data. Each link model owns
 * one relationship model through SemanticElement, and each relationship model holds a name, a
 * description, a tab position string, a read-only flag and an ElementViewModel for the opposite
 * element. CopyFromViewData fills a model from its view data, creating or reusing nested models
 * through ViewModelFactory.GetOrCreate with the current model as parent. CopyToViewData writes the
 * values back, pulling nested data through GetViewData. GetChildren and AddChild keep the single
 * child field in the parent tree.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  /// <summary>
  /// View model class for GoalConflictLinkDialogData.
  /// </summary>
  [ViewModel(typeof(GoalConflictLinkDialogData))]
  public class GoalConflictLinkDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// The ViewModel attribute pairs this class with GoalConflictLinkDialogData, and both copy
    /// methods cast to that type, so passing other view data throws InvalidCastException. AddChild
    /// writes this field directly, which skips the setter's validation and notification.
    /// </summary>
    private GoalConflictRelationshipDialogModel _semanticElement;

    public GoalConflictRelationshipDialogModel SemanticElement
    {
      get { return _semanticElement; }
      set
      {
        // Reference comparison means that assigning the same instance, or null over null, does
        // nothing at all: there is no re-parenting, no Validate and no event.
        if (!ReferenceEquals(_semanticElement, value))
        {
          _semanticElement = value;
          // The parent link is set before Validate and the change event, so handlers already see
          // the child attached to this model; nothing is done to the previously held child.
          if (_semanticElement != null) _semanticElement.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("SemanticElement");
        }
      }
    }

    /// <summary>
    /// Runs each per-property check in turn; each reports a null error under its property name, so
    /// nothing here depends on the values themselves.
    /// </summary>
    protected override void Validate()
    {
      ValidateSemanticElement();
      ValidateIsReadOnly();
    }

    private void ValidateSemanticElement()
    {
      string error = null;
      SetValidationError("SemanticElement", error);
    }

    /// <summary>
    /// The base list is extended with the nested model exactly as the field holds it, so while no
    /// relationship model is assigned the appended entry is null.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_semanticElement);
      return children;
    }

    /// <summary>
    /// The matching name stores the child straight into the field, with no Validate and no
    /// PropertyChanged; any other name goes to the base class. The child is parented in both
    /// branches.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "SemanticElement")
      {
        // A child of another type under this name throws InvalidCastException here; a null child
        // gets past the cast but throws NullReferenceException at the SetParentViewModel call
        // below.
        _semanticElement = (GoalConflictRelationshipDialogModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      GoalConflictLinkDialogData _data = (GoalConflictLinkDialogData)viewData;
      // Null nested data clears the property. Otherwise the factory supplies a model for that data
      // with this as parent, and the assignment goes through the setter, so Validate and the event
      // run only if the instance differs.
      SemanticElement = _data.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<GoalConflictRelationshipDialogModel>(this, _data.SemanticElement);
    }



    /// <summary>
    /// This is the reverse of CopyFromViewData; IsReadOnly is neither read from nor written to view
    /// data, so it exists only on the model.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      GoalConflictLinkDialogData _data = (GoalConflictLinkDialogData)viewData;
      // The nested model converts itself back to GoalConflictRelationshipDialogData through
      // GetViewData; a null model writes null into the view data.
      _data.SemanticElement = SemanticElement == null ? null : SemanticElement.GetViewData<GoalConflictRelationshipDialogData>();
    }

    /// <summary>
    /// As an iterator this yields zero or one id, and EntityId is read only when the sequence is
    /// enumerated, not when the method is called.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private bool _isReadOnly;
    /// <summary>
    /// Unlike the other setters this one only stores and notifies; it never calls Validate, so
    /// toggling the flag leaves validation state as it was.
    /// </summary>
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    /// <summary>
    /// Runs only inside Validate, which the other setters trigger; the flag's own setter never
    /// reaches it.
    /// </summary>
    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

  }

  /// <summary>
  /// View model class for GoalConflictRelationshipDialogData.
  /// </summary>
  [ViewModel(typeof(GoalConflictRelationshipDialogData))]
  public class GoalConflictRelationshipDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// For strings the != in the setters below is value equality, so assigning an equal string held
    /// in a different instance is ignored; null to null is ignored too.
    /// </summary>
    private string _description;
    /// <summary>
    /// The description of the relationship.
    /// </summary>
    public string Description
    {
      get { return _description; }
      set
      {
        if (_description != value)
        {
          {
            _description = value;
            // Validate re-runs all five checks, not just the Description check, after the new
            // value is stored and before listeners are told.
            Validate();
            FirePropertyChanged("Description");
          }
        }
      }
    }

    private string _name;
    /// <summary>
    /// The name of the relationship.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          {
            _name = value;
            Validate();
            FirePropertyChanged("Name");
          }
        }
      }
    }

    /// <summary>
    /// Holds the model of the element on the other end of the link; its setter parents it here, as
    /// SemanticElement is parented in the link model.
    /// </summary>
    private ElementViewModel _element;
    /// <summary>
    /// The opposite element of the link.
    /// </summary>
    public ElementViewModel Element
    {
      get { return _element; }
      set
      {
        if (!ReferenceEquals(_element, value))
        {
          _element = value;
          if (_element != null) _element.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("Element");
        }
      }
    }

    /// <summary>
    /// The checks run in the same order the properties are declared, with IsReadOnly last; each
    /// call touches only its own key.
    /// </summary>
    protected override void Validate()
    {
      ValidateDescription();
      ValidateName();
      ValidateElement();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
    }

    private void ValidateDescription()
    {
      string error = null;
      SetValidationError("Description", error);
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError("Name", error);
    }

    private void ValidateElement()
    {
      string error = null;
      SetValidationError("Element", error);
    }

    /// <summary>
    /// Like the link model, this appends the Element field as is, so the entry is null until an
    /// element model is assigned.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_element);
      return children;
    }

    /// <summary>
    /// The name "Element" bypasses the setter, so no Validate or Element change event runs; other
    /// names are handled by the base class, and the child is parented in either case.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "Element")
      {
        _element = (ElementViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Each line goes through a setter, so with four changed values Validate runs four times and
    /// four events fire, in the order Description, Name, TabPositionSettings, Element. Null element
    /// data clears Element.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      GoalConflictRelationshipDialogData _data = (GoalConflictRelationshipDialogData) viewData;
      Description = _data.Description;
      Name = _data.Name;
      TabPositionSettings = _data.TabPositionSettings;
      Element = _data.Element == null ? null : ViewModelFactory.GetOrCreate<ElementViewModel>(this, _data.Element);
    }



    /// <summary>
    /// Writes the same four values back; Element converts itself to the core component's
    /// ElementViewData, and a missing element writes null. The write order here does not affect the
    /// result, since only plain assignments follow.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      GoalConflictRelationshipDialogData _data = (GoalConflictRelationshipDialogData) viewData;
      _data.Description = Description;
      _data.Name = Name;
      _data.Element = Element == null ? null : Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>();
      _data.TabPositionSettings = TabPositionSettings;
    }

    /// <summary>
    /// Yields only this model's own EntityId when it has one; the element model's id is not added
    /// here.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <summary>
    /// Kept as an opaque string: both copy methods pass it through unchanged, and nothing in this
    /// class parses it.
    /// </summary>
    private string _tabPositionSettings;
    /// <summary>
    /// Settings which store the position of the tab currently set by the user
    /// </summary>
    public string TabPositionSettings
    {
      get { return _tabPositionSettings; }
      set
      {
        if (_tabPositionSettings != value)
        {
          {
            _tabPositionSettings = value;
            Validate();
            FirePropertyChanged("TabPositionSettings");
          }
        }
      }
    }

    private void ValidateTabPositionSettings()
    {
      string error = null;
      SetValidationError("TabPositionSettings", error);
    }

    private bool _isReadOnly;
    /// <summary>
    /// Same behaviour as the link model's flag: it stores and notifies without Validate and is not
    /// copied to or from view data.
    /// </summary>
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

  }

  /// <summary>
  /// View model class for GoalDemandLinkDialogData.
  /// </summary>
  [ViewModel(typeof(GoalDemandLinkDialogData))]
  public class GoalDemandLinkDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// Same structure as the conflict link model, bound to GoalDemandLinkDialogData; a different
    /// view data type fails at the casts in the copy methods.
    /// </summary>
    private GoalDemandRelationshipDialogModel _semanticElement;

    public GoalDemandRelationshipDialogModel SemanticElement
    {
      get { return _semanticElement; }
      set
      {
        if (!ReferenceEquals(_semanticElement, value))
        {
          _semanticElement = value;
          // Re-parents the new relationship model before validation and notification; clearing the
          // property to null skips this step.
          if (_semanticElement != null) _semanticElement.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("SemanticElement");
        }
      }
    }

    protected override void Validate()
    {
      ValidateSemanticElement();
      ValidateIsReadOnly();
    }

    private void ValidateSemanticElement()
    {
      string error = null;
      SetValidationError("SemanticElement", error);
    }

    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      // May append null while no demand relationship model is assigned.
      children.Add(_semanticElement);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "SemanticElement")
      {
        // Direct store for tree building: this skips the setter, so there is no Validate and no
        // SemanticElement event; a wrong child type throws at this cast.
        _semanticElement = (GoalDemandRelationshipDialogModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      GoalDemandLinkDialogData _data = (GoalDemandLinkDialogData)viewData;
      // The factory is called with this model as parent, and the returned instance passes through
      // the setter, which re-parents it again.
      SemanticElement = _data.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<GoalDemandRelationshipDialogModel>(this, _data.SemanticElement);
    }



    protected override void CopyToViewData(ViewData viewData)
    {
      GoalDemandLinkDialogData _data = (GoalDemandLinkDialogData)viewData;
      // Produces GoalDemandRelationshipDialogData from the nested model, or null when none is set;
      // IsReadOnly is not copied.
      _data.SemanticElement = SemanticElement == null ? null : SemanticElement.GetViewData<GoalDemandRelationshipDialogData>();
    }

    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private bool _isReadOnly;
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        // An equal value returns early without any event.
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

  }

  /// <summary>
  /// View model class for GoalDemandRelationshipDialogData.
  /// </summary>
  [ViewModel(typeof(GoalDemandRelationshipDialogData))]
  public class GoalDemandRelationshipDialogModel : ValidatingViewModel
  {
    private string _description;
    /// <summary>
    /// The description of the relationship.
    /// </summary>
    public string Description
    {
      get { return _description; }
      set
      {
        // Same value-equality rule as the other string setters: equal text is a no-op.
        if (_description != value)
        {
          {
            _description = value;
            Validate();
            FirePropertyChanged("Description");
          }
        }
      }
    }

    private string _name;
    /// <summary>
    /// The name of the relationship.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          {
            _name = value;
            Validate();
            FirePropertyChanged("Name");
          }
        }
      }
    }

    private ElementViewModel _element;
    /// <summary>
    /// The opposite element of the link.
    /// </summary>
    public ElementViewModel Element
    {
      get { return _element; }
      set
      {
        if (!ReferenceEquals(_element, value))
        {
          _element = value;
          // Parenting happens before Validate runs, so the element model's parent is already this
          // model when listeners react to the change.
          if (_element != null) _element.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("Element");
        }
      }
    }

    protected override void Validate()
    {
      ValidateDescription();
      ValidateName();
      ValidateElement();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
    }

    private void ValidateDescription()
    {
      string error = null;
      SetValidationError("Description", error);
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError("Name", error);
    }

    private void ValidateElement()
    {
      string error = null;
      SetValidationError("Element", error);
    }

    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_element);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "Element")
      {
        // A non-ElementViewModel child under "Element" throws InvalidCastException here, before
        // any parent is set.
        _element = (ElementViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      GoalDemandRelationshipDialogData _data = (GoalDemandRelationshipDialogData) viewData;
      // Four setter calls in sequence, so Validate may run up to four times; if every value
      // already matches, none of them runs.
      Description = _data.Description;
      Name = _data.Name;
      TabPositionSettings = _data.TabPositionSettings;
      Element = _data.Element == null ? null : ViewModelFactory.GetOrCreate<ElementViewModel>(this, _data.Element);
    }



    protected override void CopyToViewData(ViewData viewData)
    {
      GoalDemandRelationshipDialogData _data = (GoalDemandRelationshipDialogData) viewData;
      _data.Description = Description;
      _data.Name = Name;
      // A missing element is written as null; otherwise the element model supplies its view data
      // through GetViewData.
      _data.Element = Element == null ? null : Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>();
      _data.TabPositionSettings = TabPositionSettings;
    }

    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private string _tabPositionSettings;
    /// <summary>
    /// Settings which store the position of the tab currently set by the user
    /// </summary>
    public string TabPositionSettings
    {
      get { return _tabPositionSettings; }
      set
      {
        // A change re-runs every check in Validate, then notifies under "TabPositionSettings".
        if (_tabPositionSettings != value)
        {
          {
            _tabPositionSettings = value;
            Validate();
            FirePropertyChanged("TabPositionSettings");
          }
        }
      }
    }

    private void ValidateTabPositionSettings()
    {
      string error = null;
      SetValidationError("TabPositionSettings", error);
    }

    private bool _isReadOnly;
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

  }

  /// <summary>
  /// View model class for GoalAndLinkDialogData.
  /// </summary>
  [ViewModel(typeof(GoalAndLinkDialogData))]
  public class GoalAndLinkDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// The third pair is built the same way, bound to GoalAndLinkDialogData and
    /// GoalAndRelationshipDialogData; only the types differ from the other two pairs.
    /// </summary>
    private GoalAndRelationshipDialogModel _semanticElement;

    public GoalAndRelationshipDialogModel SemanticElement
    {
      get { return _semanticElement; }
      set
      {
        if (!ReferenceEquals(_semanticElement, value))
        {
          _semanticElement = value;
          // The child is parented only when non-null; assigning null still runs Validate and fires
          // the event.
          if (_semanticElement != null) _semanticElement.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("SemanticElement");
        }
      }
    }

    protected override void Validate()
    {
      ValidateSemanticElement();
      ValidateIsReadOnly();
    }

    private void ValidateSemanticElement()
    {
      string error = null;
      SetValidationError("SemanticElement", error);
    }

    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_semanticElement);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "SemanticElement")
      {
        // Stores the child without running the setter, so no SemanticElement change event fires.
        _semanticElement = (GoalAndRelationshipDialogModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      GoalAndLinkDialogData _data = (GoalAndLinkDialogData)viewData;
      // Null nested data sets the property to null; otherwise the factory returns a model for the
      // data, parented to this one.
      SemanticElement = _data.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<GoalAndRelationshipDialogModel>(this, _data.SemanticElement);
    }



    protected override void CopyToViewData(ViewData viewData)
    {
      GoalAndLinkDialogData _data = (GoalAndLinkDialogData)viewData;
      // Converts back to GoalAndRelationshipDialogData, or writes null when no model is set.
      _data.SemanticElement = SemanticElement == null ? null : SemanticElement.GetViewData<GoalAndRelationshipDialogData>();
    }

    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private bool _isReadOnly;
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

  }

  /// <summary>
  /// View model class for GoalAndRelationshipDialogData.
  /// </summary>
  [ViewModel(typeof(GoalAndRelationshipDialogData))]
  public class GoalAndRelationshipDialogModel : ValidatingViewModel
  {
    private string _description;
    /// <summary>
    /// The description of the relationship.
    /// </summary>
    public string Description
    {
      get { return _description; }
      set
      {
        // Equal strings, including null over null, leave the field, validation and events
        // untouched.
        if (_description != value)
        {
          {
            _description = value;
            Validate();
            FirePropertyChanged("Description");
          }
        }
      }
    }

    private string _name;
    /// <summary>
    /// The name of the relationship.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          {
            _name = value;
            Validate();
            FirePropertyChanged("Name");
          }
        }
      }
    }

    private ElementViewModel _element;
    /// <summary>
    /// The opposite element of the link.
    /// </summary>
    public ElementViewModel Element
    {
      get { return _element; }
      set
      {
        // Reference check: the same element model assigned again is ignored, so SetParentViewModel
        // is not called twice.
        if (!ReferenceEquals(_element, value))
        {
          _element = value;
          if (_element != null) _element.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("Element");
        }
      }
    }

    protected override void Validate()
    {
      ValidateDescription();
      ValidateName();
      ValidateElement();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
    }

    private void ValidateDescription()
    {
      string error = null;
      SetValidationError("Description", error);
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError("Name", error);
    }

    private void ValidateElement()
    {
      string error = null;
      SetValidationError("Element", error);
    }

    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      // Appends the element model or null, as the other relationship models do.
      children.Add(_element);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "Element")
      {
        _element = (ElementViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      GoalAndRelationshipDialogData _data = (GoalAndRelationshipDialogData) viewData;
      Description = _data.Description;
      Name = _data.Name;
      TabPositionSettings = _data.TabPositionSettings;
      // The element is assigned last, after the three string properties, each through its own
      // setter.
      Element = _data.Element == null ? null : ViewModelFactory.GetOrCreate<ElementViewModel>(this, _data.Element);
    }



    protected override void CopyToViewData(ViewData viewData)
    {
      GoalAndRelationshipDialogData _data = (GoalAndRelationshipDialogData) viewData;
      _data.Description = Description;
      _data.Name = Name;
      // Element data comes from the element model itself; null when none is set.
      _data.Element = Element == null ? null : Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>();
      _data.TabPositionSettings = TabPositionSettings;
    }

    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private string _tabPositionSettings;
    /// <summary>
    /// Settings which store the position of the tab currently set by the user
    /// </summary>
    public string TabPositionSettings
    {
      get { return _tabPositionSettings; }
      set
      {
        if (_tabPositionSettings != value)
        {
          {
            // Stored unchanged and returned as is by the getter and by CopyToViewData.
            _tabPositionSettings = value;
            Validate();
            FirePropertyChanged("TabPositionSettings");
          }
        }
      }
    }

    private void ValidateTabPositionSettings()
    {
      string error = null;
      SetValidationError("TabPositionSettings", error);
    }

    private bool _isReadOnly;
    public bool IsReadOnly
    {
      get { return _isReadOnly; }
      set
      {
        // Only a real change raises IsReadOnly; Validate is not called.
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }

    /// <summary>
    /// Reports a null error under "IsReadOnly" each time any other property's setter runs Validate.
    /// </summary>
    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

  }
}
