namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    // Import Type of XMI import
    public enum ImportType
    {
        /// <summary>
        /// Creates a new database from the import.
        /// </summary>
        CreateDatabase,

        // Creates a pattern as project
        CreatePattern,

        // Updates project with pattern
        ExtendByPattern,

        // Creates a variant
        CreateVariant,

        // Import Variant into base database
        MergeVariant,

        // Import the base database from a revision compare
        Restore,

        // Merges database, entities may be protected for modification
        Import,

        // Created to migrate single projects to an existing target system with a merge
        CreateMigration,

        // Created to force merging projects during migration (even if they are already existing)
        MigrateMerge,

        DeliverFile,

        VariantInProjectMerge,

        VariantImport,

        Merge,

        Paste,

        VariantPaste,

        Entities,

        ExternalEntities,

        ProjectVariant,

        SystemVariant,

        ExternalProject,

        Unknown,

        Variant,

        Project,

        OpenProject,

        Copy,

        ComponentImport,

        New,

        Delta,

        Compare,

        BaselineUpdate,

        BaselineMerge,

        SystemCopy,

        None,

        Model,

        Package,

        FromFile,

        FromExtension,

        Transformation,

        MergeParticipation,

        MergeIntoVariant,

        EntityWithPositionsMergeIntoProject,

        CreateNewVersion,

        CreateTransactionScope,

        SystemMerge,

        GenerationAutobaseline,

        GenerationPartaccess,

        GenerationVaultaccess,

        ProductOrUseCaseLibrary,

        NetxObjectivProjectDump,

        ProductVariant,

        System,

        VariantInProject,

        UpdateOverwrite,

        UpdateNoOverwrite,

        AddNewElements,

        Diff,

        ImportProject,

        OpenVariant,

        CopyRequirement,

        CopyProject,

        Core,

        Feature,

        Derivative,

        LibraryImport,

        KnowledgeBaseImport,

        ProjectImport,

        ProjectRestore,

        FullProject,

        VariationGroup,

        SelectedElements,

        NewProject,

        Migrate,

        Create,

        Retarget,

        File,
        ActivityImport,
        SubProject,
        TopProject,
        Unset,
        VariantImportInNewVariant,
        VariantImportInProject
    }
}
