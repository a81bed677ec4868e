/*
 * Sorts the configured import into mode groups. Each ImportContextBase overload reads
 * Configuration.ImportMode and forwards it to the ImportMode overload. Merge, pattern, variant and
 * check groups are separate checks, and one mode may satisfy several of them. IsMerge and
 * IsMergeInOrganization instead look at Configuration.ImportType and MergeContext, independently
 * of the mode.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Import modes overlap. For example, MergeIntoVariant counts as both merge and variant
    /// mode, and CheckOnlyMergeIntoVariant counts as both variant and check mode.
    /// </summary>
    public static class ImportModeExtensions
    {
        /// <summary>
        /// Reads the mode from the context's configuration, which must therefore be set.
        /// </summary>
        public static bool IsImportInMergeMode(this ImportContextBase importType)
        {
            return IsImportInMergeMode(importType.Configuration.ImportMode);
        }
 
        public static bool IsImportInMergeMode(this ImportMode importModeToCheck)
        {
            // ExtendByPattern is not a merge mode here, and neither are CheckOnlyMergeIntoVariant or
            // CheckOnlyMergeFromVariant.
            return importModeToCheck is ImportMode.Merge or ImportMode.MergeIntoVariant or ImportMode.MergeFromVariant;
        }
 
        public static bool IsImportInPatternMode(this ImportContextBase importType)
        {
            return IsImportInPatternMode(importType.Configuration.ImportMode);
        }
 
        /// <summary>
        /// Variant modes count here only when the configuration marks the variant as in-project.
        /// </summary>
        public static bool IsImportInPatternOrVariantInProjectMode(this ImportContextBase importType)
        {
            return IsImportInPatternMode(importType) || (IsImportInVariantMode(importType) && importType.Configuration.IsVariantInProject);
        }
 
        /// <summary>
        /// CreateFromPattern and ExtendByPattern are the only pattern modes.
        /// </summary>
        public static bool IsImportInPatternMode(this ImportMode importModeToCheck)
        {
            return importModeToCheck is ImportMode.CreateFromPattern or ImportMode.ExtendByPattern;
        }
 
        public static bool IsImportInVariantMode(this ImportContextBase importType)
        {
            return IsImportInVariantMode(importType.Configuration.ImportMode);
        }
 
        /// <summary>
        /// Five modes count as variant: CreateVariant, the two merge-variant modes and their two
        /// check-only forms.
        /// </summary>
        public static bool IsImportInVariantMode(this ImportMode importModeToCheck)
        {
            return importModeToCheck is ImportMode.CreateVariant or ImportMode.CheckOnlyMergeIntoVariant or ImportMode.CheckOnlyMergeFromVariant or ImportMode.MergeIntoVariant or ImportMode.MergeFromVariant;
        }
 
        public static bool IsImportInCheckMode(this ImportContextBase importType)
        {
            return IsImportInCheckMode(importType.Configuration.ImportMode);
        }
 
        public static bool IsImportInCheckMode(this ImportMode importModeToCheck)
        {
            // The two check-only variant merges are variant modes, so they take part in
            // the check-mode checks.
            return importModeToCheck is ImportMode.CheckOnly or ImportMode.CheckOnlyMergeIntoVariant or ImportMode.CheckOnlyMergeFromVariant;
        }
 
        /// <summary>
        /// Depends on ImportType being MergeVariant and not on ImportMode, so it can differ from
        /// IsImportInMergeMode.
        /// </summary>
        public static bool IsMerge(this ImportContextBase importer)
        {
            return importer.Configuration.ImportType == ImportType.MergeVariant;
        }
 
        /// <summary>
        /// Additionally requires the merge context to be Organization.
        /// </summary>
        public static bool IsMergeInOrganization(this ImportContextBase importer)
        {
            return importer.Configuration.ImportType == ImportType.MergeVariant && importer.Configuration.MergeContext == Enumerations.VariantMergeContext.Organization;
        }
    }
}
