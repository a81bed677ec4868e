/*
 * Presents a block value-type node on a block diagram: its position, size, z-order, expansion
 * state, compartment heights and intermediary id, plus one child view model for the value type
 * itself. CopyFromViewData fills these from BlockValueTypeNodeViewData, creating or reusing the
 * child through ViewModelFactory, and CopyToViewData writes them back, asking the child for its
 * own view data. The node's semantic id is taken from the child, so it is null until ValueType is
 * set. For a node built outside loaded data, InitSemanticElementAndAttachTmpNodeToPropertyChanged
 * creates a fresh child and keeps its Name in step with a dialog's semantic element.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  /// <summary>
  /// View model for a BlockValueType node
  /// </summary>
  [ViewModelAttribute(typeof(BlockValueTypeNodeViewData))]
  [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.
                                     Generic |
                                     SupportedExtendedViewModelCommandKind.
                                     Dynamic)]
  public class BlockValueTypeNodeViewModel : GraphNodeViewModel
  {
    #region Properties

    #region ZIndex...
    private long _zIndex;
    public override long ZIndex
    {
      get
      {
        return _zIndex;
      }
      set
      {
        // Every geometry and state setter here follows the same pattern: skip when equal,
        // otherwise store, re-run Validate, then raise PropertyChanged under the property's name.
        if (_zIndex != value)
        {
          long oldValue = _zIndex;
          _zIndex = value;
          Validate();
          
          FirePropertyChanged("ZIndex");
        }
      }
    }
    #endregion

    #region SemanticElementId...
    /// <summary>
    /// This value is derived, not stored: it reads the child's EntityId and is null while no
    /// ValueType is attached. This class raises no separate change event for it when ValueType
    /// changes.
    /// </summary>
    public override Ixtevo.RiaFramework.RiaViewData.EntityId SemanticElementId
    {
      get
      {
        return _valueType == null ? null : _valueType.EntityId;
      }
    }
    /// <summary>
    /// This uses the same derivation as SemanticElementId, but reads the child's OwnerEntityId.
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId SemanticElementOwnerId
    {
      get
      {
        return _valueType == null ? null : _valueType.OwnerEntityId;
      }
    }
    #endregion

    #region IsExpanded...
    private bool _isExpanded;
    public override bool IsExpanded
    {
      get
      {
        return _isExpanded;
      }
      set
      {
        if (_isExpanded != value)
        {
          bool oldValue = _isExpanded;
          _isExpanded = value;
          Validate();
          
          FirePropertyChanged("IsExpanded");
        }
      }
    }
    #endregion

    #region RelativeCompartmentHeightsAsString...
    private string _relativeCompartmentHeightsAsString;
    public override string RelativeCompartmentHeightsAsString
    {
      get
      {
        return _relativeCompartmentHeightsAsString;
      }
      set
      {
        if (_relativeCompartmentHeightsAsString != value)
        {
          string oldValue = _relativeCompartmentHeightsAsString;
          _relativeCompartmentHeightsAsString = value;
          Validate();
          
          FirePropertyChanged("RelativeCompartmentHeightsAsString");
        }
      }
    }
    #endregion

    #region Width...
    private double _width;
    public override double Width
    {
      get
      {
        return _width;
      }
      set
      {
        // Doubles compare with !=, and NaN never equals itself, so assigning NaN always stores,
        // validates and notifies.
        if (_width != value)
        {
          double oldValue = _width;
          _width = value;
          Validate();
          
          FirePropertyChanged("Width");
        }
      }
    }
    #endregion

    #region X...
    private double _x;
    public override double X
    {
      get
      {
        return _x;
      }
      set
      {
        if (_x != value)
        {
          double oldValue = _x;
          _x = value;
          Validate();
          
          FirePropertyChanged("X");
        }
      }
    }
    #endregion

    #region Y...
    private double _y;
    public override double Y
    {
      get
      {
        return _y;
      }
      set
      {
        if (_y != value)
        {
          double oldValue = _y;
          _y = value;
          Validate();
          
          FirePropertyChanged("Y");
        }
      }
    }
    #endregion

    #region Height...
    private double _height;
    public override double Height
    {
      get
      {
        return _height;
      }
      set
      {
        if (_height != value)
        {
          double oldValue = _height;
          _height = value;
          Validate();
          
          FirePropertyChanged("Height");
        }
      }
    }
    #endregion

    #region IntermediaryId...
    private string _intermediaryId;
    public override string IntermediaryId
    {
      get
      {
        return _intermediaryId;
      }
      set
      {
        if (_intermediaryId != value)
        {
          string oldValue = _intermediaryId;
          _intermediaryId = value;
          Validate();
          
          FirePropertyChanged("IntermediaryId");
        }
      }
    }
    #endregion

    #region ValueType...
    private BlockValueTypeNodeBlockValueTypeViewModel _valueType;
    public BlockValueTypeNodeBlockValueTypeViewModel ValueType
    {
      get
      {
        return _valueType;
      }
      set
      {
        // This is a reference comparison. A different non-null instance is parented to this node
        // before Validate and PropertyChanged run, and the replaced child's parent link is not
        // changed here.
        if (_valueType != value)
        {
          _valueType = value;
          if (_valueType != null)
            _valueType.SetParentViewModel(this);
          
          Validate();
          
          FirePropertyChanged("ValueType");
        }
      }
    }
    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor, needed by framework
    /// </summary>
    public BlockValueTypeNodeViewModel()
    {
      // SetDefaultSize runs first so a new node already has a usable size. The fields start at 0,
      // so Width becomes 200 and Height 106 through their setters, each of which validates and
      // notifies. The inherited CollapsedHeight becomes 45 if it is not positive.
      SetDefaultSize();
      InitializeNodeElements();
    }

    #endregion
    
    #region GraphNodeViewModel members

    /// <inheritdoc/>
    public static bool CanBeAddedToDiagram(BlockDiagramWindowModel diagramModel,
                                           string entityTypeId)
    {
      // Accepts every diagram and entity type id; neither argument is read.
      return true;
    }
    #endregion
    
    #region ViewModel members

    #region Validate...
    /// <summary>
    /// Validates this view model
    /// </summary>
    protected override void Validate()
    {
      // Nine validators run on each property change. None of them assigns validationError, so each
      // passes null for its property.
      ValidateZIndex();
      ValidateIsExpanded();
      ValidateRelativeCompartmentHeightsAsString();
      ValidateWidth();
      ValidateX();
      ValidateY();
      ValidateHeight();
      ValidateIntermediaryId();
      ValidateValueType();
    }

    /// <summary>
    /// Validate the ZIndex property
    /// </summary>
    private void ValidateZIndex()
    {
      string validationError = null;
      
      
      SetValidationError("ZIndex", validationError);
    }

    /// <summary>
    /// Validate the IsExpanded property
    /// </summary>
    private void ValidateIsExpanded()
    {
      string validationError = null;
      
      
      SetValidationError("IsExpanded", validationError);
    }

    /// <summary>
    /// Validate the RelativeCompartmentHeightsAsString property
    /// </summary>
    private void ValidateRelativeCompartmentHeightsAsString()
    {
      string validationError = null;
      
      
      SetValidationError("RelativeCompartmentHeightsAsString", validationError);
    }

    /// <summary>
    /// Validate the Width property
    /// </summary>
    private void ValidateWidth()
    {
      string validationError = null;
      
      
      SetValidationError("Width", validationError);
    }

    /// <summary>
    /// Validate the X property
    /// </summary>
    private void ValidateX()
    {
      string validationError = null;
      
      
      SetValidationError("X", validationError);
    }

    /// <summary>
    /// Validate the Y property
    /// </summary>
    private void ValidateY()
    {
      string validationError = null;
      
      
      SetValidationError("Y", validationError);
    }

    /// <summary>
    /// Validate the Height property
    /// </summary>
    private void ValidateHeight()
    {
      string validationError = null;
      
      
      SetValidationError("Height", validationError);
    }

    /// <summary>
    /// Validate the IntermediaryId property
    /// </summary>
    private void ValidateIntermediaryId()
    {
      string validationError = null;
      
      
      SetValidationError("IntermediaryId", validationError);
    }

    /// <summary>
    /// Validate the ValueType property
    /// </summary>
    private void ValidateValueType()
    {
      string validationError = null;
      
      
      SetValidationError("ValueType", validationError);
    }
    #endregion

    #region GetChildren...
    /// <summary>
    /// Gets a list of the children
    /// </summary>
    /// <returns>List of view models</returns>
    protected override System.Collections.Generic.List<ViewModel>
    GetChildren()
    {
      // The child is appended after the inherited children. When ValueType is unset, the appended
      // entry is null.
      System.Collections.Generic.List<ViewModel> children =
      base.GetChildren();
      
      children.Add(_valueType);
      
      return children;
    }
    #endregion
    
    #region AddChild...
    /// <summary>
    /// Adds the child view model
    /// </summary>
    /// <param name="childViewModel">Child to add</param>
    /// <param name="propertyName">Name of the property</param>
    protected override void AddChild(ViewModel childViewModel,
                                     string propertyName)
    {
      // ValueType is written to the field directly, which skips the setter's Validate and
      // PropertyChanged. Any other property name is handled by the base class, and in both cases
      // the child is then parented to this node.
      if (propertyName == "ValueType")
      {
        _valueType = (BlockValueTypeNodeBlockValueTypeViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      
      childViewModel.SetParentViewModel(this);
    }
    #endregion
    
    #region CopyFromViewData...
    /// <summary>
    /// Copies the data from the viewData.
    /// </summary>
    /// <param name="viewData">The view data the view model is based on.</param>
    protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    {
      // viewData must be a BlockValueTypeNodeViewData; any other type makes the as cast yield null
      // and the next line throw.
      BlockValueTypeNodeViewData blockValueTypeNodeViewData =
      viewData as BlockValueTypeNodeViewData;

      ZIndex = blockValueTypeNodeViewData.ZIndex;
      IsExpanded = blockValueTypeNodeViewData.IsExpanded;
      RelativeCompartmentHeightsAsString = blockValueTypeNodeViewData.RelativeCompartmentHeightsAsString;
      Width = blockValueTypeNodeViewData.Width;
      X = blockValueTypeNodeViewData.X;
      Y = blockValueTypeNodeViewData.Y;
      Height = blockValueTypeNodeViewData.Height;
      IntermediaryId = blockValueTypeNodeViewData.IntermediaryId;
      // GetOrCreate receives this node as parent, and its result goes through the ValueType
      // setter. A view data without a ValueType clears the child.
      ValueType =
      (blockValueTypeNodeViewData.ValueType != null)
      ? ViewModelFactory.
          GetOrCreate<BlockValueTypeNodeBlockValueTypeViewModel>
           (this, blockValueTypeNodeViewData.ValueType)
      : null;

      // This runs after loading because stored sizes of 0 or below overwrite the constructor
      // defaults. For example, with Width 0 and Height 150 in the view data, Width drops to 0 and
      // then returns to 200 here, while Height keeps 150.
      SetDefaultSize();
    }
    private void SetDefaultSize()
    {
      // Each dimension is checked on its own, so only non-positive values are replaced; a positive
      // stored size such as Width 80 is kept.
      if (CollapsedHeight <= 0)
        CollapsedHeight = 45;
      if (Width <= 0)
        Width = 200;
      if (Height <= 0)
        Height = 106;
    }
    #endregion
    
    #region CopyToViewData...
    /// <summary>
    /// Copies this view model to viewData.
    /// </summary>
    /// <param name="viewData">The view data to update.</param>
    protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    {
      BlockValueTypeNodeViewData blockValueTypeNodeViewData =
      viewData as BlockValueTypeNodeViewData;

      blockValueTypeNodeViewData.ZIndex = ZIndex;
      blockValueTypeNodeViewData.IsExpanded = IsExpanded;
      blockValueTypeNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
      blockValueTypeNodeViewData.Width = Width;
      blockValueTypeNodeViewData.X = X;
      blockValueTypeNodeViewData.Y = Y;
      blockValueTypeNodeViewData.Height = Height;
      // The child converts itself through GetViewData. A null ValueType writes a null ValueType
      // into the view data.
      blockValueTypeNodeViewData.ValueType =
      (ValueType != null)
      ? ValueType.
          GetViewData<BlockValueTypeNodeBlockValueTypeViewData>()
      : null;
      blockValueTypeNodeViewData.IntermediaryId = IntermediaryId;
    }
    #endregion
    
    #region GetObservedEntityIds...
    /// <summary>
    /// Gets the list of affected entity ids
    /// </summary>
    /// <returns>List of entity ids</returns>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId>
    GetObservedEntityIds()
    {
      // Only the node's own EntityId is observed; the child's entity is not listed here.
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    #endregion
    
    #endregion
    
    #region Node members
    
    /// <summary>
    /// The constructor calls this after sizing. It has no body, so construction does no further
    /// setup.
    /// </summary>
    private void InitializeNodeElements()
    {
    }
    
    #endregion
    
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetDevianceCommandContextEntityIds()
    {
      // Yields the value type's entity id rather than the node's EntityId, and that id is null
      // when no ValueType is attached.
      yield return SemanticElementId;
    }

    public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId, BlockValueTypeNodeDialogModel dialogModel)
    {
      // The setter attaches this node as parent before InitNew runs. ValueType must exist before
      // the subscription because the handler writes to ValueType.Name.
      ValueType = new BlockValueTypeNodeBlockValueTypeViewModel();
      ValueType.InitNew(semanticElementOwnerId, this);
      AttachTmpNodeToPropertyChanged(dialogModel);
    }

    public void AttachTmpNodeToPropertyChanged(BlockValueTypeNodeDialogModel dialogModel)
    {
      // dialogModel.SemanticElement must be non-null when this runs. The lambda captures this node
      // and dialogModel, and each call adds one more handler, so two calls copy the name twice per
      // change.
      dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
      {
        // Only Name changes are forwarded, and the value is read back from SemanticElement rather
        // than from the event arguments.
        if (e.PropertyName == "Name")
          ValueType.Name = dialogModel.SemanticElement.Name;
      };
    }

  }
  
}
