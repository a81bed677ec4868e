using Ixtevo.RiaFramework.RiaDiagramEnums;
using NHibernate;
using NHibernate.SqlCommand;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Class that merges partial edges of specific multi-edges.
    /// </summary>
    internal class MultiLinkMerger
    {
        /// <summary>
        /// Represents the waypoint positions that should be placed between the two diagram elements (e.g. nodes).
        /// The origin coordinates (0, 0) are defined to be at the upper left corner of the diagram area.
        /// X-axis: coordinates start at 0 and become more positive going right.
        /// Y-axis: coordinates start at 0 and become more positive going down.
        /// </summary>
        private class Position
        {
            public Position()
            {
            }

            public Position(double x, double y)
            {
                this.X = x;
                this.Y = y;
            }

            public double X { get; set; }

            public double Y { get; set; }

            public static bool operator !=(Position position1, Position position2)
            {
                return !(position1 == position2);
            }

            public static bool operator ==(Position position1, Position position2)
            {
                return position1?.X == position2?.X && position1?.Y == position2?.Y;
            }

            public override int GetHashCode()
            {
                return this.X.GetHashCode() ^ this.Y.GetHashCode();
            }

            public override bool Equals(object o)
            {
                // Throws for a null argument; the == operator treats two null positions as equal.
                if (o.GetType() == typeof(Position))
                {
                    Position positionObject = (Position)o;
                    return this.X == positionObject.X && this.Y == positionObject.Y;
                }

                return false;
            }
        }

        /// <summary>
        /// Conversion from string to an array of <see cref="Position"/>.
        /// </summary>
        /// <param name="str">
        /// String representation of the waypoint positions,
        /// created by <see cref = "ConvertPositionArrayToString" />.
        /// </param>
        /// <returns>Some waypoint positions.</returns>
        private static Position[] ConvertStringToPositionArray(string str)
        {
            if (str == null)
            {
                return new Position[] { };
            }

            // Expected format is space-separated "x,y" pairs in invariant culture, e.g. " 10,0
            // 0,10"; a pair without a comma throws on the index access.
            string[] positionStrings = str.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            int count = positionStrings.Length;
            Position[] positions = new Position[count];

            for (int i = 0; i < count; i++)
            {
                string[] doubleStrings = positionStrings[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                positions[i] = new Position(
                    Convert.ToDouble(doubleStrings[0], CultureInfo.InvariantCulture),
                    Convert.ToDouble(doubleStrings[1], CultureInfo.InvariantCulture));
            }

            return positions;
        }

        /// <summary>
        /// Conversion from an array of <seealso cref="Position"/> to a string.
        /// Used to create a valid <see cref = "IAbstractEdgePart.WaypointsAsString" />.
        /// </summary>
        /// <param name="array">Some waypoint positions.</param>
        /// <returns>
        /// String representation of the waypoint positions.
        /// </returns>
        private static string ConvertPositionArrayToString(Position[] array)
        {
            // Every pair is written with a leading space, e.g. {(10,0),(0,10)} gives " 10,0 0,10",
            // which the parser accepts because empty entries are skipped.
            string result = "";

            foreach (Position position in array)
            {
                result += $" {position.X.ToString(CultureInfo.InvariantCulture)},{position.Y.ToString(CultureInfo.InvariantCulture)}";
            }

            return result;
        }

        /// <summary>
        /// Checks whether the waypoints of the part will meet with the same orientation,
        /// e.g. horizontal waypoints on the meeting point.
        /// </summary>
        /// <param name="firstPart">A collection of waypoints as <see cref="Position"/>.</param>
        /// <param name="secondPart">A collection of waypoints as <see cref="Position"/>.</param>
        /// <returns>Whether the waypoints will meet with the same orientation.</returns>
        private static bool DoWaypointsMeetWithSameOrientation(IList<Position> firstPart, IList<Position> secondPart)
        {
            if (firstPart == null || secondPart == null || firstPart.Count < 2 || secondPart.Count < 2)
            {
                return false;
            }

            int headEndIndex = firstPart.Count;

            // Both lists have at least two points here, so the two points on each side of the join
            // can be read without range checks.
            var headHiddenPosition = firstPart[headEndIndex - 2];
            var headVisiblePosition = firstPart[headEndIndex - 1];

            var tailVisiblePosition = secondPart[0];
            var tailHiddenPosition = secondPart[1];

            // True only when all four points around the join lie on one vertical line (same X) or
            // one horizontal line (same Y); exact double comparison is used, so values that differ
            // only by rounding count as a bend.
            return (headHiddenPosition.X == headVisiblePosition.X && headVisiblePosition.X == tailVisiblePosition.X && tailVisiblePosition.X == tailHiddenPosition.X) ||
                   (headHiddenPosition.Y == headVisiblePosition.Y && headVisiblePosition.Y == tailVisiblePosition.Y && tailVisiblePosition.Y == tailHiddenPosition.Y);
        }

        /// <summary>
        /// Merges the waypoints of the parts.
        /// </summary>
        /// <param name="parentSharedPart">Source or target <see cref="IAbstractSharedEdgePart"/>.</param>
        /// <param name="followingPart">Following <see cref="IAbstractSharedEdgePart"/> or <see cref="IAbstractUniqueEdgePart"/>.</param>
        /// <param name="joinKind">The join kind of the shared part belonging to this edge.</param>
        /// <returns>Merged waypoints of the parts.</returns>
        /// <exception cref="ArgumentException">No appropriate parts passed.</exception>
        private static string GetMergedWaypoints(IAbstractSharedEdgePart parentSharedPart, object followingPart, EdgeJoinKind joinKind)
        {
            var parentSharedPositions = new List<Position>(ConvertStringToPositionArray(parentSharedPart.WaypointsAsString));

            string followingWaypointsAsString;

            switch (followingPart)
            {
                case IAbstractSharedEdgePart _:
                    followingWaypointsAsString = (followingPart as IAbstractSharedEdgePart).WaypointsAsString;
                    break;
                case IAbstractUniqueEdgePart _:
                    followingWaypointsAsString = (followingPart as IAbstractUniqueEdgePart).WaypointsAsString;
                    break;
                default:
                    throw new ArgumentException($"{nameof(followingPart)} must be of type {nameof(IAbstractSharedEdgePart)} or {nameof(IAbstractUniqueEdgePart)}");
            }

            var followingPositions = new List<Position>(ConvertStringToPositionArray(followingWaypointsAsString));

            // For a Source join the shared part runs first and the following part continues it;
            // for a Target join the order flips, so the merged string always runs from head to
            // tail.
            var headOfEdge = joinKind == EdgeJoinKind.Source ? parentSharedPositions : followingPositions;
            var tailOfEdge = joinKind == EdgeJoinKind.Source ? followingPositions : parentSharedPositions;

            // The join point must coincide: the last waypoint of the head equals the first of the
            // tail, otherwise the parts are not connected and merging would draw a jump.
            if (headOfEdge.Last() != tailOfEdge.First())
            {
                throw new ArgumentException($"'childPartToUpdate' is not attached to '{nameof(parentSharedPart)}'.");
            }

            if (DoWaypointsMeetWithSameOrientation(headOfEdge, tailOfEdge))
            {
                // When both parts run straight through the join on the same axis, the join point
                // is a redundant bend, so it is dropped from the head; the tail's first point is
                // skipped below in every case, so the join appears once at most. E.g. head "0,0
                // 10,0" and tail "10,0 20,0" give " 0,0 20,0".
                headOfEdge.RemoveAt(headOfEdge.Count - 1);
            }

            return ConvertPositionArrayToString(headOfEdge.Concat(tailOfEdge.Skip(1)).ToArray());
        }

        /// <summary>
        /// Merges the waypoints of the passed simple or shared <paramref name="sharedPartToDelete"/>.
        /// E.g. the sharedPart had the source waypoints "10,0 0,10 10,10" and the childPart had the target
        /// waypoints "10,10 100,10 100,100". After merging the sharedPart will have "10,0 0,10 10,10 100,10 100,100".
        /// <paramref name="sharedPartToDelete"/> will be deleted after waypoints merge.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="sharedPartToDelete">A <see cref="IAbstractSharedEdgePart"/>.</param>
        /// <param name="uniquePartToReplace">A <see cref="IAbstractUniqueEdgePart"/> that is attached to the parentSharedPart.</param>
        /// <param name="multiEdgeJoinKind">The <see cref="EdgeJoinKind"/> of the common <see cref="IAbstractMultiEdge"/>.</param>
        private static void CreateUniquePart(ISession session, IAbstractSharedEdgePart sharedPartToDelete, IAbstractUniqueEdgePart uniquePartToReplace, EdgeJoinKind multiEdgeJoinKind)
        {
            // The replacement copies the label and semantic data of the old unique part and hangs
            // it on the removed shared part's predecessor, taking that part's place in the chain.
            IAbstractUniqueEdgePart newUniquePart = new IAbstractUniqueEdgePart
            {
                StereoType = uniquePartToReplace.StereoType,
                IsLabelVisible = uniquePartToReplace.IsLabelVisible,
                LabelAnchor = uniquePartToReplace.LabelAnchor,
                LabelX = uniquePartToReplace.LabelX,
                LabelY = uniquePartToReplace.LabelY,
                Name = uniquePartToReplace.Name,
                UniqueElement = uniquePartToReplace.UniqueElement,
                SubtypeName = uniquePartToReplace.SubtypeName,
                WaypointsAsString = GetMergedWaypoints(sharedPartToDelete, uniquePartToReplace, multiEdgeJoinKind),
                PreviousSharedPart = sharedPartToDelete.PreviousSharedPart,
                SemanticElement = uniquePartToReplace.SemanticElement
            };

            // No deleting of the UniquePart belonging to the shared part is needed because the
            // OneToMany-Relationship is cascaded. Therefore the created UniquePart is used to replace it
            session.Save(newUniquePart);
        }

        /// <summary>
        /// Merges the <paramref name="uniquePartToMerge"/> into the <paramref name="sharedPartToDelete"/>.
        /// </summary>
        /// <remarks>Creates and saves a new instance of <see cref="IAbstractUniqueEdgePart"/>.</remarks>
        /// <param name="session">Current NHibernate session.</param>
        /// <param name="sharedPartToDelete">The topmost shared part.</param>
        /// <param name="uniquePartToMerge">The unique part to merge into the topmost shared part.</param>
        private static void MergeToUniquePart(ISession session, IAbstractSharedEdgePart sharedPartToDelete, IAbstractUniqueEdgePart uniquePartToMerge)
        {
            var multiEdgeJoinKind = sharedPartToDelete.GetEdge().CurrentEdgeJoinKind;

            CreateUniquePart(session, sharedPartToDelete, uniquePartToMerge, multiEdgeJoinKind);

            // No delete call for uniquePartToMerge because it is not recognized as a relationship on the element that has been destroyed and
            // therefore not cascaded by the nhibernate-session
            sharedPartToDelete.Remove();
        }

        /// <summary>
        /// Merges the specified <paramref name="sharedPart"/> with it's following shared part.
        /// </summary>
        /// <remarks>
        /// After the method has been executed, the following shared part has replaced the role and position of
        /// the specified <paramref name="sharedPart"/>.
        /// </remarks>
        /// <param name="session">Current NHibernate session.</param>
        /// <param name="sharedPart">The shared part to be merged into the following shared part.</param>
        private static void MergeToTopmostSharedPart(ISession session, IAbstractSharedEdgePart sharedPart)
        {
            IAbstractSharedEdgePart followingSharedPart = sharedPart.FollowingSharedParts.First();

            var multiEdgeJoinKind = sharedPart.GetEdge().CurrentEdgeJoinKind;

            followingSharedPart.WaypointsAsString = GetMergedWaypoints(sharedPart, followingSharedPart, multiEdgeJoinKind);
            // The following part becomes the outermost shared part, so it has no predecessor.
            followingSharedPart.PreviousSharedPart = null;

            var multiEdge = sharedPart.MultiEdge;

            // Swap the multi-edge from the shared part, which is being removed, to the following shared part.
            sharedPart.MultiEdge = null;
            followingSharedPart.MultiEdge = multiEdge;

            sharedPart.Remove();
        }

        /// <summary>
        /// Merges the specified <paramref name="sharedPartToDelete"/> with it's following shared part.
        /// </summary>
        /// <remarks>
        /// After the method has been executed, the following shared part is attached to the previous shared part
        /// of the specified <paramref name="sharedPartToDelete"/>.
        /// </remarks>
        /// <param name="session">Current NHibernate session.</param>
        /// <param name="sharedPartToDelete">The shared part to be merged into the following shared part.</param>
        private static void MergeToInnerSharedPart(ISession session, IAbstractSharedEdgePart sharedPartToDelete)
        {
            IAbstractSharedEdgePart followingSharedPart = sharedPartToDelete.FollowingSharedParts.First();

            var multiEdgeJoinKind = sharedPartToDelete.GetEdge().CurrentEdgeJoinKind;

            followingSharedPart.WaypointsAsString = GetMergedWaypoints(sharedPartToDelete, followingSharedPart, multiEdgeJoinKind);
            // Links the following part to the grandparent, bypassing the removed part so the chain
            // stays connected.
            followingSharedPart.PreviousSharedPart = sharedPartToDelete.PreviousSharedPart;

            sharedPartToDelete.Remove();
        }

        /// <summary>
        /// Merges the <paramref name="uniquePartToMerge"/> into the <paramref name="sharedPartToDelete"/> and transforms the
        /// multi-edge into a simple edge.
        /// </summary>
        /// <param name="session">Current NHibernate session.</param>
        /// <param name="sharedPartToDelete">The shared part to be merged into the unique part.</param>
        /// <param name="uniquePartToMerge">The unique part to merge into the shared part.</param>
        private static void MergeToSimpleEdge(ISession session, IAbstractSharedEdgePart sharedPartToDelete, IAbstractUniqueEdgePart uniquePartToMerge)
        {
            IAbstractDiagramEdge edge = sharedPartToDelete.GetEdge();

            var multiEdgeJoinKind = edge.CurrentEdgeJoinKind;

            // The waypoints were stored with its correct direction in the unique part.
            // Hence the waypoints of the shared part can now be discarded and set a reference to the unique part
            if (multiEdgeJoinKind == EdgeJoinKind.Source)
            {
                edge.IsTargetLabelVisible = uniquePartToMerge.IsLabelVisible;
                edge.TargetLabelAnchor = uniquePartToMerge.LabelAnchor;
                edge.TargetLabelX = uniquePartToMerge.LabelX;
                edge.TargetLabelY = uniquePartToMerge.LabelY;
                edge.Target = uniquePartToMerge.UniqueElement;
                edge.Source = edge.CommonElement;
            }
            else
            {
                edge.IsSourceLabelVisible = uniquePartToMerge.IsLabelVisible;
                edge.SourceLabelAnchor = uniquePartToMerge.LabelAnchor;
                edge.SourceLabelX = uniquePartToMerge.LabelX;
                edge.SourceLabelY = uniquePartToMerge.LabelY;
                edge.Source = uniquePartToMerge.UniqueElement;
                edge.Target = edge.CommonElement;
            }

            // With no common element and an undefined join kind the edge is treated as a plain
            // single connector.
            edge.CommonElement = null;
            edge.CurrentEdgeJoinKind = EdgeJoinKind.Undefined;
            edge.SemanticElement = uniquePartToMerge.SemanticElement;
            // Uses the join kind read before it was reset to Undefined, so the merge keeps the
            // correct direction.
            edge.WaypointsAsString = GetMergedWaypoints(sharedPartToDelete, uniquePartToMerge, multiEdgeJoinKind);

            // Not needed to delete uniquePartToMerge because it is recognized as a relationship on the destroyed element and
            // therefore cascaded by the nhibernate-session
            sharedPartToDelete.Remove();
        }

        /// <summary>
        /// Removes all obsolete <see cref="IAbstractUniqueEdgePart"/>-objects referencing the passed <see cref="IAbstractDiagramNode"/>.
        /// </summary>
        /// <param name="session">NHibernate-Session used to remove the objects.</param>
        /// <param name="node">The entity and part of objects that reference <see cref="IAbstractUniqueEdgePart"/>-objects to remove.</param>
        public static void RemoveObsoleteUniquePartsOfNode(ISession session, IAbstractDiagramNode node)
        {
            // Nothing is done for nodes outside a diagram or when the whole diagram is being
            // deleted.
            if (!(node.Parent is IAbstractDiagram diagram) || diagram.IsEntityDeleted)
            {
                return;
            }

            // A cheap count query first avoids loading the forked edges when no unique part
            // references this node.
            string nhSqlRestrictor = "SELECT cast(COUNT(*) as INT) Items FROM IAbstractUniqueEdgePart abe WHERE abe.UniqueElementID = :key";
            var countSql = session.CreateSQLQuery(nhSqlRestrictor).AddScalar("Items", NHibernateUtil.Int32);
            countSql.SetParameter("key", node.Id);
            var count = countSql.List();
            if ((int)count[0] == 0)
            {
                return;
            }

            IList<IAbstractUniqueEdgePart> forkedEdges = node.ForkedEdges;

            if (forkedEdges.Count == 0)
            {
                return;
            }

            foreach (IAbstractUniqueEdgePart uniquePart in forkedEdges)
            {
                if (uniquePart.IsEntityDeleted)
                {
                    continue;
                }

                var parentSharedPart = uniquePart.PreviousSharedPart;

                // More than two branches remain at this fork, so dropping this branch still leaves
                // a real fork and nothing needs merging.
                if (parentSharedPart.FollowingSharedParts.Count + parentSharedPart.UniqueParts.Count > 2)
                {
                    uniquePart.Remove();
                }
                else if (parentSharedPart.FollowingSharedParts.Any())
                {
                    if (parentSharedPart.MultiEdge != null)
                    {
                        // parentSharedPart is the outtermost shared waypoint of the multiedge
                        MergeToTopmostSharedPart(session, parentSharedPart);
                    }
                    else
                    {
                        // parentSharedPart is not the outtermost shared waypoint of the multiedge
                        MergeToInnerSharedPart(session, parentSharedPart);
                    }
                }
                else
                {
                    // The node is the remaining unique part and the parentSharedPart is the last element of the multiedge.
                    // This will be the new simple edge
                    long nodeId = uniquePart.UniqueElement.Id;
                    // The other unique part of the two at this fork is the one that survives;
                    // First throws if no unique part with another element exists.
                    var uniquePartFromParentSharedPart = parentSharedPart.UniqueParts.First(up => up.UniqueElement.Id != nodeId);

                    // Only the outermost shared part holds the multi-edge, so only there can the
                    // edge collapse into a simple edge; deeper forks collapse into a single unique
                    // part.
                    if (parentSharedPart.MultiEdge != null)
                    {
                        MergeToSimpleEdge(session, parentSharedPart, uniquePartFromParentSharedPart);
                    }
                    else
                    {
                        MergeToUniquePart(session, parentSharedPart, uniquePartFromParentSharedPart);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all obsolete <see cref="IAbstractUniqueEdgePart"/>-objects referencing the passed <see cref="IElement"/>.
        /// </summary>
        /// <param name="session">NHibernate-Session used to remove the objects.</param>
        /// <param name="relationship">The entity whose <see cref="IAbstractUniqueEdgePart"/>-objects will be removed.</param>
        public static void RemoveObsoleteUniquePartsOfRelationship(ISession session, IElement relationship)
        {
            // Performance is very critical because this method will be called often for every single part
            // (all or none of the diagram elementes). Usually, relationships have no parts. To prevent
            // creating objects and to reduce the communication to a minimum, a SQL statement is used.
            string nhSqlRestrictor = "SELECT cast(COUNT(*) as INT) Items FROM IAbstractUniqueEdgePart abe INNER JOIN IDiagramElement de ON abe.[IAbstractUniqueEdgePartID]=de.[IDiagramElementID] WHERE de.SemanticElementID = :key";
            var countSql = session.CreateSQLQuery(nhSqlRestrictor).AddScalar("Items", NHibernateUtil.Int32);
            countSql.SetParameter("key", relationship.Id);
            var count = countSql.List();
            if ((int)count[0] == 0)
            {
                return;
            }

            IList<IAbstractUniqueEdgePart> uniqueParts = relationship.DiagramElements.OfType<IAbstractUniqueEdgePart>().ToList();

            if (uniqueParts.Count == 0)
            {
                return;
            }

            // Unique parts are grouped by their fork, so each fork is handled once with all of its
            // branches that are being removed.
            foreach (System.Linq.IGrouping<IAbstractSharedEdgePart, IAbstractUniqueEdgePart> sharedPartUniquePartsGroup in uniqueParts.GroupBy(up => up.PreviousSharedPart))
            {
                IAbstractSharedEdgePart parentSharedPart = sharedPartUniquePartsGroup.Key;
                if (parentSharedPart == null || parentSharedPart.IsEntityDeleted)
                {
                    // This could be the case with edges which have been removed before.
                    continue;
                }

                int followingSharedPars = parentSharedPart.FollowingSharedParts.Count;

                if (followingSharedPars > 0)
                {
                    MergeWithFollowingSharedParts(session, parentSharedPart, sharedPartUniquePartsGroup, followingSharedPars);
                }
                else
                {
                    MergeWithoutFollowingSharedParts(session, parentSharedPart, sharedPartUniquePartsGroup);
                }
            }
        }

        /// <summary>
        /// Merges <paramref name="parentSharedPart"/> without having any following shared parts.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="parentSharedPart">The shared part.</param>
        /// <param name="sharedPartUniquePartsGroup">Grouping to get the unique parts marked for deletion.</param>
        private static void MergeWithoutFollowingSharedParts(ISession session, IAbstractSharedEdgePart parentSharedPart, System.Linq.IGrouping<IAbstractSharedEdgePart, IAbstractUniqueEdgePart> sharedPartUniquePartsGroup)
        {
            bool isMultiEdge = parentSharedPart.MultiEdge != null;
            var uniquePartMarkedForDeletionCount = sharedPartUniquePartsGroup.Count();
            var countUniqueParts = parentSharedPart.UniqueParts.Count;

            // Exactly one unique part survives at this fork, so the fork is no longer needed and
            // its waypoints merge into that survivor.
            if (countUniqueParts - uniquePartMarkedForDeletionCount == 1)
            {
                // Deleting the edge results in an unambiguous direct connection
                // The shared part is not needed anymore

                long uniqueElementIdToBeRemoved = sharedPartUniquePartsGroup.First().SemanticElement.Id;

                // The survivor is found by semantic element, relying on all parts in the group
                // sharing the relationship's semantic element.
                var restrainingUniquePart = parentSharedPart.UniqueParts.First(up => up.SemanticElement.Id != uniqueElementIdToBeRemoved);

                if (isMultiEdge)
                {
                    MergeToSimpleEdge(session, parentSharedPart, restrainingUniquePart);
                }
                else
                {
                    MergeToUniquePart(session, parentSharedPart, restrainingUniquePart);
                }
            }
            else if (countUniqueParts - uniquePartMarkedForDeletionCount > 1)
            {
                // Deleting the edge does not have any impact on any other edge as a common element is affected.
                // (e.g. many GeneralizationRelationships connected to one BehaviouralClassifying hierarchy)
                foreach (IAbstractUniqueEdgePart uniquePart in sharedPartUniquePartsGroup)
                {
                    uniquePart.Remove();
                }
            }
            else
            {
                // All unique parts are marked to be removed.
                // A multiedge without any non-shared parts is not needed and can be deleted also.
                if (isMultiEdge)
                {
                    parentSharedPart.MultiEdge.Remove();
                }
                else
                {
                    // No unique parts are left at this fork, and as a non-outermost part it hangs
                    // on a previous shared part whose branch count shrinks by one.
                    var previousSharedPart = parentSharedPart.PreviousSharedPart;

                    if (previousSharedPart == null || previousSharedPart.IsEntityDeleted)
                    {
                        return;
                    }

                    parentSharedPart.Remove();

                    int amountFollowingSharedPartsOfPrevious = previousSharedPart.FollowingSharedParts.Count;
                    int amountUniquePartsOfPreviousPart = previousSharedPart.UniqueParts.Count;

                    // The previous part now has only one branch left, so it no longer forks and
                    // must be merged into that remaining branch.
                    if (amountFollowingSharedPartsOfPrevious + amountUniquePartsOfPreviousPart == 1)
                    {
                        bool isPreviousPartMultiEdge = previousSharedPart.MultiEdge != null;

                        // The remaining branch is the following shared part; otherwise it is the
                        // single remaining unique part.
                        if (amountFollowingSharedPartsOfPrevious == 1)
                        {
                            if (isPreviousPartMultiEdge)
                            {
                                // The previous part is the outermost shared part.
                                // Deleting the node/relationship results in a simple edge
                                MergeToTopmostSharedPart(session, previousSharedPart);
                            }
                            else
                            {
                                // The previous part is an inner shared part.
                                // Deleting the node/relationship results in a simple edge.
                                MergeToInnerSharedPart(session, previousSharedPart);
                            }
                        }
                        else
                        {
                            if (isPreviousPartMultiEdge)
                            {
                                // The previous part is the only shared edgepart of the multiedge.
                                // Deleting the node/relationship results in a simple, unambiguous edge.
                                MergeToSimpleEdge(session, previousSharedPart, previousSharedPart.UniqueParts.First());
                            }
                            else
                            {
                                // The previous part is the inner shared part.
                                // Deleting the node/relationship results in a simple edge.
                                MergeToUniquePart(session, previousSharedPart, previousSharedPart.UniqueParts.First());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges <paramref name="parentSharedPart"/> with following shared parts.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="parentSharedPart">The shared part.</param>
        /// <param name="sharedPartUniquePartsGroup">The <see cref="IGrouping{TKey,TElement}"/> containing the unique parts.</param>
        /// <param name="followingSharedParts">The count of following shared parts.</param>
        private static void MergeWithFollowingSharedParts(ISession session, IAbstractSharedEdgePart parentSharedPart, System.Linq.IGrouping<IAbstractSharedEdgePart, IAbstractUniqueEdgePart> sharedPartUniquePartsGroup, int followingSharedParts)
        {
            IAbstractDiagramEdge multiEdge = parentSharedPart.MultiEdge;

            var amountUniquePartsToBeRemoved = sharedPartUniquePartsGroup.Count();
            int amountUniquePartsOfPreviousPart = parentSharedPart.UniqueParts.Count;

            // Some unique parts survive at this fork besides its following shared parts, or
            // several following shared parts remain, so it stays a fork.
            if (amountUniquePartsOfPreviousPart > amountUniquePartsToBeRemoved || followingSharedParts > 1)
            {
                // Deleting the edge does not have any impact on any other edge as a common element is affected.
                // (e.g. many GeneralizationRelationships connected to one BehaviouralClassifying hierarchy)
                foreach (IAbstractUniqueEdgePart uniquePart in sharedPartUniquePartsGroup)
                {
                    uniquePart.Remove();
                }
            }
            else
            {
                // Deleting the edge results in an unambiguous multiedge.
                // The shared part is not needed anymore
                if (multiEdge != null)
                {
                    MergeToTopmostSharedPart(session, parentSharedPart);
                }
                else
                {
                    MergeToInnerSharedPart(session, parentSharedPart);
                }
            }
        }
    }
}
