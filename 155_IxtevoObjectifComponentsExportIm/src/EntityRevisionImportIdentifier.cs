using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An identifier of an Entity that may be used to identify entities using multiple
    /// identifiers.</summary>
    public class EntityRevisionImportIdentifier : EntityImportIdentifier
    {
        #region Properties

        public long RevisionPointId { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Adds the revision point id to the import identifier's ids.
        /// </summary>
        public EntityRevisionImportIdentifier(Type type, object id, string uuid, string ouid, string cuid, long revisionPointId)
            : base(type, id, uuid, ouid, cuid)
        {
            RevisionPointId = revisionPointId;
        }

        #endregion Constructors
    }
}
