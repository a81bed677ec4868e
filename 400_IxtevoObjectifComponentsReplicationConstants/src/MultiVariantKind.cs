namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants
{
    /// <summary>
    /// How a conflict entity stands to several variants, as the conflict browser builder marks
    /// it: not at all, below a many-to-one element filtered to one variant or to several, or a
    /// many-to-one element itself.
    /// </summary>
    public enum MultiVariantKind
    {
        None,
        VariantSingleFiltered,
        VariantMultiFiltered,
        ManyToOne
    }
}
