/*
 * Removes waypoints an orthogonal edge no longer needs and cuts away the part of an edge that a
 * node covers, writing the result back to the edge part model and then bringing label state in
 * line with it. RemoveObsoleteWaypoints drops inner waypoints that repeat their predecessor or sit
 * on one axis with both neighbours, keeps the waypoint that ends a chosen segment, and then has
 * the edge label segment index recomputed. RemoveObsoleteEdgePart turns the waypoints so they
 * start at the node being checked and finds the last segment that node covers. It trims everything
 * before that segment and snaps the new first waypoint onto the node bound. It then shifts the
 * edge label segment index or resets labels to their default position. Both public methods assign
 * edgePart.WaypointsAsArray, so callers holding a ConnectionInfo for the same part must refresh it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Holds no state; every method works only on its arguments and on the edge part models they
    /// reference.
    /// </summary>
    internal static class Cleaner
    {  
        /// <summary>
        /// Passing -1 makes refIndex 0 in the main overload, and index 0 is never marked for
        /// removal and fails the refIndex &gt; 1 test, so this overload always takes the plain
        /// removal branch.
        /// </summary>
        public static Position[] RemoveObsoleteWaypoints(GraphEdgePartViewModel edgePart)
        {
            return RemoveObsoleteWaypoints(edgePart, -1, null);
        }

        /// <summary>
        /// Marks removable inner waypoints in one pass over an unchanged copy and then deletes them
        /// from a separate list, so every test reads the original neighbours.
        /// segmentToPreserveIndex selects the segment whose end waypoint must survive, and a
        /// non-null capturedWaypointIndex (a grabbed waypoint) keeps almost all waypoints.
        /// </summary>
        public static Position[] RemoveObsoleteWaypoints(GraphEdgePartViewModel edgePart, int segmentToPreserveIndex, int? capturedWaypointIndex)
        {
            // Edits go to waypointArray; this copy stays as it was, so neighbour comparisons are
            // not disturbed by earlier deletions.
            Position[] waypoints = (Position[])edgePart.WaypointsAsArray.Clone();
            
            //Recursive edges should remain untouched as removing its waypoints would hide them between
            //the two vertexes that almost coincide
            if (edgePart.IsRecursiveLink && waypoints.Length == 4)
            {
                return waypoints;
            }
            List<Position> waypointArray = waypoints.ToList();
            int lastIndex = waypoints.Length - 1;
            // Index of the last inner waypoint; at the end of the edge it plays the role that
            // index 1 plays at the start.
            int waypointAtCapturedSegmentIndex2 = waypoints.Length - 2;

            // Indices of waypoints that can be deleted
            List<int> indices = new List<int>();

            // Endpoints 0 and lastIndex are never tested, so they are never in indices, which the
            // two search loops below rely on to stop.
            for (int waypointIndex = 1; waypointIndex < lastIndex; waypointIndex++)
            {
                // Test if waypoint duplicates the previous one or 
                // waypoint is not needed since it lies in a straight line with previous and next waypoint

                bool waypointEqualsPrevious = waypoints[waypointIndex] == waypoints[waypointIndex - 1];
                // Only used to detect a duplicate of the final waypoint at
                // waypointAtCapturedSegmentIndex2.
                bool waypointEqualsNext = waypoints[waypointIndex] == waypoints[waypointIndex + 1];
                if (waypointEqualsPrevious || WaypointLiesBetweenPreviousAndNext(waypoints, waypointIndex))
                {
                    // A candidate is removed unless one of the node exceptions below applies.
                    bool remove = true;

                    //prevent removal of label waypoint at first or last point of label carrying section at the node
                    if (waypointIndex == 1 && waypointEqualsPrevious && CommonEdgeUtilities.DoesWaypointConnectToNode(edgePart, 0))
                    {
                        remove = false;
                    }
                    else if (waypointIndex == waypointAtCapturedSegmentIndex2 && waypointEqualsNext && CommonEdgeUtilities.DoesWaypointConnectToNode(edgePart, lastIndex))
                    {
                        remove = false;
                    }

                    // With a grabbed waypoint every candidate is kept by default; only a duplicate
                    // of an endpoint that is not attached to a node and is not itself the grabbed
                    // waypoint is still removed.
                    if (capturedWaypointIndex != null)
                    {
                        remove = false; //don't remove waypoints - min rectangle edges can be empty

                        if (waypointIndex == 1 && waypointEqualsPrevious && ((int)capturedWaypointIndex) != 1 && !CommonEdgeUtilities.DoesWaypointConnectToNode(edgePart, 0)
                         || waypointIndex == waypointAtCapturedSegmentIndex2 && waypointEqualsNext && ((int)capturedWaypointIndex) != waypointAtCapturedSegmentIndex2 && !CommonEdgeUtilities.DoesWaypointConnectToNode(edgePart, lastIndex))
                        {
                            //0 and 3 or max are exception and have to be removed anyway                                    
                            remove = true;
                        }
                    }

                    // Indices are added in ascending order, which the plain removal branch depends
                    // on.
                    if(remove)
                    {
                        indices.Add(waypointIndex);
                    }
                }
            }
            // Segment i runs from waypoint i to i + 1, so refIndex is the end waypoint of the
            // preserved segment; for example, segment 1 gives refIndex 2.
            int refIndex = segmentToPreserveIndex + 1;
            if (indices.Contains(refIndex)) //remove always, have one duplicated waypoint
            {
                //look for next unique waypoint
                int priorUniqueIndex = refIndex;
                // Ends at lastIndex at the latest, because that index is never marked.
                while (indices.Contains(priorUniqueIndex))
                {
                    priorUniqueIndex++;
                }
                // The surviving waypoint at refIndex takes the coordinates of the first unmarked
                // waypoint after it, and that waypoint is deleted instead. Example: indices {2,3}
                // and refIndex 2 give priorUniqueIndex 4, the deletion set becomes {4,3}, and
                // w0,w1,w2,w3,w4,w5 becomes w0,w1,(w4's position),w5.
                Position positionInPlace = waypoints[priorUniqueIndex];

                indices.Add(priorUniqueIndex);   //delete this waypoint as well
                indices.Remove(refIndex);        //we have to keep waypoint with the right label
                indices.Sort();
                // Deleting from the highest index down keeps the lower indices still pending
                // valid.
                indices.Reverse();
                
                foreach (int index in indices)
                {
                    waypointArray.RemoveAt(index); 
                    // Each deletion in front of refIndex shifts the kept waypoint one place left,
                    // so refIndex follows it.
                    if (index < refIndex)
                    {
                        refIndex--;
                    }
                }
                edgePart.WaypointsAsArray = waypointArray.ToArray(); //needed to for Label update
                waypointArray[refIndex] = positionInPlace;
            }
            else if (refIndex > 1 && waypoints[refIndex] == waypoints[refIndex - 1] && indices.Contains(refIndex - 1))  
            {
                //look for next unique waypoint
                int priorUniqueIndex = refIndex - 1;
                // Ends at index 0 at the latest, because the first waypoint is never marked.
                while (indices.Contains(priorUniqueIndex))
                {
                    priorUniqueIndex--;
                }
                // Mirror case: refIndex itself stays, but the marked duplicate before it is kept
                // and given the position of the nearest unmarked waypoint before it, which is
                // deleted in its place.
                Position positionInPlace = waypoints[priorUniqueIndex];

                indices.Add(priorUniqueIndex);   //delete this waypoint as well
                indices.Remove(refIndex - 1);    //we have to keep waypoint with the right label
                indices.Sort();
                indices.Reverse();

                foreach (int index in indices)
                {
                    waypointArray.RemoveAt(index);
                    if (index < refIndex)
                    {
                        refIndex--;
                    }
                }
                edgePart.WaypointsAsArray = waypointArray.ToArray(); //needed to for Label update
                // After the shifts, refIndex - 1 is the index of the kept duplicate.
                waypointArray[refIndex - 1] = positionInPlace;
            }
            else
            {
                // Reversing the ascending list gives descending deletions, so each RemoveAt still
                // hits the intended waypoint.
                indices.Reverse();
                foreach (int index in indices)
                {
                    waypointArray.RemoveAt(index); 
                }
            }
            waypoints = waypointArray.ToArray();
            // The model must hold the cleaned waypoints before the label helper recomputes the
            // edge label segment index from them.
            edgePart.WaypointsAsArray = waypoints;

            // Update edge label segment index
            CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edgePart, LabelUtilties.GetLabelDistance);
            return waypoints;
        }

        /// <summary>
        /// Only coordinate equality is tested, so a waypoint where the path runs back along the
        /// same axis also matches. For example, (0,0),(5,0),(3,0) share Y and count as being on one
        /// line. Endpoints always return false.
        /// </summary>
        private static bool WaypointLiesBetweenPreviousAndNext(Position[] waypoints, int index)
        {
            bool waypointLiesBetweenPreviousAndNext = false;
            if (0 < index && index < waypoints.Length - 1)
            {
                waypointLiesBetweenPreviousAndNext = waypoints[index].X == waypoints[index - 1].X && waypoints[index].X == waypoints[index + 1].X;
                waypointLiesBetweenPreviousAndNext = waypointLiesBetweenPreviousAndNext || waypoints[index].Y == waypoints[index - 1].Y && waypoints[index].Y == waypoints[index + 1].Y;
            }
            return waypointLiesBetweenPreviousAndNext;
        }

        /// <summary>
        /// Searches from the far end back towards waypoint 0 and reports the highest segment index
        /// the node covers, so every segment before it can be cut. Returns false with -1 if none is
        /// covered.
        /// </summary>
        private static bool TryGetLastCoveredSegment(Position[] directedWaypoints, NodeParameters nodeParams, bool doWaypointsStartAtNode, bool ignoreCornerMargin, int? capturedWaypointIndex, out int lastCoveredSegmentIndex)
        {
            lastCoveredSegmentIndex = -1;
            bool success = false;
            int firstIndex = directedWaypoints.Length - 1;
            if (capturedWaypointIndex != null)
            {
                // directedWaypoints start at the checked node; when that node is the target, the
                // grabbed index counts from the other end, so it is mirrored. For example, 6
                // waypoints and captured index 1 start the search at 4.
                firstIndex = doWaypointsStartAtNode ? (int)capturedWaypointIndex : directedWaypoints.Length - 1 - (int)capturedWaypointIndex;
            }

            // Starting at the grabbed waypoint limits the search to segments before it, so the
            // grabbed part of the edge is never cut.
            for (int index = firstIndex; index > 0; index--)
            {
                Position[] segment = new Position[2]{ directedWaypoints[index -1], directedWaypoints[index] };
                Orientation orientationOfSegment = EdgeUtilities.GetOrientationOfFirstSegment(segment, nodeParams.Node);
                if (EdgeUtilities.DoesNodeCoverSegment(nodeParams, directedWaypoints, index - 1, orientationOfSegment, ignoreCornerMargin))
                {
                    lastCoveredSegmentIndex = index - 1;
                    success = true;
                    break;
                }
            }
            return success;
        }


        /// <summary>
        /// Removes edge section covered by node. This section is replaced by a trivial edge.
        /// </summary>
        /// <param name="waypoints">waypoints that should be checked and moddified if needed edge section at node should be removed</param>
        /// <param name="nodeToCheckParams">parameters defining geometry of node where edge section should be removed</param>
        /// <param name="connectionInfo">reference point of edge section, that closest to the node</param>
        /// <param name="capturedWaypointIndex">refindex in case waypoints were grabbed</param>
        /// <returns>updated directed waypoints</returns>
        public static Position[] RemoveObsoleteEdgePart(Position[] waypoints, NodeParameters nodeToCheckParams, ConnectionInfo connectionInfo, bool atStartIfRecursiveLink, int? capturedWaypointIndex = null, 
            bool isEdgeMove = false, Position nodeDelta = null, ResizeMode resizeMode = null)
        {
            // A pseudo node only joins shared and unique parts, so nothing is cut there.
            if(nodeToCheckParams.Node is MultiEdgePseudoNode) //no removal at this node needed
            {
                return waypoints;
            }
            GraphEdgePartViewModel ownerEdgePart = connectionInfo.EdgePart;
            GraphEdgeViewModel ownerEdge = ownerEdgePart.Edge;
            // True when the checked node sits at waypoint 0 of the edge part's own array: either
            // the connection starts at its node and that node is checked, or it starts elsewhere
            // and the other node is checked.
            bool doesNodeParamRefersToSoureOfEdgePart = connectionInfo.DoesConnectionStartAtNode == (connectionInfo.Node == nodeToCheckParams.Node);
            if (connectionInfo.IsRecursiveLink)
            {
                // Both ends of a recursive link are the same node, so the caller states which end
                // is meant.
                doesNodeParamRefersToSoureOfEdgePart = atStartIfRecursiveLink;
            }
                
            List<Position> waypointArray = new List<Position>(waypoints);     
            if(isEdgeMove)
            {
                // During an edge move the caller's array is ignored and the model is read instead,
                // turned so that it starts at the checked node.
                waypointArray = doesNodeParamRefersToSoureOfEdgePart ? new List<Position>(ownerEdgePart.WaypointsAsArray) : new List<Position>(CommonEdgeUtilities.GetReverseArray(ownerEdgePart.WaypointsAsArray));
            }
            Position[] directedWaypoints = waypointArray.ToArray();

            int lastCoveredIndex;
            // isEdgeMove doubles as the ignoreCornerMargin flag of the cover test.
            if (!TryGetLastCoveredSegment(directedWaypoints, nodeToCheckParams, doesNodeParamRefersToSoureOfEdgePart, isEdgeMove, capturedWaypointIndex, out lastCoveredIndex))
            {
                return directedWaypoints;
            }

            // Check if cleaning is needed
            if (!IsCleaningNeeded(connectionInfo.IsRecursiveLink, directedWaypoints.Length, lastCoveredIndex, doesNodeParamRefersToSoureOfEdgePart))
            {
                return directedWaypoints;
            }

            // For a sub node, cutting is allowed only if the node side the covered segment would
            // leave through is allowed.
            bool shouldCleanWaypoints = !nodeToCheckParams.IsSubNode || IsCleaningOfSubNodeCoveredEdgePartPossible(nodeToCheckParams, directedWaypoints, lastCoveredIndex);
            
            // Remove waypoints
            if (shouldCleanWaypoints)
            {
                // Removing lastCoveredIndex leading waypoints makes the covered segment the new
                // first segment; for example, lastCoveredIndex 2 drops w0 and w1, so old w2
                // becomes waypoint 0.
                for (int i = 0; i < lastCoveredIndex; i++)
                {
                    waypointArray.RemoveAt(0);
                }
            }
            Position[] edgeWaypoints = waypointArray.ToArray();

            //also need to update model edge to get Label distances right
            if (isEdgeMove)
            {
                // The model stores source-first order, so the trimmed directed array is reversed
                // for storage when the checked node is the target, then turned back.
                edgeWaypoints = doesNodeParamRefersToSoureOfEdgePart ? edgeWaypoints : CommonEdgeUtilities.GetReverseArray(edgeWaypoints);                    
                ownerEdgePart.WaypointsAsArray = edgeWaypoints;
                edgeWaypoints = doesNodeParamRefersToSoureOfEdgePart ? edgeWaypoints : CommonEdgeUtilities.GetReverseArray(edgeWaypoints);
            }

            Position[] segment2 = CommonEdgeUtilities.GetSegment(edgeWaypoints, 0);

            Orientation orientationOfSegment2 = EdgeUtilities.GetOrientationOfFirstSegment(segment2, nodeToCheckParams.Node);
            // Inverse gives node parameters matching the orientation of the new first segment, so
            // the bound used below belongs to the side that segment actually touches.
            if (nodeToCheckParams.Orientation != orientationOfSegment2)
            {
                nodeToCheckParams = nodeToCheckParams.Inverse;
            }
               
            // The length test reads the caller's original array, not the trimmed one; a two-point
            // edge is snapped only if its segment is longer than Length_Stretch.
            if (shouldCleanWaypoints && (waypoints.Length > 2 || EdgeUtilities.GetOrthogonalLength(segment2) > nodeToCheckParams.Length_Stretch))
            {
                if (orientationOfSegment2 == Orientation.Vertical)
                {
                    // Waypoint 0 moves to the node's top or left stretch bound when waypoint 1
                    // lies before it on that axis, or to the bound plus Length_Stretch otherwise.
                    double leftRightAbweichungFuerWaypointsPfeile = edgeWaypoints[1].X < edgeWaypoints[0].X ? 0 : nodeToCheckParams.Length_Stretch;
                    edgeWaypoints[0].X = (nodeToCheckParams.TopOrLeftBound_Stretch + leftRightAbweichungFuerWaypointsPfeile);
                }
                else
                {
                    double topBottomAbweichungFuerWaypointsPfeile = edgeWaypoints[1].Y < edgeWaypoints[0].Y ? 0 : nodeToCheckParams.Length_Stretch;
                    edgeWaypoints[0].Y = (nodeToCheckParams.TopOrLeftBound_Stretch + topBottomAbweichungFuerWaypointsPfeile);
                }
            }

            // Writes the snapped waypoint into the model and makes connectionInfo re-read its
            // directed waypoints and direction from the updated model.
            if (isEdgeMove)
            {
                edgeWaypoints = doesNodeParamRefersToSoureOfEdgePart ? edgeWaypoints : CommonEdgeUtilities.GetReverseArray(edgeWaypoints);                  
                ownerEdgePart.WaypointsAsArray = edgeWaypoints;
                edgeWaypoints = doesNodeParamRefersToSoureOfEdgePart ? edgeWaypoints : CommonEdgeUtilities.GetReverseArray(edgeWaypoints);

                connectionInfo.UpdateDirectedWaypoints();
            }

            if (doesNodeParamRefersToSoureOfEdgePart)
            {
                // During an edge move a null array is passed, so the label helper works from the
                // model already updated above. Otherwise the source-first waypoints are turned into
                // the connection's directed order, which the label helper reads.
                Position[] waypointsInOriginalOrder = isEdgeMove ? null : connectionInfo.DoesConnectionStartAtNode ? edgeWaypoints : CommonEdgeUtilities.GetReverseArray(edgeWaypoints);

                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Edge))
                {
                    // A label on a segment that was cut off goes back to its default position;
                    // otherwise it moves down by the number of removed segments, for example
                    // segment 3 with lastCoveredIndex 2 becomes segment 1.
                    if (ownerEdge.EdgeLabelSegmentIndex < lastCoveredIndex)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Edge, nodeDelta, resizeMode);
                    }
                    else
                    {
                        ownerEdge.EdgeLabelSegmentIndex = ownerEdge.EdgeLabelSegmentIndex - lastCoveredIndex;
                    }

                }
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Source))
                {
                    LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Source, nodeDelta, resizeMode);
                }
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Common))
                {
                    LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Common, nodeDelta, resizeMode);
                }
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Unique))
                {
                    LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Unique, nodeDelta, resizeMode);
                }
            }
            else
            {
                // At the target end the source-first order is the reverse of the directed array.
                Position[] waypointsInOriginalOrder = isEdgeMove ? null : CommonEdgeUtilities.GetReverseArray(edgeWaypoints);
                // Trimming the target end leaves earlier segment indices unchanged, so only a
                // label beyond the remaining range is reset; waypointArray.Count already reflects
                // the trimming.
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Edge) && ownerEdge.EdgeLabelSegmentIndex > waypointArray.Count - 2 - lastCoveredIndex)
                {
                    LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Edge, nodeDelta, resizeMode);
                }
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Target))
                {
                    // The target label helper is handed the array starting at the target node, not
                    // the source-first order.
                    LabelUtilties.SetLabelToDefaultPosition(isEdgeMove ? null : edgeWaypoints, connectionInfo, LabelType.Target, nodeDelta, resizeMode);
                }
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Common))
                {
                    LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Common, nodeDelta, resizeMode);
                }
                if (CommonLabelUtilities.ConsiderLabel(ownerEdgePart, LabelType.Unique))
                {
                    LabelUtilties.SetLabelToDefaultPosition(waypointsInOriginalOrder, connectionInfo, LabelType.Unique, nodeDelta, resizeMode);
                }
            }
            return edgeWaypoints;
        }

        /// <summary>
        /// A normal edge is always cleaned. A recursive link is cleaned at an end only if the
        /// covered segment lies in that end's half, so the two ends cannot both cut the same
        /// segment. For example, 6 waypoints give a limit of 2.0: the source end accepts index 2,
        /// while the target end, seen reversed, needs an index below 2.
        /// </summary>
        private static bool IsCleaningNeeded(bool isRecursiveLink, int numberOfWaypoints, int lastCoveredSegmentIndex, bool doesConnectionStartAtNodeToCheck)
        {
            if (!isRecursiveLink)
            {
                return true;
            }
            if (!doesConnectionStartAtNodeToCheck)
            {
                return lastCoveredSegmentIndex < (numberOfWaypoints - 2) / 2.0;
            }
            return lastCoveredSegmentIndex <= (numberOfWaypoints - 2) / 2.0;
        }

        /// <summary>
        /// The orientation of the covered segment picks which sides of the sub node must allow
        /// connections: a non-horizontal segment needs left or right, a horizontal one needs top or
        /// bottom.
        /// </summary>
        private static bool IsCleaningOfSubNodeCoveredEdgePartPossible(NodeParameters nodeToCheck, Position[] waypointsSeenFromNodeToCheck, int lastCoveredIndex)
        {
            if (!nodeToCheck.IsSubNode)
            {
                return false;
            }
            if (EdgeUtilities.GetOrientation(waypointsSeenFromNodeToCheck, lastCoveredIndex) != Orientation.Horizontal)
            {
                return nodeToCheck.IsLeftOrRightAllowedOnSubNode();
            }
            return nodeToCheck.IsTopOrBottomAllowedOnSubNode();
        }
    }
}
