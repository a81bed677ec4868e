using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.RiaFramework.RiaDiagram
{
	/// <summary>
	/// A part of a multi edge that - by definition - descends from a multi-edge's source shared part 
	/// via automatic part splits whenever there are non-edge-specific waypoints shared by successive edge splits.
	/// </summary>
	public abstract partial class MultiEdgeUniquePartViewModel : GraphEdgePartViewModel
	{
		/// <summary>
		/// Constructor
		/// </summary>
		protected MultiEdgeUniquePartViewModel()
		{
			// Label coordinates must stay whole numbers; each change is checked as soon as it is
			// announced.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(UniqueLabelX))
					AssertIsInteger(UniqueLabelX);
				if (e.PropertyName == nameof(UniqueLabelY))
					AssertIsInteger(UniqueLabelY);
			};
		}

		/// <summary>
		/// The IntermediaryId value of the corresponding semantic element or the semantic parent element, if any,
		/// before the root NgArrowDescendant that new data are stored into has been saved into the database.
		/// </summary>
		public virtual string UniqueNodeIntermediaryId { get; set; }

		/// <summary>
		/// The coordinates of the top-left corner of the part's unique label (if its visible and followed by another 
		/// shared part).
		/// </summary>
		public abstract double UniqueLabelX { get; set; }
		/// <summary>
		/// The y-coordinates of the top-left corner of the part's unique label (if its visible and followed by another 
		/// shared part).
		/// </summary>
		public abstract double UniqueLabelY { get; set; }
		/// <summary>
		/// The height of the part's unique label, note: this is calculated in the GUI on basis of the
		/// parameter, non-layout relevant
		/// </summary>
		public double UniqueLabelHeight { get; set; }

		/// <summary>
		/// The width of the part's unique label, note: this is calculated in the GUI on basis of the
		/// parameter, non-layout relevant
		/// </summary>
		public double UniqueLabelWidth { get; set; }

		/// <summary>
		/// Sets whether a unique part's label is visible (if its visible and followed by another shared part).
		/// </summary>
		public abstract bool IsUniqueLabelVisible { get; set; }

		/// <summary>
		/// The ID of the node that this unique part ends at. Note that no unique part has an edge (meaning: a 
		/// TargetEdge with a continuing-part source point that is not a bridging point) as its source. So this node 
		/// must always be either a target template instance or a target anchor that is not the owner of this part's 
		/// multi-edge's parent tentative part. Note that this property is ignored if this part is the target part and 
		/// the multi-edge's tentative part's target anchor is the end of the edge or does not exist at all.
		/// </summary>
		public abstract EntityId UniqueNodeId { get; set; }

		/// <summary>
		/// Sets the position of the label (if its visible) branching out from the shared part that this part descends 
		/// from.
		/// </summary>
		public abstract LabelAnchorKind UniqueLabelAnchor { get; set; }

		/// <summary>
		/// A semantic element displayed by the unique part (the one that this part ends at). This element could either 
		/// be a template instance, which in turn references a diagram element type, or a diagram element. Note that the 
		/// part has does not need to display a semantic element (e.g. if this part ends at a target anchor 
		/// that is not connected).
		/// </summary>
		public virtual ViewModel SemanticElement
		{
			// The base type shows no semantic element: it always reads null and discards writes,
			// so subclasses that display one must override both.
			get => null;
			set { }
		}

		/// <summary>
		/// Returns the corresponding node from the given set of node candidates. Returns null if no corresponding node 
		/// is found.
		/// </summary>
		public GraphNodeViewModel GetUniqueNode(IList<GraphNodeViewModel> nodeCandidates)
		{
			// A null candidate list means search all nodes; the overload with no arguments does
			// the same.
			if (nodeCandidates == null)
			{
				return GetUniqueNode(GetAllNodes());
			}
			// Matches on entity id, ignoring version, or else on intermediary id, which covers
			// nodes not yet saved; both sides of a check must be non-null, so two null ids never
			// match. The first match in list order wins.
			return nodeCandidates.FirstOrDefault(n => n.EntityId != null && UniqueNodeId != null && n.EntityId.EqualsIgnoreVersion(UniqueNodeId) ||
				                                          n.IntermediaryId != null && UniqueNodeIntermediaryId != null && n.IntermediaryId == UniqueNodeIntermediaryId);
		}

		/// <summary>
		/// Returns the corresponding node from all nodes. Returns null if no corresponding node 
		/// is found.
		/// </summary>
		public GraphNodeViewModel GetUniqueNode()
		{
			// Same matching rule as the overload that takes candidates; keep the two in step.
			return
				GetAllNodes().FirstOrDefault(n => n.EntityId != null && UniqueNodeId != null && n.EntityId.EqualsIgnoreVersion(UniqueNodeId) ||
				                                  n.IntermediaryId != null && UniqueNodeIntermediaryId != null && n.IntermediaryId == UniqueNodeIntermediaryId);
		}
	}
}
