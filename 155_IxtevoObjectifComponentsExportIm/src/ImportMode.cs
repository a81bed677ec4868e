namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The numeric values are explicit, so existing values must not be renumbered when members are
    /// added.
    /// </summary>
    public enum ImportMode
    {
        Create = 0,
        Merge = 1,
        CheckOnly = 2,
        CreateFromPattern = 3,
        ExtendByPattern = 4,
        CreateVariant = 5,
        CreateDatabaseVariant = 6,

        // import mode to check only variant import
        CheckOnlyMergeIntoVariant = 7,

        // import mode to check only merge from variant import
        CheckOnlyMergeFromVariant = 8,

        // import mode to import the selected variant changes into the base database
        MergeIntoVariant = 9,

        // import mode to export the selected branch to a variant and then load this variant into the base database
        MergeFromVariant = 10,
        UpdateVariantConfiguration = 11,
        CreateNewWorkspace = 12,
        MergeInProjectContext = 13,
        Manual = 14,
        CreateOrganizationCategory = 15,
        CreateOrganizationCatalog = 16,
        MigrateSeparate = 17,
        ImportIntoProductBase = 18,
        Forced = 19,
        ForcedWithoutDashboards = 20,
        CreateActivity,
        CreateNewProject,
        CreateNewProjectFromSelectedElement,
        CreateNewTopProject,
        CreateProject,
        MergeWithSelectedProject,
        ReplaceSelectedProject,
        SimpleMerge
    }
}
