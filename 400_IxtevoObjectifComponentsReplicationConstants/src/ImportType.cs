namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants
{
    /// <summary>
    /// What a conflict browser compares or merges: set by the replication service for conflicts
    /// between revisions or with the current version, and by the variant and template commands
    /// for the merge they open; the conflict views read it to label the two sides.
    /// </summary>
    public enum ImportType
    {
        ConflictOnRevisions,
        ConflictOnRevisionWithCurrentVersion,
        VariantFromOriginal,
        OriginalFromVariant,
        ProjectFromTemplate,
        OrganizationFromTemplate,
        ProjectToCompare,
        MergeFromTemplateToContextOrganization,
        ContextResolutionNoUserInput,
        ContextResolutionImportSelectionUserInputRequired,
        InteractiveResolve
    }
}
