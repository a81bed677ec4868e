namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// The query depth a document service asks view data for, by how much of the tree below the
    /// entity it needs: Primary the entity alone (its children only counted), SubTree the entity with
    /// its children (their own children counted), DeepClone everything below it.
    /// </summary>
    public enum ViewDataQueryOption
    {
        Primary = 0,
        SubTree = 1,
        DeepClone = int.MaxValue,
    }
}
