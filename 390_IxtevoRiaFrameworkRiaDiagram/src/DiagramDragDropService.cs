using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// A central service to obtain the information that is required to accept a drop operation of one or more <see cref="ViewModel"/> onto
    /// a <see cref="DiagramViewModel"/>.
    /// </summary>
    public static class DiagramDragDropService
    {
        /// <summary>
        /// Retrieves a sequence of the <see cref="IDiagramNodeDroppable"/> extensions that are configured for handling a drop operation onto
        /// a <see cref="DiagramViewModel"/> subclass.
        /// </summary>
        /// <param name="diagramViewModel">Defines the <see cref="DiagramViewModel"/> subclass to search for</param>
        /// <returns>An enumeration of extensions</returns>
        public static IEnumerable<IDiagramNodeDroppable> GetDiagramNodeDroppables(DiagramViewModel diagramViewModel)
        {
            // The extension list is queried on every enumeration because the method is an
            // iterator. Nothing is cached, so extensions registered later are seen by later calls.
            var nodeDroppables = ExtensionService.GetViewModelExtensions().OfType<IDiagramNodeDroppable>();
            foreach (var droppable in nodeDroppables)
            {
                // Attributes are read with inherit set to false and declared with Inherited =
                // false. A subclass of a configured droppable is therefore only returned if it
                // carries its own AddNodeDiagramContextAttribute.
                var nodeAttributes = AddNodeDiagramContextAttribute.GetFromType(droppable.GetType());
                // Matching compares type full names exactly. A diagram whose runtime type is a
                // subclass of the configured type does not match, and a droppable with no
                // attribute is never returned.
                if (nodeAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModel.GetType().FullName))
                {
                    // A droppable that names the same diagram type in several attributes is still
                    // yielded only once, because Any stops at the first match.
                    yield return droppable;
                }
            }
        }

        /// <summary>
        /// Retrieves a sequence of the <see cref="IDiagramEdgeDroppable"/> extensions that are configured for handling a drop operation onto
        /// a <see cref="DiagramViewModel"/> subclass.
        /// </summary>
        /// <param name="diagramViewModel">Defines the <see cref="DiagramViewModel"/> subclass to search for</param>
        /// <returns>An enumeration of extensions</returns>
        public static IEnumerable<IDiagramEdgeDroppable> GetDiagramEdgeDroppables(DiagramViewModel diagramViewModel)
        {
            // The edge lookup mirrors the node lookup but reads AddEdgeDiagramContextAttribute. A
            // class configured only with node attributes is therefore never returned here, even if
            // it also implements IDiagramEdgeDroppable.
            var edgeDroppables = ExtensionService.GetViewModelExtensions().OfType<IDiagramEdgeDroppable>();
            foreach (var droppable in edgeDroppables)
            {
                var edgeAttributes = AddEdgeDiagramContextAttribute.GetFromType(droppable.GetType());
                // The diagram is matched by exact runtime type full name, so derived diagram types
                // need their own attribute entry.
                if (edgeAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModel.GetType().FullName))
                {
                    // Each matching extension is yielded once, in the order ExtensionService
                    // returns them.
                    yield return droppable;
                }
            }
        }
    }

    /// <summary>
    /// Exception that is thrown for configuration problems of <see cref="IDiagramNodeDroppable"/> and
    /// <see cref="IDiagramEdgeDroppable"/> implementations.
    /// </summary>
    public class DiagramDragDropException : Exception
    {
        /// <summary>
        /// Instantiates with an error <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Description of the configuration problem</param>
        public DiagramDragDropException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// To configure the <see cref="IDiagramNodeDroppable"/> extension for a specific <see cref="DiagramViewModel"/>,
    /// apply <see cref="AddNodeDiagramContextAttribute"/> attributes to the extension class.
    /// </summary>
    /// <typeparam name="TargetNodeViewModelType"><see cref="GraphNodeViewModel"/> type that the extension produces.</typeparam>
    public abstract class DiagramNodeDroppable<TargetNodeViewModelType> : IDiagramNodeDroppable
        where TargetNodeViewModelType : GraphNodeViewModel
    {
        /// <summary>
        /// Full name of the entity type of the context elements that the default <see cref="IsDroppable"/> implementation accepts.
        /// </summary>
        protected abstract string ValidDiagramEntityTypeFullName { get; }

        /// <inheritdoc />
        Type IDiagramNodeDroppable.TargetNodeViewModelType => typeof(TargetNodeViewModelType);

        /// <summary>
        /// The interface and the public virtual method take the diagram first and the dragged item
        /// second, in the same order, so overrides of IsDroppable are what callers through the
        /// interface reach.
        /// </summary>
        bool IDiagramNodeDroppable.IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
            => IsDroppable(targetDiagramViewModel, dragViewModel);

        /// <summary>
        /// The concrete subclass in the extension must provide a method to create a concrete <see cref="GraphNodeViewModel"/> instance when
        /// a <see cref="ViewModel"/> is dropped onto the <see cref="DiagramViewModel"/> that is defined in the first argument.
        /// </summary>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> to drop onto</param>
        /// <param name="dragViewModel">Dropped <see cref="ViewModel"/></param>
        /// <param name="dropDeltaX">X Delta between the dropped drag element and the newly created element</param>
        /// <param name="dropDeltaY">Y Delta between the dropped drag element and the newly created element</param>
        /// <returns>Newly created node</returns>
        public abstract GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX,
                                                     double dropDeltaY);

        /// <summary>
        /// Calls through the interface are routed to the abstract overload that takes the offsets,
        /// not to the two-argument shorthand.
        /// </summary>
        GraphNodeViewModel IDiagramNodeDroppable.BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX,
                                                           double dropDeltaY)
            => BuildNode(targetDiagramViewModel, dragViewModel, dropDeltaX, dropDeltaY);

        /// <summary>
        /// A shorthand for calling <see cref="BuildNode(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel,ViewModel,double,double)"/> with a zero offset.
        /// </summary>
        /// <param name="targetDiagramViewModel">First parameter of <see cref="BuildNode(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel,ViewModel,double,double)"/></param>
        /// <param name="dragViewModel">Second parameter of <see cref="BuildNode(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel,ViewModel,double,double)"/></param>
        /// <returns>Same as <see cref="BuildNode(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel,ViewModel,double,double)"/></returns>
        public GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
            => BuildNode(targetDiagramViewModel, dragViewModel, 0, 0);

        /// <summary>
        /// The default implementation accepts a drop only onto a writable diagram. The dragged <see cref="ViewModel"/> must either be a
        /// <typeparamref name="TargetNodeViewModelType"/> or a readable element of the <see cref="ValidDiagramEntityTypeFullName"/> type,
        /// it must belong to the same context as the diagram and must not be the diagram's own entity.
        /// Overrides will typically call this implementation when determining whether a drop is allowed.
        /// </summary>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> to drop onto</param>
        /// <param name="dragViewModel"><see cref="ViewModel"/> to drop</param>
        /// <returns><c>true</c> if and only if the drop is accepted</returns>
        public virtual bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
        {
            // A diagram without write access rejects every drop before the dragged item is
            // examined at all.
            if (!targetDiagramViewModel.HasWriteAccessKind)
            {
                return false;
            }

            // The flag starts false, so an item that is neither of the valid entity type nor a
            // TargetNodeViewModelType is always rejected.
            var isDroppable = false;
            // For an item of the valid entity type, the result depends on the item having read
            // access.
            if (dragViewModel.ContextEntityIsOfType(ValidDiagramEntityTypeFullName))
            {
                isDroppable = dragViewModel.HasReadAccessKind;
            }
            // An existing node of the target type is accepted here regardless of read access.
            // Because this check comes second, it overrides a false result from the entity-type
            // check.
            if (dragViewModel is TargetNodeViewModelType)
            {
                isDroppable = true;
            }
            // Both context and identity checks return false when either EntityId is null. An item
            // without an EntityId is therefore never droppable, because the context check fails.
            return isDroppable && IsSameContext(dragViewModel, targetDiagramViewModel) && !IsSameEntity(targetDiagramViewModel, dragViewModel);
        }

        /// <summary>
        /// Adds a <paramref name="newNode"/> instance to the <paramref name="diagram"/>.
        /// The node will be appended to the collection that is specified by the <see cref="AddNodeDiagramContextAttribute.OwnerCollectionName"/>
        /// argument of the applied <see cref="AddNodeDiagramContextAttribute"/> for the extension class.
        /// </summary>
        /// <param name="diagram"><see cref="DiagramViewModel"/> to add the node to</param>
        /// <param name="newNode">Node to add</param>
        protected void AddNodeToDiagram(DiagramViewModel diagram, TargetNodeViewModelType newNode)
        {
            // Both arguments are checked up front, so a null is reported by name instead of
            // surfacing later inside the attribute lookup or in AddNode.
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }
            if (newNode == null)
            {
                throw new ArgumentNullException(nameof(newNode));
            }
            // The attribute is picked by the diagram's exact type full name. When several
            // attributes name the same type, the first one returned decides the owner collection.
            var attribute =
                AddNodeDiagramContextAttribute.GetFromType(GetType()).FirstOrDefault(a => a.DiagramViewModelTypeFullName == diagram.GetType().FullName);
            // The single-argument attribute constructor does not set OwnerCollectionName, so in
            // that case this value is null when it is passed to AddNode.
            var ownerCollectionName = attribute.OwnerCollectionName;
            diagram.AddNode(newNode, ownerCollectionName);
        }

        /// <summary>
        /// This method is called for each element when a ViewModel collection is dropped onto a Diagram.
        /// The default implementation sets the <paramref name="newNode"/>'s <see cref="GraphNodeViewModel.X"/> to
        /// the drop location of the mouse, <see cref="GraphNodeViewModel.Y"/> to drop location
        /// <paramref name="dropPosition"/> + <paramref name="newNode"/>'s zero-based index in <paramref name="otherDragViewModels"/>
        /// multiplied by the the <paramref name="newNode"/>'s <see cref="GraphNodeViewModel.Height"/>.
        /// For complete controll, subclasses may override this method.
        /// </summary>
        /// <param name="dropPosition"><see cref="DiagramViewModel.Dropped"/>'s position</param>
        /// <param name="otherDragViewModels">Collection of <see cref="ViewModel"/>s that is dropped onto a diagram with
        ///     <paramref name="newNode"/> corresponding to <paramref name="dragViewModel"/> </param>
        /// <param name="dragViewModel">Drag ViewModel of <paramref name="newNode"/></param>
        /// <param name="newNode">Node to be placed</param>
        [SuppressMessage("ReSharper", "VirtualMemberNeverOverridden.Global")]
        protected virtual void BuildNodePosition(SemanticPoint dropPosition,
                                                 IEnumerable<ViewModel> otherDragViewModels,
                                                 ViewModel dragViewModel, GraphNodeViewModel newNode)
        {
            // Only Y is staggered, so every node of one drop shares the same X and they stack
            // vertically.
            newNode.X = dropPosition.X;
            // The position in the list is found by IndexOf, which matches the first equal item.
            // Duplicate entries therefore share a slot, and an item not in the list gets -1 and is
            // placed one height above the drop point.
            var index = otherDragViewModels.ToList().IndexOf(dragViewModel);
            // Collapsed nodes are spaced by CollapsedHeight, so the stacking follows the height
            // the node will actually show.
            var newNodeHeight = (newNode.IsExpanded) ? newNode.Height : newNode.CollapsedHeight;
            // For example, with a drop at Y 100, a height of 40 and index 2, Y becomes 100 + 40 ×
            // 2 = 180.
            newNode.Y = dropPosition.Y + newNodeHeight * index;
        }

        /// <summary>
        /// This method is called whenever a new Node is about to be created by the <see cref="BuildNode(DiagramViewModel,ViewModel,double,double)" />
        /// method to copy and overwrite Node base properties, like
        /// <see cref="GraphNodeViewModel.IsExpanded"/>, <see cref="GraphNodeViewModel.X"/>, <see cref="GraphNodeViewModel.Y"/>,
        /// <see cref="GraphNodeViewModel.Width"/> <see cref="GraphNodeViewModel.Height"/> or <see cref="GraphNodeViewModel.Resizable"/>.
        /// For complete controll, subclasses may override this method. This method does not handle <see cref="ViewModel.EntityId"/> nor
        /// <see cref="ViewModel.SemanticSource"/>!. Subclasses should handle these scenarios.
        /// </summary>
        /// <param name="newNode">New Node that is about to get some values copied and overwritten</param>
        [SuppressMessage("ReSharper", "VirtualMemberNeverOverridden.Global")]
        protected virtual void SetNodeBaseProperties(GraphNodeViewModel newNode)
        {
            // New nodes start collapsed. Overrides that want them expanded must set IsExpanded
            // themselves.
            newNode.IsExpanded = false;
        }

        /// <summary>
        /// This method is called whenever a new Node is about to be created by the <see cref="BuildNode(DiagramViewModel,ViewModel,double,double)" />
        /// method to copy and overwrite Node base properties, like
        /// <see cref="GraphNodeViewModel.IsExpanded"/>, <see cref="GraphNodeViewModel.X"/>, <see cref="GraphNodeViewModel.Y"/>,
        /// <see cref="GraphNodeViewModel.Width"/> <see cref="GraphNodeViewModel.Height"/> or <see cref="GraphNodeViewModel.Resizable"/>.
        /// For complete controll, subclasses may override this method. This method does not handle <see cref="ViewModel.EntityId"/> nor
        /// <see cref="ViewModel.SemanticSource"/>!. Subclasses should handle these scenarios.
        /// </summary>
        /// <param name="dragNodeViewModel">Node that was dropped</param>
        /// <param name="dropDeltaX">X Delta between the dropped drag element and the newly created element</param>
        /// <param name="dropDeltaY">Y Delta between the dropped drag element and the newly created element</param>
        /// <param name="newNode">New Node that is about to get some values copied and overwritten</param>
        [SuppressMessage("ReSharper", "VirtualMemberNeverOverridden.Global")]
        protected virtual void CopyNodeBaseProperties(GraphNodeViewModel dragNodeViewModel, double dropDeltaX, double dropDeltaY,
                                                      GraphNodeViewModel newNode)
        {
            // The expansion state is copied before the size, so the new node keeps both the same
            // form and the same dimensions as the dragged node.
            newNode.IsExpanded = dragNodeViewModel.IsExpanded;
            // Only the position is shifted by the deltas. For example, X 50 with a delta of 20
            // gives 70, while Width and Height are copied unchanged.
            newNode.X = dragNodeViewModel.X + dropDeltaX;
            newNode.Y = dragNodeViewModel.Y + dropDeltaY;
            newNode.Width = dragNodeViewModel.Width;
            newNode.Height = dragNodeViewModel.Height;
        }

        /// <summary>
        /// Returns true when the Source element of the dragged ViewModel equals the source element of the Target Diagram.
        /// Explanation: If the dialog a element is dragged in the diagram B, both elements would have the same source.
        /// When dragging the same element from dialog a to dialog b, both source ids will differ.
        /// </summary>
        /// <param name="dragViewModel">Dragged ViewModel</param>
        /// <param name="targetViewModel">Target Diagram element, probably a ViewModel located in a diagram</param>
        /// <returns>true if ViewModel's source id and the targets source id are the same</returns>
        protected bool IsSameEntity(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            // A missing EntityId on either side counts as "not the same" instead of throwing.
            if (dragViewModel == null || dragViewModel.EntityId == null)
            {
                return false;
            }
            if (targetViewModel == null || targetViewModel.EntityId == null)
            {
                return false;
            }
            // Version differences are ignored, so two versions of the same entity still count as
            // the same entity.
            return dragViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId);
        }

        /// <summary>
        /// Returns true when the ContextEntityId of the dragged ViewModel equals the ContextEntityId of the Target Diagram.
        /// Explanation: If the dialog's ContextEntityId is dragged in the diagram of the same dialog, both elements would have the same ContextEntityId.
        /// When dragging the any element from a dialog in a diagram from another dialog, both ContextEntityIds will differ.
        /// </summary>
        /// <param name="dragViewModel">Dragged ViewModel</param>
        /// <param name="targetViewModel">Target Diagram element, probably a ViewModel located in a diagram</param>
        /// <returns>true if ViewModel's source id and the targets source id are the same</returns>
        protected bool IsSameContext(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            // When either side lacks an EntityId the result is false. IsDroppable treats that as a
            // different context and rejects the drop.
            if (dragViewModel == null || dragViewModel.EntityId == null)
            {
                return false;
            }
            if (targetViewModel == null || targetViewModel.EntityId == null)
            {
                return false;
            }

            // Only the ContextId parts are compared. The rest of the ids may differ.
            return dragViewModel.EntityId.ContextId == targetViewModel.EntityId.ContextId;
        }

        // ReSharper disable once UnusedMember.Global
        protected DiagramNodeDroppable()
        {
        }
    }

    /// <summary>
    /// To configure the <see cref="IDiagramEdgeDroppable"/> extension for a specific <see cref="DiagramViewModel"/>,
    /// apply <see cref="AddEdgeDiagramContextAttribute"/> attributes to the extension class.
    /// </summary>
    /// <typeparam name="TargetEdgeViewModelType"><see cref="GraphEdgeViewModel"/> type that the extension produces.</typeparam>
    public abstract class DiagramEdgeDroppable<TargetEdgeViewModelType> : IDiagramEdgeDroppable where TargetEdgeViewModelType : GraphEdgeViewModel
    {
        /// <summary>
        /// Adds a <paramref name="newLink"/> instance to the <paramref name="diagram"/>.
        /// The edge will be appended to the collection that is specified by the <see cref="AddNodeDiagramContextAttribute.OwnerCollectionName"/>
        /// argument of the applied <see cref="AddEdgeDiagramContextAttribute"/> for the extension class.
        /// </summary>
        /// <param name="diagram"><see cref="DiagramViewModel"/> to add the node to</param>
        /// <param name="newLink">Edge to add</param>
        protected void AddEdgeToDiagram(DiagramViewModel diagram, TargetEdgeViewModelType newLink)
        {
            // Both arguments are validated before the attribute lookup, so the exception names the
            // null argument.
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }
            if (newLink == null)
            {
                throw new ArgumentNullException(nameof(newLink));
            }
            // The owner collection comes from the first AddEdgeDiagramContextAttribute whose type
            // name equals the diagram's runtime type full name.
            var attribute = AddEdgeDiagramContextAttribute.GetFromType(GetType())
                                                          .FirstOrDefault(a => a.DiagramViewModelTypeFullName == diagram.GetType().FullName);
            // With the single-argument attribute constructor, OwnerCollectionName is null when it
            // is passed to AddEdge.
            var ownerCollectionName = attribute.OwnerCollectionName;
            diagram.AddEdge(newLink, ownerCollectionName);
        }

        /// <summary>
        /// This method is called whenever a new Edge is about to be created by the <see cref="BuildEdge(ViewModel,DiagramViewModel)" />
        ///  method to copy and overwrite Edge base properties, like label infomation
        ///  <see cref="GraphEdgeViewModel.IsEdgeLabelVisible"/>, <see cref="GraphEdgeViewModel.EdgeLabelAnchor"/>,
        ///  <see cref="GraphEdgeViewModel.EdgeLabelX"/>, <see cref="GraphEdgeViewModel.EdgeLabelY"/>,
        ///  <see cref="GraphEdgeViewModel.IsSourceLabelVisible"/>, <see cref="GraphEdgeViewModel.SourceLabelAnchor"/>,
        ///  <see cref="GraphEdgeViewModel.SourceLabelX"/>, <see cref="GraphEdgeViewModel.SourceLabelY"/>,
        ///  <see cref="GraphEdgeViewModel.IsTargetLabelVisible"/>, <see cref="GraphEdgeViewModel.TargetLabelAnchor"/>,
        ///  <see cref="GraphEdgeViewModel.TargetLabelX"/>, <see cref="GraphEdgeViewModel.TargetLabelY"/>
        ///  or the position <see cref="GraphEdgeViewModel.WaypointsAsArray"/>.
        ///  For complete controll, subclasses may override this method. This method does not handle <see cref="ViewModel.EntityId"/> nor
        ///  <see cref="ViewModel.SemanticSource"/>!. Subclasses should handle these scenarios.
        /// </summary>
        /// <param name="dropDeltaX">X Delta between the dropped drag element and the newly created element</param>
        /// <param name="dropDeltaY">Y Delta between the dropped drag element and the newly created element</param>
        /// <param name="draggedEdge">Drag Edge associated with this drag & drop operation</param>
        /// <param name="newEdge">New Edge that is about to get some values copied and overwritten</param>
        [SuppressMessage("ReSharper", "VirtualMemberNeverOverridden.Global")]
        protected virtual void CopyEdgeBaseProperties(double dropDeltaX, double dropDeltaY, GraphEdgeViewModel draggedEdge, GraphEdgeViewModel newEdge)
        {
            // The waypoints are rebuilt as new Position instances, so moving the new edge's points
            // does not touch the dragged edge.
            newEdge.WaypointsAsArray = CloneEdgeWaypoints(dropDeltaX, dropDeltaY, draggedEdge);
            newEdge.IsEdgeLabelVisible = draggedEdge.IsEdgeLabelVisible;
            newEdge.EdgeLabelAnchor = draggedEdge.EdgeLabelAnchor;
            // Each label position moves by the same delta as the waypoints, so the labels keep
            // their place relative to the edge.
            newEdge.EdgeLabelX = draggedEdge.EdgeLabelX + dropDeltaX;
            newEdge.EdgeLabelY = draggedEdge.EdgeLabelY + dropDeltaY;
            newEdge.IsSourceLabelVisible = draggedEdge.IsSourceLabelVisible;
            newEdge.SourceLabelAnchor = draggedEdge.SourceLabelAnchor;
            newEdge.SourceLabelX = draggedEdge.SourceLabelX + dropDeltaX;
            newEdge.SourceLabelY = draggedEdge.SourceLabelY + dropDeltaY;
            newEdge.IsTargetLabelVisible = draggedEdge.IsTargetLabelVisible;
            newEdge.TargetLabelAnchor = draggedEdge.TargetLabelAnchor;
            newEdge.TargetLabelX = draggedEdge.TargetLabelX + dropDeltaX;
            newEdge.TargetLabelY = draggedEdge.TargetLabelY + dropDeltaY;
        }

        /// <summary>
        /// This shifts every waypoint by the drop delta. For example, (10, 5) with deltas 3 and -2
        /// becomes (13, 3). An empty array gives an empty array.
        /// </summary>
        private Position[] CloneEdgeWaypoints(double dropDeltaX, double dropDeltaY, GraphEdgeViewModel draggedEdge)
        {
            // The new array has the same length as the source, and the counter keeps the original
            // order of the points.
            var newPosition = new Position[draggedEdge.WaypointsAsArray.Length];
            var counter = 0;
            foreach (var position in draggedEdge.WaypointsAsArray)
            {
                var x = dropDeltaX + position.X;
                var y = dropDeltaY + position.Y;
                newPosition[counter] = new Position(x, y);
                counter++;
            }
            return newPosition;
        }

        /// <inheritdoc />
        Type IDiagramEdgeDroppable.TargetEdgeViewModelType => typeof(TargetEdgeViewModelType);

        /// <summary>
        /// The interface passes the diagram first, but the public abstract method takes the dragged
        /// item first, so the arguments are swapped here.
        /// </summary>
        bool IDiagramEdgeDroppable.IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
            => IsDroppable(dragViewModel, targetDiagramViewModel);

        /// <summary>
        /// The implementation must determine whether a <see cref="ViewModel"/> may be dropped onto
        /// the <paramref name="targetDiagramViewModel"/>.
        /// </summary>
        /// <param name="dragViewModel"><see cref="ViewModel"/> to drag</param>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> to drop onto</param>
        /// <returns><c>true</c> if and only if the drop is accepted</returns>
        public abstract bool IsDroppable(ViewModel dragViewModel, DiagramViewModel targetDiagramViewModel);

        /// <inheritdoc />
        GraphEdgeViewModel IDiagramEdgeDroppable.BuildEdge(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
            => BuildEdge(dragViewModel, targetDiagramViewModel);

        /// <summary>
        /// The concrete subclass in the extension must provide a method to create a concrete <see cref="GraphEdgeViewModel"/> instance when the
        /// drag and drop operation completes. The instance may depend on the dragged data.
        /// </summary>
        /// <param name="dragViewModel">Dragged data</param>
        /// <param name="targetDiagramViewModel">Diagram to drop into</param>
        /// <returns>Newly created edge</returns>
        public abstract GraphEdgeViewModel BuildEdge(ViewModel dragViewModel, DiagramViewModel targetDiagramViewModel);

        // ReSharper disable once UnusedMember.Global
        protected DiagramEdgeDroppable()
        {
        }
    }
}
