using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Point = System.Windows.Point;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
	/// <summary>
	/// Base class for "add E" handling.
	/// </summary>
	public abstract class AddSubNodeStateMachine<TSubNodeViewModel> : BaseAddSubNodeStateMachine, IDiagramAddHandler, IDiagramAddSubNodeStateMachine
		where TSubNodeViewModel : GraphNodeViewModel, new()
	{
		#region Public methods

		/// <summary>
		/// Initializes this handler.
		/// </summary>
		/// <param name="diagramViewModel"></param>
		public void Init(DiagramViewModel diagramViewModel)
		{
			Diagram = diagramViewModel;
			TmpSubNode = default(TSubNodeViewModel);
			Dialog = null;
		}

		/// <summary>
		/// Returns areas that can be the target of the Add operation.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<GraphNodeViewModel> GetPotentialTargetNodes()
		{
			return GetAllNodes().Where(IsPotentialTargetNode).ToList();
		}

		/// <summary>
		/// Gets all nodes in the given Diagram.
		/// </summary>
		/// <returns></returns>
		private List<GraphNodeViewModel> GetAllNodes()
		{
			return Diagram.GetAllNodes();
		}

		private bool IsPotentialTargetNode(GraphNodeViewModel potentialTargetNode)
		{
			return CanHaveAsTargetNode(potentialTargetNode) && HasTargetNodeSemanticElementRequiredAccessKind(potentialTargetNode);
		}

		protected virtual bool HasTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
		{
			return HasSemanticElementRequiredAccessKind(targetNode, GetTargetNodeSemanticElementRequiredAccessKind(targetNode));
		}

		private bool HasSemanticElementRequiredAccessKind(GraphNodeViewModel potentialNode, AccessKind requiredAccessKind)
		{
			if (requiredAccessKind == AccessKind.None)
			{
				return true;
			}
			EntityId entityId = GetNodeSemanticElementEntityId(potentialNode);
			return HasRequiredAccessKind(entityId, requiredAccessKind);
		}

		protected bool HasRequiredAccessKind(EntityId entityId)
		{
			return HasRequiredAccessKind(entityId, DefaultAddSubNodeAccessKind);
		}

		protected bool HasRequiredAccessKind(EntityId entityId, AccessKind requiredAccessKind)
		{
			return entityId != null && entityId.HasAccessKind(requiredAccessKind, false);
		}

		protected virtual EntityId GetNodeSemanticElementEntityId(GraphNodeViewModel potentialNode)
		{
			return potentialNode.SemanticElementId;
		}

		protected virtual AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
		{
			return DefaultAddSubNodeAccessKind;
		}

		/// <summary>
		/// Return existing temp node if the target node has not changed; create a new tmp node otherwise.
		/// </summary>
		/// <param name="targetNode"></param>
		public GraphNodeViewModel GetOrCreateTempNode(GraphNodeViewModel targetNode)
		{
			// A different target drops the old preview from its old parent before the new one is
			// taken. Passing the same node keeps and returns the existing preview.
			if (TargetNode != null && TargetNode != targetNode)
			{
				ResetTmpSubNode();
			}
			TargetNode = targetNode;
			if (TmpSubNode == null)
			{
				TmpSubNode = CreateTmpSubNode();
			}
			return TmpSubNode;
		}

		/// <summary>
		/// Sets the temporary graphical state on the given target node.
		/// </summary>
		/// <param name="diagramAbsoluteSemanticPoint">The current position of the mouse.</param>
		public void SetTempNodePositionOnTargetNode(SemanticPoint diagramAbsoluteSemanticPoint)
		{
			// Setting this flag first makes SetTmpSubNodePosition snap to the node's edge instead
			// of placing the preview freely.
			IsMouseDownOnNode = true;
			// Converts the absolute diagram point into coordinates relative to the target node's
			// top-left corner, because SetTmpSubNodePosition measures edge distances from that
			// origin. TargetNode must already be set, or this throws.
			SemanticPoint mousePosition = new SemanticPoint(diagramAbsoluteSemanticPoint.X - TargetNode.X, diagramAbsoluteSemanticPoint.Y - TargetNode.Y);
			SetTmpSubNodePosition(mousePosition);
		}

		/// <summary>
		/// Sets the temporary graphical state on the given target node.
		/// </summary>
		/// <param name="semanticPoint">The current position of the mouse.</param>
		public void SetTempNodePosition(SemanticPoint semanticPoint)
		{
			SetTmpSubNodePosition(semanticPoint);
		}

		/// <summary>
		/// Creates and returns the dialog view model used to specify the settings of the newly created node.
		/// </summary>
		public ViewModel GetOrCreateNodeDialog()
		{
			// check, whether the dialog is already present
			if (Dialog == null)
			{
				Dialog = CreateNodeDialog();
			}
			// return the view model, the client will show the dialog
			return Dialog;
		}

		/// <summary>
		/// Calls the Save method and reports errors.
		/// </summary>
		/// <returns></returns>
		public List<ViewModel> SaveValues()
		{
			try
			{
				// The finally block runs whether Save succeeds, throws, or is handled. The
				// preview, dialog and processing flag are always cleared, and null is returned for
				// any handled exception.
				return Save();
			}
			catch (ValidationException exception)
			{
				ErrorProvider.Instance.AddError(new GeneralError(exception, ""));
			}
			catch (InsufficientAccessRightsException exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
			catch (Exception exception)
			{
				ErrorProvider.Instance.AddError(exception);
			}
			finally
			{
				// delete temp node in any case (avoid garbage)
				ResetTmpSubNode();
				Dialog = null;
				_isProcessing = false;
			}
			return null;
		}

		/// <summary>
		/// Removes any reference to the temp node but does not delete it.
		/// </summary>
		public void DeleteTempNodeFromDiagram()
		{
			ResetTmpSubNode();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Creates the temporary sub node shown while the add operation is in progress.
		/// </summary>
		/// <returns>The temporary sub node.</returns>
		protected abstract TSubNodeViewModel CreateTmpSubNode();

		/// <summary>
		/// Returns a value indicating whether the given node can be the target of the add operation.
		/// </summary>
		/// <param name="targetNode"></param>
		/// <returns></returns>
		protected abstract bool CanHaveAsTargetNode(GraphNodeViewModel targetNode);

		/// <summary>
		/// Creates an instance of type T that represents the node to add as child of to the TargetNode of this Handler.
		/// </summary>
		/// <returns>The node to add.</returns>
		protected TSubNodeViewModel CreateSubNode()
		{
			// The new node is initialised against the target's entity and added to the target's
			// owner collection before it is returned. TargetNode and Diagram must both be set.
			TSubNodeViewModel subNodeViewModel = new TSubNodeViewModel();
			subNodeViewModel.InitNew(TargetNode.EntityId, Diagram);
			AddSubNodeToNode(subNodeViewModel);
			return subNodeViewModel;
		}

		private void AddSubNodeToNode(GraphNodeViewModel nodeViewModel)
		{
			string collectionName = OwnerPropertyName;
			TargetNode.AddNode(nodeViewModel, collectionName);
		}

		protected virtual void DeleteTmpSubNodeFromNode()
		{
			if (TargetNode != null)
			{
				TargetNode.RemoveNode(TmpSubNode);
			}
		}

		/// <summary>
		/// Returns the name of the property on the Owner that serves as collection that contains this Handler's T.
		/// </summary>
		protected string OwnerPropertyName
		{
			get
			{
				// First throws if no context attribute on the concrete handler type matches both
				// the current diagram type and the target node type. Both Diagram and TargetNode
				// must be non-null here.
				AddSubNodeHandlerDiagramContextAttribute contextAttribute = AddSubNodeHandlerDiagramContextAttribute.GetFromType(GetType()).First(attr => (attr.DiagramViewModelTypeFullName == Diagram.GetType().FullName) && (attr.ParentNodeViewModelTypeFullName == TargetNode.GetType().FullName));
				return contextAttribute.OwnerCollectionName;
			}
		}

		protected virtual void SetTmpSubNodePosition(SemanticPoint mousePosition)
		{
			// Coordinates are rounded to whole units before any snapping, so all comparisons below
			// work on integers.
			double roundedX = Math.Round(mousePosition.X);
			double roundedY = Math.Round(mousePosition.Y);

			// Before the button is pressed, the preview follows the mouse freely, using its
			// top-left corner and without centring.
			if (!IsMouseDownOnNode)
			{
				TmpSubNode.X = roundedX;
				TmpSubNode.Y = roundedY;
				TmpSubNode.IsExpanded = false;
				return;
			}

			// The inside test uses VisibleHeight, not Height, so a collapsed node's hidden area
			// counts as outside.
			bool clickedInTargetNode = roundedX >= 0 && roundedX <= TargetNode.Width && roundedY >= 0 && roundedY <= TargetNode.VisibleHeight;
			double finalX = 0;
			double finalY = 0;

			if (clickedInTargetNode)
			{
				double distToLeft = roundedX;
				double distToTop = roundedY;
				double distToRight = TargetNode.Width - roundedX;
				double distToBottom = TargetNode.VisibleHeight - roundedY;

				// Snaps to the nearest edge, pushed outward by SubNodePositionOffset. Example:
				// width 100, height 50, offset 10, mouse (20,40). The distances are left 20, top
				// 40, right 80, bottom 10, so bottom wins and the result is (20, 60). On ties, the
				// order left, right, top, bottom decides.
				double minDistance = Math.Min(distToLeft, Math.Min(distToTop, Math.Min(distToRight, distToBottom)));

				if (minDistance == distToLeft)
				{
					finalX = 0 - TmpSubNode.SubNodePositionOffset;
					finalY = roundedY;
				}
				else if (minDistance == distToRight)
				{
					finalX = TargetNode.Width + TmpSubNode.SubNodePositionOffset;
					finalY = roundedY;
				}
				else if (minDistance == distToTop)
				{
					finalX = roundedX;
					finalY = 0 - TmpSubNode.SubNodePositionOffset;
				}
				else if (minDistance == distToBottom)
				{
					finalX = roundedX;
					finalY = TargetNode.VisibleHeight + TmpSubNode.SubNodePositionOffset;
				}
			}
			else
			{
				// Clicked outside: Snap to corners
				bool isCorner = false;

				// Outside the node, X is clamped to the offset band. Example: offset 10, x -15
				// gives finalX -10, and that counts as a corner.
				if (roundedX <= 0 - TmpSubNode.SubNodePositionOffset)
				{
					isCorner = true;
					finalX = 0 - TmpSubNode.SubNodePositionOffset;
				}
				else if (roundedX >= TargetNode.Width + TmpSubNode.SubNodePositionOffset)
				{
					isCorner = true;
					finalX = TargetNode.Width + TmpSubNode.SubNodePositionOffset;
				}
				else
				{
					finalX = roundedX;
				}

				// At a corner, Y is clamped to the node's own top or bottom without the offset, so
				// the preview sits diagonally at the corner. Example: x -15, y -3 gives (-10, 0).
				if (roundedY <= 0 - (isCorner ? 0 : TmpSubNode.SubNodePositionOffset))
				{
					finalY = 0 - (isCorner ? 0 : TmpSubNode.SubNodePositionOffset);
				}
				else if (roundedY >= TargetNode.VisibleHeight + (isCorner ? 0 : TmpSubNode.SubNodePositionOffset))
				{
					finalY = TargetNode.VisibleHeight + (isCorner ? 0 : TmpSubNode.SubNodePositionOffset);
				}
				else
				{
					finalY = roundedY;
				}
			}

			// finalX/finalY are the preview's centre, so half its width and visible height are
			// subtracted to get the top-left corner.
			TmpSubNode.X = finalX - TmpSubNode.Width / 2;
			TmpSubNode.Y = finalY - TmpSubNode.VisibleHeight / 2;
			TmpSubNode.IsExpanded = false;
		}

		/// <summary>
		/// Actual implementation saving values.
		/// </summary>
		protected virtual List<ViewModel> Save()
		{
			string ownerPropertyName = OwnerPropertyName;
			// The preview node itself is inserted under the target's owner collection, and the
			// queried result is returned as the single new item.
			var resultViewModel = ViewModelService.InsertViewModelAndQueryResult<TSubNodeViewModel>(TargetNode, TmpSubNode, ownerPropertyName, SaveViewModelBehaviour.AutoEvaluation, false, null);
			List<ViewModel> newItems = new List<ViewModel>() { resultViewModel };
			return newItems;
		}

		/// <summary>
		/// Creates the dialog view model used to specify the settings of the newly created sub node.
		/// </summary>
		/// <returns>The dialog view model, or --if no dialog is available-- <b>null</b>.</returns>
		protected virtual ViewModel CreateNodeDialog()
		{
			return null;
		}

		private HandlerResponse UpdateTmpSubNode(SemanticPoint mousePosition)
		{
			try
			{
				// re-create if the sub node does not exist anymore (changed
				// while pressing button).
				if (TmpSubNode == null || TargetNode.GetSubNodes().FirstOrDefault(n => n.InstanceId.Equals(TmpSubNode.InstanceId)) == null)
				{
					TmpSubNode = CreateTmpSubNode();
				}
				SetTmpSubNodePosition(mousePosition);
				if (TmpSubNode == null)
				{
					return HandlerResponse.Unhandled;
				}
			}
			catch
			{
				// Any failure while updating cancels the whole operation, removing the preview and
				// cursor override.
				Cancel();
			}
			return HandlerResponse.HandledAndProcessEvents;
		}

		#endregion

		#region Protected Methods - Semantic Events

		[SemanticEventHandler(SemanticEvents.MouseMove)]
		public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
		{
			var eventParams = semanticEventParams as MouseMoveEventParams;
			if (eventParams == null)
			{
				// A move event without mouse parameters drops the preview and lets the next step
				// handle it.
				ResetTmpSubNode();
				return HandlerResponse.Unhandled;
			}

			// if we are already processing something, we do not want to redirect events
			if (_isProcessing)
			{
				return HandlerResponse.HandledAndProcessEvents;
			}

			SemanticPoint absoluteDiagramPosition = GetAbsoluteDiagramPosition(eventParams);

			// If the mouse is already down, we are locked to the TargetNode, regardless of cursor position
			if (IsMouseDownOnNode)
			{
				return HandleMoveOnValidTargetNode(TargetNode, absoluteDiagramPosition);
			}

			// Find the most specific valid target for hover
			GraphNodeViewModel currentNode = eventParams.ViewModel as GraphNodeViewModel;
			// Walks up the parent chain to the innermost node that accepts the sub node and whose
			// semantic element grants the required access.
			while (currentNode != null)
			{
				if (IsPotentialTargetNode(currentNode))
				{
					break;
				}
				currentNode = currentNode.ParentViewModel as GraphNodeViewModel;
			}

			// The hit must also lie within the found node's full Height. An ancestor found by the
			// walk may not contain the point.
			if (currentNode != null && IsMouseInsideNodeBoundaries(currentNode, absoluteDiagramPosition))
			{
				return HandleMoveOnValidTargetNode(currentNode, absoluteDiagramPosition);
			}

			ResetTmpSubNode();
			return HandlerResponse.HandledAndProcessEvents;
		}

		private bool IsMouseInsideNodeBoundaries(GraphNodeViewModel nodeViewModel, SemanticPoint absolutePosition)
		{
			return absolutePosition.X >= nodeViewModel.DiagramRelativeX 
				&& absolutePosition.X <= nodeViewModel.DiagramRelativeX + nodeViewModel.Width 
				&& absolutePosition.Y >= nodeViewModel.DiagramRelativeY 
				&& absolutePosition.Y <= nodeViewModel.DiagramRelativeY + nodeViewModel.Height;
		}

		private SemanticPoint GetAbsoluteDiagramPosition(MouseMoveEventParams eventParams)
		{
			SemanticPoint eventSemanticPoint = eventParams.SemanticPoint;

			if (eventParams.ViewModel is GraphNodeViewModel parentViewModel)
			{
				// Node-relative event points are shifted by the node's diagram offset, giving
				// diagram-absolute coordinates.
				eventSemanticPoint.X += parentViewModel.DiagramRelativeX;
				eventSemanticPoint.Y += parentViewModel.DiagramRelativeY;
				return eventSemanticPoint;
			}

			if (eventParams.ViewModel is DiagramViewModel diagramViewModel)
			{
				// Diagram-level points are viewport-based, so the scroll offset is added and the
				// sum divided by Zoom. Example: x 300, ViewportX 100, Zoom 2 gives 200.
				eventSemanticPoint.X = Math.Round((eventParams.SemanticPoint.X + diagramViewModel.ViewportX) / diagramViewModel.Zoom);
				eventSemanticPoint.Y = Math.Round((eventParams.SemanticPoint.Y + diagramViewModel.ViewportY) / diagramViewModel.Zoom);
			}

			return eventSemanticPoint;
		}

		private HandlerResponse HandleMoveOnValidTargetNode(GraphNodeViewModel validTargetNode, SemanticPoint absolutePosition)
		{
			if (TargetNode != validTargetNode)
			{
				ResetTmpSubNode();
				TargetNode = validTargetNode;

				// A target inside another diagram switches the handler's Diagram, so the
				// owner-collection lookup matches that diagram's type.
				if (Diagram != TargetNode.ParentDiagram)
				{
					Diagram = TargetNode.ParentDiagram;
				}
			}

			try
			{
				var relativePosition = new SemanticPoint
				{
					X = absolutePosition.X - validTargetNode.DiagramRelativeX,
					Y = absolutePosition.Y - validTargetNode.DiagramRelativeY
				};

				// Re-create tmp sub node if it was lost
				return UpdateTmpSubNode(relativePosition);
			}
			catch
			{
				Cancel();
				return HandlerResponse.HandledAndProcessEvents;
			}
		}

		private void ResetTmpSubNode()
		{
			if (TmpSubNode != null)
			{
				DeleteTmpSubNodeFromNode();
				TmpSubNode = default(TSubNodeViewModel);
			}
			TargetNode = null;
		}

		[SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
		public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
		{
			// When the target node is not set, return false for this event to let another
			// HandlerRedirectService check for an handler for this event.
			if (TargetNode == null || IsMouseDownOnNode)
			{
				return HandlerResponse.Unhandled;
			}

			IsMouseDownOnNode = true;
			return HandlerResponse.Handled;
		}

		[SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
		public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
		{
			// Cleared first so that every exit, including early ones, leaves the drag state.
			IsMouseDownOnNode = false;

			var eventParams = semanticEventParams as LeftButtonUpEventParams;

			if (eventParams == null || TmpSubNode == null)
			{
				return HandlerResponse.UnhandledSafe;
			}

			// Reset Default Cursor
			ViewModelService.CursorService.DeleteOverrideCursor();


			// if we are already processing something, we do not want to redirect events
			if (!_isProcessing)
			{
				_isProcessing = true;
				try
				{
					// Create the Dialog (if there is one)
					Dialog = CreateNodeDialog();

					// Without a dialog the save happens at once. With one, it only happens when
					// ShowDialog returns true.
					if (Dialog == null || ViewModelService.ViewService.ShowDialog(Dialog, eventParams.ContainerWindow, TmpSubNode))
					{
						// The wait cursor is a strong override so that hover handlers cannot
						// replace it during Save.
						ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, TmpSubNode.GetType());

						Save();

						// save done, reset available cursor
						ViewModelService.CursorService.ResetOverrideCursor();
					}
				}
				catch (ValidationException exception)
				{
					ViewModelService.CursorService.ResetOverrideCursor();
					ErrorProvider.Instance.AddError(new GeneralError(exception, ""));
				}
				catch (InsufficientAccessRightsException exception)
				{
					ViewModelService.CursorService.ResetOverrideCursor();
					ErrorProvider.Instance.AddError(exception);
				}
				catch (Exception exception)
				{
					ViewModelService.CursorService.ResetOverrideCursor();
					ErrorProvider.Instance.AddError(exception);
				}
				finally
				{
					// delete temp node in any case (avoid garbage)
					ResetTmpSubNode();
					Dialog = null;
					_isProcessing = false;
					// Click targets are recomputed after the preview is removed, so the diagram is
					// ready for the next add.
					SetPotentialClickTargets();
					ViewModelService.CursorService.DeleteOverrideCursor();
				}
			}
			return HandlerResponse.UnhandledSafe;
		}

		#endregion

		#region Protected Properties (Accessors)

		protected DiagramViewModel Diagram { get; private set; }
		protected TSubNodeViewModel TmpSubNode { get; private set; }
		protected GraphNodeViewModel TargetNode { get; set; }
		protected ViewModel Dialog { get; private set; }
		protected bool IsMouseDownOnNode { get; private set; }

		#endregion

		#region Protected Methods (Cursor stuff)

		/// <summary>
		/// Sets the temporary cursor that shall be shown when the given node is the TargetNode.
		/// </summary>
		/// <param name="potentialTargetNode"></param>
		protected void SetTargetNodeCursor(GraphNodeViewModel potentialTargetNode)
		{
			if (potentialTargetNode == null)
				throw new ArgumentNullException("potentialTargetNode");
			if (IsPotentialTargetNode(potentialTargetNode))
			{
				SetCursorState(CursorState.Cross);
			}
			else
			{
				SetCursorState(CursorState.NotEnabled);
			}
		}

		/// <summary>
		/// Sets the cursor when no valid target node is set
		/// </summary>
		protected void SetDiagramBackgroundCursor()
		{
			SetCursorState(CursorState.NotEnabled);
		}

		/// <summary>
		/// Sets the given cursor as weak override cursor and remembers it as CursorState.
		/// </summary>
		/// <param name="cursorState"></param>
		protected void SetCursorState(CursorState cursorState)
		{
			// Wait is shown but never stored as CursorState, so the remembered hover state stays
			// intact.
			if (cursorState != CursorState.Wait)
			{
				CursorState = cursorState;
			}
			ViewModelService.CursorService.WeaklyOverrideCursor(cursorState, typeof(TSubNodeViewModel));
		}

		#endregion

		#region IDiagramAddHandler Members

		public void BringToFront(DiagramViewModel diagram, GraphNodeViewModel graphNode)
		{
			// Only bring the node to front, if the count of z-index relevant nodes is below the limit
			if (diagram.GetCountOfZIndexRelevantNodes() < 32667)
			{
				diagram.BringToFront(graphNode);
			}
			else
			{
				throw new InvalidOperationException("You can not add further Nodes, because the Maximum is reached.");
			}
		}

		bool IDiagramAddHandler.IsParentDiagramViewModelType(Type diagramViewModelType)
		{
			if (diagramViewModelType == null)
			{
				throw new ArgumentNullException("diagramViewModelType");
			}
			// Only attributes declared on the concrete type itself count, because inherit is
			// false.
			AddSubNodeHandlerDiagramContextAttribute[] attributes = (AddSubNodeHandlerDiagramContextAttribute[])GetType().GetCustomAttributes(typeof(AddSubNodeHandlerDiagramContextAttribute), false);
			string diagramViewModelTypeFullName = diagramViewModelType.FullName;
			if (attributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModelTypeFullName))
			{
				return true;
			}
			return false;
		}

		#endregion

		[SemanticEventHandler(SemanticEvents.PreviewMouseRightButtonUp)]
		public override HandlerResponse PreviewRightButtonUp(BaseSemanticEventParams semanticEventParams)
		{
			Cancel();
			return HandlerResponse.Cancel;
		}

		public override void Cancel()
		{
			// The base cancel runs first, then the preview is removed from its target. TargetNode
			// itself is kept.
			base.Cancel();
			if (TmpSubNode != null)
			{
				DeleteTmpSubNodeFromNode();
				TmpSubNode = default(TSubNodeViewModel);
			}

			// Reset Default Cursor
			ViewModelService.CursorService.DeleteOverrideCursor();
		}

		public void ResetPotentialClickTargets()
		{
			if (Diagram == null)
				return;
			// Makes every edge and node clickable again, the reverse of SetPotentialClickTargets.
			Diagram.GetEdges().ForEach(e => e.SetClickTarget(true));
			GetAllNodes().ForEach(n => n.IsClickTarget = true);
		}

		public void SetPotentialClickTargets()
		{
			if (Diagram == null)
				return;

			// During adding, edges are never clickable, and only nodes that are potential targets
			// stay clickable.
			Diagram.GetEdges().ForEach(e => e.SetClickTarget(false));

			// delete not possible targets
			var nodesNotToClick = GetPotentialTargetNodes().ToList();

			foreach (var node in GetAllNodes())
			{
				node.IsClickTarget = nodesNotToClick.Contains(node);
			}
		}

		#region IDiagramAddHandler Members

		/// <summary>
		/// Gets the required access kind on the semantic object the new node shall be added to
		/// in order to be able to add nodes.
		/// <para>If not overriden, AccessKind.Create is the default.</para>
		/// </summary>
		/// <returns></returns>
		public virtual AccessKind GetRequiredAccessKind()
		{
			return AccessKind.Create;
		}

		/// <summary>
		/// Gets a value indicating whether the user has the right to create the element of type TSubNodeViewModel, e.g.
		/// which depends on the user's license.
		/// <para>If not overriden, true is the default.</para>
		/// </summary>
		/// <returns></returns>
		public virtual bool HasRightToCreateSemanticElement()
		{
			return true;
		}

		#endregion
		#region Fields

		private bool _isProcessing;
		public AccessKind DefaultAddSubNodeAccessKind = AccessKind.Create;

		#endregion
	}

	/// <summary>
	/// Base class for SemanticEventParams of Add State Machines.
	/// </summary>
	public abstract class BaseAddSubNodeStateMachine : BaseSemanticStateMachine
	{
		#region Inner Type: LeftButtonDownEventParams

		/// <summary>
		/// Holds all necessary information for this event.
		/// </summary>
		public class LeftButtonDownEventParams : BaseSemanticEventParams
		{
			#region Accessors

			/// <summary>
			/// Contains the logical coordinates on the diagram.
			/// </summary>
			public SemanticPoint SemanticPoint { get; set; }

			/// <summary>
			/// In order to support displaying menus and dialogs, it is necessary
			/// to supply the container window this event is raised in.
			/// </summary>
			/// <remarks>
			/// Ugly. But necessary. Alas, you have to cast this back to UIElement...
			/// </remarks>
			public object ContainerWindow { get; set; }

			#endregion
		}

		#endregion

		#region Inner Type: LeftButtonUpEventParams

		/// <summary>
		/// Holds all necessary information for this event.
		/// </summary>
		public class LeftButtonUpEventParams : BaseSemanticEventParams
		{
			#region Accessors

			/// <summary>
			/// Contains the logical coordinates on the diagram.
			/// </summary>
			public SemanticPoint SemanticPoint { get; set; }

			/// <summary>
			/// In order to support displaying menus and dialogs, it is necessary
			/// to supply the container window this event is raised in.
			/// </summary>
			/// <remarks>
			/// Ugly. But necessary. Alas, you have to cast this back to UIElement...
			/// </remarks>
			public object ContainerWindow { get; set; }

			#endregion
		}

		#endregion

		#region Inner Type: EnterEventParams

		public class EnterEventParams : BaseSemanticEventParams
		{
		}

		#endregion

		#region Inner Type: MouseMoveEventParams

		public class MouseMoveEventParams : BaseSemanticEventParams
		{
			#region Accessors

			/// <summary>
			/// Contains the logical coordinates on the diagram.
			/// </summary>
			public SemanticPoint SemanticPoint { get; set; }

			#endregion
		}

		#endregion

		#region Inner Type: LeaveEventParams

		public class LeaveEventParams : BaseSemanticEventParams
		{
			#region Accessors

			/// <summary>
			/// Holds a value indicating whether the cursor has moved across the node. In this case, it should be lighted up again...
			/// </summary>
			public bool CursorIsStillInNode { get; set; }

			#endregion
		}

		#endregion

		protected CursorState CursorState { get; set; }
	}
}
