using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An identifier of an Entity that may be used to identify entities using
    /// multiple identifiers.
    /// </summary>
    public class EntityImportIdentifier : EntityIdentifier
    {

        #region Fields
        /// <summary>
        /// Text of Guid.Empty; an ouid or cuid equal to it never counts as a match.
        /// </summary>
        private static readonly string EmptyGuid;
        #endregion Fields

        #region Properties

        public string Uuid { get; private set; }

        public string Ouid { get; private set; }

        public string Cuid { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the entity is imported or it exists in the target project (e.g. Classifiers from other project part).
        /// </summary>
        public bool IsImported { get; set; }

        public string DevianceEntityIdentifier { get; private set; }
        #endregion Properties

        #region Constructors

        public EntityImportIdentifier(Type type, object id, string uuid, string ouid, string cuid)
            : base(type, id)
        {
            Uuid = uuid;
            Ouid = ouid;
            Cuid = cuid;
            // An empty string, not null, marks the lack of a deviance identifier.
            DevianceEntityIdentifier = string.Empty;
        }

        public EntityImportIdentifier(Type type, object id, string uuid, string ouid, string cuid, string devianceEntityIdentifier)
            : this(type, id, uuid, ouid, cuid)
        {
            this.DevianceEntityIdentifier = devianceEntityIdentifier;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// A null Uuid never matches, even against null.
        /// </summary>
        public bool UuidEquals(string uuid)
        {
            return Uuid != null && Uuid == uuid;
        }


        public bool OuidEquals(string ouid)
        {
            return Ouid != null && Ouid != EmptyGuid && Ouid == ouid;
        }

        public bool CuidEquals(string cuid)
        {
            return Cuid != null && Cuid != EmptyGuid && Cuid == cuid;
        }
        #endregion Methods

        static EntityImportIdentifier()
        {
            EmptyGuid = Guid.Empty.ToString();
        }
    }
}
