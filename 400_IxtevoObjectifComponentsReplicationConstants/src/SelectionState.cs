namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants
{
    /// <summary>
    /// Whether a conflict entity is taken into a merge: marked by the user, taken along by a
    /// marked parent (directly or further down), or left out because its subtree or version
    /// was not selected.
    /// </summary>
    public enum SelectionState
    {
        NOT_MARKED,
        MARKED,
        CASCADED,
        INDIRECT_CASCADED,
        SUBTREE_NOT_SELECTED,
        VERSION_NOT_SELECTED,
        CheckedReason,
        UncheckedReason
    }
}
