/*
 * Carries the editable state of a block diagram region in a dialog: position X and Y, size DX and
 * DY, and a list of lane dialog models, all bound to BlockDiagramRegionDialogData. It derives from
 * ValidatingViewModel and registers no diagram elements. Lanes enter in three ways: through
 * CreateItemInBlockDiagramLanes, through AddChild, or through AddBlockDiagramLane for a lane
 * dialog model built elsewhere. CopyToViewData writes every field and every lane back.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
  [ViewModel(typeof(BlockDiagramRegionDialogData))]
  public class BlockDiagramRegionDialogModel : ValidatingViewModel {
    private double _x;
    public double X {
      get => this._x;
      set {
        // Doubles are compared exactly, so 1.0 to 1.0 does nothing while 1.0 to 1.0000001
        // validates and notifies; the other coordinates behave the same.
        if (_x != value) {
          var _oldValue = this._x;
          this._x = value;
          Validate();
          FirePropertyChanged(nameof(X));
        }
      }
    }

    private double _y;
    public double Y {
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
    public double DX {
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

    private double _dY;
    public double DY {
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


    private readonly ViewModelCollection<BlockDiagramLaneDialogModel> _blockDiagramLanes = new ViewModelCollection<BlockDiagramLaneDialogModel>();
    public ReadOnlyObservableCollection<BlockDiagramLaneDialogModel> BlockDiagramLanes { get; private set; }
    /// <summary>
    /// Local creation initialises the lane with this dialog's EntityId and the dialog as parent,
    /// while remote creation goes through ViewModelService. Either way the result is added with
    /// this dialog as owner.
    /// </summary>
    public BlockDiagramLaneDialogModel CreateItemInBlockDiagramLanes(bool localInitialization) {
      BlockDiagramLaneDialogModel _newViewModel;
      if (localInitialization) {
        _newViewModel = new BlockDiagramLaneDialogModel();
        _newViewModel.InitNew(EntityId, this);
      } else {
        _newViewModel = ViewModelService.InitViewModel<BlockDiagramLaneDialogModel>(this);
      }
      _blockDiagramLanes.Add(this, _newViewModel);
			return _newViewModel;
    }	
	
    public void RemoveItemFromBlockDiagramLanes(BlockDiagramLaneDialogModel item) {
      _blockDiagramLanes.Remove(item);
    }	
    /// <summary>
    /// Wraps the backing list read-only and observes it as children; no element registration
    /// happens here.
    /// </summary>
    public BlockDiagramRegionDialogModel() {
      this.BlockDiagramLanes = new ReadOnlyObservableCollection<BlockDiagramLaneDialogModel>(this._blockDiagramLanes);
      ObserveChildren(_blockDiagramLanes);
    }		
    protected override void Validate() {
      ValidateX();
      ValidateY();
      ValidateDX();
      ValidateDY();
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

    private void ValidateDY() {
      string _error = null;

      SetValidationError(nameof(DY), _error);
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
    /// Makes this dialog the parent after either branch, so a child handed to the base class is
    /// parented here too.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName) {
      switch (propertyName) {
        case nameof(BlockDiagramLanes):
          _blockDiagramLanes.Add((BlockDiagramLaneDialogModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }
    /// <summary>
    /// Sets the scalars first, each firing validation and notification, then rebuilds the lane
    /// collection from the data's lanes.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramRegionDialogData)viewData;
      X = _castViewData.X;
      Y = _castViewData.Y;
      DX = _castViewData.DX;
      DY = _castViewData.DY;
      _blockDiagramLanes.CopyFromViewDataCollection(this, _castViewData.BlockDiagramLanes);
      
      
    }

    protected override void CopyToViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramRegionDialogData)viewData;
      _castViewData.X = X;
      _castViewData.Y = Y;
      _castViewData.DX = DX;
      _castViewData.DY = DY;
      _castViewData.BlockDiagramLanes = _blockDiagramLanes.GetViewDataCollection<BlockDiagramLaneDialogData>();
      
      
    }

    /// <summary>
    /// Yields only the dialog's own id; lane ids are not included.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
      if (EntityId != null) {
        yield return EntityId;
      }
    }

    /// <summary>
    /// Sets this dialog as owner through InitOwner before adding the lane. Unlike
    /// CreateItemInBlockDiagramLanes, it neither creates nor initialises the lane.
    /// </summary>
    internal void AddBlockDiagramLane(BlockDiagramLaneDialogModel laneDialogModel) {
      laneDialogModel.InitOwner(this);
      _blockDiagramLanes.Add(laneDialogModel);
    }
  }
}
