using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// StateMachine for adding an edge to a simple edge, multiedge or as a new simple edge.
    /// The four different cases define all valid ways of changing an edge or the diagram.
    /// The enter event is called when the user clicks on a non-diagram element.
    /// Depending on the clicked object (node or edge), the following default cases are defined in the following way:
    /// 1. ClickedEdgePart == null, TempSharedPart == null and sourceNode != null --> AddedEdge has no influence on other edges
    /// 2. ClickedEdgePart == null, TempSharedPart != null and sourceNode != null (may never be eager or x-or) --> AddedEdge has no influence on other edges but creates a shared part (hence MultiEdge)
    /// 3a. ClickedEdgePart != null and ClickedEdgePart (simple edge) --> clear source node, set source edge
    /// 3b. ClickedEdgePart != null and ClickedEdgePart (unique part) --> clear source node, set source edge with the same join kind as the relationship of the unique part (hence the complete relationship)
    /// 4a. ClickedEdgePart != null and ClickedEdgePart (topmost shared part) --> clear source node, set source edge with the other join kind as the relationship of the topmost shared part 
    /// 4b. ClickedEdgePart != null and ClickedEdgePart (inner shared part) --> clear source node, set source edge with the other join kind as the relationship of the topmost shared part 
    /// The further cases implement different behaviour, the colored square display the different edges (simple edge, divided edge, multi edge) 
    /// The user can click on a target node or on a target edge, where the user can specify,
    /// whether he wants to split a simple edge via a waypoint, where he specifies if the collection is at the target or source end (join towards source or target) or if he wants to create a new independend simple edge.
    /// The ClickedEdgePart corresponds to the edge that the user has clicked on and the SourceNode is the common or source node of the ClickedEdgePart.
    /// The IsWaypointClick flag ist true, when the user clicked on a waypoint of the ClickedEdgePart and on the outer half of the waypoint (target or source side depends on the join direction)
    /// The WaypointIndex is the index of the waypoint the user clicked on in the ClickedEdgePart, if this is a multi edge the index is equal for every shared/unique part
    /// The sourceEdge case are the cases 3a,3b,4a,4b and the source node case are the cases 1 and 2 
    /// StateMachineCreateSimpleEdge (Sources: 1) --> creates a simple edge
    /// StateMachineSplitSimpleEdge (Sources: 3a) --> splits a simple edge at the clicked waypoint and creates a shared first part and two unique parts (new simple edge and old simple edge with changed join kind)
    /// StateMachineSplitTopmostSharedPart (Sources: 1+4a) --> extracts a unique part at the opposite target/source side of the divided edge (new shared part and new unique part)
    /// StateMachineSplitInnerSharedPart - Source: 4b --> splits an inner shared part and the unique part at this side of the relationship (new shared part and two new unique parts)
    /// StateMachineSplitUniquePart - Source: 3b --> same as inner splitting
    /// StateMachineAppendToSharedPart - Source: 2 --> appends a unique part to an existing shared part (new unique part)
    /// RemoveWaypoint - Source: Double left click on waypoint --> removes a waypoint depending on the scenario
    /// </summary> 
    public abstract class AddEdgeStateMachine<TEdgeViewModel> : BaseAddEdgeStateMachine, IDiagramAddHandler, IDiagramAddEdgeStateMachine where TEdgeViewModel : GraphEdgeViewModel, new()
    {
        private bool _isProcessing;
        public AccessKind DefaultAddEdgeAccessKind = AccessKind.Create;

        protected IList<GraphNodeViewModel> DiagramNodes = new List<GraphNodeViewModel>();
        protected IList<TEdgeViewModel> ContextEdges = new List<TEdgeViewModel>();
        protected IDictionary<object, GraphNodeViewModel> PotentialTargetNodeCache =
            new Dictionary<object, GraphNodeViewModel>();

        #region Properties

        /// <summary>
        /// Determines the property name the current diagram contains the collection of edges.
        /// </summary>
        protected string OwnerPropertyName => AddEdgeHandlerDiagramContextAttribute.GetFromType(GetType())
            .First(d => d.DiagramViewModelTypeFullName == ParentDiagram.GetType().FullName).OwnerCollectionName;

        protected DiagramViewModel ParentDiagram { get; set; }

        protected TEdgeViewModel TmpEdgeViewModel { get; set; }

        protected MultiEdgeSharedPartViewModel TmpSharedPart { get; set; }
        protected MultiEdgeUniquePartViewModel TmpUniquePartForNewRelationship { get; set; }
        /// <summary>
        /// unique part for the old relationship to be displayed
        /// </summary>
        protected MultiEdgeUniquePartViewModel TmpUniquePartForOldRelationship { get; set; }

        #endregion

        #region Edge Creation Algorithm
        /// <summary>
        /// Returns an actual or temporary existing edge depending on the state of the state machine.
        /// </summary>
        public GraphEdgePartViewModel InvolvedEdgePart => EnteredEdgePart ?? ClickedEdgePart;

        protected virtual bool DrawRecursiveEdgePreview()
        {
            return false;
        }

        #endregion

        #region State Machine Handler methods

        /// <summary>
        /// Initialize the AddEdgeStateMachine with the valid DiagramViewModel.
        /// </summary>
        /// <param name="diagramViewModel"></param>
        public void Init(DiagramViewModel diagramViewModel)
        {
            ParentDiagram = diagramViewModel;
        }

        /// <summary>
        /// With the enter event the machine is being initialized. In this method a status change is performed for all the
        /// nodes and edges and the current clicked node is set as source node of the new edge or as target node of the edge
        /// created.
        /// </summary>
        /// <param name="semanticEventParams">EventParams necessary to successfully switch the StateMachine.</param>
        /// <returns></returns>
        [SemanticEventHandler(SemanticEvents.MouseEnter)]
        public override HandlerResponse Enter(BaseSemanticEventParams semanticEventParams)
        {
            if (!(semanticEventParams is EnterEventParams enterParams))
            {
                throw new ArgumentException("EventParams must be EnterEventParams");
            }

            if (!IsAllowedViewModel(enterParams.ViewModel))
            {
                return HandlerResponse.Unhandled;
            }

            // Turn of add edge state machine if one looks up a multi edge
            if (enterParams.ViewModel is GraphEdgeViewModel edge && edge.IsMultiEdge)
            {
                return HandlerResponse.Unhandled;
            }

            if (enterParams.ViewModel is DiagramViewModel && EnteredEdgePart == null)
            {
                SetCursorForDiagramBackground(enterParams.ViewModel, true);
            }

            if (enterParams.ViewModel is GraphNodeViewModel graphNodeVm)
            {
                if (!IsActive)
                {
                    SetCursorForSourceNode(graphNodeVm);
                }
                else
                {
                    ClearTempViewModels();
                    if (IsPotentialTargetNode(graphNodeVm))
                    {
                        SetCursorState(CursorState.ExtendLink);
                        SetScenario(ClickedEdgePart, false);
                        DrawTempEdgePart(graphNodeVm);
                    }
                    else
                    {
                        SetCursorState(CursorState.StopLink);
                    }
                }
            }

            if (enterParams.ViewModel is GraphEdgePartViewModel edgePart)
            {
                // Simple edge and unique part have only one waypoint per direction (no between) with the possibility to add a new node and edge
                var involvedEdge = edgePart.Edge;

                // edge is already clicked, don't set enteredEdge
                if (EnteredEdgePart != null && involvedEdge == EnteredEdgePart.Edge)
                {
                    return HandlerResponse.Handled;
                }

                // Once a source edge is clicked, hovering other edges must not replace the part
                // and waypoint chosen at the click.
                if (ClickedEdgePart == null)
                {
                    SetEnteredEdgePart(edgePart, enterParams.WaypointIndex, enterParams.IsWaypointClicked);
                }

                if (!IsActive)
                {
                    SetCursorForSourceEdge(involvedEdge);
                }
                else
                {
                    ClearTempViewModels();
                    var sourceNode = GetCommonOrSourceNode(involvedEdge);
                    if (IsPotentialTargetEdgeForNode(involvedEdge, sourceNode))
                    {
                        // Enter target edge
                        SetCursorState(CursorState.ExtendLink);
                        SetScenario(edgePart, true);
                        // The preview is drawn from SourceNode, which is the source edge's common
                        // or source node.
                        DrawTempEdgePart(SourceNode); // Create scenario Template
                    }
                    else
                    {
                        SetCursorState(CursorState.StopLink);
                    }
                }
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Handles the leave event. This is called when the user leaves the GraphicContent and all the clickable elements are
        /// not enabled, so no Add-relationship may be done until the user reenter the GraphicContent.
        /// </summary>
        /// <param name="semanticEventParams">EventParams necessary to successfully switch the StateMachine.</param>
        /// <returns>Handled or NotHandled</returns>
        [SemanticEventHandler(SemanticEvents.MouseLeave)]
        public override HandlerResponse Leave(BaseSemanticEventParams semanticEventParams)
        {
            if (!(semanticEventParams is LeaveEventParams enterParams))
            {
                throw new ArgumentException("EventParams must be LeaveEventParams");
            }

            if (!IsAllowedViewModel(enterParams.ViewModel) || enterParams.ViewModel is GraphNodeViewModel && enterParams.CursorIsStillInside)
            {
                return HandlerResponse.Unhandled;
            }

            ClearTempViewModels();
            EnteredEdgePart = null;
            SetCursorForDiagramBackground(enterParams.ViewModel, false, enterParams.CursorIsStillInside);

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// This method handles the PreviewLeftButtonDown event, which tells the machine to perform the entire algorithm or to
        /// initialize the process and select the source node.
        /// </summary>
        /// <param name="semanticEventParams">EventParams necessary to successfully switch the StateMachine.</param>
        /// <returns>Handled or NotHandled.</returns>
        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // Re-entry during a save is refused, because persisting refreshes the diagram and can
            // raise mouse events again.
            if (_isProcessing)
            {
                return HandlerResponse.Unhandled;
            }

            if (!(semanticEventParams is LeftButtonDownEventParams enterParams))
            {
                return HandlerResponse.Unhandled;
            }

            // While adding edges via PreviewLeftButtonDown 'IsDoubleClick' may occur when edges are added quickly. To avoid this effect one may
            // remove DefaultToolbarStateMachine.Editstart as done in PreviewLeftButtonDown within 'IInteractiveContent.cs'.
            // However, Editstart on diagram shapes (nodes, edges) will then not accessible by double click any more.
            // Mouse.MouseDown is replaced by PreviewLeftButtonDown in RubberBandStartStateMachine and DefaultToolbarStateMachine - enables 
            // editstart for nodes in diagram, but not within textboxes.

            var node = enterParams.ViewModel as GraphNodeViewModel;
            var edge = enterParams.ViewModel as GraphEdgePartViewModel;

            // Without a join constraint only nodes can start or end a line; with a constraint,
            // edges are accepted too.
            if (EdgeJoinConstraint == EdgeJoinConstraintKind.None) // not drag and drop
            {
                if (node == null)
                {
                    Cancel();
                    SetCursorState(CursorState.DoNotExecute);
                    return HandlerResponse.Unhandled;
                }
            }
            else // drag and drop
            {
                if (node == null && edge == null)
                {
                    Cancel();
                    SetCursorState(CursorState.DoNotExecute);
                    return HandlerResponse.Unhandled;
                }
            }

            _isProcessing = true;
            if (node != null)
            {
                ParentDiagram = node.ParentDiagram;
                if (!IsActive)
                {
                    if (CursorState == CursorState.SelectLink)
                    {
                        SetSourceNode(node, true);
                    }
                }
                else
                {
                    // The click saves only when the hover marked the target as valid (ExtendLink).
                    // Either way the machine is cancelled, so one line is created per click
                    // sequence.
                    if (CursorState == CursorState.ExtendLink)
                    {
                        SaveEdge(node);
                    }

                    Cancel();
                    if (!(ParentDiagram.ActiveStateMachine is DefaultToolbarStateMachine))
                    {
                        SetCursorForSourceNode(node);
                    }
                }
            }
            else if (edge != null)
            {
                var sourceEdge = edge as GraphEdgeViewModel;

                ParentDiagram = edge.ParentDiagram;
                if (!IsActive)
                {
                    if (CursorState == CursorState.SelectLink)
                    {
                        // Start splitting/appending
                        if (sourceEdge != null)
                        {
                            SetSourceEdge(sourceEdge);
                        }
                        else
                        {
                            SetSourceEdgePart(edge);
                        }
                    }
                }
                else
                {
                    if (CursorState == CursorState.ExtendLink)
                    {
                        // Mouse left click: end splitting/appending
                        if (sourceEdge != null)
                        {
                            SaveEdge(sourceEdge);
                        }
                        else
                        {
                            SaveEdge(edge);
                        }
                    }

                    Cancel();
                }
            }

            // This is not reset in a finally block; if a save throws, _isProcessing stays true
            // until Cancel runs.
            _isProcessing = false;
            return HandlerResponse.Handled;
        }

        /// <summary>
        /// If right click happens, stop the state machine since this is a wrong behaviour. (Canceling the Process)
        /// </summary>
        /// <param name="semanticEventParams">A <see cref="BaseSemanticEventParams"/> used to pass the hit handler to this event method.</param>
        /// <returns>Handled</returns>
        [SemanticEventHandler(SemanticEvents.PreviewMouseRightButtonUp)]
        public override HandlerResponse PreviewRightButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            ClearTempViewModels();
            EnteredEdgePart = null;
            Cancel();

            return HandlerResponse.HandledAndProcessEvents; // continue path FilterPopup menu display
        }

        public override void Cancel()
        {
            ClearTempRoutingFlags();
            SetPotentialClickTargets();
            base.Cancel();
            _isProcessing = false;
            ResetCursorState();
        }

        public void ClearTemporaryEdges()
        {
            ClearTempViewModels();
            EnteredEdgePart = null;
        }

        private void MarkTempEdgePredecessorParts(bool remove)
        {
            var tempEdgePredecessors = GetTempEdgePredecessorParts();
            foreach (var edgePart in tempEdgePredecessors)
            {
                edgePart.IsTempEdgePredecessor = !remove;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the temporary edge is a simple edge starting and ending at the same node.
        /// </summary>
        protected bool IsTemporaryEdgeSimpleRecursiveEdge()
        {
            if (SourceNode == null)
            {
                return false;
            }

            GraphEdgeViewModel tmpEdge = TmpEdgeViewModel;
            if (tmpEdge == null || tmpEdge.IsMultiEdge)
            {
                return false;
            }

            return tmpEdge.SourceNodeId.EqualsIgnoreVersion(tmpEdge.TargetNodeId);
        }

        private void SetEnteredEdgePart(GraphEdgePartViewModel edgePart, int waypointIndex, bool isWaypoint)
        {
            EnteredEdgePart = edgePart;
            WaypointIndex = waypointIndex;
            IsWaypointClicked = isWaypoint;
        }

        public void SetSourceNode(GraphNodeViewModel sourceNode)
        {
            SetSourceNode(sourceNode, false);
        }

        private void SetSourceNode(GraphNodeViewModel sourceNode, bool trySetSourceAsTarget)
        {
            SourceNode = sourceNode;
            SourceNode.IsSelected = true;

            // The source is also tried as a target so that a recursive edge can be previewed at
            // once.
            if (trySetSourceAsTarget)
            {
                var potentialTargetNode = SourceNode;
                if (potentialTargetNode == null)
                {
                    throw new ArgumentNullException("potentialTargetNode");
                }

                ClearTempViewModels();

                if (IsPotentialTargetNode(potentialTargetNode))
                {
                    SetCursorState(CursorState.ExtendLink);
                    SetScenario(ClickedEdgePart, false);
                    DrawTempEdgePart(potentialTargetNode);
                }
                else
                {
                    SetCursorState(CursorState.StopLink);
                }
            }
            else
            {
                SetCursorState(CursorState.StopLink);
            }

            // GetPotentialTargetNodes is materialised once here, because each call rebuilds the
            // node lists and the cache.
            var nodes = GetPotentialTargetNodes().ToList();
            foreach (var node in GetAllNodes())
            {
                node.IsClickTarget = nodes.Contains(node);
            }

            foreach (var edge in ParentDiagram.GetEdges())
            {
                var isClickTarget = CanBeTargetEdge(edge);
                edge.SetClickTarget(isClickTarget);
            }
        }

        private void SetSourceEdge(GraphEdgeViewModel sourceEdge)
        {
            SourceNode = sourceEdge.GetSourceNode();
            SourceNode.IsSelected = true;

            ClickedEdgePart = sourceEdge;
            ClickedEdgePart.IsSelected = true;
            SetCursorState(CursorState.StopLink);
            var nodes = GetPotentialTargetNodes().ToList();
            foreach (var node in GetAllNodes())
            {
                node.IsClickTarget = nodes.Contains(node);
            }
        }

        private void SetSourceEdgePart(GraphEdgePartViewModel sourceEdgePart)
        {
            SourceNode = sourceEdgePart.Edge.GetCommonNode();
            SourceNode.IsSelected = true;
            ClickedEdgePart = sourceEdgePart;
            Predecessors = sourceEdgePart.GetPredecessors();

            ClickedEdgePart.IsSelected = true;
            foreach (var predecessor in Predecessors)
            {
                predecessor.IsSelected = true;
            }
            SetCursorState(CursorState.StopLink);
            var nodes = GetPotentialTargetNodes().ToList();
            foreach (var node in GetAllNodes())
            {
                node.IsClickTarget = nodes.Contains(node);
            }
        }

        /// <summary>
        /// Sets the edge to be split and whether it has been clicked at target or source side.
        /// </summary>
        /// <param name="sourceEdgePart"></param>
        /// <param name="waypointIndex"></param>
        /// <param name="sourceIsWayPoint"></param>
        public void SetSourceEdgePart(GraphEdgePartViewModel sourceEdgePart, int waypointIndex, bool sourceIsWayPoint)
        {
            SetEnteredEdgePart(sourceEdgePart, waypointIndex, sourceIsWayPoint);
            if (sourceEdgePart is GraphEdgeViewModel edge)
            {
                SetSourceEdge(edge);
            }
            else
            {
                SetSourceEdgePart(sourceEdgePart);
            }
        }

        /// <summary>
        /// Returns the scenario based on the involved edge part, the clicked waypoint and the chosen join direction
        /// </summary>
        /// <param name="edgePart">The edge or unique part that has been clicked.</param>
        /// <param name="joinTowardsTarget">When <c>true</c>, the new unique part is joined at the target side of the relation. If <c>false</c> join it at the source side of the relation:</param>
        protected void SetScenario(GraphEdgePartViewModel edgePart, bool joinTowardsTarget)
        {
            JoinTowardsTarget = joinTowardsTarget;
            // The default applies when edgePart is a shared part that is not the topmost one,
            // which is an inner shared part.
            var scenario = ScenarioKind.SplitInnerSharedPart;
            var oldIsWaypointClickedBeforeSwitch = IsWaypointClicked;

            if (edgePart == null)
            {
                scenario = ScenarioKind.CreateSimpleEdge;
            }
            else if (edgePart is GraphEdgeViewModel)
            {
                // The user hovers over a simple edge
                IsWaypointClicked = false;
                scenario = ScenarioKind.SplitSimpleEdge;
            }
            else if (edgePart is MultiEdgeUniquePartViewModel)
            {
                // For a unique part joined towards the target, the split point at index 0 is the
                // junction with the shared part, so clicking it cannot split the part. When
                // joining towards the source, the last index is excluded instead. Example: with 4
                // waypoints and joinTowardsTarget false, index 3 is rejected.
                int joinTowardsIndex = joinTowardsTarget ? 0 : edgePart.WaypointsAsArray.Length - 1;
                IsWaypointClicked = IsWaypointClicked && WaypointIndex != joinTowardsIndex; // End/start point is not valid! There has to be at least one point to split edge

                scenario = ScenarioKind.SplitUniquePart;
            }
            else if (edgePart.IsTopmostSharedPart)  // the first shared part is also the topmost of the MultiEdge
            {
                // A topmost shared part uses the reverse mapping from a unique part: index 0 is
                // excluded when joining towards the source, and the last index when joining
                // towards the target.
                int joinTowardsIndex = !joinTowardsTarget ? 0 : edgePart.WaypointsAsArray.Length - 1;
                IsWaypointClicked = IsWaypointClicked && WaypointIndex != joinTowardsIndex; // End/start point is not valid! There has to be at least one point to split edge
                scenario = ScenarioKind.SplitTopmostSharedPart;
            }

            #region Try fix issue 26416 -> sometimes IsWayPointClicked_ and WayPointIndex_ are × incorrectly.

            // The fool proof concludes that one can only add a shared part from the last waypoint towards
            // the end separation point if it is clicked on by the mouse. 
            var scenarioChangeFromShPartToAddSegment = oldIsWaypointClickedBeforeSwitch != IsWaypointClicked;
            // If the checks above cleared IsWaypointClicked, the click lies between waypoints.
            // Index 0 is then moved to 1 so that SetNewWaypoints keeps at least one point in the
            // start segment. Example: a click at index 0 becomes index 1, so the start list takes
            // 1 point.
            if (scenarioChangeFromShPartToAddSegment)
            {
                // This difference shows that a click between waypoints is valid and points towards addition of a segment instead of
                // shared part. This is a bug caused by our Mousemove for bandwidth preview. Rational: Because the very close waypoints
                // with possible small changes, the hit test result can move little without one notifying.
                WaypointIndex = WaypointIndex == 0 ? 1 : WaypointIndex;
            }

            if (IsWaypointClicked)
            {
                // Clicking the end waypoint of a shared part on the join side adds a branch at
                // that point instead of splitting, so the scenario becomes AppendToSharedPart.
                if (scenario == ScenarioKind.SplitInnerSharedPart || scenario == ScenarioKind.SplitTopmostSharedPart)
                {
                    int lastClickIndex = joinTowardsTarget ? 0 : edgePart.WaypointsAsArray.Length - 1;
                    if (WaypointIndex == lastClickIndex)
                    {
                        scenario = ScenarioKind.AppendToSharedPart;
                    }
                }
            }
            #endregion

            Scenario = scenario;
        }

        /// <summary>
        /// Resets the ClickTarget for all nodes and edges.
        /// </summary>
        public void SetPotentialClickTargets()
        {
            if (ParentDiagram == null)
            {
                return;
            }

            // is this actually needed? is used with cursor localization via this property
            if (ParentDiagram.ActiveStateMachine == null || ParentDiagram.ActiveStateMachine is DefaultToolbarStateMachine)
            {
                return;
            }

            var nodes = GetPotentialSourceNodes().ToList();
            foreach (var node in GetAllNodes())
            {
                node.IsClickTarget = nodes.Contains(node);
            }

            var edges = GetPotentialSourceEdges().ToList();
            foreach (var edge in ParentDiagram.GetEdges())
            {
                var isClickTarget = edges.Contains(edge);
                edge.SetClickTarget(isClickTarget);
            }
        }

        /// <summary>
        /// Resets the ClickTarget for all nodes and edges.
        /// </summary>
        public void ResetPotentialClickTargets()
        {
            if (ParentDiagram == null)
            {
                return;
            }
            ParentDiagram.GetEdges().ForEach(e => e.SetClickTarget(true));
            GetAllNodes().ForEach(n => n.IsClickTarget = true);
        }

        /// <summary>
        /// Add the new waypoints of the unsaved (temporary) unique edge part (from source to target) to the InvolvedEdgePart (depending on the scenario) - the order of waypoints in UI and persistence is the same (source node -> target node).
        /// </summary>
        protected void SetNewWaypoints(bool setTempValuesOnly)
        {
            // For a simple edge, the relationship changes and the split point is added to both split edge parts (one for each relation) - in this case the split point is taken from the split edge part
            // For a MultiEdge with common or inner split point, the split point is added to all edge parts (the edges have a common line) - in this case the split point is taken from the temporary unique edge part
            if (Scenario == ScenarioKind.NotSet || Scenario == ScenarioKind.CreateSimpleEdge || Scenario == ScenarioKind.AppendToSharedPart ||
                    InvolvedEdgePart == null || TmpSharedPart == null || TmpUniquePartForNewRelationship == null ||
                    TmpUniquePartForNewRelationship.WaypointsAsArray == null ||
                    TmpUniquePartForNewRelationship.WaypointsAsArray.Length < 2)
            {
                return;
            }

            // Get current waypoints of the edge that will be split - the waypoints at the edge start (from core edge source node to split point) are taken from the shared part and the waypoints at the edge end (from split point to core edge target node) are taken from the unique part
            var waypointsIo = new List<Position>(InvolvedEdgePart.WaypointsAsArray);
            // WaypointIndex divides the waypoints: the points before it start the split, and the
            // points from it onward form the end. Example: with 5 points and index 2, the start
            // gets points 0-1 and the end gets points 2-4.
            var waypointsStart = new List<Position>(waypointsIo.Take(WaypointIndex));
            var waypointsEnd = new List<Position>(waypointsIo.Skip(WaypointIndex));

            // Insert split points (the split point is both the end of the start part of the edge and the start of the end part of the edge, here the split point is taken from the involved edge part (simple edge or unique part))
            if (IsWaypointClicked)
            {
                // On a waypoint click the clicked point ends the start list and also stays first
                // in the end list, so both halves meet at that point.
                waypointsStart.Add(waypointsIo[WaypointIndex]);
            }
            else
            {
                var waypoints = TmpUniquePartForNewRelationship.WaypointsAsArray; // Take the split point from the temporary unique edge part
                // The new unique part's far end, the last point when joining towards the target
                // and the first otherwise, is the split point both halves share.
                int waypointIndex = JoinTowardsTarget ? waypoints.Length - 1 : 0;

                var splitPoint = waypoints[waypointIndex];
                waypointsStart.Add(splitPoint);
                waypointsEnd.Insert(0, splitPoint);
            }

            // For a simple edge, the relationship changes and the split point is added to both split edge parts (one for each relation) - in this case the split point is taken from the split edge part
            if (Scenario == ScenarioKind.SplitSimpleEdge)
            {
                // Temporary values leave the persisted waypoints untouched, so cancelling the
                // preview only needs TempWaypointsAsArray cleared.
                if (setTempValuesOnly)
                {
                    // A single default position makes the split simple edge draw no line, since
                    // its path is taken over by the shared part and the unique part for the old
                    // relationship.
                    InvolvedEdgePart.TempWaypointsAsArray = new[] { new Position() }; // Clear waypoints of split edge by itself to regard the relationship change and no line between source and target.
                }
                else
                {
                    InvolvedEdgePart.WaypointsAsArray = new[] { new Position() }; // Clear waypoints of split edge by itself to regard the relationship change and no line between source and target.
                }

                // The old relationship keeps the half on the side being joined, and the shared
                // part takes the other half.
                TmpUniquePartForOldRelationship.WaypointsAsArray = JoinTowardsTarget ? waypointsStart.ToArray() : waypointsEnd.ToArray();
            }
            // For a MultiEdge with common or inner split point, the split point is added to all edge parts (the edges have a common line) - in this case the split point is taken from the temporary unique edge part
            else if (setTempValuesOnly)
            {
                InvolvedEdgePart.TempWaypointsAsArray = JoinTowardsTarget ? waypointsStart.ToArray() : waypointsEnd.ToArray();
            }
            else
            {
                InvolvedEdgePart.WaypointsAsArray = JoinTowardsTarget ? waypointsStart.ToArray() : waypointsEnd.ToArray();
            }

            TmpSharedPart.WaypointsAsArray = JoinTowardsTarget ? waypointsEnd.ToArray() : waypointsStart.ToArray();
        }

        protected void SetCursorState(CursorState cursorState)
        {
            // Unknown is still passed to the cursor service but never stored as the state.
            if (cursorState != CursorState.Unknown)
            {
                CursorState = cursorState;
            }

            ViewModelService.CursorService.WeaklyOverrideCursor(cursorState, typeof(TEdgeViewModel));
        }

        #region Cursor state handling 

        protected void SetCursorForSourceNode(GraphNodeViewModel potentialSourceNode)
        {
            // A null node falls through to the check below, which therefore decides the final
            // cursor.
            if (potentialSourceNode == null)
            {
                SetCursorState(CursorState.DoNotExecute);
            }
            SetCursorState(IsPotentialSourceNode(potentialSourceNode) ? CursorState.SelectLink : CursorState.DoNotSelectLink);
        }

        protected void SetCursorForSourceEdge(GraphEdgeViewModel potentialSourceEdge)
        {
            if (potentialSourceEdge == null)
            {
                SetCursorState(CursorState.DoNotExecute);
            }
            SetCursorState(IsPotentialSourceEdge(potentialSourceEdge) ? CursorState.SelectLink : CursorState.DoNotSelectLink);
        }

        private void SetCursorForDiagramBackground(ViewModel viewModel, bool isEnterEvent)
        {
            SetCursorForDiagramBackground(viewModel, isEnterEvent,true);
        }

        protected void SetCursorForDiagramBackground(ViewModel viewModel, bool isEnterEvent, bool isStillInside)
        {
            if (viewModel is DiagramViewModel)
            {
                if (isEnterEvent || isStillInside)
                {
                    SetCursorState(IsActive ? CursorState.Arrow : CursorState.DoNotExecute);
                }
                else
                {
                    ResetCursorState();
                }
            }
            else
            {
                SetCursorState(IsActive ? CursorState.Arrow : CursorState.DoNotExecute);
            }
        }

        private static void ResetCursorState()
        {
            ViewModelService.CursorService.DeleteOverrideCursor();
        }

        #endregion
        private List<GraphNodeViewModel> GetAllNodes()
        {
            return ParentDiagram.GetAllNodes();
        }

        public GraphEdgeViewModel GetTemporaryEdge()
        {
            var tmpEdge = TmpEdgeViewModel as GraphEdgeViewModel;
            if (tmpEdge == null)
            {
                if (TmpSharedPart != null)
                {
                    tmpEdge = TmpSharedPart.Edge;
                }
                else if (TmpUniquePartForNewRelationship != null)
                {
                    tmpEdge = TmpUniquePartForNewRelationship.Edge;
                }
                else if (TmpUniquePartForOldRelationship != null)
                {
                    tmpEdge = TmpUniquePartForOldRelationship.Edge;
                }
            }
            return tmpEdge;
        }

        private IEnumerable<GraphEdgePartViewModel> GetTempEdgePredecessorParts()
        {
            var edgeParts = new List<GraphEdgePartViewModel>();
            // This hard cast is safe because TEdgeViewModel derives from GraphEdgeViewModel, and a
            // null value goes to the multi-edge branch.
            var edge = (GraphEdgeViewModel)TmpEdgeViewModel;
            if (edge != null)
            {
                edgeParts.Add(edge); // for simple edge
            }
            else
            {
                GraphEdgePartViewModel lastSharedPart = null;
                if (TmpSharedPart != null)
                {
                    edgeParts.Add(TmpSharedPart);
                    lastSharedPart = TmpSharedPart;
                }
                else if (TmpUniquePartForNewRelationship != null)
                {
                    // For an append, the highlighted chain runs through the existing shared part
                    // and all its predecessors.
                    lastSharedPart = TmpUniquePartForNewRelationship.PreviousSharedPart;
                    edgeParts.Add(TmpUniquePartForNewRelationship);
                    edgeParts.Add(lastSharedPart);
                }
                else if (TmpUniquePartForOldRelationship != null)
                {
                    // SplitSimpleEdge
                    edgeParts.Add(TmpUniquePartForOldRelationship);
                }

                if (lastSharedPart != null)
                {
                    edgeParts.AddRange(lastSharedPart.GetPredecessors());
                }

                // remove clicked edge part for scenario SplitTopmostSharedPart since there the state of the clicked edge part does not change
                if (ClickedEdgePart != null && Scenario == ScenarioKind.SplitTopmostSharedPart && edgeParts.Contains(ClickedEdgePart))
                {
                    edgeParts.Remove(ClickedEdgePart);
                }
            }
            return edgeParts;
        }

        public IEnumerable<GraphNodeViewModel> GetPotentialSourceNodes()
        {
            return GetAllNodes().Where(IsPotentialSourceNode).ToList();
        }

        private static GraphNodeViewModel GetCommonOrSourceNode(GraphEdgeViewModel edge)
        {
            return !edge.IsMultiEdge ? edge.GetSourceNode() : edge.GetCommonNode();
        }

        public IEnumerable<GraphEdgeViewModel> GetPotentialSourceEdges()
        {
            var edges = ParentDiagram.GetEdges();
            return edges.Where(IsPotentialSourceEdge).ToList();
        }

        public virtual IEnumerable<GraphNodeViewModel> GetPotentialTargetNodes()
        {
            if (SourceNode == null)
            {
                return new List<GraphNodeViewModel>();
            }
            DiagramNodes = ParentDiagram.GetAllNodes();
            ContextEdges = ParentDiagram.GetEdges<TEdgeViewModel>();

            // prepare cache for this scenario
            PotentialTargetNodeCache = new Dictionary<object, GraphNodeViewModel>();

            return DiagramNodes.Where(IsPotentialTargetNode);
        }

        protected virtual void Save()
        {
            var ownerPropertyName = OwnerPropertyName;
            TmpEdgeViewModel.IsTemporary = false;
            TEdgeViewModel oldTmpEdge = TmpEdgeViewModel;
            TEdgeViewModel newTmpEdge = null;
            try
            {
                newTmpEdge =
                    ViewModelService.InsertViewModelAndQueryResult<TEdgeViewModel>(ParentDiagram, TmpEdgeViewModel, ownerPropertyName);
            }
            finally
            {
                // If the insert throws or returns null, the edge is marked temporary again, so
                // clearing the preview will still remove it.
                if (newTmpEdge == null)
                {
                    oldTmpEdge.IsTemporary = true;
                    TmpEdgeViewModel = oldTmpEdge;
                }
            }
        }

        public void SaveEdge(GraphNodeViewModel targetNode)
        {
            try
            {
                #region Scenario 1, CreateSimpleEdge

                // Scenario 1
                if (EdgeJoinConstraint == EdgeJoinConstraintKind.None ||
                    (EdgeJoinConstraint == EdgeJoinConstraintKind.JoinTowardsSource
                     || EdgeJoinConstraint == EdgeJoinConstraintKind.Unrestricted) &&
                    TmpEdgeViewModel != null)
                {
                    // A recursive temporary edge with no waypoints is routed here before saving,
                    // because the preview may have skipped routing it.
                    if (!TmpEdgeViewModel.IsMultiEdge && IsTemporaryEdgeSimpleRecursiveEdge())
                    {
                        if (TmpEdgeViewModel.WaypointsAsArray == null ||
                            TmpEdgeViewModel.WaypointsAsArray.Length == 0)
                        {
                            ParentDiagram.RoutingStrategy.RouteNewEdge(TmpEdgeViewModel);
                        }
                    }

                    try
                    {
                        var targetNodeVersionBeforeSave = targetNode.Version;
                        var sourceNodeVersionBeforeSave = SourceNode.Version;
                        // Recursive cases???
                        var tmpEdgeViewModel = TmpEdgeViewModel;

                        CreateEdge(targetNode);
                        // Failures after CreateEdge are swallowed because the edge is already
                        // persisted and the reroute is only cosmetic.
                        try
                        {
                            var edgeVersionAfterSave = tmpEdgeViewModel.TargetNodeId.Version;
                            var edgeVersionAfterSave2 = tmpEdgeViewModel.SourceNodeId.Version;
                            // A normal insert raises a node version by exactly one, so a rise of
                            // two or more means the node was changed elsewhere, and the line is
                            // rerouted. Example: the target node is at version 4 before the save;
                            // 5 counts as the insert, 6 triggers the reroute check.
                            if (edgeVersionAfterSave > (targetNodeVersionBeforeSave + 1) || edgeVersionAfterSave2 > (sourceNodeVersionBeforeSave + 1))
                            {
                                RerouteLinkIfNodePositionsChanged(targetNode, tmpEdgeViewModel);
                            }
                        }
                        catch (Exception)
                        {}
                        return;
                    }
                    catch (ValidationException e)
                    {
                        ErrorProvider.Instance.AddError(new GeneralError(e, string.Empty));
                        RefreshDiagram(targetNode.ParentDiagram);
                        return;
                    }
                    catch (InsufficientAccessRightsException e)
                    {
                        ErrorProvider.Instance.AddError(e);
                        RefreshDiagram(targetNode.ParentDiagram);
                        return;
                    }
                    catch (MultiUserException)
                    {
                        RefreshDiagram(targetNode.ParentDiagram);
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                #endregion

                #region Scenario 3b, SplitUniquePart

                //  Scenario 3b
                if ((EdgeJoinConstraint == EdgeJoinConstraintKind.JoinTowardsSource
                        || EdgeJoinConstraint == EdgeJoinConstraintKind.Unrestricted) &&
                        TmpUniquePartForNewRelationship != null)
                {
                    var tmpUniquePartNewEdge = TmpUniquePartForNewRelationship.Edge;
                    var edgeVersionBeforeSave = tmpUniquePartNewEdge.Version;
                    var targetNodeVersionBeforeSave = targetNode.Version;
                    GraphEdgePartViewModel origEdgeViewModel = InvolvedEdgePart.Edge;
                    // When an inner shared part or a unique part is split, the version to watch is
                    // the shared part before the clicked part, because that is the part the split
                    // changes.
                    if (Scenario == ScenarioKind.SplitInnerSharedPart)
                    {
                        origEdgeViewModel = ClickedEdgePart.PreviousSharedPart;
                    }
                    else if (Scenario == ScenarioKind.SplitUniquePart)
                    {
                        origEdgeViewModel = ClickedEdgePart.PreviousSharedPart;
                    }
                    var origSharedPartVersionBeforeSave = origEdgeViewModel.Version;

                    PersistNewUniquePartAtTargetNode(targetNode);
                    try
                    {
                        RefreshDiagram(targetNode.ParentDiagram);
                        ViewModelService.ViewService.UpdateAllViews();

                        var targetNodeVersionAfterSave = targetNode.Version;
                        var origSharedPartVersionAfterSave = origEdgeViewModel.Version;
                        var edgeVersionAfterSave = tmpUniquePartNewEdge.Version;
                        // Each version check allows the single increment that the save itself
                        // causes; any larger jump forces a full reroute.
                        if (targetNodeVersionAfterSave > (targetNodeVersionBeforeSave + 1)
                            || origSharedPartVersionAfterSave > (origSharedPartVersionBeforeSave + 1)
                            || edgeVersionAfterSave > (edgeVersionBeforeSave + 1))
                        {
                            // enforced routing, otherwise issues regarding persistent yet not fetched routing of some objects
                            targetNode.ParentDiagram.RouteLinksAndInitAllLabels(new GraphEdgeViewModel[] { tmpUniquePartNewEdge });
                            ViewModelService.UpdateViewModelAndQueryResult(targetNode.ParentDiagram, tmpUniquePartNewEdge);
                        }
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                #endregion
            }
            finally
            {
                // Click targets are always recomputed, even after an early return or an exception,
                // so the highlighting matches the new diagram state.
                SetPotentialClickTargets();
            }
        }

        private void RerouteLinkIfNodePositionsChanged(GraphNodeViewModel targetNode, TEdgeViewModel tmpEdgeViewModel)
        {
            var sourceNodeResetX = 0.0;
            var sourceNodeResetY = 0.0;
            var sourceNodeResetHeight = 0.0;
            var sourceNodeResetWidth = 0.0;
            var sourceNodeResetCollapsedHeight = 0.0;
            var sourceNodeResetIsExpanded = false;
            var sourceNodeResetShape = ShapeKind.Rectangle;
            var targetNodeResetX = 0.0;
            var targetNodeResetY = 0.0;
            var targetNodeResetHeight = 0.0;
            var targetNodeResetWidth = 0.0;
            var targetNodeResetCollapsedHeight = 0.0;
            var targetNodeResetIsExpanded = false;
            var targetNodeResetShape = ShapeKind.Rectangle;

            sourceNodeResetShape = SourceNode.Shape;
            sourceNodeResetIsExpanded = SourceNode.IsExpanded;
            sourceNodeResetX = SourceNode.X;
            sourceNodeResetY = SourceNode.Y;
            sourceNodeResetHeight = SourceNode.Height;
            sourceNodeResetWidth = SourceNode.Width;
            sourceNodeResetCollapsedHeight = SourceNode.CollapsedHeight;


            targetNodeResetShape = targetNode.Shape;
            targetNodeResetIsExpanded = targetNode.IsExpanded;
            targetNodeResetX = targetNode.X;
            targetNodeResetY = targetNode.Y;
            targetNodeResetHeight = targetNode.Height;
            targetNodeResetWidth = targetNode.Width;
            targetNodeResetCollapsedHeight = targetNode.CollapsedHeight;
            RefreshDiagram(targetNode.ParentDiagram);
            ViewModelService.ViewService.UpdateAllViews();
            // Rerouting is needed only if either node's geometry, shape or expansion changed after
            // the refresh, meaning it was moved elsewhere.
            if (sourceNodeResetShape != SourceNode.Shape || sourceNodeResetIsExpanded != SourceNode.IsExpanded ||
                 sourceNodeResetX != SourceNode.X || sourceNodeResetY != SourceNode.Y || sourceNodeResetHeight != SourceNode.Height ||
                 sourceNodeResetWidth != SourceNode.Width || sourceNodeResetCollapsedHeight != SourceNode.CollapsedHeight ||
                 targetNodeResetShape != targetNode.Shape || targetNodeResetIsExpanded != targetNode.IsExpanded ||
                 targetNodeResetX != targetNode.X || targetNodeResetY != targetNode.Y || targetNodeResetHeight != targetNode.Height ||
                 targetNodeResetWidth != targetNode.Width || targetNodeResetCollapsedHeight != targetNode.CollapsedHeight)
            {
                targetNode.ParentDiagram.RouteLinksAndInitAllLabels(new GraphEdgeViewModel[] { tmpEdgeViewModel });
                ViewModelService.UpdateViewModelAndQueryResult(targetNode.ParentDiagram, tmpEdgeViewModel);
            }
        }

        private void RefreshDiagram(DiagramViewModel diagram)
        {
            try
            {
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { diagram }, false);
            }
            catch (Exception)
            {
                // let the caller continue with simple error message
            }
        }

        public void SaveEdge(GraphEdgeViewModel targetEdge)
        {
            ClickedEdgePart = targetEdge;
            // The versions are captured before persisting so that a later change made elsewhere
            // can be detected after the refresh.
            var targetEdgeOriginalVersion = targetEdge.Version;
            var originalSourceNodeVersion = SourceNode.Version;

            // Without a drawn unique part nothing is persisted, but the refresh and reroute check
            // below still run.
            if (TmpUniquePartForNewRelationship != null)// Scenario 3a and 4a
            {
                PersistNewUniquePartAtSourceNode();
            }

            #region Route links if node versions have changed

            // test if copy pasted models have changed their position
            try
            {
                RefreshDiagram(SourceNode.ParentDiagram);
                ViewModelService.ViewService.UpdateAllViews();
                var sourceNodeVersionAfterSave = SourceNode.Version;
                var edgeVersionAfterSave = targetEdge.Version;

                // sourceNodeVersionBeforeSave + 1 => versions change on inserting
                // edgeVersionBeforeSave + 1 => for retrieving odd behaviour with copy pasted edge: versions after copy paste without a reload < persisted version
                if (sourceNodeVersionAfterSave > (originalSourceNodeVersion + 1)
                    || edgeVersionAfterSave > (targetEdgeOriginalVersion + 1))
                {
                    // enforced routing, otherwise issues regarding persistent yet not fetched routing of some objects
                    SourceNode.ParentDiagram.RouteLinksAndInitAllLabels(new GraphEdgeViewModel[] { targetEdge });
                    ViewModelService.UpdateViewModelAndQueryResult(SourceNode.ParentDiagram, targetEdge);
                }
            }
            catch (Exception)
            {
                return;
            }

            #endregion
        }

        public void SaveEdge(GraphEdgePartViewModel targetEdgePart)
        {
            ClickedEdgePart = targetEdgePart;
            var graphEdgeViewModel = targetEdgePart.Edge;
            var edgeVersionBeforeSave = graphEdgeViewModel.Version;
            var sourceNodeVersionBeforeSave = SourceNode.Version;
            GraphEdgePartViewModel origEdgeViewModel = targetEdgePart.Edge;
            // SplitInnerSharedPart and SplitUniquePart both watch the preceding shared part,
            // matching PrepareServiceCall.
            if (Scenario == ScenarioKind.SplitInnerSharedPart)
            {
                origEdgeViewModel = targetEdgePart.PreviousSharedPart;
            }
            else if (Scenario == ScenarioKind.SplitUniquePart)
            {
                origEdgeViewModel = targetEdgePart.PreviousSharedPart;
            }
            // origEdgeViewModel is null if the clicked part has no PreviousSharedPart; reading
            // Version here would then throw before anything is persisted.
            var origSharedPartVersionBeforeSave = origEdgeViewModel.Version;

            if (TmpUniquePartForNewRelationship != null) // Scenario 3a and 4a
            {
                PersistNewUniquePartAtSourceNode();
            }

            #region Route links if node versions have changed

            // test if copy pasted models have changed their position
            try
            {
                RefreshDiagram(SourceNode.ParentDiagram);
                ViewModelService.ViewService.UpdateAllViews();
                var sourceNodeVersionAfterSave = SourceNode.Version;
                var origSharedPartVersionAfterSave = origEdgeViewModel.Version;
                var edgeVersionAfterSave = graphEdgeViewModel.Version;

                // sourceNodeVersionBeforeSave + 1 => versions change on inserting
                // edgeVersionBeforeSave + 1 => for retrieving odd behaviour with copy pasted edge: versions after copy paste without a reload < persisted version
                if (sourceNodeVersionAfterSave > (sourceNodeVersionBeforeSave + 1)
                    || origSharedPartVersionAfterSave > (origSharedPartVersionBeforeSave + 1)
                    || edgeVersionAfterSave > (edgeVersionBeforeSave + 1))
                {
                    // enforced routing, otherwise issues regarding persistent yet not fetched routing of some objects
                    SourceNode.ParentDiagram.RouteLinksAndInitAllLabels(new GraphEdgeViewModel[] { graphEdgeViewModel });
                    ViewModelService.UpdateViewModelAndQueryResult(SourceNode.ParentDiagram, graphEdgeViewModel);
                }
            }
            catch (Exception)
            {
                return;
            }
            #endregion
        }

        private void PersistNewUniquePartAtTargetNode(GraphNodeViewModel targetNode)
        {
            // ClickedEdgePart can be null on createSimpleEdge
            if (ClickedEdgePart == null)
            {
                return;
            }

            // Set new temporary points for one of the involved edge parts (involved edge part), TmpSharedPart and TmpUniquePartForNewRelationship
            SetNewWaypoints(false);

            try
            {
                switch (Scenario)
                {
                    case ScenarioKind.SplitSimpleEdge:
                        SplitSimpleEdgeTowardsTargetNode(targetNode);
                        break;

                    case ScenarioKind.SplitInnerSharedPart:
                    case ScenarioKind.SplitTopmostSharedPart:
                    case ScenarioKind.SplitUniquePart:
                    case ScenarioKind.AppendToSharedPart:
                        HandleSharedPartTowardsTargetNode(targetNode);
                        break;
                }
            }
            catch (ValidationException e)
            {
                ViewModelService.QueryViewModel(ClickedEdgePart.Edge); // restore edge positions
                ErrorProvider.Instance.AddError(new GeneralError(e, string.Empty));
            }
            catch
            {
                ViewModelService.QueryViewModel(ClickedEdgePart.Edge); // restore edge positions
            }
        }

        private void PersistNewUniquePartAtSourceNode()
        {
            // ClickedEdgePart can be null on createSimpleEdge
            if (ClickedEdgePart == null)
            {
                return;
            }

            // Set new temporary points for one of the involved edge parts (involved edge part), TmpSharedPart and TmpUniquePartForNewRelationship
            SetNewWaypoints(false);

            try
            {
                switch (Scenario)
                {
                    case ScenarioKind.SplitSimpleEdge:
                        SplitSimpleEdgeTowardsSourceNode();
                        break;

                    case ScenarioKind.SplitInnerSharedPart:
                    case ScenarioKind.SplitTopmostSharedPart:
                    case ScenarioKind.SplitUniquePart:
                    case ScenarioKind.AppendToSharedPart:
                        HandleSharedPartTowardsSourceNode();
                        break;
                }
            }
            catch
            {
                ViewModelService.QueryViewModel(ClickedEdgePart.Edge); // restore edge positions
            }
        }
        #endregion

        #region Helper methods

        protected abstract bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode);

        protected abstract bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode);

        protected virtual EntityId GetNodeSemanticElementEntityId(GraphNodeViewModel potentialNode)
        {
            return potentialNode.SemanticElementId;
        }

        private bool HasSemanticElementRequiredAccessKind(GraphNodeViewModel potentialNode, AccessKind requiredAccessKind)
        {
            // Read access is always assumed, so no entity lookup is made; any other access kind
            // requires a non-null entity id that grants it.
            if (requiredAccessKind == AccessKind.Read)
            {
                return true;
            }

            var entityId = GetNodeSemanticElementEntityId(potentialNode);
            return entityId != null && (
                       entityId.HasAccessKind(requiredAccessKind)
                   );
        }

        private bool IsPotentialSourceNode(GraphNodeViewModel potentialSourceNode)
        {
            return CanHaveAsSourceNodeWithAccessKindCheck(potentialSourceNode);
        }

        protected virtual bool IsPotentialTargetNode(GraphNodeViewModel potentialTargetNode)
        {
            return CanHaveAsTargetNodeForSourceNodeWithAccessKindCheck(SourceNode, potentialTargetNode) &&
                   CanBeTargetNode(ClickedEdgePart, potentialTargetNode);
        }

        private bool IsPotentialSourceEdge(GraphEdgeViewModel potentialSourceEdge)
        {
            GraphNodeViewModel sourceNode = GetCommonOrSourceNode(potentialSourceEdge);
            return CanBeSourceEdge(potentialSourceEdge) &&
                   CanHaveAsSourceNodeWithAccessKindCheck(sourceNode);
        }

        private bool IsPotentialTargetEdgeForNode(GraphEdgeViewModel potentialTargetEdge, GraphNodeViewModel potentialTargetNode)
        {
            // An existing edge becomes a target only while no source edge is chosen, because a
            // clicked edge cannot then be joined to another edge.
            return ClickedEdgePart == null &&    // do not allow the adaption of an already defined edge
                   CanBeTargetEdge(potentialTargetEdge) &&
                   CanBeTargetEdge(SourceNode, potentialTargetEdge) &&
                   CanHaveAsTargetNodeForSourceNodeWithAccessKindCheck(SourceNode, potentialTargetNode);
        }

        /// <summary>
        /// determines whether diagramViewModelType is the type of the ParentDiagram
        /// </summary>
        /// <param name="diagramViewModelType"></param>
        /// <returns></returns>
        public bool IsParentDiagramViewModelType(Type diagramViewModelType)
        {
            if (diagramViewModelType == null)
            {
                throw new ArgumentNullException("diagramViewModelType");
            }

            var diagramContextAttributes =
                (AddEdgeHandlerDiagramContextAttribute[])GetType().GetCustomAttributes(typeof(AddEdgeHandlerDiagramContextAttribute), false);

            var diagramViewModelTypeFullName = diagramViewModelType.FullName;
            return diagramContextAttributes.Any(a =>
                a.DiagramViewModelTypeFullName == diagramViewModelTypeFullName);
        }

        private bool IsAllowedViewModel(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                return false;
            }
            return viewModel is GraphNodeViewModel || viewModel is DiagramViewModel || viewModel is GraphEdgePartViewModel;
        }

        private bool CanHaveAsSourceNodeWithAccessKindCheck(GraphNodeViewModel sourceNode)
        {
            return CanHaveAsSourceNode(sourceNode) &&
                   HasSourceNodeSemanticElementRequiredAccessKind(sourceNode);
        }

        /// <summary>
        /// Returns true in case the SourceNode is of specific kind and this kind has the required AccessKind.
        /// Default is <see cref="DefaultAddEdgeAccessKind" />.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        /// <returns></returns>
        protected virtual bool HasSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
        {
            return HasSemanticElementRequiredAccessKind(sourceNode, GetSourceNodeSemanticElementRequiredAccessKind(sourceNode));
        }

        private bool CanHaveAsTargetNodeForSourceNodeWithAccessKindCheck(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            return CanHaveAsTargetNodeForSourceNode(sourceNode, targetNode) &&
                   HasTargetNodeSemanticElementRequiredAccessKind(sourceNode, targetNode);
        }

        /// <summary>
        /// Returns <see cref="AccessKind"/> if the SourceNode has a specified AccessKind for the parent diagramm semantik element.
        /// Default is <see cref="DefaultAddEdgeAccessKind"/>
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        protected virtual AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
        {
            return DefaultAddEdgeAccessKind;
        }

        /// <summary>
        /// Returns true in case the TargetNode is of specific kind and this kind has the required AccessKind.
        /// Default is <see cref="AccessKind.Read" />.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        /// <param name="targetNode">The target node.</param>
        /// <returns></returns>
        protected virtual bool HasTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            return HasSemanticElementRequiredAccessKind(targetNode, GetTargetNodeSemanticElementRequiredAccessKind(targetNode));
        }

        /// <summary>
        /// Returns <see cref="AccessKind"/> if TargetNode has a specified AccessKind for the parent diagramm semantik element.
        /// Default is <see cref="AccessKind.Read"/>
        /// </summary>
        /// <param name="targetNode">The target node.</param>
        protected virtual AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            return AccessKind.Read;
        }

        /// <summary>
        /// Determines whether an edge is a valid source edge.
        /// </summary>
        private bool CanBeSourceEdge(GraphEdgeViewModel edge)
        {
            // A source edge must have exactly the handler's edge type, and recursive links are
            // excluded. Its join kind must be TowardsSource, or it must be a simple edge when the
            // constraint allows joining towards the source.
            return edge.GetType() == typeof(TEdgeViewModel) && !edge.IsRecursiveLink &&
                   (edge.CurrentEdgeJoinKind == EdgeJoinKind.TowardsSource ||
                    edge.CurrentEdgeJoinKind == EdgeJoinKind.SimpleEdge && (EdgeJoinConstraint == EdgeJoinConstraintKind.JoinTowardsSource || EdgeJoinConstraint == EdgeJoinConstraintKind.Unrestricted));
        }

        /// <summary>
        /// Determines whether an edge is a valid target edge (allows changing a edge into a multiedge).
        /// </summary>
        private bool CanBeTargetEdge(GraphEdgeViewModel edge)
        {
            // This mirrors CanBeSourceEdge for the target side: a join kind of TowardsTarget, or a
            // simple edge allowed by the constraint.
            return edge.GetType() == typeof(TEdgeViewModel) && !edge.IsRecursiveLink &&
                    (edge.CurrentEdgeJoinKind == EdgeJoinKind.TowardsTarget ||
                     edge.CurrentEdgeJoinKind == EdgeJoinKind.SimpleEdge && (EdgeJoinConstraint == EdgeJoinConstraintKind.JoinTowardsTarget || EdgeJoinConstraint == EdgeJoinConstraintKind.Unrestricted));
        }

        /// <summary>
        /// Determines whether the target node is a valid end point for a given edge.
        /// </summary>
        /// <param name="sourceEdgePart">The source edge part.</param>
        /// <param name="targetNode">The target node.</param>
        private bool CanBeTargetNode(GraphEdgePartViewModel sourceEdgePart, GraphNodeViewModel targetNode)
        {
            if (sourceEdgePart == null)
            {
                return true;
            }

            var sourceEdge = sourceEdgePart.Edge;
            if (!sourceEdge.IsMultiEdge)
            {
                // A new branch may not end on a node the clicked edge already touches, which would
                // create a duplicate connection.
                return !sourceEdge.SourceNodeId.EqualsIgnoreVersion(targetNode.EntityId)
                       && !sourceEdge.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
            }

            return !sourceEdge.CommonNodeId.EqualsIgnoreVersion(targetNode.EntityId) && !sourceEdge.GetAllUniqueParts().Any(u => u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        /// <summary>
        /// Determines whether the target edge is a valid end point for a given source node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        /// <param name="targetEdgePart">The target edge part.</param>
        private bool CanBeTargetEdge(GraphNodeViewModel sourceNode, GraphEdgePartViewModel targetEdgePart)
        {
            var targetEdge = targetEdgePart.Edge;
            if (!targetEdge.IsMultiEdge)
            {
                return !targetEdge.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                       && !targetEdge.TargetNodeId.EqualsIgnoreVersion(sourceNode.EntityId);
            }

            return !targetEdge.CommonNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && !targetEdge.GetAllUniqueParts().Any(u => u.UniqueNodeId.EqualsIgnoreVersion(sourceNode.EntityId));
        }
        #endregion

        #region Creating TMP ViewModels

        private void DrawTempEdgePart(GraphNodeViewModel node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (SourceNode == null)
            {
                throw new ArgumentException("SourceNode must not be null");
            }

            if (ParentDiagram == null)
            {
                ParentDiagram = node.ParentDiagram;
            }

            DrawScenarioTempEdgePart(node);
            MarkTempEdgePredecessorParts(false);
        }

        private void DrawScenarioTempEdgePart(GraphNodeViewModel node)
        {
            switch (Scenario)
            {
                case ScenarioKind.CreateSimpleEdge:
                    TmpEdgeViewModel = CreateItemInEdgeCollection(); // set new temp edge viewmodel
                    TmpEdgeViewModel.SourceNodeId = SourceNode.EntityId;
                    TmpEdgeViewModel.TargetNodeId = node.EntityId;
                    TmpEdgeViewModel.IsTemporary = true;

                    // A recursive edge (source equals target) is only routed for the preview when
                    // DrawRecursiveEdgePreview is overridden to return true; otherwise it stays
                    // unrouted until SaveEdge routes it, and only if it still has no waypoints.
                    if (!IsTemporaryEdgeSimpleRecursiveEdge() || DrawRecursiveEdgePreview())
                    {
                        ParentDiagram.RoutingStrategy.RouteNewEdge(TmpEdgeViewModel);
                    }
                    break;

                case ScenarioKind.SplitSimpleEdge:
                    // Prolong the simple edge: The split edge part becomes shared part and is added to the diagram between predecessor and successor edge parts (original and local changes)
                    // Add temporary relationship until save - old relationship must remain and ingoning edge is displayed between involved node and shared part
                    var graphEdgeViewModel = InvolvedEdgePart as GraphEdgeViewModel;
                    TmpSharedPart = CreateTopmostSharedPart(graphEdgeViewModel); // set shared part (its waypoints are split position)
                    graphEdgeViewModel.TmpEdgeJoinKind = JoinTowardsTarget ? EdgeJoinKind.TowardsTarget : EdgeJoinKind.TowardsSource;

                    // ---Order is important! First add TmpSharedPart, because for routing of TmpUniquePartForOldRelationship the edge start point must be known---
                    TmpUniquePartForOldRelationship = CreateItemInUniqueParts(TmpSharedPart); // add to shared part / create canvas no line - unique part with changed relationship
                    DrawNewTempUniquePart(node, TmpSharedPart, false); // add to unique part / create line new node to split point
                    SetNewWaypoints(true);
                    break;

                case ScenarioKind.SplitTopmostSharedPart:
                case ScenarioKind.SplitInnerSharedPart:
                case ScenarioKind.SplitUniquePart:
                    // 1.// InvolvedEdgePart is source edge, it's last shared part or unique part: Create predecessors (Waypoints are split position) == for ViewModelCollection of previous shared part - one item (end separator in pos XY)
                    if (Scenario == ScenarioKind.SplitTopmostSharedPart)
                    {
                        // Create new shared part as separator for InvolvedEdgePart (the involved edge part is the topmost shared part)
                        TmpSharedPart = CreateItemInNextSharedParts(InvolvedEdgePart as MultiEdgeSharedPartViewModel);

                        // If only a few nodes are in the diagram, the new shared part might be below the already existing unique part or above the source node. For the preview in the diagram, set this new shared part as temporary topmost shared part.
                        if (!JoinTowardsTarget)
                        {
                            TmpSharedPart.IsTempTopmostSharedPart = true;
                        }
                    }
                    else
                    {
                        var previousSharedPart = InvolvedEdgePart.PreviousSharedPart;

                        // Create new shared part as separator for the source edge part "previous Shared Part"
                        TmpSharedPart = CreateItemInNextSharedParts(previousSharedPart);
                    }
                    DrawNewTempUniquePart(node, TmpSharedPart, true);
                    SetNewWaypoints(true);
                    break;

                case ScenarioKind.AppendToSharedPart:
                    DrawNewTempUniquePart(node, InvolvedEdgePart as MultiEdgeSharedPartViewModel, false);
                    break;
            }
        }

        /// <summary>
        /// Draws a temporary now unique part on to the provided shared part.
        /// </summary>
        private void DrawNewTempUniquePart(GraphNodeViewModel node, MultiEdgeSharedPartViewModel tmpSharedPart, bool setTmpSharedPartTemporary)
        {
            TmpUniquePartForNewRelationship = this.CreateItemInUniqueParts(tmpSharedPart); // create canvas no line - add to shared part (scenarios 3 and 4)
            TmpUniquePartForNewRelationship.IsTemporary = true;
            if (setTmpSharedPartTemporary)
            {
                tmpSharedPart.IsTemporary = true;
            }
            // Routing depends on WaypointIndex, IsWaypointClicked and JoinTowardsTarget, so
            // SetScenario must run before this call.
            ParentDiagram.RoutingStrategy.RouteNewEdgePart(InvolvedEdgePart, WaypointIndex, (IsWaypointClicked), node, TmpUniquePartForNewRelationship, JoinTowardsTarget);
        }

        /// <summary>
        /// The base class returns null; a subclass that allows splitting must override these
        /// factories, or the split paths dereference null.
        /// </summary>
        protected virtual MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge)
        {
            return null;
        }

        protected virtual MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart)
        {
            return null;
        }

        protected virtual MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart)
        {
            return null;
        }

        public GraphEdgeViewModel CreateTemporaryEdge(GraphNodeViewModel targetNode)
        {
            if (!IsPotentialTargetNode(targetNode))
            {
                return null;
            }

            EnteredEdgePart = null;
            SetScenario(ClickedEdgePart, false);
            DrawTempEdgePart(targetNode);

            if (ClickedEdgePart != null)
            {
                SetNewWaypoints(true);
            }

            return GetTemporaryEdge();
        }

        protected virtual TEdgeViewModel CreateItemInEdgeCollection()
        {
            var edgeViewModel = new TEdgeViewModel();
            edgeViewModel.InitNew(ParentDiagram.EntityId, ParentDiagram);
            AddEdgeToDiagram(edgeViewModel);
            return edgeViewModel;
        }
        #endregion

        #region Helper methods

        protected void SwapSourceAndTarget(TEdgeViewModel edgeViewModel, ref GraphNodeViewModel targetNode)
        {
            var sourceLabelAnchor = edgeViewModel.SourceLabelAnchor;
            var sourceLabelHeight = edgeViewModel.SourceLabelHeight;
            var sourceLabelWidth = edgeViewModel.SourceLabelWidth;
            var sourceLabelX = edgeViewModel.SourceLabelX;
            var sourceLabelY = edgeViewModel.SourceLabelY;
            var sourceNodeId = edgeViewModel.SourceNodeId;

            edgeViewModel.SourceLabelAnchor = edgeViewModel.TargetLabelAnchor;
            edgeViewModel.SourceLabelHeight = edgeViewModel.TargetLabelHeight;
            edgeViewModel.SourceLabelWidth = edgeViewModel.TargetLabelWidth;
            edgeViewModel.SourceLabelX = edgeViewModel.TargetLabelX;
            edgeViewModel.SourceLabelY = edgeViewModel.TargetLabelY;
            edgeViewModel.SourceNodeId = edgeViewModel.TargetNodeId;

            edgeViewModel.TargetLabelAnchor = sourceLabelAnchor;
            edgeViewModel.TargetLabelHeight = sourceLabelHeight;
            edgeViewModel.TargetLabelWidth = sourceLabelWidth;
            edgeViewModel.TargetLabelX = sourceLabelX;
            edgeViewModel.TargetLabelY = sourceLabelY;
            edgeViewModel.TargetNodeId = sourceNodeId;

            Position[] waypoints = edgeViewModel.WaypointsAsArray;
            // The waypoints are reversed in place, so the path still runs from the new source to
            // the new target.
            Array.Reverse(waypoints);
            edgeViewModel.WaypointsAsArray = waypoints;

            var node = SourceNode;
            SourceNode = targetNode;
            targetNode = node;
        }

        private void AddEdgeToDiagram(GraphEdgeViewModel edgeViewModel)
        {
            var ownerPropertyName = OwnerPropertyName;
            ParentDiagram.AddEdge(edgeViewModel, ownerPropertyName);
        }

        protected virtual void RemoveItemFromEdgeCollection(TEdgeViewModel tmpEdgeViewModel)
        {
            ParentDiagram.RemoveEdge(tmpEdgeViewModel);
        }

        protected virtual void RemoveTopmostSharedPart(GraphEdgeViewModel edge)
        {
            edge.TopmostSharedPart = null;
        }

        protected virtual void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove)
        {}

        protected virtual void ClearTempViewModels()
        {
            // diagram may be null because property not set or we have overriden the state machine to an overall machine
            if (ParentDiagram == null)
            {
                return;
            }

            // Scenario-specific removal must run while the Tmp references and Scenario are still
            // set; the references are cleared only afterwards.
            ClearScenarioTemporaryEdges();
            ClearTempRoutingFlags();

            //// Clean up edge_ or edge_ after drag 'n drop of shape, even if viewmodel is not temporary yet
            TmpEdgeViewModel = null;
            TmpSharedPart = null;
            TmpUniquePartForNewRelationship = null;
            TmpUniquePartForOldRelationship = null;
        }

        /// <summary>
        /// Clear the temporary changes depending on the current scenario (only temporary changes that were newly created in this process will be cleared)
        /// </summary>
        private void ClearScenarioTemporaryEdges()
        {
            switch (Scenario)
            {
                case ScenarioKind.CreateSimpleEdge:
                    if (TmpEdgeViewModel != null && TmpEdgeViewModel.IsTemporary)
                    {
                        this.RemoveItemFromEdgeCollection(TmpEdgeViewModel);  // remove temporary edge
                    }
                    break;

                case ScenarioKind.SplitSimpleEdge:
                    // Prolong a simple edge: The split edge part becomes shared part and is added to the diagram between predecessor and successor edge parts (original and local changes)
                    // Add temporary relationship until save - old relationship must remain and ingoing edge is displayed between involved node and shared part
                    var graphEdgeViewModel = InvolvedEdgePart as GraphEdgeViewModel;
                    if (graphEdgeViewModel != null && graphEdgeViewModel.TopmostSharedPart != null && graphEdgeViewModel.TopmostSharedPart.IsTemporary)
                    {
                        this.RemoveTopmostSharedPart(graphEdgeViewModel);
                    }
                    break;

                // Only parts created during this preview, still marked temporary, are removed;
                // saved parts lose the flag and are kept.
                default: // ScenarioKind 2, 3 and 4
                    if (InvolvedEdgePart != null)
                    {
                        switch (Scenario)
                        {
                            case ScenarioKind.SplitTopmostSharedPart:
                                if (TmpSharedPart != null && TmpSharedPart.IsTemporary)
                                {
                                    RemovePart(InvolvedEdgePart as MultiEdgeSharedPartViewModel, TmpSharedPart);
                                }
                                break;
                            case ScenarioKind.AppendToSharedPart:
                                if (TmpUniquePartForNewRelationship != null && TmpUniquePartForNewRelationship.IsTemporary)
                                {
                                    RemovePart(InvolvedEdgePart as MultiEdgeSharedPartViewModel, TmpUniquePartForNewRelationship);
                                    // A temporary unique part appended to an existing shared part
                                    // is also removed from the view model factory, so the
                                    // discarded instance is not reused.
                                    ViewModelFactory.RemoveViewModelInstanceFromFactory(TmpUniquePartForNewRelationship, true);
                                }
                                break;
                            case ScenarioKind.SplitInnerSharedPart:
                            case ScenarioKind.SplitUniquePart:
                                if (TmpSharedPart != null && TmpSharedPart.IsTemporary)
                                {
                                    var previousSharedPart = InvolvedEdgePart.PreviousSharedPart;
                                    RemovePart(previousSharedPart, TmpSharedPart);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        private void ClearTempRoutingFlags()
        {
            if (ClickedEdgePart != null)
            {
                // The preview only wrote temporary waypoints onto the clicked part, so clearing
                // them restores how it showed before.
                ClickedEdgePart.TempWaypointsAsArray = null; // since the clicked edge part itself has not changed (only its temporary), for simple edge this must be set null
            }
            // The predecessor highlight set by DrawTempEdgePart is reversed here, so this must run
            // before the Tmp properties are cleared.
            MarkTempEdgePredecessorParts(true);
        }

        protected void PrepareServiceCall(
            MultiEdgeUniquePartViewModel tmpUniquePartNew,
            GraphEdgeViewModel clickedEdge,
            out IList<ViewModel> inputViewModels,
            out string operationId,
            out GraphEdgePartViewModel viewModelToUpdate)
        {
            // Label constraints are forced on the new unique part, and on the new shared part for
            // a topmost split, before the objects are sent to the service.
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(tmpUniquePartNew, LabelType.Unique, true);
            operationId = string.Empty;
            viewModelToUpdate = clickedEdge;
            inputViewModels = new List<ViewModel>
            {
                ClickedEdgePart,
                TmpSharedPart
            };

            if (Scenario == ScenarioKind.SplitTopmostSharedPart)
            {
                ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Edge, false);

                operationId = "SplitTopmostSharedPart";
                inputViewModels.Add(clickedEdge);
            }

            // For inner shared part and unique part splits, the view model updated afterwards is
            // the preceding shared part, not the clicked edge.
            if (Scenario == ScenarioKind.SplitInnerSharedPart)
            {
                operationId = "SplitInnerSharedPart";
                viewModelToUpdate = ClickedEdgePart.PreviousSharedPart;
            }
            else if (Scenario == ScenarioKind.SplitUniquePart)
            {
                operationId = "SplitUniquePart";
                viewModelToUpdate = ClickedEdgePart.PreviousSharedPart;
            }
        }

        public virtual bool HasRightToCreateSemanticElement()
        {
            return true;
        }
        #endregion
    }
}
