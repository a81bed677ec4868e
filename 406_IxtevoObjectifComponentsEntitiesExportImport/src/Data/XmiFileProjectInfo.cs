using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Scan result for a project export.
    /// </summary>
    public class XmiFileProjectInfo : XmiFileInfoBase
    {
        /// <summary>True when the project itself was written only as a stub (a partial export).</summary>
        public bool IsStub { get; set; }

        public bool HasProjectKind { get; set; }

        public ProjectKind ProjectKind { get; set; }

        /// <summary>A project can be imported only when the file names it and its owner.</summary>
        public bool HasValidProjectDefinition()
        {
            return !string.IsNullOrEmpty(Uuid) && !string.IsNullOrEmpty(OwnerUuid);
        }
    }
}
