namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>How an edge ties its target to its source: which end of the source to which end of the target.</summary>
    public enum NetworkEdgeRelationShipType
    {
        FinishStart,
        StartStart,
        FinishFinish,
        StartFinish
    }
}
