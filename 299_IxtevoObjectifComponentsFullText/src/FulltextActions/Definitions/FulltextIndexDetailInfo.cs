/*
 * Describes one existing full-text index: its catalog, table and index by id and name, its enabled
 * and change-tracking state, an optional stoplist id and a list of its columns.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    using System.Collections.Generic;

    public class FulltextIndexDetailInfo
    {
        public long CatalogId { get; set; }

        public string CatalogName { get; set; }

        public bool IsCatalogAccent { get; set; }

        public long IndexTableId { get; set; }

        /// <summary>
        /// StartFullPopulation addresses the index through this table name.
        /// </summary>
        public string IndexTableName { get; set; }

        public long IndexIndexId { get; set; }

        public string IndexIndexName { get; set; }

        public bool IsIndexEnabled { get; set; }

        public long? IndexStoplistId { get; set; }

        public string IndexTrackingState { get; set; }

        public IList<FulltextIndexColumnDetailInfo> IndexColumns { get; set; }
    }
}
