/*
 * Holds the editable state of a reference property on a reference node and keeps it in step with a
 * ReferenceNodeReferencePropertyViewData. CopyFromViewData pushes each value through its property
 * setter, so loading data runs the same validation and change notifications as an edit does, while
 * CopyToViewData writes a subset back. The setters of Cardinality, Name, IsQueryOnly and
 * StereoTypeId call Validate, which re-runs every per-property validator; in this class each
 * validator records a null error. Child InitialValuePropertyViewModel items live in a private
 * collection exposed read-only, and GetChildren and AddChild route them to and from the framework.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  /// <summary>
  /// The attribute pairs this model with ReferenceNodeReferencePropertyViewData, the type that
  /// CopyFromViewData and CopyToViewData cast to, so any other view data type passed to them fails
  /// that cast.
  /// </summary>
  [ViewModel(typeof(ReferenceNodeReferencePropertyViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class ReferenceNodeReferencePropertyViewModel : ValidatingViewModel
  {
    private string _cardinality;
    public string Cardinality
    {
      get
      {
        return _cardinality;
      }
      set
      {
        // String comparison is by value, so assigning a string equal to the current one skips both
        // the validation pass and the event.
        if (_cardinality != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          string oldValue = _cardinality;
          // ReSharper restore ExpressionIsAlwaysNull
          _cardinality = value;
          // Validate runs before the event, so a listener reacting to "Cardinality" already sees
          // validation state computed for the new value.
          Validate();
          FirePropertyChanged("Cardinality");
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
      // unlike the editable setters it raises the event without calling Validate.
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
      // The value is stored and validated on every assignment, but the event is decided separately
      // by comparing ids while ignoring their version.
      set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        // Old null and new X fires the event; old X at version 1 and new X at version 2 compare
        // equal ignoring version, so the field takes the new id but no event is raised.
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    /// <summary>
    /// Called from the editable setters, so every such change re-runs all eight validators rather
    /// than only the one for the changed property.
    /// </summary>
    protected override void Validate()
    {
      ValidateCardinality();
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateIsQueryOnly();
      ValidateTypeName();
      ValidateTypeId();
      ValidateInitialValueProperties();
    }

    /// <summary>
    /// Records a null error for its property; the other validators in this class follow the same
    /// pattern, so none of them produces a message.
    /// </summary>
    private void ValidateCardinality()
    {
      string error = null;
      SetValidationError("Cardinality", error);
    }

    private void ValidateName()
    {
      string error = null;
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

    /// <summary>
    /// Each assignment goes through the property setter, so loading runs Validate several times and
    /// raises an event for each value that differs from the current one.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ReferenceNodeReferencePropertyViewData d = (ReferenceNodeReferencePropertyViewData)viewData;
      Cardinality = d.Cardinality;
      Name = d.Name;
      StereoTypeName = d.StereoTypeName;
      StereoTypeId = d.StereoTypeId;
      IsQueryOnly = d.IsQueryOnly;
      TypeName = d.TypeName;
      TypeId = d.TypeId;
      // The collection copy receives this model as owner, so rebuilt InitialValuePropertyViewModel
      // items can be tied to this parent.
      _initialValueProperties.CopyFromViewDataCollection(this, d.InitialValueProperties);
    }

    /// <summary>
    /// Writes back only Cardinality, Name, StereoTypeId and IsQueryOnly; the display names, TypeId
    /// and the initial value items are not written by this method.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ReferenceNodeReferencePropertyViewData d = (ReferenceNodeReferencePropertyViewData)viewData;
      d.Cardinality = Cardinality;
      d.Name = Name;
      d.StereoTypeId = StereoTypeId;
      d.IsQueryOnly = IsQueryOnly;
    }

    /// <summary>
    /// Yields the non-null ids in the fixed order EntityId, StereoTypeId, TypeId, so the sequence
    /// holds between zero and three entries.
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

    private bool _isQueryOnly;
    public bool IsQueryOnly
    {
      get
      {
        return _isQueryOnly;
      }
      set
      {
        if (_isQueryOnly != value)
        {
          // ReSharper disable ExpressionIsAlwaysNull
          bool oldValue = _isQueryOnly;
          // ReSharper restore ExpressionIsAlwaysNull
          _isQueryOnly = value;
          Validate();
          FirePropertyChanged("IsQueryOnly");
        }
      }
    }

    private void ValidateIsQueryOnly()
    {
      string error = null;
      SetValidationError("IsQueryOnly", error);
    }

    /// <summary>
    /// Created once and never replaced, so the read-only wrapper built in the constructor always
    /// reflects its current contents.
    /// </summary>
    private readonly ViewModelCollection<InitialValuePropertyViewModel> _initialValueProperties = new ViewModelCollection<InitialValuePropertyViewModel>();

    public ReferenceNodeReferencePropertyViewModel()
    {
      // The wrapper lets consumers observe the items without adding or removing any; changes go
      // through _initialValueProperties.
      InitialValueProperties = new ReadOnlyObservableCollection<InitialValuePropertyViewModel>(_initialValueProperties);
      // Registers the collection with the base class so its items are observed as children of this
      // model.
      ObserveChildren(_initialValueProperties);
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
      // Like TypeName, this is set only within the assembly and fires its event on an id change
      // ignoring version, but it does not call Validate.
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

    public ReadOnlyObservableCollection<InitialValuePropertyViewModel> InitialValueProperties { get; private set; }

    protected override List<ViewModel> GetChildren()
    {
      // Starts from the base children and appends every initial value item, cast to ViewModel,
      // after them.
      List<ViewModel> result = base.GetChildren();
      result.AddRange(_initialValueProperties.Cast<ViewModel>());
      return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Items arriving under the "InitialValueProperties" property name go into the private
      // collection; any other name is handled by the base class.
      if (propertyName == "InitialValueProperties")
      {
        _initialValueProperties.Add((InitialValuePropertyViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      // The parent link is set for both branches, so every added child points back to this model.
      childViewModel.SetParentViewModel(this);
    }

    private void ValidateInitialValueProperties()
    {
      string error = null;
      SetValidationError("InitialValueProperties", error);
    }

  }
}
