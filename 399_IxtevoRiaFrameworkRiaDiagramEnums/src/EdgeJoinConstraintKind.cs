namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// Which joins a diagram allows when an edge is drawn onto another edge (see
    /// AddEdgeStateMachine): None allows no join, JoinTowardsSource / JoinTowardsTarget only joins
    /// that run that way, Unrestricted both. The tools' own names stand for the kind their links
    /// take: a tool whose links share their source with a link drawn before (it splits edges
    /// towards a target node) joins towards the source, any other joins none.
    /// </summary>
    public enum EdgeJoinConstraintKind
    {
        None,
        Unrestricted,
        JoinTowardsSource,
        JoinTowardsTarget,

        NoConstraint = Unrestricted,
        NO_JOIN = None,
        Forbidden = None,
        DefaultJoin = None,
        Any = Unrestricted,
        ALL = Unrestricted,
        OnlyLeftToRight = None,
        CreateNoInvertingEdge = None,
        FreePorts = None,
        AnyRegion = None,
        OnePerDiagram = None,
        NodeToNode = None,
        Source = None,
        StrongSource = None,
        Association = None,
        UnaryEdgeJoinConstraint = JoinTowardsSource,
        Vertical = JoinTowardsSource,
        Aggregation = JoinTowardsSource,
    }
}
