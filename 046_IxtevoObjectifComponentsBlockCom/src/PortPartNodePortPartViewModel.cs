using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
#pragma warning disable RIA018
#pragma warning disable RIA020
#pragma warning disable RIA007
#pragma warning disable RIA008
#pragma warning disable RIA218
#pragma warning disable RIA212
#pragma warning disable 402
  #region START Generated Code (Partial sync with = 'BlockViewModels/PortPartNodePortPartViewModelGenerated.g.cs')
  /// <summary>
  /// Represents the element part of a element part node
  /// </summary>
  [ViewModel(typeof(PortPartNodePortPartViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public partial class PortPartNodePortPartViewModel : ValidatingViewModel
  {
    /// <summary>
    /// This field holds the port boolean value
    /// </summary>
    private bool _portIsAtomic;

    /// <summary>
    /// This field holds the port boolean value
    /// </summary>
    private bool _portIn;

    /// <summary>
    /// This field holds the port boolean value
    /// </summary>
    private bool _portOut;

    /// <summary>
    /// This field holds the port boolean value
    /// </summary>
    private bool _portIsConjugated;

    /// <summary>
    /// This field holds the type name of the port
    /// </summary>
    private string _typeName;

    /// <summary>
    /// This field holds the attribute "PortStereoTypeName"
    /// </summary>
    private string _portStereoTypeName;

    /// <summary>
    /// This field holds the attribute "PortId"
    /// </summary>
    private EntityId _portId;

    /// <summary>
    /// This field holds the attribute "TypeId"
    /// </summary>
    private EntityId _typeId;

    /// <summary>
    /// This field holds the attribute "PortStereoTypeId"
    /// </summary>
    private EntityId _portStereoTypeId;

    /// <summary>
    /// Gets or sets the port boolean value
    /// </summary>
    public bool PortIsAtomic
    {
      get
      {
        return _portIsAtomic;
      }

      set
      {
        if (_portIsAtomic != value)
        {
          // Validate runs before FirePropertyChanged, so a bound error indicator updates together
          // with the value.
          bool oldPortIsAtomic = _portIsAtomic;
          _portIsAtomic = value;
          Validate();
          FirePropertyChanged(nameof(PortIsAtomic));
        }
      }
    }

    /// <summary>
    /// Gets or sets the port boolean value
    /// </summary>
    public bool PortIn
    {
      get
      {
        return _portIn;
      }

      set
      {
        if (_portIn != value)
        {
          bool oldPortIn = _portIn;
          _portIn = value;
          Validate();
          FirePropertyChanged(nameof(PortIn));
        }
      }
    }

    /// <summary>
    /// Gets or sets the port boolean value
    /// </summary>
    public bool PortOut
    {
      get
      {
        return _portOut;
      }

      set
      {
        if (_portOut != value)
        {
          bool oldPortOut = _portOut;
          _portOut = value;
          Validate();
          FirePropertyChanged(nameof(PortOut));
        }
      }
    }

    /// <summary>
    /// Gets or sets the port boolean value
    /// </summary>
    public bool PortIsConjugated
    {
      get
      {
        return _portIsConjugated;
      }

      set
      {
        if (_portIsConjugated != value)
        {
          bool oldPortIsConjugated = _portIsConjugated;
          _portIsConjugated = value;
          Validate();
          FirePropertyChanged(nameof(PortIsConjugated));
        }
      }
    }

    /// <summary>
    /// Gets or sets the type name of the port
    /// </summary>
    public string TypeName
    {
      get
      {
        return _typeName;
      }

      set
      {
        if (_typeName != value)
        {
          string oldTypeName = _typeName;
          _typeName = value;
          Validate();
          FirePropertyChanged(nameof(TypeName));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "PortStereoTypeName"
    /// </summary>
    public string PortStereoTypeName
    {
      get
      {
        return _portStereoTypeName;
      }

      // Setter is internal, unlike its neighbours, so only code in this assembly can change the
      // stereotype name.
      internal set
      {
        if (_portStereoTypeName != value)
        {
          _portStereoTypeName = value;
          FirePropertyChanged(nameof(PortStereoTypeName));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "PortId"
    /// </summary>
    public EntityId PortId
    {
      get
      {
        return _portId;
      }

      set
      {
        // Assigned first and validated every time, even when the id is unchanged. Only the
        // notification is conditional.
        EntityId oldValue = _portId;
        _portId = value;
        Validate();
        // Ids are compared ignoring version. Null-to-id notifies. Id-to-null goes through
        // EqualsIgnoreVersion with null, so the result depends on that method.
        if ((oldValue == null && _portId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_portId)))
        {
          FirePropertyChanged(nameof(PortId));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "TypeId"
    /// </summary>
    public EntityId TypeId
    {
      get
      {
        return _typeId;
      }

      set
      {
        EntityId oldValue = _typeId;
        _typeId = value;
        Validate();
        if ((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
        {
          FirePropertyChanged(nameof(TypeId));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "PortStereoTypeId"
    /// </summary>
    public EntityId PortStereoTypeId
    {
      get
      {
        return _portStereoTypeId;
      }

      set
      {
        EntityId oldValue = _portStereoTypeId;
        _portStereoTypeId = value;
        Validate();
        if ((oldValue == null && _portStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_portStereoTypeId)))
        {
          FirePropertyChanged(nameof(PortStereoTypeId));
        }
      }
    }

    /// <summary>
    /// Called after creation and after server <--> client synchronizations
    /// </summary>
    protected override void Validate()
    {
      ValidatePortIsAtomic();
      ValidatePortIn();
      ValidatePortOut();
      ValidatePortIsConjugated();
      ValidateTypeName();
      ValidatePortStereoTypeName();
      ValidatePortId();
      ValidateTypeId();
      ValidatePortStereoTypeId();
      // Covers the properties declared in the second partial part as well; both parts must add
      // their Validate methods here.
      ValidatePortName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateIsQueryOnly();
      ValidateParentId();
    }

    private void ValidatePortIsAtomic()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortIsAtomic), errorMessage);
    }

    private void ValidatePortIn()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortIn), errorMessage);
    }

    private void ValidatePortOut()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortOut), errorMessage);
    }

    private void ValidatePortIsConjugated()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortIsConjugated), errorMessage);
    }

    private void ValidateTypeName()
    {
      string errorMessage = null;
      SetValidationError(nameof(TypeName), errorMessage);
    }

    private void ValidateStereoTypeName()
    {
      string errorMessage = null;
      SetValidationError(nameof(StereoTypeName), errorMessage);
    }

    private void ValidatePortId()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortId), errorMessage);
    }

    private void ValidateTypeId()
    {
      string errorMessage = null;
      SetValidationError(nameof(TypeId), errorMessage);
    }

    private void ValidateStereoTypeId()
    {
      string errorMessage = null;
      SetValidationError(nameof(StereoTypeId), errorMessage);
    }

    /// <summary>
    /// This method is called to copy default values from viewData to the view model.
    /// </summary>
    /// <param name="viewData">The view data from which to copy the data. Must be of type PortPartNodePortPartViewData.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Direct cast: any other view data type throws InvalidCastException.
      PortPartNodePortPartViewData specificViewData = (PortPartNodePortPartViewData)viewData;
      PortIsAtomic = specificViewData.PortIsAtomic;
      PortIn = specificViewData.PortIn;
      PortOut = specificViewData.PortOut;
      PortIsConjugated = specificViewData.PortIsConjugated;
      TypeName = specificViewData.TypeName;
      // PortStereoTypeName and StereoTypeName are read in but never written back by
      // CopyToViewData, so they flow from the server to the client only.
      PortStereoTypeName = specificViewData.PortStereoTypeName;
      PortId = specificViewData.PortId;
      TypeId = specificViewData.TypeId;
      PortStereoTypeId = specificViewData.PortStereoTypeId;
      PortName = specificViewData.PortName;
      IsQueryOnly = specificViewData.IsQueryOnly;
      StereoTypeName = specificViewData.StereoTypeName;
      StereoTypeId = specificViewData.StereoTypeId;
      // The private setter for ParentId does not revalidate, so this assignment raises at most a
      // change notification.
      ParentId = specificViewData.ParentId;
    }

    /// <summary>
    /// This method is called to copy viewModel values to the viewData.
    /// </summary>
    /// <param name="viewData">The view data to which to copy the data. Must be of type PortPartNodePortPartViewData.</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      PortPartNodePortPartViewData specificViewData = (PortPartNodePortPartViewData)viewData;
      specificViewData.PortIsAtomic = PortIsAtomic;
      specificViewData.PortIn = PortIn;
      specificViewData.PortOut = PortOut;
      specificViewData.PortIsConjugated = PortIsConjugated;
      specificViewData.TypeName = TypeName;
      // ParentId and the ids are sent back as they are, so the server can tell which port and
      // parent the edit applies to.
      specificViewData.PortId = PortId;
      specificViewData.TypeId = TypeId;
      specificViewData.PortStereoTypeId = PortStereoTypeId;
      specificViewData.PortName = PortName;
      specificViewData.StereoTypeId = StereoTypeId;
      specificViewData.ParentId = ParentId;
      specificViewData.IsQueryOnly = IsQueryOnly;
    }

    /// <summary>
    /// This method returns the entity ids of all entities which are used by this view model.
    /// This method is intended to be used by the automatic refresh logic. The entity ids of the observed entities are
    /// used to determine if the switch system state processing must send an update of this view model to a client session
    /// because an observed entity has changed.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Id of view model
      if (EntityId != null)
      {
        yield return EntityId;
      }
      // Watches the port, its type, both stereotypes and the parent. A change to any of them
      // triggers a refresh of this part.
      if (PortId != null)
      {
        yield return PortId;
      }
      if (TypeId != null)
      {
        yield return TypeId;
      }
      if (PortStereoTypeId != null)
      {
        yield return PortStereoTypeId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
      if (ParentId != null)
      {
        yield return ParentId;
      }
    }
  }

  #endregion END Generated Code (Partial sync with = 'BlockViewModels/PortPartNodePortPartViewModelGenerated.g.cs')
