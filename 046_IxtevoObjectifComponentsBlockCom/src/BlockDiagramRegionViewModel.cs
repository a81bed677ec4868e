/*
 * Presents a region of a block diagram: position X and Y, size DX and DY, a stereotype, an
 * intermediary id and a collection of lane view models, bound to BlockDiagramRegionViewData. Lanes
 * sit in a private ViewModelCollection that the constructor exposes read-only, adds to the
 * region's diagram Elements and observes as children. CopyFromViewData loads every field and
 * rebuilds the lanes, while CopyToViewData writes back everything except StereoTypeName. The
 * region observes its own entity and its stereotype.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
  [ViewModel(typeof(BlockDiagramRegionViewData))]
  public class BlockDiagramRegionViewModel : RegionViewModel {
    private double _x;
    /// <summary>
    /// X, Y, DX and DY override RegionViewModel; each assignment of a new value validates the whole
    /// region before PropertyChanged fires.
    /// </summary>
    public override double X {
      get => this._x;
      set {
        if (_x != value) {
          var _oldValue = this._x;
          this._x = value;
          Validate();
          FirePropertyChanged(nameof(X));
        }
      }
    }

    private double _y;
    public override double Y {
      get => this._y;
      set {
        if (_y != value) {
          var _oldValue = this._y;
          this._y = value;
          Validate();
          FirePropertyChanged(nameof(Y));
        }
      }
    }

    private double _dX;
    public override double DX {
      get => this._dX;
      set {
        if (_dX != value) {
          var _oldValue = this._dX;
          this._dX = value;
          Validate();
          FirePropertyChanged(nameof(DX));
        }
      }
    }

    private string _stereoTypeName;
    public string StereoTypeName {
      get => this._stereoTypeName;
      // This internal setter skips Validate, unlike the other setters in the class.
      internal set {
        if (_stereoTypeName != value) {
          _ = this._stereoTypeName;
          this._stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }


    private EntityId _stereoTypeId;
    public EntityId StereoTypeId {
      get => this._stereoTypeId;
      // StereoTypeId is always stored and validated, but notifies only on a change of stereotype
      // apart from version; null to null stays silent.
      set {
        var _oldValue = this._stereoTypeId;
        this._stereoTypeId = value;
        Validate();
        if (_oldValue == null && _stereoTypeId != null
          || _oldValue != null && !_oldValue.EqualsIgnoreVersion(this._stereoTypeId)) {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    private double _dY;
    public override double DY {
      get => this._dY;
      set {
        if (_dY != value) {
          var _oldValue = this._dY;
          this._dY = value;
          Validate();
          FirePropertyChanged(nameof(DY));
        }
      }
    }

    private string _intermediaryId;
    /// <summary>
    /// The string != comparison treats null and an empty string as different, so switching between
    /// them validates and notifies.
    /// </summary>
    public string IntermediaryId {
      get => this._intermediaryId;
      set {
        if (_intermediaryId != value) {
          var _oldValue = this._intermediaryId;
          this._intermediaryId = value;
          Validate();
          FirePropertyChanged(nameof(IntermediaryId));
        }
      }
    }


    private readonly ViewModelCollection<BlockDiagramLaneViewModel> _blockDiagramLanes = new ViewModelCollection<BlockDiagramLaneViewModel>();
    public ReadOnlyObservableCollection<BlockDiagramLaneViewModel> BlockDiagramLanes { get; private set; }
    /// <summary>
    /// Builds a lane locally with this region's EntityId and the region as parent, or through
    /// ViewModelService when localInitialization is false. It then adds the lane with this region
    /// as owner and returns it.
    /// </summary>
    public BlockDiagramLaneViewModel CreateItemInBlockDiagramLanes(bool localInitialization) {
      BlockDiagramLaneViewModel _newViewModel;
      if (localInitialization) {
        _newViewModel = new BlockDiagramLaneViewModel();
        _newViewModel.InitNew(EntityId, this);
      } else {
        _newViewModel = ViewModelService.InitViewModel<BlockDiagramLaneViewModel>(this);
      }
      _blockDiagramLanes.Add(this, _newViewModel);
			return _newViewModel;
    }	
	
    public void RemoveItemFromBlockDiagramLanes(BlockDiagramLaneViewModel item) {
      _blockDiagramLanes.Remove(item);
    }	
    /// <summary>
    /// BlockDiagramLanes is assigned before InitializeRegionElements reads it; in the reverse
    /// order, Elements.AddList would receive null.
    /// </summary>
    public BlockDiagramRegionViewModel() {
      this.BlockDiagramLanes = new ReadOnlyObservableCollection<BlockDiagramLaneViewModel>(this._blockDiagramLanes);
      InitializeRegionElements();
      ObserveChildren(_blockDiagramLanes);
    }		
    /// <summary>
    /// Called from every setter that validates, and each check passes a null error for its
    /// property.
    /// </summary>
    protected override void Validate() {
      ValidateX();
      ValidateY();
      ValidateDX();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateDY();
      ValidateIntermediaryId();
      ValidateBlockDiagramLanes();
      
    }

    private void ValidateX() {
      string _error = null;

      SetValidationError(nameof(X), _error);
    }

    private void ValidateY() {
      string _error = null;

      SetValidationError(nameof(Y), _error);
    }

    private void ValidateDX() {
      string _error = null;

      SetValidationError(nameof(DX), _error);
    }

    private void ValidateStereoTypeName() {
      string _error = null;

      SetValidationError(nameof(StereoTypeName), _error);
    }

    private void ValidateStereoTypeId() {
      string _error = null;
      
      SetValidationError(nameof(StereoTypeId), _error);
    }

    private void ValidateDY() {
      string _error = null;

      SetValidationError(nameof(DY), _error);
    }

    private void ValidateIntermediaryId() {
      string _error = null;

      SetValidationError(nameof(IntermediaryId), _error);
    }

    private void ValidateBlockDiagramLanes() {
      string _error = null;
      
      SetValidationError(nameof(BlockDiagramLanes), _error);
    }


    protected override List<ViewModel> GetChildren() {
      var _list = base.GetChildren();
      _list.AddRange(_blockDiagramLanes);
      
      return _list;
    }

    /// <summary>
    /// A BlockDiagramLanes child must be a BlockDiagramLaneViewModel, or the cast throws. Every
    /// child, whether kept here or passed to the base, gets this region as parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName) {
      switch (propertyName) {
        case nameof(BlockDiagramLanes):
          _blockDiagramLanes.Add((BlockDiagramLaneViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }
    /// <summary>
    /// Assigns properties one by one, each firing its own notification, and copies the lanes last.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramRegionViewData)viewData;
      X = _castViewData.X;
      Y = _castViewData.Y;
      DX = _castViewData.DX;
      // StereoTypeName is read here but CopyToViewData does not write it, so it only flows from
      // the server data into the view model.
      StereoTypeName = _castViewData.StereoTypeName;
      StereoTypeId = _castViewData.StereoTypeId;
      DY = _castViewData.DY;
      IntermediaryId = _castViewData.IntermediaryId;
      _blockDiagramLanes.CopyFromViewDataCollection(this, _castViewData.BlockDiagramLanes);
      
      
    }

    /// <summary>
    /// Writes the lanes as a collection of BlockDiagramLaneViewData built from the child view
    /// models.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramRegionViewData)viewData;
      _castViewData.X = X;
      _castViewData.Y = Y;
      _castViewData.DX = DX;
      _castViewData.StereoTypeId = StereoTypeId;
      _castViewData.DY = DY;
      _castViewData.IntermediaryId = IntermediaryId;
      _castViewData.BlockDiagramLanes = _blockDiagramLanes.GetViewDataCollection<BlockDiagramLaneViewData>();
      
      
    }

    /// <summary>
    /// Yields EntityId and then StereoTypeId, skipping nulls; lane ids are not yielded here.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
      if (EntityId != null) {
        yield return EntityId;
      }
      if (StereoTypeId != null) {
        yield return StereoTypeId;
      }

    }
    
    private void InitializeRegionElements() {
      Elements.AddList(BlockDiagramLanes);
    }
  }
}
