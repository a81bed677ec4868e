using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaCommonRouting
{
	/// <summary> This class provides common routing functionality. </summary>
	public static class CommonRouting
	{
		/// <summary> The method moves/resizes the region with respect to resize mode. </summary>
		/// <param name="regionToResizeOrMove"> The region to resize or move. </param>
		/// <param name="dx"> The change in x (referring to the CLONE - not the original on the canvas). </param>
		/// <param name="dy"> The change in y (referring to the CLONE - not the original on the canvas). </param>
		/// <param name="resizeMode"> The resize mode </param>
		public static void MoveResizeRegion(RegionViewModel regionToResizeOrMove, double dx, double dy, ResizeMode resizeMode)
		{
			// Top and Bottom resizes change only vertical extent, so a horizontal change is
			// ignored for them; the sign factors of the mode decide whether position, width or
			// both shift.
			if (dx != 0 && resizeMode != ResizeMode.Top && resizeMode != ResizeMode.Bottom)
			{
				regionToResizeOrMove.X += resizeMode.SignDX * dx;
				regionToResizeOrMove.DX += resizeMode.SignDWidth * dx;
			}
			// Left and Right resizes likewise ignore a vertical change.
			if (dy != 0 && resizeMode != ResizeMode.Left && resizeMode != ResizeMode.Right)
			{
				regionToResizeOrMove.Y += resizeMode.SignDY * dy;
				regionToResizeOrMove.DY += resizeMode.SignDHeight * dy;
			}
		}

		/// <summary> The method moves/resizes all specified lanes. </summary>
		/// <param name="parameters"> The enumerable (not yet evaluated!) of LaneResizeParams. </param>
		public static void MoveResizeLanes(IEnumerable<LaneResizeParam> parameters)
		{
			// The sequence is evaluated here, once, while lanes are being changed, so a lazy query
			// over lane positions sees the values already applied to earlier lanes.
			foreach (LaneResizeParam param in parameters)
			{
				MoveResizeLane(param);
			}
		}

		/// <summary> The method moves/resizes the lane according to specified parameter. </summary>
		/// <param name="param"> The the actual resize parameters. </param>
		public static void MoveResizeLane(LaneResizeParam param)
		{
			// A zero delta or a simple move leaves the lane untouched.
			if (param.Delta != 0 && param.Mode != ResizeMode.SimpleMove)
			{
				bool horizontal = param.Lane.Orientation == OrientationKind.Horizontal;
				// A horizontal lane only reacts to modes with a vertical component and a vertical
				// lane only to modes with a horizontal one, because Start and Width run across the
				// lane.
				if ((horizontal && param.Mode != ResizeMode.Left && param.Mode != ResizeMode.Right)
					  || (!horizontal && param.Mode != ResizeMode.Top && param.Mode != ResizeMode.Bottom))
				{
					double signDLocation;
					double signDSize;
					// For a horizontal lane, Start and Width map onto Y and height; otherwise onto
					// X and width.
					if (horizontal)
					{
						signDLocation = param.Mode.SignDY;
						signDSize = param.Mode.SignDHeight;
					}
					else
					{
						signDLocation = param.Mode.SignDX;
						signDSize = param.Mode.SignDWidth;
					}
					switch (param.Action)
					{
						case ResizeAction.Resize:
							param.Lane.Width += signDSize * param.Delta;
							break;
						case ResizeAction.Shift:
							param.Lane.Start += signDLocation * param.Delta;
							break;
						// Predecessors move opposite to the location sign, for example a delta of
						// 10 with sign 1 moves Start back by 10.
						case ResizeAction.InverseShift:
							param.Lane.Start -= signDLocation * param.Delta;
							break;
						case ResizeAction.ShiftAndResize:
							param.Lane.Start += signDLocation * param.Delta;
							param.Lane.Width += signDSize * param.Delta;
							break;
					}
				}
			}
		}

		/// <summary> Places a node relative to a fixed node without overlapping other nodes. </summary>
		/// <param name="fixedNode"> The fixed node. </param>
		/// <param name="nodeToPlace"> The node that should be placed. </param>
		/// <param name="nodeDirection"> The direction from the fixed node. </param>
		public static void PlaceNodeRelativeToFixedNode(GraphNodeViewModel fixedNode, GraphNodeViewModel nodeToPlace, Direction nodeDirection)
		{
			// The initial position only sets a starting point; the search afterwards may shift the
			// node further until it overlaps nothing.
			NodePositioner.MoveNodeToInitialPosition(fixedNode, nodeToPlace, nodeDirection);
			NodePositioner.PlaceNode(nodeToPlace, nodeDirection);
		}

		/// <summary> Checks if the specified node lies within a node. </summary>
		/// <param name="pseudoNode"> The multi edge pseudo node. </param>
		/// <returns> True if it lies within a node, false if it doesn't. </returns>
		public static bool LiesWithinSomeNode(MultiEdgePseudoNode pseudoNode)
		{
			// VisibleHeight is used instead of a full height, so only the visible part of a node
			// counts as covering the point.
			return pseudoNode.ParentDiagram.GetNodes().ToList().ConvertAll(n => new Rectangle(n.X, n.Y, n.Width, n.VisibleHeight))
																								 .Any(r => r.Contains(pseudoNode.Position, false));
		}

		/// <summary> Gets a default node for the method that checks the connection info constraint. </summary>
		/// <param name="edgePart"> The edge part. </param>
		/// <returns> Either the source node of the specified edge part or the multi edge pseudo node. </returns>
		public static GraphNodeViewModel GetDefaultNodeForConnectionInfo(GraphEdgePartViewModel edgePart)
		{
			GraphNodeViewModel defaultNode = null;
			if (edgePart is GraphEdgeViewModel)
			{
				GraphEdgeViewModel graphEdge = edgePart as GraphEdgeViewModel;
				defaultNode = graphEdge.IsMultiEdge ? graphEdge.GetCommonNode() : graphEdge.GetSourceNode();
			}
			else if (edgePart is MultiEdgeUniquePartViewModel)
			{
				defaultNode = ((MultiEdgeUniquePartViewModel)edgePart).GetUniqueNode();
			}
			else if (edgePart.IsTopmostSharedPart)
			{
				defaultNode = edgePart.Edge.GetCommonNode();
			}
			else if (edgePart is MultiEdgeSharedPartViewModel)
			{
				defaultNode = new MultiEdgePseudoNode((MultiEdgeSharedPartViewModel)edgePart);
			}
			// Stays null when the part matches none of the cases above.
			return defaultNode;
		}

		/// <summary> Moves the specified edge parts by business logic (not by determination of changes). </summary>
		/// <param name="edgePartsToMove"> The edge parts to move. </param>
		/// <param name="dx"> The change in x. </param>
		/// <param name="dy"> The change in y. </param>
		public static void MoveEdges(IEnumerable<GraphEdgePartViewModel> edgePartsToMove, double dx, double dy)
		{
			foreach (GraphEdgePartViewModel edgePart in edgePartsToMove)
			{
				// The waypoints are offset on a copy and then assigned back as a whole, so the
				// property setter runs with the new array.
				Position[] newWaypoints = (Position[])edgePart.WaypointsAsArray.Clone();
				foreach (Position waypoint in newWaypoints)
				{
					waypoint.Offset(dx, dy);
				}
				edgePart.WaypointsAsArray = newWaypoints;

				// Each label type is shifted only where ConsiderLabel allows it, so labels it
				// excludes stay where they are.
				if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Edge))
				{
					CommonLabelUtilities.OffsetLabel(edgePart, LabelType.Edge, dx, dy);
				}
				if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Common))
				{
					CommonLabelUtilities.OffsetLabel(edgePart, LabelType.Common, dx, dy);
				}
				if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source))
				{
					CommonLabelUtilities.OffsetLabel(edgePart, LabelType.Source, dx, dy);
				}
				if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target))
				{
					CommonLabelUtilities.OffsetLabel(edgePart, LabelType.Target, dx, dy);
				}
				if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Unique))
				{
					CommonLabelUtilities.OffsetLabel(edgePart, LabelType.Unique, dx, dy);
				}
			}
		}

	}
}
