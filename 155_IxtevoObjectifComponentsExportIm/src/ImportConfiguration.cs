/*
 * Settings for one import run. GenerateCuid is fixed at construction and MergeContext starts at
 * VariantMergeContext.Undefined. Every other property is freely settable and starts at its
 * default: false, null or the enum's zero value. The alias on the next line binds
 * VariantMergeContext to the type in the Enumerations namespace.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using VariantMergeContext = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations.VariantMergeContext;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ImportConfiguration
    {
        public ImportConfiguration(bool generateCuid)
        {
            GenerateCuid = generateCuid;
            MergeContext = VariantMergeContext.Undefined;
        }

        public string EntitiesNamespace { get; set; }

        public bool RemoveLeftoverChildren { get; set; }

        public bool ApplyUuid { get; set; }

        public bool GenerateCuid { get; private set; }

        public ImportMode ImportMode { get; set; }

        public ImportType ImportType { get; set; }

        public ConflictResolutionMode ConflictResolutionMode { get; set; }

        public bool IsSameContext { get; set; }

        public VariantMergeContext MergeContext { get; set; }

        public bool IsVariantInProject { get; set; }

        public bool IsCopyOperation { get; set; }

        public Settings.CreateOrgOrProjectImportSettings CreateOrgOrProjectImportSettings { get; set; }
    }
}
