/*
 * Re-routes a requirements diagram of three nodes and judges the stored result by geometry. The
 * routed links are read back from the updates the server recorded, parsed into positions, and
 * checked with OnOutline for the ends and CutsThrough for the segments.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// A diagram's "re-route links" command, as its background menu finds it: each link is routed
    /// again by the diagram's routing strategy (the requirements diagram's is 295's orthogonal one)
    /// and stored. The use case diagram's direct routing is drawn by DiagramEditingTests' link tool.
    /// </summary>
    public class DiagramRoutingTests
    {
        /// <summary>
        /// Nodes are 100 wide and 50 high, with their top-left corner at x, y; IntermediaryId
        /// equals the id, and Link uses it to name both ends.
        /// </summary>
        private static RequirementNodeViewData Node(string id, double x, double y) => new RequirementNodeViewData
        {
            EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.RequirementNode", id, 1),
            IntermediaryId = id, X = x, Y = y, Width = 100, Height = 50, IsExpanded = true
        };

        private static RequirementDerivedLinkViewData Link(string id, RequirementNodeViewData source, RequirementNodeViewData target) => new RequirementDerivedLinkViewData
        {
            EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.RequirementDerivedLink", id, 1),
            SourceNodeId = source.EntityId, SourceNodeIntermediaryId = source.IntermediaryId,
            TargetNodeId = target.EntityId, TargetNodeIntermediaryId = target.IntermediaryId
        };

        /// <summary>
        /// A point counts when it lies within half a unit of the node's rectangle and of one of its
        /// four sides. For node a at (0,0), (100,25) is on the right side, while (50,25) is inside
        /// the node but on no side.
        /// </summary>
        private static bool OnOutline(Position p, RequirementNodeViewData n)
        {
            bool inX = p.X >= n.X - 0.5 && p.X <= n.X + n.Width + 0.5;
            bool inY = p.Y >= n.Y - 0.5 && p.Y <= n.Y + n.Height + 0.5;
            bool onVertical = System.Math.Abs(p.X - n.X) < 0.5 || System.Math.Abs(p.X - (n.X + n.Width)) < 0.5;
            bool onHorizontal = System.Math.Abs(p.Y - n.Y) < 0.5 || System.Math.Abs(p.Y - (n.Y + n.Height)) < 0.5;
            return inX && inY && (onVertical || onHorizontal);
        }

        private static bool CutsThrough(Position a, Position b, RequirementNodeViewData n)
        {
            // Samples the segment; a sample strictly inside the node means the link crosses it.
            for (int i = 1; i < 20; i++)
            {
                // Samples at i/20 for i from 1 to 19, so both end points are left out. The inside
                // test is shrunk by 0.5 on every side, so a segment running along or starting on
                // an outline does not count as cutting through.
                double x = a.X + (b.X - a.X) * i / 20.0, y = a.Y + (b.Y - a.Y) * i / 20.0;
                if (x > n.X + 0.5 && x < n.X + n.Width - 0.5 && y > n.Y + 0.5 && y < n.Y + n.Height - 0.5)
                    return true;
            }
            return false;
        }

        [Fact]
        public void ReRoutingLeadsEachLinkAroundTheNodesInAxisParallelSegments_AlignedNodesGetOneStraightSegment()
        {
            Component.Start();
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            var a = Node("1", 0, 0);
            // a is at (0,0); b at (300,200) is offset on both axes; c at (0,200) lies directly
            // below a.
            var b = Node("2", 300, 200);
            var c = Node("3", 0, 200);
            var diagram = Component.Loaded<RequirementsDiagramWindowModel>(new RequirementsDiagramWindowData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.RequirementsDiagram", "9", 1),
                RequirementNodes = new ViewDataCollection<RequirementNodeViewData>(new List<RequirementNodeViewData> { a, b, c }),
                RequirementDerivedLinks = new ViewDataCollection<RequirementDerivedLinkViewData>(new List<RequirementDerivedLinkViewData> { Link("4", a, b), Link("5", a, c) }),
            });

            Component.Command(diagram, typeof(RequirementsDiagramWindowReRouteLinksCommand)).Execute(diagram, null);

            // Single requires exactly one stored update per link; its WaypointsAsString is parsed
            // through a view model's WaypointsAsArray.
            Position[] Stored(string id) => new RequirementDerivedLinkViewModel { WaypointsAsString = Component.Server.Updated.OfType<RequirementDerivedLinkViewData>().Single(l => l.EntityId.Id == id).WaypointsAsString }.WaypointsAsArray;
            var around = Stored("4");
            // a spans x 0–100 and y 0–50, and b spans x 300–400 and y 200–250. They share no x or
            // y range, so no single axis-parallel segment joins them, and at least three points
            // are needed.
            Assert.True(around.Length >= 3, "a bend is needed between nodes that do not face each other");
            Assert.True(OnOutline(around.First(), a));
            Assert.True(OnOutline(around.Last(), b));
            for (int i = 0; i + 1 < around.Length; i++)
            {
                Assert.True(around[i].X == around[i + 1].X || around[i].Y == around[i + 1].Y, "segment " + i + " is not axis-parallel");
                Assert.False(CutsThrough(around[i], around[i + 1], a));
                Assert.False(CutsThrough(around[i], around[i + 1], b));
            }
            var straight = Stored("5");
            // a and c both span x 0–100, so one vertical segment runs from a's bottom edge at y 50
            // to c's top edge at y 200.
            Assert.Equal(2, straight.Length);
            Assert.Equal(straight[0].X, straight[1].X);
            Assert.Equal(50, straight[0].Y);
            Assert.Equal(200, straight[1].Y);
        }
    }
}