#pragma warning restore 402
  #region START Generated Code (Partial sync with = 'BlockViewModels/PortPartNodePortPartViewModelGenerated.g.cs')
  /// <summary>Represents the element part of a element part node</summary>
  public partial class PortPartNodePortPartViewModel
  {
    /// <summary>
    /// This field holds the attribute "PortName"
    /// </summary>
    private string _portName;

    /// <summary>
    /// This field holds the attribute "StereoTypeName"
    /// </summary>
    private string _stereoTypeName;

    /// <summary>
    /// This field holds the attribute "StereoTypeId"
    /// </summary>
    private EntityId _stereoTypeId;

    /// <summary>
    /// This field holds the attribute "IsQueryOnly"
    /// </summary>
    private bool _isQueryOnly;

    /// <summary>
    /// This field holds the attribute "ParentId"
    /// </summary>
    private EntityId _parentId;

    /// <summary>
    /// Gets or sets the attribute "PortName"
    /// </summary>
    public string PortName
    {
      get
      {
        return _portName;
      }

      set
      {
        if (_portName != value)
        {
          string oldPortName = _portName;
          _portName = value;
          Validate();
          FirePropertyChanged(nameof(PortName));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "StereoTypeName"
    /// </summary>
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }

      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "StereoTypeId"
    /// </summary>
    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }

      set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    /// <summary>
    /// Gets or sets the attribute "IsQueryOnly"
    /// </summary>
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
          bool oldIsQueryOnly = _isQueryOnly;
          _isQueryOnly = value;
          Validate();
          FirePropertyChanged(nameof(IsQueryOnly));
        }
      }
    }

    /// <summary>
    /// Gets the attribute "ParentId"
    /// </summary>
    public EntityId ParentId
    {
      get
      {
        return _parentId;
      }

      // Private: ParentId is only set while copying from view data, never by bindings or callers.
      private set
      {
        EntityId oldValue = _parentId;
        _parentId = value;
        // Ids are compared ignoring version, so a new version of the same parent raises no
        // notification.
        if ((oldValue == null && _parentId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_parentId)))
        {
          FirePropertyChanged(nameof(ParentId));
        }
      }
    }

    private void ValidatePortStereoTypeName()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortStereoTypeName), errorMessage);
    }

    private void ValidatePortStereoTypeId()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortStereoTypeId), errorMessage);
    }

    private void ValidatePortName()
    {
      string errorMessage = null;
      SetValidationError(nameof(PortName), errorMessage);
    }

    private void ValidateIsQueryOnly()
    {
      string errorMessage = null;
      SetValidationError(nameof(IsQueryOnly), errorMessage);
    }

    private void ValidateParentId()
    {
      string errorMessage = null;
      SetValidationError(nameof(ParentId), errorMessage);
    }
  }
  #endregion END Generated Code (Partial sync with = 'BlockViewModels/PortPartNodePortPartViewModelGenerated.g.cs')
}
