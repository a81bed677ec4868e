/*
 * Holds one reference from a lane to a diagram node as a view model bound to
 * BlockDiagramLaneNodeReferenceViewData. CopyFromViewData loads NodeId and
 * NodeReferenceIntermediaryId from that data. CopyToViewData writes back only NodeId, so the
 * intermediary id flows one way. GetObservedEntityIds exposes the reference's own id and the node
 * id.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
  [ViewModel(typeof(BlockDiagramLaneNodeReferenceViewData))]
  public class BlockDiagramLaneNodeReferenceViewModel : NodeReferenceViewModel {
    private EntityId _nodeId;
    /// <summary>
    /// The value is stored and validated on every assignment, but PropertyChanged fires only when
    /// the node identity changes, ignoring version. Reassigning the same node with a newer version
    /// updates the field without notifying, and null to null raises nothing.
    /// </summary>
    public override EntityId NodeId {
      get => this._nodeId;
      set {
        var _oldValue = this._nodeId;
        this._nodeId = value;
        Validate();
        if (_oldValue == null && _nodeId != null
          || _oldValue != null && !_oldValue.EqualsIgnoreVersion(this._nodeId)) {
          FirePropertyChanged(nameof(NodeId));
        }
      }
    }

    private string _nodeReferenceIntermediaryId;
    public string NodeReferenceIntermediaryId {
      get => this._nodeReferenceIntermediaryId;
      set {
        if (_nodeReferenceIntermediaryId != value) {
          var _oldValue = this._nodeReferenceIntermediaryId;
          this._nodeReferenceIntermediaryId = value;
          // Validate runs before the notification, so validation errors are set by the time
          // listeners hear of the change.
          Validate();
          FirePropertyChanged(nameof(NodeReferenceIntermediaryId));
        }
      }
    }

    protected override void Validate() {
      ValidateNodeId();
      ValidateNodeReferenceIntermediaryId();
      
    }

    private void ValidateNodeId() {
      string _error = null;
      
      SetValidationError(nameof(NodeId), _error);
    }

    private void ValidateNodeReferenceIntermediaryId() {
      string _error = null;

      SetValidationError(nameof(NodeReferenceIntermediaryId), _error);
    }

    protected override void CopyFromViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramLaneNodeReferenceViewData)viewData;
      NodeId = _castViewData.NodeId;
      NodeReferenceIntermediaryId = _castViewData.NodeReferenceIntermediaryId;
      
    }

    protected override void CopyToViewData(ViewData viewData) {
      var _castViewData = (BlockDiagramLaneNodeReferenceViewData)viewData;
      _castViewData.NodeId = NodeId;
      
      
    }

    /// <summary>
    /// Yields ids lazily and skips nulls, so with EntityId set and NodeId null the sequence has one
    /// element.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds() {
      if (EntityId != null) {
        yield return EntityId;
      }
      if (NodeId != null) {
        yield return NodeId;
      }
    }
  }
}
