/*
 * Contexts in which a variant merge can run. No member has an explicit value, so they number from
 * zero in the declared order, and inserting a member shifts every value after it.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations
{
    public enum VariantMergeContext
    {
        Project,
        Organization,
        OverwriteAll,
        Systemlevel,
        Undefined,
        VariantTemplate,
        BeforeSystemMerge,
        StandaloneMerge,
        UseCase,
        toMergeSave,
        CreateVariant,
        AddToBaseline,
        VariantHandlingMerge,
        BetweenVariants,
        UpdateCommonPackage,
        AsNewVariant,
        ExternalMerge,
        MigrateMerge,
        NormalImportInSameVariant,
        Variant
    }
}
