using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDirectRouting;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace RiaFramework.Client.Tests
{
    [ViewModel(typeof(ViewData))]
    public class TestNode : GraphNodeViewModel
    {
        public override double X { get; set; }
        public override double Y { get; set; }
        public override double Width { get; set; }
        public override double Height { get; set; }
        public override long ZIndex { get; set; }
        public override string IntermediaryId { get; set; }
        protected override void Validate() { }
    }

    [ViewModel(typeof(ViewData))]
    public class TestEdge : GraphEdgeViewModel
    {
        public override EntityId SourceNodeId { get; set; }
        public override string SourceNodeIntermediaryId { get; set; }
        public override EntityId TargetNodeId { get; set; }
        public override string TargetNodeIntermediaryId { get; set; }
        public override string WaypointsAsString { get; set; }
        protected override void Validate() { }
    }

    [ViewModel(typeof(ViewData))]
    public class TestDiagram : DiagramViewModel
    {
        private readonly IRoutingStrategy _routingStrategy;
        public readonly ObservableCollection<ViewModel> Items = new ObservableCollection<ViewModel>();

        public TestDiagram(IRoutingStrategy routingStrategy)
        {
            _routingStrategy = routingStrategy;
            Elements.AddList(Items);
            InitNew(null);
        }

        public override string DiagramDescription { get; set; }
        public override IRoutingStrategy RoutingStrategy => _routingStrategy;
        protected override void Validate() { }

        public TestNode AddNode(string id, double x, double y, double width, double height)
        {
            var node = new TestNode { IntermediaryId = id, X = x, Y = y, Width = width, Height = height };
            node.InitNew(null, this);
            Items.Add(node);
            return node;
        }

        public TestEdge AddEdge(TestNode source, TestNode target)
        {
            var edge = new TestEdge { SourceNodeIntermediaryId = source.IntermediaryId, TargetNodeIntermediaryId = target.IntermediaryId };
            edge.InitNew(null, this);
            Items.Add(edge);
            return edge;
        }
    }

    public class RoutingTests
    {
        private static bool OnOutline(Position p, GraphNodeViewModel n)
        {
            bool inX = p.X >= n.X - 0.5 && p.X <= n.X + n.Width + 0.5;
            bool inY = p.Y >= n.Y - 0.5 && p.Y <= n.Y + n.Height + 0.5;
            bool onVertical = System.Math.Abs(p.X - n.X) < 0.5 || System.Math.Abs(p.X - (n.X + n.Width)) < 0.5;
            bool onHorizontal = System.Math.Abs(p.Y - n.Y) < 0.5 || System.Math.Abs(p.Y - (n.Y + n.Height)) < 0.5;
            return inX && inY && (onVertical || onHorizontal);
        }

        private static bool CutsThrough(Position a, Position b, GraphNodeViewModel n)
        {
            // Samples the segment; a sample strictly inside the node means the edge crosses it.
            for (int i = 1; i < 20; i++)
            {
                double x = a.X + (b.X - a.X) * i / 20.0, y = a.Y + (b.Y - a.Y) * i / 20.0;
                if (x > n.X + 0.5 && x < n.X + n.Width - 0.5 && y > n.Y + 0.5 && y < n.Y + n.Height - 0.5)
                    return true;
            }
            return false;
        }

        [Fact]
        public void DirectRouting_JoinsTheNodeOutlinesOnTheLineBetweenTheCentres()
        {
            Client.Start();
            var diagram = new TestDiagram(new DirectRoutingStrategy());
            var source = diagram.AddNode("a", 0, 0, 100, 50);
            var target = diagram.AddNode("b", 300, 200, 100, 50);
            var edge = diagram.AddEdge(source, target);

            diagram.RoutingStrategy.RouteNewEdge(edge);

            var waypoints = edge.WaypointsAsArray;
            Assert.Equal(2, waypoints.Length);
            Assert.True(OnOutline(waypoints[0], source));
            Assert.True(OnOutline(waypoints[1], target));
            Assert.False(CutsThrough(waypoints[0], waypoints[1], source));
            Assert.False(CutsThrough(waypoints[0], waypoints[1], target));
            // Both ends lie on the line from centre to centre (slope 200/300).
            Assert.Equal(200.0 / 300.0, (waypoints[1].Y - waypoints[0].Y) / (waypoints[1].X - waypoints[0].X), 2);
        }

        [Fact]
        public void OrthogonalRouting_LeadsTheEdgeAroundTheNodesInAxisParallelSegments()
        {
            Client.Start();
            var diagram = new TestDiagram(new OrthogonalRoutingStrategy());
            var source = diagram.AddNode("a", 0, 0, 100, 50);
            var target = diagram.AddNode("b", 300, 200, 100, 50);
            var edge = diagram.AddEdge(source, target);

            diagram.RoutingStrategy.RouteNewEdge(edge);

            var waypoints = edge.WaypointsAsArray;
            Assert.True(waypoints.Length >= 3, "a bend is needed between nodes that do not face each other");
            Assert.True(OnOutline(waypoints.First(), source));
            Assert.True(OnOutline(waypoints.Last(), target));
            for (int i = 0; i + 1 < waypoints.Length; i++)
            {
                Assert.True(waypoints[i].X == waypoints[i + 1].X || waypoints[i].Y == waypoints[i + 1].Y, "segment " + i + " is not axis-parallel");
                Assert.False(CutsThrough(waypoints[i], waypoints[i + 1], source));
                Assert.False(CutsThrough(waypoints[i], waypoints[i + 1], target));
            }
        }

        [Fact]
        public void OrthogonalRouting_AlignedNodesGetOneStraightSegment()
        {
            Client.Start();
            var diagram = new TestDiagram(new OrthogonalRoutingStrategy());
            var source = diagram.AddNode("a", 0, 0, 100, 50);
            var target = diagram.AddNode("b", 0, 200, 100, 50);
            var edge = diagram.AddEdge(source, target);

            diagram.RoutingStrategy.RouteNewEdge(edge);

            var waypoints = edge.WaypointsAsArray;
            Assert.Equal(2, waypoints.Length);
            Assert.Equal(waypoints[0].X, waypoints[1].X);
            Assert.Equal(50, waypoints[0].Y);
            Assert.Equal(200, waypoints[1].Y);
        }
    }
}
