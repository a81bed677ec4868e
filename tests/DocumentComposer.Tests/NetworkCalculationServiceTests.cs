/*
 * Runs the scheduling pass over small node-and-edge plans and checks earliest and latest dates,
 * buffers, critical edges, relationship types with delays, and fixed nodes. It also checks cycle
 * detection and the plan's bookkeeping after a node is removed.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Xunit;

public class NetworkCalculationServiceTests
{
    private static NetworkNode Node(NetworkPlan plan, long id, int duration)
    {
        var node = new NetworkNode { Id = id, Name = id.ToString(), Duration = duration };
        plan.AddNode(node);
        return node;
    }

    private static NetworkEdge Edge(NetworkPlan plan, NetworkNode source, NetworkNode target, NetworkEdgeRelationShipType type = NetworkEdgeRelationShipType.FinishStart, int delay = 0)
    {
        var edge = new NetworkEdge { Source = source, Target = target, DelayType = type, DelayDuration = delay };
        plan.AddEdge(edge);
        return edge;
    }

    [Fact]
    public void CriticalPathRunsThroughTheLongestChain()
    {
        var plan = new NetworkPlan();
        NetworkNode a = Node(plan, 1, 3), b = Node(plan, 2, 2), c = Node(plan, 3, 4), d = Node(plan, 4, 1);
        NetworkEdge ab = Edge(plan, a, b), ac = Edge(plan, a, c), bd = Edge(plan, b, d), cd = Edge(plan, c, d);

        // With true, the plan's Paths get the critical chain; the later test passes false and
        // expects no paths.
        new NetworkCalculationService().CalculateNetworkPlan(plan, true);

        // Forward pass: a runs from 0 to 3, b and c both start at 3, and d waits for the later of
        // b's finish (5) and c's finish (7), so it runs from 7 to 8.
        Assert.Equal(new[] { 0, 3, 3, 7 }, plan.Nodes.Select(n => n.EarliestStart));
        Assert.Equal(8, d.EarliestFinish);
        // Backward pass: d must start by 7, so b, which lasts 2, can start as late as 5; that
        // slack of 2 makes ab and bd non-critical.
        Assert.Equal(5, b.LatestStart);
        Assert.Equal(2d, b.FreeBuffer);
        Assert.Equal(0d, c.FreeBuffer);
        Assert.Equal(new[] { false, true, false, true }, new[] { ab, ac, bd, cd }.Select(e => e.IsCritical));
        Assert.Equal(new[] { ac, cd }, Assert.Single(plan.Paths).Edges);
    }

    [Fact]
    public void RelationshipTypesDelaysAndFixedNodesBoundTheDates()
    {
        var plan = new NetworkPlan();
        NetworkNode a = Node(plan, 1, 5), ss = Node(plan, 2, 3), ff = Node(plan, 3, 2);
        NetworkNode pinned = new NetworkNode { Id = 4, Duration = 1, EarliestStart = 1, EarliestFinish = 2, LatestStart = 1, LatestFinish = 2, IsFixed = true };
        plan.AddNode(pinned);
        Edge(plan, a, ss, NetworkEdgeRelationShipType.StartStart, 2);
        Edge(plan, a, ff, NetworkEdgeRelationShipType.FinishFinish);
        Edge(plan, a, pinned);

        new NetworkCalculationService().CalculateNetworkPlan(plan, false);

        // Start-start with a delay of 2 lets ss begin 2 after a starts; finish-finish makes ff end
        // with a at 5, so ff starts at 3.
        Assert.Equal(2, ss.EarliestStart);
        Assert.Equal(3, ff.EarliestStart);
        Assert.Equal(1, pinned.EarliestStart);
        // The pinned node keeps its start at 1, so a, which lasts 5, has a latest start of 1 - 5 =
        // -4.
        Assert.Equal(-4, a.LatestStart);
        Assert.Empty(plan.Paths);
    }

    [Fact]
    public void CycleIsRefusedAndRemovedNodesTakeTheirEdges()
    {
        var plan = new NetworkPlan();
        NetworkNode a = Node(plan, 1, 1), b = Node(plan, 2, 1), c = Node(plan, 3, 1);
        Edge(plan, a, b);
        Edge(plan, b, a);
        Edge(plan, b, c);
        Assert.Throws<InvalidOperationException>(() => new NetworkCalculationService().CalculateNetworkPlan(plan, false));

        // RemoveNode drops b's edges from the plan and from its neighbours, and ReIndexNodes
        // closes the gap, so c gets index 1.
        plan.RemoveNode(b);
        plan.ReIndexNodes();
        Assert.Empty(plan.Edges);
        Assert.Empty(a.OutgoingEdges);
        Assert.Null(plan.GetNodeById(2, null));
        Assert.Equal(1, plan.GetNodeById(3, null).Index);
    }
}
