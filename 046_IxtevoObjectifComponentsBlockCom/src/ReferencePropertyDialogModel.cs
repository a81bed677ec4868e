/*
 * Backs a dialog for editing a reference property: it loads values from a
 * ReferencePropertyDialogData, validates them as they change, and writes the edited values back
 * when asked. CopyFromViewData runs each value through its setter, so loading triggers the same
 * validation and change events as user input, and builds the nested ElementViewModel through
 * ViewModelFactory. Validate re-runs every per-property validator on each editable change; only
 * ValidateName can produce a message, a localized one shown when the name is null or empty. The
 * single Element child is exposed to the framework through GetChildren and AddChild and is given
 * this dialog as its parent, and ProcessResultAction is available to whoever handles the dialog
 * result.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  /// <summary>
  /// The attribute links this model to ReferencePropertyDialogData, the type both copy methods cast
  /// the incoming view data to.
  /// </summary>
  [ViewModel(typeof(ReferencePropertyDialogData))]
  public class ReferencePropertyDialogModel : ValidatingViewModel, IDialogModel
  {
    /// <summary>
    /// Required by IDialogModel; it is never copied to or from view data, and its validator only
    /// clears the error.
    /// </summary>
    public Action<ViewModel> ProcessResultAction { get; set; }

    public ReferencePropertyDialogModel()
    {
    }

    private string _cardinality;
    public string Cardinality
    {
      get
      {
        return _cardinality;
      }
      set
      {
        // An equal string, compared by value, leaves the field untouched and skips both validation
        // and the event.
        if (_cardinality != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          string oldValue = _cardinality;
          // ReSharper restore ExpressionIsAlwaysNull
          _cardinality = value;
          Validate();
          FirePropertyChanged("Cardinality");
        }
      }
    }

    private string _description;
    public string Description
    {
      get
      {
        return _description;
      }
      set
      {
        if (_description != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          string oldValue = _description;
          // ReSharper restore ExpressionIsAlwaysNull
          _description = value;
          Validate();
          FirePropertyChanged("Description");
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
      set
      {
        if (_name != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          string oldValue = _name;
          // ReSharper restore ExpressionIsAlwaysNull
          _name = value;
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    private string _stereoTypeName;
    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      // Internal, so only code in this assembly, such as CopyFromViewData, sets the display name;
      // it raises the event without running Validate.
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    private EntityId _stereoTypeId;
    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      // The id is stored and validated on every assignment, while the event fires only when it
      // differs from the previous id ignoring version: old null to new X fires; X version 1 to X
      // version 2 does not.
      set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    private ElementViewModel _element;
    public ElementViewModel Element
    {
      get
      {
        return _element;
      }
      // Compared by reference, so assigning the same ElementViewModel instance again does nothing.
      set
      {
        if (_element != value)
        {
          _element = value;
          // A null element is accepted; only a non-null one is given this dialog as its parent.
          if (_element != null)
          {
            _element.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("Element");
        }
      }
    }

    /// <summary>
    /// Runs all twelve validators on each editable change, so the error for Name is refreshed even
    /// when some other property changed.
    /// </summary>
    protected override void Validate()
    {
      ValidateCardinality();
      ValidateDescription();
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateElement();
      ValidateTypeName();
      ValidateTypeId();
      ValidateIsAggregationReferenceProperty();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
      ValidateProcessResultAction();
    }

    private void ValidateCardinality()
    {
      string error = null;
      SetValidationError("Cardinality", error);
    }

    private void ValidateDescription()
    {
      string error = null;
      SetValidationError("Description", error);
    }

    /// <summary>
    /// IsNullOrEmpty treats null and "" as missing, so both yield the localized message, while a
    /// name of only spaces passes and its error is cleared to null.
    /// </summary>
    private void ValidateName()
    {
      string error = null;
      if (string.IsNullOrEmpty(_name))
      {
        error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      }
      SetValidationError("Name", error);
    }

    private void ValidateStereoTypeName()
    {
      string error = null;
      SetValidationError("StereoTypeName", error);
    }

    private void ValidateStereoTypeId()
    {
      string error = null;
      SetValidationError("StereoTypeId", error);
    }

    private void ValidateElement()
    {
      string error = null;
      SetValidationError("Element", error);
    }

    /// <summary>
    /// Appends the single Element child after whatever children the base class reports.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();
      result.Add(_element);
      return result;
    }

    /// <summary>
    /// Under "Element" the field is assigned directly instead of through the Element setter, so
    /// this path raises no PropertyChanged and runs no Validate.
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
      // The parent link is set for both branches, so any added child points back to this dialog.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Setters run in this order, each possibly validating and raising an event, and Element is
    /// assigned last.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ReferencePropertyDialogData d = (ReferencePropertyDialogData)viewData;
      Cardinality = d.Cardinality;
      Description = d.Description;
      Name = d.Name;
      StereoTypeName = d.StereoTypeName;
      StereoTypeId = d.StereoTypeId;
      TypeName = d.TypeName;
      TypeId = d.TypeId;
      IsAggregationReferenceProperty = d.IsAggregationReferenceProperty;
      TabPositionSettings = d.TabPositionSettings;
      // GetOrCreate receives this dialog together with the element data; with no element data the
      // property is set to null.
      Element = d.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, d.Element): null;
    }

    /// <summary>
    /// Writes back Cardinality, Description, Name, StereoTypeId, TabPositionSettings and the
    /// element's view data; the display names, TypeId and IsAggregationReferenceProperty are not
    /// written here.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ReferencePropertyDialogData d = (ReferencePropertyDialogData)viewData;
      d.Cardinality = Cardinality;
      d.Description = Description;
      d.Name = Name;
      d.StereoTypeId = StereoTypeId;
      // The element's current state is turned back into ElementViewData, and a missing element is
      // written as null.
      d.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
      d.TabPositionSettings = TabPositionSettings;
    }

    /// <summary>
    /// Yields the non-null ids in the order EntityId, StereoTypeId, TypeId, giving between zero and
    /// three entries.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
      if (TypeId != null)
      {
        yield return TypeId;
      }
    }

    private string _typeName;
    public string TypeName
    {
      get { return _typeName; }
      internal set
      {
        if (_typeName != value)
        {
          _typeName = value;
          FirePropertyChanged("TypeName");
        }
      }
    }

    private EntityId _typeId;
    public EntityId TypeId
    {
      get { return _typeId; }
      // Set only within the assembly; the event fires when the id changes ignoring version, and
      // Validate is not called here.
      internal set
      {
        EntityId oldValue = _typeId;
        _typeId = value;
        if ((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
        {
          FirePropertyChanged("TypeId");
        }
      }
    }

    private void ValidateTypeName()
    {
      string error = null;
      SetValidationError("TypeName", error);
    }

    private void ValidateTypeId()
    {
      string error = null;
      SetValidationError("TypeId", error);
    }

    private bool _isAggregationReferenceProperty;
    public bool IsAggregationReferenceProperty
    {
      get
      {
        return _isAggregationReferenceProperty;
      }
      set
      {
        // Booleans compare by value, so setting the current value again skips validation and the
        // event.
        if (_isAggregationReferenceProperty != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          bool oldValue = _isAggregationReferenceProperty;
          // ReSharper restore ExpressionIsAlwaysNull
          _isAggregationReferenceProperty = value;
          Validate();
          FirePropertyChanged("IsAggregationReferenceProperty");
        }
      }
    }

    private void ValidateIsAggregationReferenceProperty()
    {
      string error = null;
      SetValidationError("IsAggregationReferenceProperty", error);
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
        // Populated from view data on load and written back by CopyToViewData, so edits to this
        // string travel with the dialog data.
        if (_tabPositionSettings != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          string oldValue = _tabPositionSettings;
          // ReSharper restore ExpressionIsAlwaysNull
          _tabPositionSettings = value;
          Validate();
          FirePropertyChanged("TabPositionSettings");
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
      get
      {
        return _isReadOnly;
      }
      // Unlike the other editable setters this one raises its event without calling Validate, and
      // neither copy method reads or writes it.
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

    private void ValidateProcessResultAction()
    {
      string error = null;
      SetValidationError("ProcessResultAction", error);
    }
  }
}
