namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// Which joins a diagram allows when an edge is drawn onto another edge (see
    /// AddEdgeStateMachine): None allows no join, JoinTowardsSource / JoinTowardsTarget only joins
    /// that run that way, Unrestricted both.
    /// </summary>
    public enum EdgeJoinConstraintKind
    {
        None,
        Unrestricted,
        JoinTowardsSource,
        JoinTowardsTarget,
        OnlyLeftToRight,
        CreateNoInvertingEdge,
        FreePorts,
        AnyRegion,
        UnaryEdgeJoinConstraint,
        OnePerDiagram,
        NodeToNode,
        Vertical,
        Source,
        StrongSource,
        Association,
        Aggregation,

        NoConstraint = Unrestricted,
        NO_JOIN = None,
        Forbidden = None,
        DefaultJoin = None,
        Any = Unrestricted,
        ALL = Unrestricted,
    }
}
