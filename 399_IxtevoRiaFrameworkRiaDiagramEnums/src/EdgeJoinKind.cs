namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// How an edge is joined with other edges or nodes: which end a multi edge shares (Source,
    /// Target), whether an edge part runs from a node to an edge or on to a node (SourceToEdge,
    /// EdgeToTarget), the direction a new edge is joined towards, and the end of an edge that is
    /// a vertex of a shared part. None is the plain edge between two nodes.
    /// </summary>
    public enum EdgeJoinKind
    {
        None,
        Source,
        Target,
        Enter,
        Leave,
        Unary,
        SimpleEdge,
        Direct,
        Curved,
        SourceToTarget,
        TargetToSource,
        SourceToEdge,
        EdgeToTarget,
        TowardsSource,
        TowardsTarget,
        StartVertex,
        EndVertex,
        SourceOnCommon,
        CommonNode,
        UniqueNode,
        Shared,
        SourceSharedPart,
        TargetSharedPart,
        MultiSource,
        MultiTarget,
        Fork,
        Join,
        IncomingEdge,
        OutgoingEdge,
        OneEndNodeInCommon,
        NoCommonElement,
        OrGoalSharedPartKind,
        HorizontalLineThenVertical,
        FixedStart,
        FixedEnd,
        Edge,

        Undefined = None,
        SOURCE_NODE_TO_EDGE_JOIN = SourceToEdge,
        TARGET_NODE_TO_EDGE_JOIN = EdgeToTarget,
        CommonIsSource = SourceOnCommon,
        COMMON_NODE = CommonNode,
        UNIQUE_NODE = UniqueNode,
        InEdge = IncomingEdge,
    }
}
