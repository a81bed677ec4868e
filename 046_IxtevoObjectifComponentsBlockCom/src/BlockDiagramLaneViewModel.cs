/*
 * Presents one lane of a block diagram: its orientation and extent, name, owning package and
 * stereotype, plus a child collection of lane node references. Data arrives from
 * BlockDiagramLaneViewData through CopyFromViewData and goes back through CopyToViewData, which
 * leaves out PackageName and StereoTypeName. The node references live in a private
 * ViewModelCollection that is exposed read-only and is registered in the constructor both as
 * diagram elements and as observed children. Write access to the lane follows the owning package.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
  /// <summary>
  /// Names the node reference view model type and the LaneNodeReferences property that holds its
  /// instances.
  /// </summary>
  [NodeReferenceContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramLaneNodeReferenceViewModel", nameof(LaneNodeReferences))]
  [ViewModel(typeof(BlockDiagramLaneViewData))]
  public class BlockDiagramLaneViewModel : LaneViewModel {
    private OrientationKind _orientation;
    /// <summary>
    /// The enum and double setters compare with !=, so assigning the current value neither
    /// validates nor notifies, and errors are set before PropertyChanged fires.
    /// </summary>
    public override OrientationKind Orientation {
      get => this._orientation;
      set {
        if (_orientation != value) {
          var _oldValue = this._orientation;
          this._orientation = value;
          Validate();
          FirePropertyChanged(nameof(Orientation));
        }
      }
    }

    private double _start;
    /// <summary>
    /// A NaN never equals itself, so assigning NaN to a Start that is already NaN still validates
    /// and fires PropertyChanged each time.
    /// </summary>
    public override double Start {
      get => this._start;
      set {
        if (_start != value) {
          var _oldValue = this._start;
          this._start = value;
          Validate();
          FirePropertyChanged(nameof(Start));
        }
      }
    }

    private double _width;
    public override double Width {
      get => this._width;
      set {
        if (_width != value) {
          var _oldValue = this._width;
          this._width = value;
          Validate();
          FirePropertyChanged(nameof(Width));
        }
      }
    }

    private string _packageName;
    public string PackageName {
      get => this._packageName;
      // This internal setter makes no Validate call, and the same holds for StereoTypeName. In
      // this class only CopyFromViewData assigns it, and CopyToViewData never sends it back.
      internal set {
        if (_packageName != value) {
          _ = this._packageName;
          this._packageName = value;
          FirePropertyChanged(nameof(PackageName));
        }
      }
    }


    private string _stereoTypeName;
    public string StereoTypeName {
      get => this._stereoTypeName;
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
      // StereoTypeId is always stored and validated, but it notifies only when the stereotype
      // changes apart from version.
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

    private string _name;
    public string Name {
      get => this._name;
      set {
        if (_name != value) {
          var _oldValue = this._name;
          this._name = value;
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    private EntityId _packageId;
    public EntityId PackageId {
      get => this._packageId;
      set {
        var _oldValue = this._packageId;
        this._packageId = value;
        Validate();
        if (_oldValue == null && _packageId != null
          || _oldValue != null && !_oldValue.EqualsIgnoreVersion(this._packageId)) {
          FirePropertyChanged(nameof(PackageId));
        }
      }
    }


    /// <summary>
    /// This is the backing list for the node references. LaneNodeReferences wraps it read-only, so
    /// outside code adds and removes items through the Create and Remove methods below.
    /// </summary>
    private readonly ViewModelCollection<BlockDiagramLaneNodeReferenceViewModel> _laneNodeReferences = new ViewModelCollection<BlockDiagramLaneNodeReferenceViewModel>();
    public ReadOnlyObservableCollection<BlockDiagramLaneNodeReferenceViewModel> LaneNodeReferences { get; private set; }
    /// <summary>
    /// When localInitialization is true, the item is built here and initialised with this lane's
    /// EntityId and the lane as parent; otherwise ViewModelService creates it. Either way it is
    /// appended with this lane as owner and returned.
    /// </summary>
    public BlockDiagramLaneNodeReferenceViewModel CreateItemInLaneNodeReferences(bool localInitialization) {
      BlockDiagramLaneNodeReferenceViewModel _newViewModel;
      if (localInitialization) {
        _newViewModel = new BlockDiagramLaneNodeReferenceViewModel();
        _newViewModel.InitNew(EntityId, this);
      } else {
        _newViewModel = ViewModelService.InitViewModel<BlockDiagramLaneNodeReferenceViewModel>(this);
      }
      _laneNodeReferences.Add(this, _newViewModel);
			return _newViewModel;
    }	
	
    public void RemoveItemFromLaneNodeReferences(BlockDiagramLaneNodeReferenceViewModel item) {
      _laneNodeReferences.Remove(item);
    }	
    /// <summary>
    /// LaneNodeReferences must be assigned before InitializeLaneElements passes it to
    /// Elements.AddList; if the two were swapped, AddList would receive null.
    /// </summary>
    public BlockDiagramLaneViewModel() {
      this.LaneNodeReferences = new ReadOnlyObservableCollection<BlockDiagramLaneNodeReferenceViewModel>(this._laneNodeReferences);
      InitializeLaneElements();
      ObserveChildren(_laneNodeReferences);
    }		
    /// <summary>
    /// Runs every per-property check whenever any single property changes, and each check reports a
    /// null error for its property.
    /// </summary>
    protected override void Validate() {
      ValidatePackageName();
      ValidateOrientation();
      ValidateStart();
      ValidateWidth();
      ValidateName();
      ValidateStereoTypeName();
      ValidatePackageId();
      ValidateStereoTypeId();
      ValidateLaneNodeReferences();
      
    }

    private void ValidateOrientation() {
      string _error = null;

      SetValidationError(nameof(Orientation), _error);
    }

    private void ValidateStart() {
      string _error = null;

      SetValidationError(nameof(Start), _error);
    }

    private void ValidateWidth() {
      string _error = null;

      SetValidationError(nameof(Width), _error);
    }

    private void ValidateStereoTypeName() {
      string _error = null;

      SetValidationError(nameof(StereoTypeName), _error);
    }

    private void ValidateStereoTypeId() {
      string _error = null;
      
      SetValidationError(nameof(StereoTypeId), _error);
    }


    /// <summary>
    /// Each assignment fires its own validation and notification, so listeners may see a partly
    /// loaded lane until the node reference collection is copied last. The cast throws
    /// InvalidCastException for any other ViewData type.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramLaneViewData)viewData;
      PackageName = _castViewData.PackageName;
      Orientation = _castViewData.Orientation;
      Start = _castViewData.Start;
      Width = _castViewData.Width;
      Name = _castViewData.Name;
      StereoTypeName = _castViewData.StereoTypeName;
      PackageId = _castViewData.PackageId;
      StereoTypeId = _castViewData.StereoTypeId;
      _laneNodeReferences.CopyFromViewDataCollection(this, _castViewData.LaneNodeReferences);
      
    }

    /// <summary>
    /// Assigns LaneNodeReferences a collection built from the child view models, and skips the two
    /// display names.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramLaneViewData)viewData;
      _castViewData.Orientation = Orientation;
      _castViewData.Start = Start;
      _castViewData.Width = Width;
      _castViewData.Name = Name;
      _castViewData.PackageId = PackageId;
      _castViewData.StereoTypeId = StereoTypeId;
      _castViewData.LaneNodeReferences = _laneNodeReferences.GetViewDataCollection<BlockDiagramLaneNodeReferenceViewData>();
      
    }

    /// <summary>
    /// Yields the lane, package and stereotype ids in that order, skipping any that are null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
      if (EntityId != null) {
        yield return EntityId;
      }
      if (PackageId != null) {
        yield return PackageId;
      }
      if (StereoTypeId != null) {
        yield return StereoTypeId;
      }

    }
    
    private void InitializeLaneElements() {
      Elements.AddList(LaneNodeReferences);
    }
    private void ValidatePackageName() {
      string _error = null;

      SetValidationError(nameof(PackageName), _error);
    }

    private void ValidateName() {
      string _error = null;

      SetValidationError(nameof(Name), _error);
    }
    private void ValidatePackageId() {
      string _error = null;
      
      SetValidationError(nameof(PackageId), _error);
    }

    private void ValidateLaneNodeReferences() {
      string _error = null;
      
      SetValidationError(nameof(LaneNodeReferences), _error);
    }


    /// <summary>
    /// Appends the node references after whatever children the base class returns.
    /// </summary>
    protected override List<ViewModel> GetChildren() {
      var _list = base.GetChildren();
      _list.AddRange(_laneNodeReferences);
      
      return _list;
    }

    /// <summary>
    /// Routes a child by property name either into the node reference list or to the base class,
    /// then makes this lane its parent in both cases. A LaneNodeReferences child of another type
    /// throws InvalidCastException.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName) {
      switch (propertyName) {
        case nameof(LaneNodeReferences):
          _laneNodeReferences.Add((BlockDiagramLaneNodeReferenceViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }


    /// <summary>
    /// A lane with no PackageId counts as writable; otherwise the package id's access kind decides.
    /// </summary>
    public override bool HasSemanticElementWriteAccessKind =>
      PackageId == null || PackageId.HasWriteAccessKind();

    /// <summary>
    /// Throws with the required Write kind and the package's actual ElementAccessKind. With no
    /// package it returns without any check.
    /// </summary>
    public override void ValidateSemanticElementWriteAccess() {
      if (PackageId != null && !PackageId.HasWriteAccessKind()) {
        throw new InsufficientAccessRightsException(
          AccessKind.Write, PackageId.ElementAccessKind);
      }
    }

    /// <summary>
    /// Reports the package, not the lane's own EntityId, as the semantic element, and this value
    /// may be null.
    /// </summary>
    public override EntityId SemanticElementEntityId => PackageId;
  }
}
