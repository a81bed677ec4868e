/*
 * Builds or refreshes a requirements diagram for a test set execution artifact. It gathers the
 * linked test cases, adds one node per test case and one control link per control flow between
 * them, lays the nodes out on a grid, and computes edge waypoints and label positions.
 * ExecuteCommand routes by operation id either to the diagram builder or to a count of diagrams
 * already linked to the artifact. The builder reads that count's ResultViewData back from its
 * inputs to choose between reusing the first linked diagram and creating a new numbered one.
 * Layout runs in a fixed order: find every path of control links, turn each path into a grid row,
 * append unlinked nodes in extra rows, assign coordinates, and only then derive waypoints from
 * those coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{

    /// <summary>
    /// Holds no fields besides layout constants; all state lives in the entities reached through
    /// the RiaSession passed to each call.
    /// </summary>
    public class TestSetExecutionCreateDiagramService : IModelService
    {
        /// <summary>
        /// Layout grid: each column step is DEFAULT_NODE_WIDTH + NODE_SPACING_X = 400 and each row
        /// step is NODE_SPACING_Y = 150. CalculateAndSaveWaypoints recognises neighbouring columns
        /// by that exact 400 difference in X.
        /// </summary>
        private const int DEFAULT_NODE_WIDTH = 300;
        /// <summary>
        /// Height used for every node that is not expanded. SetPosition collapses all laid-out
        /// nodes, so waypoints are centred on 46 / 2 = 23 in integer arithmetic.
        /// </summary>
        private const int COLLAPSED_NODE_HEIGHT = 46;
        private const int NODE_SPACING_X = 100;
        private const int NODE_SPACING_Y = 150;
        /// <summary>
        /// Returns null unless the context is an Artifact whose stereotype is named
        /// TestSetExecution. With an input ResultViewData whose BooleanResult is true, the first
        /// linked diagram is reused and pruned. With BooleanResult false, a new diagram is numbered
        /// after the existing ones. With no ResultViewData, a new unnumbered diagram is created.
        /// Nodes are added only for test cases without one and links only for flows without one, so
        /// a rerun on a reused diagram re-lays out the same graph.
        /// </summary>
        public ViewData CreateRequirementsDiagramForTestSetExecution(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is Artifact testSetExecution))
                return null;

            if (testSetExecution.StereoType?.Name != "TestSetExecution")
                return null;

            RequirementsDiagram requirementsDiagram = null;
            // May hold the same test case more than once if several relationships point at it.
            // Node creation below checks by test case Id, so only one node results.
            List<TestCase> testCases = GetTestCasesFromArtifarctRelationships(session, testSetExecution.ArtifactRelationships.ToList());

            // Only the first ResultViewData among the inputs is considered.
            if (inputViewDatas.Where(input => input is ResultViewData).FirstOrDefault() is ResultViewData diagramsCount)
            {
                if (diagramsCount.BooleanResult)
                {
                    requirementsDiagram = GetFirstRequirementDiagram(session, testSetExecution, testCases);
                }
                else 
                {
                    // Counts the relationships CreateDiagram adds for each generated diagram; e.g.
                    // with two existing, the new diagram is named after the artifact with the
                    // suffix (2).
                    long countExistingGeneratedDiagrams = testSetExecution.ArtifactRelationships.Count(rships => rships.StereoType.Name == "RequirementsDiagramTestSetExecutionRship");
                    requirementsDiagram = CreateDiagram(session, testSetExecution, countExistingGeneratedDiagrams);
               }
            }
            else
            {
                requirementsDiagram = CreateDiagram(session, testSetExecution, 0);
            }

            // Snapshot taken before any new node is added, so the changed-node filter further down
            // leaves out nodes created in this call.
            List<TestCaseNode> alreadyIncludedNodes = requirementsDiagram.TestCaseNodes.OfType<TestCaseNode>().ToList();
            foreach (TestCase testCase in testCases)
            {
                // Test cases that already have a node on this diagram are skipped.
                CreateTestCaseNodeForTestCase(session, testCase, requirementsDiagram);
            }
            // Flows may point at test cases outside this set; CreateTestCaseControlLink then finds
            // no node for that end and attaches no link.
            List<TestCaseControlFlow> testCaseControlFlows = GetTestCaseControlFlows(testCases);
            // Re-read after node creation so the lookup sees both the new nodes and those already
            // on the diagram.
            List<TestCaseNode> testCaseNodes = requirementsDiagram.TestCaseNodes.OfType<TestCaseNode>().ToList();
            foreach (TestCaseControlFlow testCaseControlFlow in testCaseControlFlows)
            {
                CreateTestCaseControlLink(session, testCaseControlFlow, requirementsDiagram, testCaseNodes);
            }

            // The following steps depend on each other in this order: paths need the links, the
            // grid needs the paths, positions need the grid, and waypoints are computed from the
            // positions just written.
            List<List<TestCaseControlLink>> testCasePaths = CalculatePaths(session, requirementsDiagram);
            List<List<TestCaseNode>> cluster = CreateCluster(session, testCasePaths, requirementsDiagram);
            SetPosition(session, cluster, out List<TestCaseNode> changedNodes);
            // Nodes created in this call are dropped, so only the edges of previously placed nodes
            // that moved are recalculated by CalculateWaypointsAndLabelPositionsForOtherRships.
            changedNodes = changedNodes.Where(node => alreadyIncludedNodes.Any(alreadyIncludedNode => alreadyIncludedNode.Id == node.Id)).ToList();
            // Every control link is recalculated, whether or not its nodes moved.
            CalculateAndSaveWaypoints(session, requirementsDiagram);
            CalculateWaypointsAndLabelPositionsForOtherRships(requirementsDiagram, changedNodes);
            session.SaveOrUpdate(requirementsDiagram);
            
            return CreateRequirementsDiagramWindowData(session, requirementsDiagram);
        }

        /// <summary>
        /// Creates a blank RequirementsDiagramWindowData only to read its view data type id. It
        /// then initialises a fully loaded view data of that type for the diagram's package and
        /// points it at the diagram's entity id.
        /// </summary>
        private ViewData CreateRequirementsDiagramWindowData(RiaSession session, RequirementsDiagram requirementsDiagram)
        {
            RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData requirementsDiagramViewData = new RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData();
            requirementsDiagramViewData = ViewDataServiceFactory.InitViewData(session, requirementsDiagramViewData.ViewDataId.ViewDataTypeId, requirementsDiagram.Package, EntityLoadLevel.FullyLoaded, Enumerable.Empty<Filter>()) as RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData;
            requirementsDiagramViewData.EntityId = EntityService.GetEntityId(session, requirementsDiagram);
            return requirementsDiagramViewData;
        }

        /// <summary>
        /// One row per path, then rows holding only placeholders are dropped and trailing
        /// placeholders trimmed, then rows are appended for nodes that no path reached.
        /// </summary>
        private List<List<TestCaseNode>> CreateCluster(RiaSession session, List<List<TestCaseControlLink>> testCasePaths, RequirementsDiagram requirementsDiagram)
        {
            List<List<TestCaseNode>> cluster = CreateClusterFromPaths(session, testCasePaths);
            // Must run before AddTestCaseNodesWithoutControlLinks, which takes its row width from
            // the longest row and needs every row to hold at least one node.
            cluster = RemoveAllEmptyClusterRows(cluster);
            cluster = AddTestCaseNodesWithoutControlLinks(requirementsDiagram.TestCaseNodes.OfType<TestCaseNode>().ToList(), cluster);
            return cluster;
        }

        /// <summary>
        /// Routes the two supported operation ids to their methods; any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            switch (operationId)
            {
                case "CreateRequirementsDiagramForTestSetExecution":
                    result = CreateRequirementsDiagramForTestSetExecution(session, contextEntity, inputViewDatas, filter);
                    break;
                case "GetAmountOfDiagrammsFromTestSetExecution":
                    result = GetAmountOfDiagrammsFromTestSetExecution(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception($"Unknown operation id: {operationId}");
            }
            return result;
        }

        private void CalculateAndSaveWaypoints(RiaSession session, RequirementsDiagram requirementsDiagram)
        {
            // Cases are chosen first by the horizontal offset between source and target, then by
            // their vertical order.
            foreach(TestCaseControlLink testCaseControlLink in requirementsDiagram.TestCaseControlLinks.OfType<TestCaseControlLink>())
            {
                // Nodes are looked up by the Id of the diagram instances the link connects, which
                // CreateTestCaseControlLink set from the node instances.
                TestCaseNode sourceTestCaseNode = EntityService.QueryEntity<TestCaseNode>(session, testCaseControlLink.Instance.Source.Id);
                TestCaseNode targetTestCaseNode = EntityService.QueryEntity<TestCaseNode>(session, testCaseControlLink.Instance.Target.Id);
                double sourceX = sourceTestCaseNode.Instance.X;
                double sourceY = sourceTestCaseNode.Instance.Y;
                double sourceWidth = sourceTestCaseNode.Instance.Width;
                // The stored height is used only for expanded nodes; after SetPosition none are
                // expanded, so this is 46.
                double sourceHeight = sourceTestCaseNode.Instance.IsExpanded ? sourceTestCaseNode.Instance.Height : COLLAPSED_NODE_HEIGHT;

                double targetX = targetTestCaseNode.Instance.X;
                double targetY = targetTestCaseNode.Instance.Y;
                double targetWidth = targetTestCaseNode.Instance.Width;
                double targetHeight = targetTestCaseNode.Instance.IsExpanded ? targetTestCaseNode.Instance.Height : COLLAPSED_NODE_HEIGHT;

                // Waypoints are stored as a string of " x,y" pairs, each preceded by a space; an
                // empty string gives a straight edge. Offsets strictly between 0 and 400 match no
                // case and keep it empty, and so does a target further left on the same row.
                string waypointsAsString = "";

                // Target in the next column; e.g. source X 0 and target X 400 on the same row give
                // " 300,23 400,23", a straight line from the source's right edge to the target's
                // left edge.
                if((targetX - sourceX) == DEFAULT_NODE_WIDTH + NODE_SPACING_X)
                {
                    if(targetY == sourceY)
                    {
                        waypointsAsString = " " + (sourceX + sourceWidth) + "," + (sourceY + (COLLAPSED_NODE_HEIGHT/2)) + " " + targetX + "," + (targetY + (COLLAPSED_NODE_HEIGHT / 2));
                        testCaseControlLink.Instance.EdgeLabelX = sourceX + sourceWidth;
                        testCaseControlLink.Instance.EdgeLabelY = targetY + (COLLAPSED_NODE_HEIGHT / 2);
                    }
                    else if(targetY > sourceY)
                    {
                        // Target lower: drop from the source's bottom centre to the target's
                        // middle height, then run right into its left edge.
                        waypointsAsString = " " + (sourceX + sourceWidth/2) + "," + (sourceY + sourceHeight) + " " + (sourceX + sourceWidth / 2) + "," + (targetY + (COLLAPSED_NODE_HEIGHT / 2)) + " " + targetX + "," + (targetY + (COLLAPSED_NODE_HEIGHT / 2));
                        testCaseControlLink.Instance.EdgeLabelX = sourceX + sourceWidth / 2;
                        testCaseControlLink.Instance.EdgeLabelY = targetY + (COLLAPSED_NODE_HEIGHT / 2);
                    }
                    else
                    {
                        // Target higher: leave the source's right edge, run right to the target's
                        // centre X, then rise into the target's bottom edge.
                        waypointsAsString = " " + (sourceX + sourceWidth) + "," + (sourceY + (COLLAPSED_NODE_HEIGHT / 2)) + " " + (targetX + targetWidth / 2) + "," + (sourceY + (COLLAPSED_NODE_HEIGHT / 2)) + " " + (targetX + targetWidth / 2) + "," + (targetY + targetHeight);
                        testCaseControlLink.Instance.EdgeLabelX = targetX + targetWidth / 2;
                        testCaseControlLink.Instance.EdgeLabelY = sourceY + (COLLAPSED_NODE_HEIGHT / 2);
                    }
                }
                else if((targetX - sourceX) > DEFAULT_NODE_WIDTH + NODE_SPACING_X)
                {
                    // Several columns apart on one row: the edge runs below the row instead of
                    // across the columns in between. It leaves the source bottom at three quarters
                    // of its width, runs 75 below the row (half of NODE_SPACING_Y), and enters the
                    // target bottom at a quarter of its width.
                    if(targetY == sourceY)
                    {
                        waypointsAsString = " " + (sourceX + 3 * (sourceWidth /4)) + "," + (sourceY + sourceHeight) + " " + (sourceX + 3 *(sourceWidth/4)) + "," + (sourceY + sourceHeight + NODE_SPACING_Y/2) + " " + (targetX + targetWidth / 4) + "," + (sourceY + sourceHeight + NODE_SPACING_Y / 2) + " " + (targetX + targetWidth / 4) + "," + (targetY + targetHeight);
                        // The label sits midway between the source's right edge and the target's
                        // left edge, on the lower horizontal segment.
                        testCaseControlLink.Instance.EdgeLabelX = sourceX + sourceWidth + ((targetX - (sourceX + sourceWidth)) / 2);
                        testCaseControlLink.Instance.EdgeLabelY = sourceY + sourceHeight + NODE_SPACING_Y / 2;
                    }
                    else if(targetY > sourceY)
                    {
                        // Same shape as the next-column case for a lower target.
                        waypointsAsString = " " + (sourceX + sourceWidth / 2) + "," + (sourceY + sourceHeight) + " " + (sourceX + sourceWidth / 2) + "," + (targetY + COLLAPSED_NODE_HEIGHT / 2) + " " + targetX + "," + (targetY + COLLAPSED_NODE_HEIGHT / 2);
                        testCaseControlLink.Instance.EdgeLabelX = sourceX + sourceWidth / 2;
                        testCaseControlLink.Instance.EdgeLabelY = targetY + COLLAPSED_NODE_HEIGHT / 2;
                    }
                    else
                    {
                        // Target higher: enters the target's bottom at a quarter of its width
                        // instead of at the centre used for the next column.
                        waypointsAsString = " " + (sourceX + sourceWidth) + "," + (sourceY + COLLAPSED_NODE_HEIGHT / 2) + " " + (targetX + targetWidth / 4) + "," + (sourceY + COLLAPSED_NODE_HEIGHT / 2) + " " + (targetX + targetWidth / 4) + "," + (targetY + targetHeight);
                        testCaseControlLink.Instance.EdgeLabelX = targetX + targetWidth / 4;
                        testCaseControlLink.Instance.EdgeLabelY = sourceY + COLLAPSED_NODE_HEIGHT / 2;
                    }
                }
                else if (targetX == sourceX)
                {
                    // Same column and row means identical coordinates, so no waypoints are set.
                    if (targetY == sourceY)
                    {
                        waypointsAsString = "";
                    }
                    else if (targetY > sourceY)
                    {
                        // Vertical gap between the source's bottom and the target's top; e.g. rows
                        // at Y 0 and 150 with height 46 give 104, and the label Y is 0 + 52 = 52.
                        double difference = targetY - (sourceY + sourceHeight);
                        waypointsAsString = " " + (sourceX + sourceWidth / 2) + "," + (sourceY + sourceHeight) + " " + (targetX + sourceWidth / 2) + "," + targetY;
                        testCaseControlLink.Instance.EdgeLabelX = sourceX + sourceWidth / 2;
                        testCaseControlLink.Instance.EdgeLabelY = sourceY + difference / 2;
                    }
                    else
                    {
                        double difference = sourceY - (targetY + targetHeight);
                        // Target above in the same column: a vertical line at a quarter of the
                        // width from the source top to the target bottom, with the label halfway
                        // across the gap.
                        waypointsAsString = " " + (sourceX + targetWidth / 4) + "," + sourceY + " " + (targetX + targetWidth / 4) + "," + (targetY + targetHeight);
                        testCaseControlLink.Instance.EdgeLabelX = sourceX + targetWidth / 4;
                        testCaseControlLink.Instance.EdgeLabelY = targetY + targetHeight + difference / 2;
                    }
                }
                else if (targetX < sourceX)
                {
                    // Target further left: label X is centred in the horizontal gap between the
                    // target's right edge and the source's left edge; on the same row no waypoints
                    // are set.
                    testCaseControlLink.Instance.EdgeLabelX = targetX + targetWidth + ((sourceX - (targetX + targetWidth)) / 2);
                    if (targetY > sourceY)
                    {
                        double difference = targetY - (sourceY + sourceHeight);
                        // Leaves the source bottom centre, turns at sourceY + difference / 2,
                        // crosses left, and enters the target's top centre.
                        waypointsAsString = " " + (sourceX + sourceWidth / 2) + "," + (sourceY + sourceHeight) + " " + (sourceX + sourceWidth / 2) + "," + (sourceY + difference / 2) + " " + (targetX + targetWidth / 2) + "," + (sourceY + difference / 2) + " " + (targetX + targetWidth / 2) + "," + targetY;
                        testCaseControlLink.Instance.EdgeLabelY = sourceY + difference / 2;
                    }
                    else if (targetY < sourceY)
                    {
                        double difference = sourceY - (targetY + targetHeight);
                        // Mirror case for a higher target: leaves the source top, turns halfway
                        // across the gap, and enters the target bottom.
                        waypointsAsString = " " + (sourceX + sourceWidth / 2) + "," + sourceY + " " + (sourceX + sourceWidth / 2) + "," + (targetY + targetHeight + difference / 2) + " " + (targetX + targetWidth / 2) + "," + (targetY + targetHeight + difference / 2) + " " + (targetX + targetWidth / 2) + "," + (targetY + targetHeight);
                        testCaseControlLink.Instance.EdgeLabelY = targetY + targetHeight + difference / 2;
                    }
                }

                testCaseControlLink.Instance.WaypointsAsString = waypointsAsString;
                // Each link is saved on its own; the diagram itself is saved afterwards by
                // CreateRequirementsDiagramForTestSetExecution.
                session.SaveOrUpdate(testCaseControlLink);
            }
        }

        private List<List<TestCaseNode>> RemoveAllEmptyClusterRows(List<List<TestCaseNode>> cluster)
        {
            // Iterates over a copy because rows are removed from the list being read. A row
            // qualifies when it holds no non-null node, which includes an empty row.
            foreach (List<TestCaseNode> row in cluster.ToArray())
            {
                if (!row.Any(node => node != null))
                {
                    cluster.Remove(row);
                }
            }

            // Every remaining row holds at least one node, so the trimming loop stops before the
            // row is empty. Leading and inner nulls stay because they hold column positions.
            foreach (List<TestCaseNode> row in cluster)
            {
                while (row.LastOrDefault() == null)
                {
                    row.RemoveAt(row.Count - 1);
                }
            }
            return cluster;
        }

        private void SetPosition(RiaSession session, List<List<TestCaseNode>> cluster, out List<TestCaseNode> changedNodes)
        {
            // Places row r, column c at X = 400 * c and Y = 150 * r; e.g. a row [A, null, B] puts
            // A at X 0 and B at X 800. A node counts as changed only when its X differs; Y is not
            // compared.
            changedNodes = new List<TestCaseNode>();
            int xPosition = 0;
            int yPosition = 0;
            foreach(List<TestCaseNode> row in cluster)
            {
                foreach(TestCaseNode node in row)
                {
                    if (node == null)
                    {
                        // A placeholder still takes up a column, so the nodes after it stay
                        // aligned with the columns of the other rows.
                        xPosition += DEFAULT_NODE_WIDTH + NODE_SPACING_X;
                        continue;
                    }
                    if (node.Instance.X != xPosition)
                    {
                        changedNodes.Add(node);
                    }
                    node.Instance.X = xPosition;
                    node.Instance.Y = yPosition;
                    node.Instance.Width = DEFAULT_NODE_WIDTH;
                    // All laid-out nodes are collapsed, so the waypoint code, which reads
                    // IsExpanded, uses the collapsed height of 46 for each of them.
                    node.Instance.IsExpanded = false;
                    xPosition += DEFAULT_NODE_WIDTH + NODE_SPACING_X;
                    session.SaveOrUpdate(node);
                }
                yPosition += NODE_SPACING_Y;
                xPosition = 0;
            }
        }

        private List<List<TestCaseNode>> AddTestCaseNodesWithoutControlLinks(List<TestCaseNode> testCaseNodes, List<List<TestCaseNode>> cluster)
        {
            // Leftover rows use the length of the longest existing row, or 5 when no row exists.
            // After RemoveAllEmptyClusterRows every row holds a node, so the width is at least 1
            // and the loops below end.
            int width = 5;
            if(cluster.Count != 0)
            {
                width = cluster.Select(x => x.Count()).Max();
            }
            List<TestCaseNode> testCaseNodesNotInCluster = GetTestCaseNodesWhichAreNotAvailableInCluster(testCaseNodes, cluster);
            List<List<TestCaseNode>> newCluster = new List<List<TestCaseNode>>();
            // Creates count / width + 1 rows; e.g. 7 leftovers at width 5 give rows of 5 and 2.
            // Exactly 10 give rows of 5, 5 and a trailing empty row, which SetPosition only turns
            // into an extra Y step. With no leftovers, one empty row is added.
            for (int i = 0; i <= testCaseNodesNotInCluster.Count; i += width)
            {
                List<TestCaseNode> row = new List<TestCaseNode>();
                newCluster.Add(row);
            }
            // s walks through the leftover nodes in order, filling each row up to the width.
            int s = 0;
            foreach (List<TestCaseNode> rows in newCluster)
            {
                for (int y = 0; y != width; y++)
                {
                    if (s != testCaseNodesNotInCluster.Count)
                    {
                        rows.Add(testCaseNodesNotInCluster[s]);
                        s++;
                    }
                }
            }
            cluster.AddRange(newCluster);
            return cluster;
        }

        private List<TestCaseNode> GetTestCaseNodesWhichAreNotAvailableInCluster(List<TestCaseNode> testCaseNodes, List<List<TestCaseNode>> cluster)
        {
            List<TestCaseNode> results = new List<TestCaseNode>();

            // Nodes are matched by Id against every row, skipping placeholders. The flag is reset
            // for each node, and the result keeps the input order.
            bool nodeAvailableInCluster = false;
            foreach (TestCaseNode testCaseNode in testCaseNodes)
            {
                foreach (List<TestCaseNode> row in cluster)
                {
                    if (row.Any(node => node != null && node.Id == testCaseNode.Id))
                    {
                        nodeAvailableInCluster = true;
                        break;
                    }
                }
                if (!nodeAvailableInCluster)
                {
                    results.Add(testCaseNode);
                }
                nodeAvailableInCluster = false;
            }
            return results;
        }

        private List<List<TestCaseNode>> CreateClusterFromPaths(RiaSession session, List<List<TestCaseControlLink>> testCasePaths)
        {
            // Each path becomes one row whose column i holds the predecessor of link i, so a
            // node's column is its depth along its first path. A node already placed in an earlier
            // row becomes a null placeholder, keeping the later nodes of the row in their columns.
            // E.g. paths [A→B, B→D] after [A→B, B→C] give rows [A, B, C] and [null, null, D].
            List<List<TestCaseNode>> cluster = new List<List<TestCaseNode>>();
            foreach (List<TestCaseControlLink> testCaseControlLinks in testCasePaths)
            {
                List<TestCaseNode> row = new List<TestCaseNode>();
                foreach (TestCaseControlLink testCaseControlLink in testCaseControlLinks)
                {
                    if (testCaseControlLink != null)
                    {
                        TestCaseNode predecessorTestCaseNode = testCaseControlLink.TestCasePredecessorNode;
                        if (predecessorTestCaseNode != null)
                        {
                            // Checks only the rows already added to the cluster, not the row being
                            // built.
                            if (!cluster.Exists(clusterRow => clusterRow != null && clusterRow.Select(node => node?.Id).Contains(predecessorTestCaseNode.Id)))
                            {
                                row.Add(predecessorTestCaseNode);
                            }
                            else
                            {
                                row.Add(null);
                            }
                            // Only the final link contributes its successor, because every other
                            // successor is the next link's predecessor. No placeholder is added
                            // when the successor is already placed.
                            if (testCaseControlLinks.LastOrDefault() == testCaseControlLink)
                            {
                                TestCaseNode successorTestCaseNode = testCaseControlLink.TestCaseSuccessorNode;
                                if (successorTestCaseNode != null)
                                {
                                    if (!cluster.Exists(cr => cr.Select(r => r?.Id).Contains(successorTestCaseNode.Id)))
                                    {
                                        row.Add(successorTestCaseNode);
                                    }
                                }

                            }
                        }
                    }
                }
                // Added even when it holds only placeholders; RemoveAllEmptyClusterRows drops such
                // rows afterwards.
                cluster.Add(row);

            }
            return cluster;
        }

        private void CreateTestCaseControlLink(RiaSession session, TestCaseControlFlow testCaseControlFlow, RequirementsDiagram requirementsDiagram, IEnumerable<TestCaseNode> testCaseNodes)
        {
            // One link per control flow on a diagram: a flow that already has a link is skipped,
            // so reruns on a reused diagram add only new flows.
            if (requirementsDiagram.TestCaseControlLinks.OfType<TestCaseControlLink>().Any(link => link.TestCaseControlFlow.Id == testCaseControlFlow.Id))
            {
                return;
            }
            TestCaseControlLink controlLink = new TestCaseControlLink(session);

            controlLink.Name = "";
            controlLink.StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseControlLink));
            TestCaseNode successorTestCaseNode = GetSuccessorTestCaseNode(testCaseControlFlow, testCaseNodes);
            TestCaseNode predecessorTestCaseNode = GetPredecessorTestCaseNode(testCaseControlFlow, testCaseNodes);
            // Either end may be a test case with no node on this diagram; then nothing is saved or
            // attached to the diagram.
            if (successorTestCaseNode == null || predecessorTestCaseNode == null)
            {
                return;
            }
            // The flow's successor becomes the edge target and its predecessor the source, so
            // edges point from predecessor to successor.
            controlLink.Instance.Target = successorTestCaseNode.Instance;
            controlLink.Instance.Source = predecessorTestCaseNode.Instance;
            controlLink.Instance.WaypointsAsString = "";
            controlLink.Instance.IsSourceLabelVisible = true;
            controlLink.Instance.IsTargetLabelVisible = true;
            controlLink.Instance.IsEdgeLabelVisible = true;
            controlLink.TestCaseControlFlow = testCaseControlFlow;
            controlLink.RequirementsDiagram = requirementsDiagram;
            session.SaveOrUpdate(controlLink);
            requirementsDiagram.TestCaseControlLinks.Add(controlLink);
        }


        private List<List<TestCaseControlLink>> CalculatePaths(RiaSession session, RequirementsDiagram requirementsDiagram)
        {
            // Start nodes are tried in test case Position order, then by name. A node already on a
            // path found earlier, as predecessor or as successor test case, starts no new walk, so
            // walks begin from the earliest uncovered node.
            IOrderedEnumerable<TestCaseNode> testCaseNodes = requirementsDiagram.TestCaseNodes.OfType<TestCaseNode>().OrderBy(tcn => tcn.TestCase.Position).ThenBy(tcn => tcn.Name);
            List<List<TestCaseControlLink>> testCasePaths = new List<List<TestCaseControlLink>>();

            foreach (TestCaseNode testCaseNode in testCaseNodes)
            {
                if (!IsTestCaseNodeContainedInAnyPath(testCasePaths, testCaseNode))
                {
                    // Adds every path from this node; a node without successor links yields no
                    // path and is placed later as a leftover.
                    testCasePaths.AddRange(CalculatePaths(session, testCaseNode, new List<TestCaseControlLink>()));
                }
            }
            
            return testCasePaths;

        }

        public bool IsTestCaseNodeContainedInAnyPath(List<List<TestCaseControlLink>> paths, TestCaseNode testCaseNode)
        {
            // A node counts as on a path if it is the predecessor node of any link, or if its test
            // case is the successor test case of any link. The last node of a path is only found
            // through the second check.
            foreach (List<TestCaseControlLink> currentPath in paths)
            {
                if (!(currentPath.Select(link => link.TestCasePredecessorNode).Contains(testCaseNode)))
                {
                    if (!(currentPath.Select(link => link.TestCaseControlFlow.SuccessorTestCase).Contains(testCaseNode.TestCase)))
                    {
                        continue;
                    }
                }
                return true;
            }
            return false;
        }

        private List<List<TestCaseControlLink>> CalculatePaths(RiaSession session, TestCaseNode testCaseNode, List<TestCaseControlLink> testCaseControlLinksOnPath)
        {
            List<List<TestCaseControlLink>> testCasePaths = new List<List<TestCaseControlLink>>();

            // Depth-first enumeration of every path of links from this node. A node with no
            // successor links ends the walk, and the collected path is recorded unless it is
            // empty. E.g. links A→B, A→C and B→D, starting from A, give [A→B, B→D] and [A→C].
            if (testCaseNode.TestCaseSuccessorLinks.Count == 0)
            {
                if (testCaseControlLinksOnPath.Count > 0)
                {
                    testCasePaths.Add(testCaseControlLinksOnPath);
                }

                return testCasePaths;
            }

            foreach (TestCaseControlLink successorLink in testCaseNode.TestCaseSuccessorLinks)
            {
                TestCaseNode successorTestCaseNode = successorLink.TestCaseSuccessorNode;

                if (successorTestCaseNode != null)
                {
                    // Each branch gets its own copy, so sibling branches neither share nor extend
                    // one list.
                    List<TestCaseControlLink> currentPath = testCaseControlLinksOnPath.ToList();

                    // A link already on the path means a cycle. The walk returns the paths found
                    // so far from this node, later successor links of this node are not followed,
                    // and the cyclic path itself is not recorded.
                    if(testCaseControlLinksOnPath.Contains(successorLink))
                    {
                        return testCasePaths;
                    }

                    currentPath.Add(successorLink);

                    testCasePaths.AddRange(CalculatePaths(session, successorTestCaseNode, currentPath));
                }
            }

            return testCasePaths;
        }

        private TestCaseNode GetSuccessorTestCaseNode(TestCaseControlFlow testCaseControlFlow, IEnumerable<TestCaseNode> testCaseNodes)
        {
            // First node whose test case Id equals the flow's successor test case, or null when
            // there is none.
            return testCaseNodes.FirstOrDefault(createdNode => createdNode.TestCase.Id == testCaseControlFlow.SuccessorTestCase.Id);
        }

        private TestCaseNode GetPredecessorTestCaseNode(TestCaseControlFlow testCaseControlFlow, IEnumerable<TestCaseNode> testCaseNodes)
        {
            return testCaseNodes.FirstOrDefault(createdNode => createdNode.TestCase.Id == testCaseControlFlow.PredecessorTestCase.Id);
        }

        private List<TestCaseControlFlow> GetTestCaseControlFlows(List<TestCase> testCases)
        {
            // Collects flows in both directions for every test case, so a flow is found even when
            // only one end is in the set. Flows reached from both ends are reduced to the first
            // one by Id.
            List<TestCaseControlFlow> temp = new List<TestCaseControlFlow>();

            foreach (TestCase testCase in testCases)
            {
                if (testCase.SuccessorTestCases.Count != 0)
                {
                    temp.AddRange(testCase.SuccessorTestCases);
                }
                if (testCase.PredecessorTestCases.Count != 0)
                {
                    temp.AddRange(testCase.PredecessorTestCases);
                }
            }

            return temp.GroupBy(controlFlow => controlFlow.Id).Select(group => group.First()).ToList();
        }

        private void CreateTestCaseNodeForTestCase(RiaSession session, TestCase testCase, RequirementsDiagram ownerRequirementsDiagram)
        {
            // At most one node per test case Id on a diagram, which also absorbs duplicate test
            // cases in the input list.
            if (ownerRequirementsDiagram.TestCaseNodes.OfType<TestCaseNode>().Any(tcn => tcn.TestCase.Id == testCase.Id))
            {
                return;
            }
            TestCaseNode testCaseNode = new TestCaseNode(session);
            testCaseNode.Name = testCase.Name;
            testCaseNode.StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseNode));
            testCaseNode.RequirementsDiagram = ownerRequirementsDiagram;
            testCaseNode.TestCase = testCase;
            // New nodes start at the origin; SetPosition moves them later in the same call.
            testCaseNode.Instance.X = 0;
            testCaseNode.Instance.Y = 0;
            session.SaveOrUpdate(testCaseNode);
            ownerRequirementsDiagram.TestCaseNodes.Add(testCaseNode);
        }

        private List<TestCase> GetTestCasesFromArtifarctRelationships(RiaSession session, List<ArtifactRelationship> artifactRelationships)
        {
            List<TestCase> testCases = new List<TestCase>();

            foreach (ArtifactRelationship artifactRelationship in artifactRelationships)
            {
                // A relationship qualifies if its own stereotype is named Test or its server
                // element carries the global TestCase stereotype. The test case is then loaded by
                // the server element's Id.
                if (IsTest(artifactRelationship) || IsServerElementTestCase(session, artifactRelationship))
                {
                    TestCase testCase = GetTestCaseFromArtifarctRelationship(session, artifactRelationship);
                    testCases.Add(testCase);
                }
            }

            return testCases;
        }

        private TestCase GetTestCaseFromArtifarctRelationship(RiaSession session, ArtifactRelationship artifactRelationship)
        {
            return EntityService.QueryEntity<TestCase>(session, artifactRelationship.ServerElement.Id);
        }

        private bool IsTest(ArtifactRelationship artifactRelationship)
        {
            return artifactRelationship.StereoType.Name == "Test";
        }

        private bool IsServerElementTestCase(RiaSession session, ArtifactRelationship artifactRelationship)
        {
            return artifactRelationship.ServerElement.StereoType == session.GetGlobalStereoTypeByType(typeof(TestCase));
        }

        private RequirementsDiagram CreateDiagram(RiaSession session, Artifact contextArtifact, long countExistingGeneratedDiagrams = 0)
        {
            RequirementsDiagram requirementsDiagram = new RequirementsDiagram(session);
            // A count of zero keeps the artifact's name unchanged; with 2, the name gets the
            // suffix (2).
            if(countExistingGeneratedDiagrams > 0)
            {
                requirementsDiagram.Name = contextArtifact.Name +"(" + countExistingGeneratedDiagrams + ")";
            }
            else
            {
                requirementsDiagram.Name = contextArtifact.Name;
            }
            requirementsDiagram.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementsDiagram));
            // Null when the artifact's owner is not a package.
            requirementsDiagram.Package = GetOwnerPackage(contextArtifact);
            session.Save(requirementsDiagram);
            // This relationship is what GetAmountOfDiagrammsFromTestSetExecution counts and
            // GetFirstRequirementDiagram follows; a diagram without it would be neither counted
            // nor reused.
            CreateRequirementsDiagramTestSetExecutionRship(session, contextArtifact, requirementsDiagram);
            return requirementsDiagram;
        }
        
        private void CreateRequirementsDiagramTestSetExecutionRship(RiaSession session, Artifact testSetExecution, RequirementsDiagram requirementsDiagram)
        {
            // The diagram is the server side, and the test set execution is both client and
            // parent. An identifier for the relationship is generated under the test set
            // execution.
            IStereoType rshipStereoType = session.GetGlobalStereoTypeByName("RequirementsDiagramTestSetExecutionRship");
            ArtifactRelationship rship = new ArtifactRelationship
            {
                StereoType = rshipStereoType,
                ArtifactRshipServer = requirementsDiagram.CastToIElement(),
                ArtifactRshipClient = testSetExecution,
                ArtifactRshipParent = testSetExecution,
                Name = "",
                Identifier = IdentifierGeneration.GenerateIdentifier(session, rshipStereoType, testSetExecution, true)
            };
            session.SaveOrUpdate(rship);
        }

        private RequirementsDiagram GetFirstRequirementDiagram(RiaSession session, Artifact testSetExecution, List<TestCase> testCases)
        {
            // Only the first matching relationship is used. Its diagram loses each node whose test
            // case is no longer in testCases, with that node's control links deleted first. When
            // no relationship exists, a plain Exception is thrown; the caller calls this only when
            // the input ResultViewData has BooleanResult set.
            foreach (ArtifactRelationship rship in testSetExecution.ArtifactRelationships.Where(rship => rship.StereoType.Name == "RequirementsDiagramTestSetExecutionRship"))
            {
                long serverElementId = rship.ServerElement.Id;
                RequirementsDiagram requirementsDiagram = EntityService.QueryEntity<RequirementsDiagram>(session, serverElementId);
                foreach (TestCaseNode node in requirementsDiagram.TestCaseNodes.OfType<TestCaseNode>())
                {
                    if(!testCases.Any(tc => tc.Id == node.TestCase.Id))
                    {
                        // Links touching the node on either side, matched by Id; ToList copies
                        // them before any is deleted.
                        foreach (TestCaseControlLink link in requirementsDiagram.TestCaseControlLinks.OfType<TestCaseControlLink>().Where(l => l.TestCasePredecessorNode?.Id == node.Id || l.TestCaseSuccessorNode?.Id == node.Id).ToList())
                        {
                            session.Delete(link);
                        }
                        session.Delete(node);
                    }
                }
                return requirementsDiagram;
            }
            throw new Exception();
        }

        private IPackage GetOwnerPackage(Artifact contextArtifact)
        {
            return contextArtifact.Owner as IPackage;
        }

        public ViewData GetAmountOfDiagrammsFromTestSetExecution(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is Artifact contextArtifact))
                return null;

            if (contextArtifact.StereoType?.Name != "TestSetExecution")
                return null;

            // BooleanResult tells whether any generated diagram is linked and LongResult how many.
            // CreateRequirementsDiagramForTestSetExecution reads the BooleanResult of a
            // ResultViewData from its inputs.
            IEnumerable<ArtifactRelationship> existingDiagrams = contextArtifact.ArtifactRelationships.Where(rships => rships.StereoType.Name == "RequirementsDiagramTestSetExecutionRship");

            return new ResultViewData
            {
                BooleanResult = existingDiagrams.Count() > 0,
                LongResult = existingDiagrams.Count()
            };
        }

        private void CalculateWaypointsAndLabelPositionsForOtherRships(RequirementsDiagram requirementsDiagram, List<TestCaseNode> changedTestCaseNodes)
        {
            // Verify and explains links are repositioned the same way. Instances that are not an
            // IAbstractDiagramEdge become null and are skipped by the callee.
            foreach (IAbstractDiagramEdge link in requirementsDiagram.TestCaseVerifyReqLinks.Select(link => link.GetInstance() as IAbstractDiagramEdge))
            {
                CalculateWaypointsAndLabelPositions(link, changedTestCaseNodes);
            }
            foreach(IAbstractDiagramEdge link in requirementsDiagram.ExplainsLinks.Select(link => link.GetInstance() as IAbstractDiagramEdge))
            {
                CalculateWaypointsAndLabelPositions(link, changedTestCaseNodes);
            }
        }

        //In general: We calculate waypoints for all relationships only on the changed nodes. 
        //This means we calculate the waypoints and the label positions with the positions of the nodes (which are at the same spot after the first changedNodes was calculated).
        //So if a node was moved to position A than we don't need to recalculate the waypoints with a new position of the source and target node, because it is still A.
        private void CalculateWaypointsAndLabelPositions(IAbstractDiagramEdge edge, List<TestCaseNode> changedNodes)
        {
            if(edge == null)
            {
                return;
            }

            if(!changedNodes.Any(node => node.Id == edge.Source.Id || node.Id == edge.Target.Id))
            {
                return;
            }

            // Both ends must be diagram nodes, because their coordinates and sizes drive the
            // routing.
            if (!(edge.Source is IAbstractDiagramNode sourceNode) || !(edge.Target is IAbstractDiagramNode targetNode))
            {
                return;
            }

            double sourceHeight = sourceNode.IsExpanded ? sourceNode.Height : COLLAPSED_NODE_HEIGHT;
            double targetHeight = targetNode.IsExpanded ? targetNode.Height : COLLAPSED_NODE_HEIGHT;
            // The narrower width sets how far apart the nodes must be horizontally before the edge
            // bends sideways instead of running straight down or up.
            double smallerWidth = sourceNode.Width < targetNode.Width ? sourceNode.Width : targetNode.Width;

            // Default label position: source centre X and target middle Y. The overlapping and
            // same-row cases below overwrite it.
            edge.EdgeLabelX = sourceNode.X + sourceNode.Width / 2;
            edge.EdgeLabelY = targetNode.Y + targetHeight / 2;

            string waypointsAsString = "";

            // Source above target; e.g. source at 0,0 and target at 400,150, both 300 wide and
            // collapsed: 0 + 150 < 400, so the waypoints are " 150,46 150,173 400,173", down from
            // the source bottom centre and then right into the target's left edge.
            if (sourceNode.Y < targetNode.Y)
            {
                if (sourceNode.X < targetNode.X && sourceNode.X + smallerWidth/2 < targetNode.X)
                {
                    waypointsAsString = " " + (sourceNode.X + sourceNode.Width / 2) + "," + (sourceNode.Y + sourceHeight) + " " + (sourceNode.X + sourceNode.Width / 2) + "," + (targetNode.Y + targetHeight / 2) + " " + targetNode.X + "," + (targetNode.Y + targetHeight / 2);
                }
                else if (sourceNode.X > targetNode.X && sourceNode.X - smallerWidth/2 > targetNode.X)
                {
                    // Target clearly to the left: the same drop, ending on the target's right
                    // edge.
                    waypointsAsString = " " + (sourceNode.X + sourceNode.Width / 2) + "," + (sourceNode.Y + sourceHeight) + " " + (sourceNode.X + sourceNode.Width / 2) + "," + (targetNode.Y + targetHeight / 2) + " " + (targetNode.X + targetNode.Width) + "," + (targetNode.Y + targetHeight / 2);
                }
                else
                {
                    // Horizontally overlapping: one vertical segment at the narrower node's
                    // centre, from source bottom to target top, with the label halfway between the
                    // two tops.
                    edge.EdgeLabelY = sourceNode.Y + (targetNode.Y - sourceNode.Y) / 2;
                    if (sourceNode.Width <= targetNode.Width)
                    {
                        waypointsAsString = " " + (sourceNode.X + sourceNode.Width / 2) + "," + (sourceNode.Y + sourceHeight) + " " + (sourceNode.X + sourceNode.Width / 2) + "," + (targetNode.Y);
                        edge.EdgeLabelX = sourceNode.X + sourceNode.Width / 2;
                    }
                    else
                    {
                        waypointsAsString = " " + (targetNode.X + targetNode.Width / 2) + "," + (sourceNode.Y + sourceHeight) + " " + (targetNode.X + targetNode.Width / 2) + "," + (targetNode.Y);
                        edge.EdgeLabelX = targetNode.X + targetNode.Width / 2;
                    }
                }
            }
            else if (sourceNode.Y > targetNode.Y)
            {
                // Source below target: mirrors the cases above, leaving from the source top and
                // ending on the target's side or bottom.
                if (sourceNode.X < targetNode.X && sourceNode.X + smallerWidth/2 < targetNode.X)
                {
                    waypointsAsString = " " + (sourceNode.X + sourceNode.Width / 2) + "," + (sourceNode.Y) + " " + (sourceNode.X + sourceNode.Width / 2) + "," + (targetNode.Y + targetHeight / 2) + " " + targetNode.X + "," + (targetNode.Y + targetHeight / 2);
                }
                else if (sourceNode.X > targetNode.X && sourceNode.X - smallerWidth/2 > targetNode.X)
                {
                    waypointsAsString = " " + (sourceNode.X + sourceNode.Width / 2) + "," + (sourceNode.Y) + " " + (sourceNode.X + sourceNode.Width / 2) + "," + (targetNode.Y + targetHeight / 2) + " " + (targetNode.X + targetNode.Width) + "," + (targetNode.Y + targetHeight / 2);
                }
                else
                {
                    edge.EdgeLabelY = targetNode.Y + (sourceNode.Y - targetNode.Y) / 2;
                    if (sourceNode.Width <= targetNode.Width)
                    {
                        waypointsAsString = " " + (sourceNode.X + sourceNode.Width / 2) + "," + (sourceNode.Y) + " " + (sourceNode.X + sourceNode.Width / 2) + "," + (targetNode.Y + targetHeight);
                        edge.EdgeLabelX = sourceNode.X + sourceNode.Width / 2;
                    }
                    else
                    {
                        waypointsAsString = " " + (targetNode.X + targetNode.Width / 2) + "," + (sourceNode.Y) + " " + (targetNode.X + targetNode.Width / 2) + "," + (targetNode.Y + targetHeight);
                        edge.EdgeLabelX = targetNode.X + targetNode.Width / 2;
                    }
                }
            }
            else if (sourceNode.X < targetNode.X)
            {
                // Same row: a horizontal segment between the facing edges at the middle height of
                // the shorter node, with the label centred between the two X positions.
                edge.EdgeLabelX = sourceNode.X + (targetNode.X - sourceNode.X) / 2;
                if (sourceHeight <= targetHeight)
                {
                    waypointsAsString = " " + (sourceNode.X + sourceNode.Width) + "," + (sourceNode.Y + sourceHeight / 2) + " " + targetNode.X + "," + (sourceNode.Y + sourceHeight / 2);
                    edge.EdgeLabelY = sourceNode.Y + sourceHeight / 2;
                }
                else
                {
                    waypointsAsString = " " + (sourceNode.X + sourceNode.Width) + "," + (targetNode.Y + targetHeight / 2) + " " + targetNode.X + "," + (targetNode.Y + targetHeight / 2);
                    edge.EdgeLabelY = targetNode.Y + targetHeight / 2;
                }
            }
            else if (sourceNode.X > targetNode.X)
            {
                edge.EdgeLabelX = targetNode.X + (sourceNode.X - targetNode.X) / 2;
                if (sourceHeight <= targetHeight)
                {
                    waypointsAsString = " " + sourceNode.X + "," + (sourceNode.Y + sourceHeight / 2) + " " + (targetNode.X + targetNode.Width) + "," + (sourceNode.Y + sourceHeight / 2);
                    edge.EdgeLabelY = sourceNode.Y + sourceHeight / 2;
                }
                else
                {
                    waypointsAsString = " " + sourceNode.X + "," + (targetNode.Y + targetHeight / 2) + " " + (targetNode.X + targetNode.Width) + "," + (targetNode.Y + targetHeight / 2);
                    edge.EdgeLabelY = targetNode.Y + targetHeight / 2;
                }
            }
            else
            {
                // Same position: no waypoints.
                waypointsAsString = "";
            }
            edge.WaypointsAsString = waypointsAsString;
        }

    }
}
