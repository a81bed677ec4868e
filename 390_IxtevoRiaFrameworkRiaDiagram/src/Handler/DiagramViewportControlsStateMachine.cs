/*
 * Turns key presses and left-button releases on diagram toolbar controls into viewport changes and
 * bulk edits of the selected nodes. Each command is one static instance holding its command name,
 * and both event handlers switch on that name, acting only when the event's view model is a
 * DiagramViewModel. Viewport commands recompute Zoom, ViewportX and ViewportY from the diagram's
 * bounding rectangle and the toolbar width. Align, distribute and resize commands compute one
 * target position per node and push it out of, or clamp it inside, regions. They then hand the
 * whole batch to PerformRouting, which moves each node through a ResizeMoveNodeStateMachine and
 * reroutes the affected edges once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	/// <summary>
	/// Instances can only be made through the static fields below because the constructor is
	/// private, so a handler's behaviour is fixed by the command name it was built with.
	/// </summary>
	public class DiagramViewportControlsStateMachine : BaseSemanticStateMachine
	{
		/// <summary>
		/// Event data for a left-button release; the viewport width and height are what the centre
		/// and fit commands use to place the diagram.
		/// </summary>
		public class LeftButtonUpEventParams : BaseSemanticEventParams
		{
			public SemanticModifierKeys SemanticModifierKeys { get; set; }

			public double ViewportWidth { get; set; }

			public double ViewportHeight { get; set; }

			public double DiagramWidth { get; set; }

			public double DiagramHeight { get; set; }
		}

		/// <summary>
		/// Same data as LeftButtonUpEventParams plus the pressed key, which KeyDown checks before
		/// doing anything.
		/// </summary>
		public class KeyDownEventParams : BaseSemanticEventParams
		{
			public SemanticModifierKeys SemanticModifierKeys { get; set; }

			public double ViewportWidth { get; set; }

			public double ViewportHeight { get; set; }

			public double DiagramWidth { get; set; }

			public double DiagramHeight { get; set; }

			public Key Key { get; set; }
		}

		/// <summary>
		/// Each string must match a case label in KeyDown or LeftButtonUp. A name with no matching
		/// case falls through the switch, does nothing, and is still reported as handled.
		/// </summary>
		public static readonly DiagramViewportControlsStateMachine ViewportSettingsCommand =
			new DiagramViewportControlsStateMachine("ViewportSettingsCommand");

		public static readonly DiagramViewportControlsStateMachine ViewportCenterCommand =
			new DiagramViewportControlsStateMachine("ViewportCenterCommand");

		public static readonly DiagramViewportControlsStateMachine ViewportOneToOneCommand =
			new DiagramViewportControlsStateMachine("ViewportOneToOneCommand");

		public static readonly DiagramViewportControlsStateMachine ViewportFitToScreenCommand =
			new DiagramViewportControlsStateMachine("ViewportFitToScreenCommand");

		public static readonly DiagramViewportControlsStateMachine ViewportExportCommand =
		new DiagramViewportControlsStateMachine("ViewportExportCommand");

		public static readonly DiagramViewportControlsStateMachine ArrangeSelectedNodesLeftCommand =
			new DiagramViewportControlsStateMachine("ArrangeSelectedNodesLeftCommand");

		public static readonly DiagramViewportControlsStateMachine ArrangeSelectedNodesRightCommand =
			new DiagramViewportControlsStateMachine("ArrangeSelectedNodesRightCommand");

		public static readonly DiagramViewportControlsStateMachine ArrangeSelectedNodesTopCommand =
			new DiagramViewportControlsStateMachine("ArrangeSelectedNodesTopCommand");

		public static readonly DiagramViewportControlsStateMachine ArrangeSelectedNodesBottomCommand =
			new DiagramViewportControlsStateMachine("ArrangeSelectedNodesBottomCommand");

		public static readonly DiagramViewportControlsStateMachine ArrangeSelectedNodesHorizontalCenterCommand =
			new DiagramViewportControlsStateMachine("ArrangeSelectedNodesHorizontalCenterCommand");

		public static readonly DiagramViewportControlsStateMachine ArrangeSelectedNodesVerticalCenterCommand =
			new DiagramViewportControlsStateMachine("ArrangeSelectedNodesVerticalCenterCommand");

		public static readonly DiagramViewportControlsStateMachine DistributeSelectedNodesHorizontalCenterCommand =
			new DiagramViewportControlsStateMachine("DistributeSelectedNodesHorizontalCenterCommand");

		public static readonly DiagramViewportControlsStateMachine DistributeSelectedNodesVerticalCenterCommand =
			new DiagramViewportControlsStateMachine("DistributeSelectedNodesVerticalCenterCommand");

		public static readonly DiagramViewportControlsStateMachine ResizeSelectedNodesMinWidthCommand =
			new DiagramViewportControlsStateMachine("ResizeSelectedNodesMinWidthCommand");

		public static readonly DiagramViewportControlsStateMachine ResizeSelectedNodesMaxWidthCommand =
			new DiagramViewportControlsStateMachine("ResizeSelectedNodesMaxWidthCommand");

		public static readonly DiagramViewportControlsStateMachine ResizeSelectedNodesMinHeightCommand =
			new DiagramViewportControlsStateMachine("ResizeSelectedNodesMinHeightCommand");

		public static readonly DiagramViewportControlsStateMachine ResizeSelectedNodesMaxHeightCommand =
			new DiagramViewportControlsStateMachine("ResizeSelectedNodesMaxHeightCommand");

		/// <summary>
		/// Set once by the constructor and compared against the case labels on every event.
		/// </summary>
		private readonly string _commandToExecute;

		private DiagramViewModel _diagram;

		public override bool IsEnabledOnRevisionViews => true;

		private DiagramViewportControlsStateMachine(string commandToExecute)
		{
			_commandToExecute = commandToExecute;
		}

		[SemanticEventHandler(SemanticEvents.KeyDown)]
		public override HandlerResponse KeyDown(BaseSemanticEventParams semanticEventParams)
		{
			KeyDownEventParams eventParams = semanticEventParams as KeyDownEventParams;

			// Events from any other view model are returned unhandled so they can reach another
			// handler.
			if (!(eventParams.ViewModel is DiagramViewModel))
				return HandlerResponse.Unhandled;

			// Don't fall through space key by accident, returning unhandled in this case fall through the key to parent canvas
			if (eventParams.Key != Key.Return && eventParams.Key != Key.Return && eventParams.Key != Key.Space)
				return HandlerResponse.Unhandled;

			var diagramViewModel = (DiagramViewModel)eventParams.ViewModel;

			// Only the viewport commands react to keys. Any other command name falls through, and
			// the key is still reported handled, so it does not reach the parent canvas.
			switch (_commandToExecute)
			{
				case "ViewportCenterCommand":
					CenterViewport(eventParams, diagramViewModel);
					break;

				case "ViewportOneToOneCommand":
					// Shifts the viewport origin by half the viewport size times (Zoom - 1) before
					// resetting the zoom. For example, width 800 at Zoom 2 lowers ViewportX by
					// 400, while at Zoom 1 nothing shifts.
					diagramViewModel.ViewportX -= eventParams.ViewportWidth / 2 * (diagramViewModel.Zoom - 1);
					diagramViewModel.ViewportY -= eventParams.ViewportHeight / 2 * (diagramViewModel.Zoom - 1);
					diagramViewModel.Zoom = 1;
					break;

				case "ViewportFitToScreenCommand":
					FitViewportToDiagram(eventParams, diagramViewModel);
					break;

				case "ViewportSettingsCommand":
					break;
				case "ViewportExportCommand":
					break;
			}
			return HandlerResponse.Handled;
		}

		[SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
		public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
		{
			LeftButtonUpEventParams eventParams = semanticEventParams as LeftButtonUpEventParams;

			if (!(eventParams.ViewModel is DiagramViewModel))
				return HandlerResponse.Unhandled;

			var diagramViewModel = (DiagramViewModel)eventParams.ViewModel;

			// Unlike KeyDown, this switch also dispatches the align, distribute and resize
			// commands, which all work on the diagram's current selection.
			switch (_commandToExecute)
			{
				case "ViewportCenterCommand":
					CenterViewport(eventParams, diagramViewModel);
					break;

				case "ViewportOneToOneCommand":
					diagramViewModel.ViewportX -= eventParams.ViewportWidth / 2 * (diagramViewModel.Zoom - 1);
					diagramViewModel.ViewportY -= eventParams.ViewportHeight / 2 * (diagramViewModel.Zoom - 1);
					diagramViewModel.Zoom = 1;
					break;

				case "ViewportFitToScreenCommand":
					FitViewportToDiagram(eventParams, diagramViewModel);
					break;

				case "ArrangeSelectedNodesLeftCommand":
					ArrangeNodes(diagramViewModel, NodeAlignmentKind.AlignLeft);
					break;

				case "ArrangeSelectedNodesHorizontalCenterCommand":
					ArrangeNodes(diagramViewModel, NodeAlignmentKind.AlignHorizontalCenter);
					break;

				case "ArrangeSelectedNodesRightCommand":
					ArrangeNodes(diagramViewModel, NodeAlignmentKind.AlignRight);
					break;

				case "ArrangeSelectedNodesTopCommand":
					ArrangeNodes(diagramViewModel, NodeAlignmentKind.AlignTop);
					break;

				case "ArrangeSelectedNodesVerticalCenterCommand":
					ArrangeNodes(diagramViewModel, NodeAlignmentKind.AlignVerticalCenter);
					break;

				case "ArrangeSelectedNodesBottomCommand":
					ArrangeNodes(diagramViewModel, NodeAlignmentKind.AlignBottom);
					break;

				case "DistributeSelectedNodesHorizontalCenterCommand":
					DistributeNodes(diagramViewModel, NodeAlignmentKind.DistributeHorizontal);
					break;

				case "DistributeSelectedNodesVerticalCenterCommand":
					DistributeNodes(diagramViewModel, NodeAlignmentKind.DistributeVertical);
					break;

				case "ResizeSelectedNodesMinWidthCommand":
					ResizeNodes(diagramViewModel, NodeResizeKind.ResizeMinWidth);
					break;

				case "ResizeSelectedNodesMaxWidthCommand":
					ResizeNodes(diagramViewModel, NodeResizeKind.ResizeMaxWidth);
					break;

				case "ResizeSelectedNodesMinHeightCommand":
					ResizeNodes(diagramViewModel, NodeResizeKind.ResizeMinHeight);
					break;

				case "ResizeSelectedNodesMaxHeightCommand":
					ResizeNodes(diagramViewModel, NodeResizeKind.ResizeMaxHeight);
					break;

				case "ViewportSettingsCommand":
					break;
			}
			return HandlerResponse.Handled;
		}

		/// <summary>
		/// These overloads only take the viewport size out of either event type, so both handlers
		/// share one calculation.
		/// </summary>
		private void FitViewportToDiagram(KeyDownEventParams eventParams, DiagramViewModel diagramViewModel)
		{
			FitViewportToDiagram(diagramViewModel, eventParams.ViewportWidth, eventParams.ViewportHeight);
		}

		private void FitViewportToDiagram(LeftButtonUpEventParams eventParams, DiagramViewModel diagramViewModel)
		{
			FitViewportToDiagram(diagramViewModel, eventParams.ViewportWidth, eventParams.ViewportHeight);
		}

		/// <summary>
		/// Picks the largest zoom at which the bounding rectangle fits both the viewport height and
		/// the width left over after the toolbar, then centres it. Example: viewport 1000x600,
		/// toolbar 100, bounds 450x200 at (50,20) give zooms 2 and 3, so zoom 2, deltaX 0, deltaY
		/// 100, ViewportX 0 and ViewportY -60.
		/// </summary>
		private void FitViewportToDiagram(DiagramViewModel diagramViewModel, double viewportWidth, double viewportHeight)
		{
			Rectangle boundingRectangle = diagramViewModel.GetBoundingRectangleWithClearance();

			// An empty diagram has a zero-sized rectangle, and dividing by it would give an
			// infinite zoom, so the viewport is left unchanged.
			if (boundingRectangle.Width == 0 || boundingRectangle.Height == 0) return;

			double toolbarWidth = diagramViewModel.ActualToolbarWidth;

			var horizontalZoom = (viewportWidth - toolbarWidth) / boundingRectangle.Width;
			var verticalZoom = viewportHeight / boundingRectangle.Height;
			var zoom = Math.Min(horizontalZoom, verticalZoom);

			diagramViewModel.Zoom = zoom;

			// Bounds are scaled by the new zoom so they are in the same screen units as the
			// viewport size.
			var diagramX = boundingRectangle.X * zoom;
			var diagramY = boundingRectangle.Y * zoom;
			var diagramWidth = boundingRectangle.Width * zoom;
			var diagramHeight = boundingRectangle.Height * zoom;

			var deltaX = (viewportWidth - toolbarWidth - diagramWidth) / 2;
			var deltaY = (viewportHeight - diagramHeight) / 2;

			// With this origin, diagramX minus ViewportX equals toolbarWidth plus deltaX, so the
			// diagram lands centred in the area past the toolbar.
			diagramViewModel.ViewportX = diagramX - deltaX - toolbarWidth;
			diagramViewModel.ViewportY = diagramY - deltaY;
		}

		private void CenterViewport(KeyDownEventParams eventParams, DiagramViewModel diagramViewModel)
		{
			CenterViewport(diagramViewModel, eventParams.ViewportWidth, eventParams.ViewportHeight);
		}

		private void CenterViewport(LeftButtonUpEventParams eventParams, DiagramViewModel diagramViewModel)
		{
			CenterViewport(diagramViewModel, eventParams.ViewportWidth, eventParams.ViewportHeight);
		}

		/// <summary>
		/// Same placement as FitViewportToDiagram but keeps the current Zoom, so a diagram larger
		/// than the viewport gives a negative delta and overhangs equally on both sides.
		/// </summary>
		private void CenterViewport(DiagramViewModel diagramViewModel, double viewportWidth, double viewportHeight)
		{
			Rectangle boundingRectangle = diagramViewModel.GetBoundingRectangleWithClearance();

			if (boundingRectangle.Width == 0 || boundingRectangle.Height == 0) return;

			double toolbarWidth = diagramViewModel.ActualToolbarWidth;

			var diagramX = boundingRectangle.X * diagramViewModel.Zoom;
			var diagramY = boundingRectangle.Y * diagramViewModel.Zoom;
			var diagramWidth = boundingRectangle.Width * diagramViewModel.Zoom;
			var diagramHeight = boundingRectangle.Height * diagramViewModel.Zoom;

			var deltaX = (viewportWidth - toolbarWidth - diagramWidth) / 2;
			var deltaY = (viewportHeight - diagramHeight) / 2;

			diagramViewModel.ViewportX = diagramX - deltaX - toolbarWidth;
			diagramViewModel.ViewportY = diagramY - deltaY;
		}

		/// <summary>
		/// Spaces the selected nodes evenly along one axis, keeping the first node's start and each
		/// node's position on the other axis.
		/// </summary>
		private void DistributeNodes(DiagramViewModel diagramViewModel, NodeAlignmentKind distributionKind)
		{
			// The mask lists the kinds that work on the X axis; any other kind distributes along
			// Y.
			var isHorizontal = ((NodeAlignmentKind.AlignHorizontalCenter | NodeAlignmentKind.AlignRight |
								NodeAlignmentKind.DistributeHorizontal | NodeAlignmentKind.AlignLeft) & distributionKind) > 0;

			// Only distribute kinds are accepted; align kinds passed here leave the diagram
			// unchanged.
			if ((distributionKind & NodeAlignmentKind.Distribute) == 0) return;

			IList<GraphNodeViewModel> nodesToArrange = diagramViewModel.GetDiagramSelectedNodes();
			// One node or none has nothing to space out.
			if (nodesToArrange.Count() < 2) return;

			// Region bounds are copied into rectangles so the collision checks in
			// GetRegionFreePosition can test node rectangles against them.
			var regions = diagramViewModel.GetRegions().Select(r => new Rectangle(r.X, r.Y, r.DX, r.DY)).ToList();

			// Nodes are placed in the order of their start on the axis, with the other axis
			// breaking ties so equal starts keep a stable order.
			nodesToArrange = isHorizontal
				? nodesToArrange.OrderBy(n => n.X).ThenBy(n => n.Y).ToList()
				: nodesToArrange.OrderBy(n => n.Y).ThenBy(n => n.X).ToList();

			var areaStart = nodesToArrange.Min(n => isHorizontal ? n.X : n.Y);
			var areaEnd = nodesToArrange.Max(n => isHorizontal ? n.X + n.Width : n.Y + n.VisibleHeight);

			var nodesLength = nodesToArrange.Sum(n => isHorizontal ? n.Width : n.VisibleHeight); ;

			// The gap is the unused span shared between the n-1 gaps, but at least 20. Example:
			// widths 50, 50, 50 at X 0, 100, 300 give span 350, total 150 and gap 100, so the
			// targets are 0, 150 and 300. Overlapping nodes get the 20 minimum, and the row can
			// then run past the old end.
			var space = Math.Max(20, (areaEnd - areaStart - nodesLength) / (nodesToArrange.Count() - 1));

			double currentDistributionPosition = areaStart;

			var nodesToRoute = new List<Tuple<GraphNodeViewModel, Position>>();
			foreach (var nodeContext in nodesToArrange)
			{
				// align diagram relative position
				var deltaX = currentDistributionPosition - (isHorizontal ? nodeContext.X : nodeContext.Y);

				// Adding the delta back to the node's coordinate makes this equal
				// currentDistributionPosition, whichever axis is used.
				var yPos = (isHorizontal ? nodeContext.X : nodeContext.Y) + deltaX;
				// The target may still be pushed out of, or kept inside, a region by
				// GetNewPosition; truncation keeps it a whole number.
				var newXPos = isHorizontal ? Math.Truncate(GetNewPosition(diagramViewModel, nodeContext, yPos, distributionKind, regions)) : nodeContext.X;
				var newYPos = isHorizontal
								? nodeContext.Y
								: Math.Truncate(GetNewPosition(diagramViewModel, nodeContext, yPos, distributionKind, regions));

				// The cursor advances by the node's current length plus the gap, so later targets
				// do not depend on where region handling moved this node.
				currentDistributionPosition += (isHorizontal ? nodeContext.Width : nodeContext.VisibleHeight) + space;

				nodesToRoute.Add(new Tuple<GraphNodeViewModel, Position>(nodeContext, new Position(newXPos, newYPos)));
			}

			// A plain move is used because distributing only changes positions, never sizes.
			var moveStateMachine = ResizeMoveNodeStateMachine.SimpleMove;

			PerformRouting(diagramViewModel, nodesToRoute, moveStateMachine);
		}

		/// <summary>
		/// Makes the qualifying selected nodes equal in width or height, taking either the smallest
		/// or largest current size but never less than the largest minimum among them.
		/// </summary>
		private void ResizeNodes(DiagramViewModel diagramViewModel, NodeResizeKind resizeKind)
		{
			var isWidth = (resizeKind & NodeResizeKind.Width) > 0;
			// Subnodes, port nodes and tiny nodes are skipped, and for height changes only
			// expanded nodes are kept.
			var nodesToArrange = diagramViewModel.GetDiagramSelectedNodes()
												 .Where(node => IsResizeableNode(node) && AcceptsResize(node, isWidth))
												 .ToList();

			// Loops over a copy so nodes can be removed from the working list during the loop.
			foreach (var selectedNode in nodesToArrange.ToList())
			{
				// Nodes that expose a public Int64 Orientation property are filtered by it:
				// orientation 0 drops the node from width resizes, and any other value drops it
				// from height resizes.
				var propInfo = selectedNode.GetType().GetProperty("Orientation", typeof(Int64));
				if (propInfo != null)
				{
					var orientation = (Int64)propInfo.GetValue(selectedNode, null);
					if ((orientation == 0 && isWidth) ||
						(orientation != 0 && !isWidth))
					{
						nodesToArrange.Remove(selectedNode);
					}
				}
			}

			// At least two nodes must remain after filtering, or there is nothing to equalise.
			if (nodesToArrange.Count < 2) return;

			// Example: widths 80, 120 and 100 with a largest MinWidth of 60 give 80 for
			// ResizeMinWidth and 120 for ResizeMaxWidth. A largest MinWidth of 90 would raise the
			// min result to 90.
			double maxLength;
			switch (resizeKind)
			{
				case NodeResizeKind.ResizeMinWidth:
					maxLength = nodesToArrange.Min(node => node.Width);
					maxLength = Math.Max(maxLength, nodesToArrange.Max(node => node.MinWidth));
					break;
				case NodeResizeKind.ResizeMaxWidth:
					maxLength = nodesToArrange.Max(node => node.Width);
					maxLength = Math.Max(maxLength, nodesToArrange.Max(node => node.MinWidth));
					break;
				case NodeResizeKind.ResizeMinHeight:
					maxLength = nodesToArrange.Min(node => node.IsExpanded ? node.VisibleHeight : node.CollapsedHeight);
					maxLength = Math.Max(maxLength, nodesToArrange.Max(node => node.MinExpandedHeight));
					break;
				case NodeResizeKind.ResizeMaxHeight:
					maxLength = nodesToArrange.Max(node => node.IsExpanded ? node.VisibleHeight : node.CollapsedHeight);
					maxLength = Math.Max(maxLength, nodesToArrange.Max(node => node.MinExpandedHeight));
					break;
				default:
					return;
			}

			var nodesToRoute = new List<Tuple<GraphNodeViewModel, Position>>();
			var regions = diagramViewModel.GetRegions().Select(r => new Rectangle(r.X, r.Y, r.DX, r.DY)).ToList();

			foreach (var nodeContext in nodesToArrange)
			{
				double delta, desiredPosition;

				// A region rectangle is only looked up when the diagram has regions; without one,
				// the region-free search below is used instead of clamping.
				Rectangle regionRect = regions.Any() ? diagramViewModel.GetNodeRegionOrLaneSize(nodeContext) : null;

				if (isWidth)
				{
					// The target is the node's start shifted by the size difference, and it is
					// handed to the Right or Bottom resize machine as the position to move to.
					// Example: width 80 resized to 120 gives delta 40 and target X + 40.
					delta = maxLength - nodeContext.Width;
					desiredPosition = nodeContext.X + delta;

					var regionEnd = regionRect == null ? desiredPosition : (regionRect.X + regionRect.Width - 1);

					// Only growing nodes are checked, because shrinking cannot push a node into a
					// region or past its enclosing region's far edge.
					if (delta >= 0)
					{
						desiredPosition = regionRect == null
							? GetRegionFreePosition(nodeContext, desiredPosition, regions, true)
							: Math.Min(desiredPosition, regionEnd - nodeContext.Width);
					}

					nodesToRoute.Add(new Tuple<GraphNodeViewModel, Position>(nodeContext, new Position(desiredPosition, nodeContext.Y)));
				}
				else
				{
					delta = maxLength - nodeContext.VisibleHeight;
					desiredPosition = nodeContext.Y + delta;

					var regionEnd = regionRect == null ? desiredPosition : (regionRect.Y + regionRect.Height - 1);

					if (delta >= 0)
					{
						desiredPosition = regionRect == null
							? GetRegionFreePosition(nodeContext, desiredPosition, regions, false)
							: Math.Min(desiredPosition, regionEnd - nodeContext.VisibleHeight);
					}

					nodesToRoute.Add(new Tuple<GraphNodeViewModel, Position>(nodeContext, new Position(nodeContext.X, desiredPosition)));
				}
			}

			// Width changes go through the Right machine and height changes through the Bottom
			// machine.
			var moveStateMachine = isWidth
									? ResizeMoveNodeStateMachine.Right
									: ResizeMoveNodeStateMachine.Bottom;

			PerformRouting(diagramViewModel, nodesToRoute, moveStateMachine);
		}

		/// <summary>
		/// Lines the selected nodes up on one edge or centre line, moving each node along one axis
		/// only.
		/// </summary>
		private void ArrangeNodes(DiagramViewModel diagramViewModel, NodeAlignmentKind alignment)
		{
			if ((alignment & NodeAlignmentKind.Align) == 0) return;

			IList<GraphNodeViewModel> nodesToArrange = diagramViewModel.GetDiagramSelectedNodes();
			if (nodesToArrange.Count() < 2) return;

			var regions = diagramViewModel.GetRegions().Select(r => new Rectangle(r.X, r.Y, r.DX, r.DY)).ToList();

			double maxAlign = 0;
			var isHorizontalAlign = false;
			// Left and top take the smallest start, right and bottom take the largest end, and the
			// centre kinds take the middle of the whole span. Any kind not listed leaves maxAlign
			// at 0 and treats the axis as vertical.
			switch (alignment)
			{
				case NodeAlignmentKind.AlignLeft:
					isHorizontalAlign = true;
					nodesToArrange = nodesToArrange.OrderBy(n => n.X).ToList();
					maxAlign = nodesToArrange.First().DiagramRelativeX;
					break;

				// Example: nodes spanning X 0 to 300 give a centre of 150, and GetNewPosition then
				// places a 60-wide node at 120.
				case NodeAlignmentKind.AlignHorizontalCenter:
					isHorizontalAlign = true;
					var nodesStart = nodesToArrange.Min(n => n.X);
					var nodesEnd = nodesToArrange.Max(n => n.X + n.Width);
					maxAlign = (nodesStart + nodesEnd) / 2;
					break;

				case NodeAlignmentKind.AlignRight:
					isHorizontalAlign = true;
					nodesToArrange = nodesToArrange.OrderByDescending(n => n.X + n.Width).ToList();
					var nodeContext = nodesToArrange.First();
					maxAlign = nodeContext.X + nodeContext.Width;
					break;

				case NodeAlignmentKind.AlignTop:
					nodesToArrange = nodesToArrange.OrderBy(n => n.Y).ToList();
					maxAlign = nodesToArrange.First().DiagramRelativeY;
					break;

				case NodeAlignmentKind.AlignVerticalCenter:
					var nodeStarts = nodesToArrange.Min(n => n.Y);
					var nodeEnds = nodesToArrange.Max(n => n.Y + n.VisibleHeight);
					maxAlign = (nodeStarts + nodeEnds) / 2;
					break;

				case NodeAlignmentKind.AlignBottom:
					nodesToArrange = nodesToArrange.OrderByDescending(n => n.Y + n.VisibleHeight).ToList();
					var nodeContextBottom = nodesToArrange.First();
					maxAlign = nodeContextBottom.Y + nodeContextBottom.VisibleHeight;
					break;
			}

			// Truncating the shared line means every node is measured against the same
			// whole-number coordinate.
			maxAlign = Math.Truncate(maxAlign);

			var nodesToRoute = new List<Tuple<GraphNodeViewModel, Position>>();
			foreach (var nodeContext in nodesToArrange)
			{
				double newPosition;

				if (isHorizontalAlign)
				{
					// align diagram relative position
					newPosition = Math.Truncate(GetNewPosition(diagramViewModel, nodeContext, maxAlign, alignment, regions));
					nodesToRoute.Add(new Tuple<GraphNodeViewModel, Position>(nodeContext, new Position(newPosition, nodeContext.Y)));
				}
				else
				{
					// align diagram relative position
					newPosition = Math.Truncate(GetNewPosition(diagramViewModel, nodeContext, maxAlign, alignment, regions));
					nodesToRoute.Add(new Tuple<GraphNodeViewModel, Position>(nodeContext, new Position(nodeContext.X, newPosition)));
				}
			}

			var moveStateMachine = ResizeMoveNodeStateMachine.SimpleMove;
			PerformRouting(diagramViewModel, nodesToRoute, moveStateMachine);
		}

		/// <summary>
		/// Turns a shared alignment line into one node's start coordinate. Inside a region the
		/// result is clamped to the region's inner borders; outside, it is moved off any region it
		/// would overlap.
		/// </summary>
		private double GetNewPosition(DiagramViewModel diagram, GraphNodeViewModel contextNode, double desiredPosition, NodeAlignmentKind nodeAlignment, IList<Rectangle> regions)
		{
			var regionRect = regions.Any() ? diagram.GetNodeRegionOrLaneSize(contextNode) : null;
			var isHorizontal = ((NodeAlignmentKind.AlignHorizontalCenter | NodeAlignmentKind.AlignRight |
								NodeAlignmentKind.DistributeHorizontal | NodeAlignmentKind.AlignLeft) & nodeAlignment) > 0;
			// The region's borders are pulled in by 1 on each side, so a node clamped to them
			// never sits on the region edge.
			var regionStart = regionRect == null ? desiredPosition : (isHorizontal ? regionRect.X : regionRect.Y) + 1;
			var regionEnd = regionRect == null ? desiredPosition : (isHorizontal ? regionRect.X + regionRect.Width : regionRect.Y + regionRect.Height) - 1;
			var size = (isHorizontal ? contextNode.Width : contextNode.VisibleHeight);

			switch (nodeAlignment)
			{
				case NodeAlignmentKind.AlignTop:
				case NodeAlignmentKind.AlignLeft:
					return regionRect == null
						? GetRegionFreePosition(contextNode, desiredPosition, regions, isHorizontal)
						: Math.Max(desiredPosition, regionStart);

				case NodeAlignmentKind.AlignBottom:
				case NodeAlignmentKind.AlignRight:
					// For right and bottom, the desired value is the node's far edge, so the
					// node's size is subtracted to get its start.
					return regionRect == null
						? GetRegionFreePosition(contextNode, desiredPosition - size, regions, isHorizontal)
						: Math.Min(desiredPosition, regionEnd) - size;

				case NodeAlignmentKind.AlignHorizontalCenter:
				case NodeAlignmentKind.AlignVerticalCenter:
				case NodeAlignmentKind.DistributeHorizontal:
				case NodeAlignmentKind.DistributeVertical:
					// Distribute already passes a start coordinate, while centre kinds pass a
					// centre line and need half the size taken off.
					var nodePosition = (nodeAlignment & NodeAlignmentKind.Distribute) > 0 ? desiredPosition : desiredPosition - (size / 2);

					if (regionRect == null)
						return GetRegionFreePosition(contextNode, nodePosition, regions, isHorizontal);

					// The two borders clamp the start between regionStart and regionEnd - size.
					// Example: region X 100 and width 200 give borders 101 and 299. A 50-wide node
					// centred at 80 would start at 55 and is raised to 101.
					var lowerRegionBorder = Math.Max(nodePosition, regionStart);
					var upperRegionBorder = Math.Min(nodePosition, regionEnd - size);

					if (nodePosition < lowerRegionBorder)
						return lowerRegionBorder;
					else if (nodePosition > upperRegionBorder)
						return upperRegionBorder;

					return nodePosition;

				default:
					return desiredPosition;

			}
		}

		/// <summary>
		/// Builds the node's rectangle at the desired coordinate, keeping its other coordinate and
		/// its size, and starts the collision search.
		/// </summary>
		private double GetRegionFreePosition(GraphNodeViewModel contextNode, double desiredPosition, IList<Rectangle> regions, bool isHorizontal)
		{
			if (!regions.Any())
				return desiredPosition;

			var nodeRect = new Rectangle(
							isHorizontal ? desiredPosition : contextNode.X,
							isHorizontal ? contextNode.Y : desiredPosition,
							contextNode.Width,
							contextNode.Height);

			// The direction of travel decides which side of a blocking region the node is pushed
			// to; a node not moving counts as moving toward smaller values.
			var isDeltaPositive = (isHorizontal ? contextNode.X : contextNode.Y) < desiredPosition;

			return GetRegionFreePosition(nodeRect, desiredPosition, regions, isHorizontal, isDeltaPositive);
		}

		/// <summary>
		/// Moves the node rectangle past every region it intersects, in the direction of travel,
		/// until nothing collides.
		/// </summary>
		private double GetRegionFreePosition(Rectangle nodeRect, double desiredPosition, IList<Rectangle> regions, bool isHorizontal, bool isDeltaPositive)
		{
			var collidingRegions = regions.Where(r => r.IntersectsWith(nodeRect, false)).ToList();

			if (!collidingRegions.Any())
				return desiredPosition;

			// Moving forward, the node stops 1 before the nearest blocking region. Moving back, it
			// stops 1 after the farthest one. Example: a 40-wide node moving right into a region
			// at X 100 ends at 100 - 40 - 1 = 59.
			var newDesiredPosition = isDeltaPositive
				? collidingRegions.Min(r => isHorizontal ? r.X - nodeRect.Width : r.Y - nodeRect.Height) - 1
				: collidingRegions.Max(r => isHorizontal ? r.X + r.Width : r.Y + r.Height) + 1;

			nodeRect.X = isHorizontal ? newDesiredPosition : nodeRect.X;
			nodeRect.Y = isHorizontal ? nodeRect.Y : newDesiredPosition;

			// Regions already passed are dropped from the next call, so the list shrinks and the
			// recursion ends.
			return GetRegionFreePosition(nodeRect, newDesiredPosition, regions.Except(collidingRegions).ToList(), isHorizontal, isDeltaPositive);
		}

		/// <summary>
		/// Moves every node through the given state machine first, then reroutes the edges touched
		/// by the batch in a single pass and persists the result.
		/// </summary>
		private void PerformRouting(DiagramViewModel diagramViewModel, IList<Tuple<GraphNodeViewModel, Position>> nodesToRoute, ResizeMoveNodeStateMachine moveStateMachine)
		{
			var changedViewModels = new List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
			// These sets are shared by every CollectChangedViewModels call in the loop, so node
			// references seen for one node are known when the next node is processed.
			var diagramNodeReferences = new HashSet<NodeReferenceViewModel>();
			var circularNodeReferences = new HashSet<NodeReferenceViewModel>();

			foreach (var nodeToRoute in nodesToRoute)
			{
				var contextNode = nodeToRoute.Item1;

				// moveDeltaX and moveDeltaY have to be specified as diagram relative coordinates!
				var nodePosition = new Position(nodeToRoute.Item1.DiagramRelativeX, nodeToRoute.Item1.DiagramRelativeY);

				// Selection starts from the node's current diagram-relative position, which the
				// machine uses as the origin of the move to the target.
				moveStateMachine.SelectDiagramElements(contextNode, nodePosition, true, true);
				moveStateMachine.MoveDiagramElements(contextNode, nodeToRoute.Item2);

				var viewModels = moveStateMachine.CollectChangedViewModels(diagramNodeReferences, circularNodeReferences);

				// Each node's new position or size is persisted right after its move, before the
				// next node is handled.
				moveStateMachine.PersistDiagramElements(contextNode, false);
				changedViewModels.AddRange(viewModels);
			}

			var movedNodes = changedViewModels.OfType<GraphNodeViewModel>().ToList();
			// Subnodes of moved nodes are added so edges attached to them are rerouted too.
			var movedNodesAndChilds = movedNodes.SelectMany(mn => mn.GetSubNodes()).ToList();
			// Also take children of moved nodes into account!
			var nodeGroup = movedNodes.Concat(movedNodesAndChilds).ToList();
			// Multi-edges are gathered separately and removed from the part list, then routed
			// directly alongside the edges found within the node group.
			var diagramsInNodeGroup = changedViewModels.OfType<GraphEdgeViewModel>().Where(e => e.IsMultiEdge).Distinct().ToList();
			var partsInNodeGroup = changedViewModels.OfType<GraphEdgePartViewModel>().Distinct().Except(diagramsInNodeGroup).ToList();
			// Recursive links are excluded from routing.
			var edgesToRoute = DiagramViewModel.GetEdgePartsWithinNodeGroup(nodeGroup, partsInNodeGroup).Distinct().Where(e => !e.IsRecursiveLink).ToList();

			diagramViewModel.RouteLinksAndInitAllLabels(edgesToRoute.OfType<GraphEdgeViewModel>().Concat(diagramsInNodeGroup));

			// Duplicates are removed because the same view model can be reported by several nodes'
			// moves.
			moveStateMachine.PersistRoutingChanges(changedViewModels.Distinct().ToList());
		}

		/// <summary>
		/// Subnodes, port nodes and tiny nodes are never resized.
		/// </summary>
		internal static bool IsResizeableNode(GraphNodeViewModel node)
		{
			return !node.IsSubNode() && !node.IsPortNode && !node.IsTinyNode;
		}

		/// <summary>
		/// Width changes are always accepted, while height changes need the node to be expanded.
		/// </summary>
		internal static bool AcceptsResize(GraphNodeViewModel node, bool widthChanges)
		{
			if (widthChanges)
				return true;

			return node.IsExpanded;
		}
	}
}
