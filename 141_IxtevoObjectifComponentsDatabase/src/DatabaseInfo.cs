using System;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon
{
    /// <summary>
    /// Gets Database info.
    /// </summary>
    public class DatabaseInfo
    {
        /// <summary>
        /// Gets sets the Database Name.
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// Gets sets whether the Database is empty.
        /// </summary>
        public bool IsEmptyDB { get; set; }

        /// <summary>
        /// Gets sets the Database schema name.
        /// </summary>
        public string SchemaName { get; set; }

        /// <summary>
        /// Gets sets the Database schema number.
        /// </summary>
        public long SchemaNumber { get; set; }

        /// <summary>
        /// Gets sets the last upgraded date in database.
        /// </summary>
        public DateTime LastUpgradedAt { get; set; }

        /// <summary>
        /// Gets sets the server source.
        /// </summary>
        public string DataSource { get; set; }

        /// <summary>
        /// Gets sets the server version.
        /// </summary>
        public Version ServerVersion { get; set; }
    }
}
