/*
 * Describes one full-text index for FulltextManager, which reads Status to decide whether it is
 * dropped, created, or dropped and then created.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;

    public class FulltextIndexDefinition
    {
        public string TableName { get; set; }

        /// <summary>
        /// Written as the KEY INDEX clause, so it names the table's unique key index, not the
        /// full-text index itself.
        /// </summary>
        public string IndexName { get; set; }

        public FulltextIndexMergeStatus Status { get; set; }

        public long? CatalogId { get; set; }

        public string CatalogName { get; set; }

        public IList<FulltextIndexColumnDefinition> Columns { get; set; }

        /// <summary>
        /// Written into the WITH clause as given; null or whitespace leaves STOPLIST out.
        /// </summary>
        public string StoplistName { get; set; }

        /// <summary>
        /// Written after CHANGE_TRACKING as given.
        /// </summary>
        public string ChangeTracking { get; set; }
    }
}
