using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
	/// <summary>
	/// Pseudo node that represents the fork point of a multi edge. Its position synchronizes with the position of the
	/// fork waypoint of the parent shared part.
	/// </summary>
	[ViewModel(typeof (ViewData))]
	public sealed partial class MultiEdgePseudoNode : GraphNodeViewModel
	{
		#region [Public Constructors]
		/// <summary>
		/// Constructor
		/// </summary>
		public MultiEdgePseudoNode(MultiEdgeSharedPartViewModel sharedPart)
		{
			// Reads the fork waypoint once, so X and Y come from the same snapshot; an empty
			// position gives (0, 0) when the shared part has no waypoints or no edge.
			Position forkWaypoint = sharedPart.ForkWaypoint;

			X = forkWaypoint.X;
			Y = forkWaypoint.Y;
			// Set before InitNew so anything run during initialization already sees the parent
			// shared part.
			ParentSharedPart = sharedPart;

			InitNew(null);
		}
		#endregion [Public Constructors]
		/// <summary>
		/// Gets the Position.
		/// </summary>
		public Position Position
		{
			// A new Position on each read, so changing the returned object never moves this node.
			get => new Position(X, Y);
		}

		/// <summary>
		/// Gets and sets the ParentSharedPart.
		/// </summary>
		public MultiEdgeSharedPartViewModel ParentSharedPart { get; private set; }

		/// <summary>
		/// Gets all relevant parts that follow this pseudo node.
		/// </summary>
		public IList<GraphEdgePartViewModel> FollowingParts =>
			ParentSharedPart == null
				? new List<GraphEdgePartViewModel>()
				: ParentSharedPart.UniqueParts.Cast<GraphEdgePartViewModel>()
					.Concat(ParentSharedPart.FollowingSharedParts.Cast<GraphEdgePartViewModel>())
					.ToList();

		/// <summary>
		/// Returns all connected edge parts (including the parent share part, if any)
		/// </summary>
		public IList<GraphEdgePartViewModel> AllConnectedParts =>
			ParentSharedPart == null
				? new List<GraphEdgePartViewModel>()
				: new List<GraphEdgePartViewModel>(FollowingParts) { ParentSharedPart };

		#region [ViewModel Properties]


		/// <summary>
		/// Gets and sets the X.
		/// </summary>
		public override double X { get; set; }

		/// <summary>
		/// Gets and sets the Y.
		/// </summary>
		public override double Y { get; set; }

		/// <summary>
		/// Gets the Width, which is always 0.
		/// </summary>
		public override double Width
		{
			// A pseudo node has no extent; its position is the fork point itself.
			get => 0;
			// Setter ignored on purpose, so a layout or binding that writes a size leaves the node
			// at zero size.
			set { }
		}

		/// <summary>
		/// Gets the Height, which is always 0.
		/// </summary>
		public override double Height
		{
			get => 0;
			set { }
		}

		/// <summary>
		/// Gets the CornerMargin.
		/// </summary>
		public override double CornerMargin => 0;

		/// <summary>
		/// Gets the IntermediaryId, which is always null.
		/// </summary>
		public override string IntermediaryId
		{
			// A pseudo node is never stored, so it has no intermediary id and writes are
			// discarded.
			get => null;
			set { }
		}


		#endregion [ViewModel Properties]
	}
}
