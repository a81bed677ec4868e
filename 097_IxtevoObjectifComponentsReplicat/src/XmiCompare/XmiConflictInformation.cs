/*
 * Conflict record for the XMI comparison: it adds the revision-side xmi id to the inherited
 * conflict data. Its constructor sets the inherited flags to their starting values: OverrideTarget
 * true, LastRevisionId -1, and the rest false, null or empty.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    public class XmiConflictInformation : ConflictInformation
    {
        public string RevisionXmiId { get; set; }

        public XmiConflictInformation()
        {
            this.ReEvaluateReferences = false;
            this.LastRevisionId = -1L;
            this.ParentIdentifier = null;
            this.HierarchicalEntityTypeId = string.Empty;
            this.EntityType = null;
            this.OverrideTarget = true;
            this.IsAutomaticallyResolved = false;
            this.Description = null;
            this.IsInvalid = false;
            this.CheckCanDeleteInContext = false;
            this.HasFileStreamConflict = false;
        }
    }
}
