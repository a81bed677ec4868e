/*
 * Gathers a description of one SQL Server instance: machine, instance, edition and version
 * strings, clustering and filestream settings, full-text install state, and lists of document
 * types, languages, stoplists, existing full-text indexes and entity tables.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
    using System.Collections.Generic;

    public class SqlServerInfo
    {
        public string MachineName { get; set; }

        public string InstanceName { get; set; }

        public string Edition { get; set; }

        public string EditionId { get; set; }

        public string EngineEdition { get; set; }

        public string ProductVersion { get; set; }

        public string ProductLevel { get; set; }

        /// <summary>
        /// Held as a string, like most of the server properties here.
        /// </summary>
        public string IsClustered { get; set; }

        /// <summary>
        /// The only setting typed as an enum, FullTextState.
        /// </summary>
        public FullTextState IsFullTextInstalled { get; set; }

        public string FilestreamConfiguredLevel { get; set; }

        public string FilestreamEffectiveLevel { get; set; }

        public IList<FulltextDocumentTypeInfo> FulltextDocumentTypes { get; set; }

        public IList<FulltextLanguageInfo> FulltextLanguages { get; set; }

        public IList<FulltextStoplistInfo> FulltextStoplists { get; set; }

        public IList<FulltextIndexDetailInfo> ExistingFulltextIndexes { get; set; }

        public IList<EntityTableInfo> EntityTables { get; set; }
    }
}
