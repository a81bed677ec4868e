/*
 * Flagged with Obsolete; holds a table name, a key index name, a change-tracking flag and the
 * indexed columns as FulltextColumnInfo entries.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    using System.Collections.Generic;

    [System.Obsolete]
    public class FulltextIndexInfo
    {
        public string TableName { get; set; }

        public string TableIndexName { get; set; }

        /// <summary>
        /// A bool here, whereas FulltextIndexDefinition keeps change tracking as a string.
        /// </summary>
        public bool ChangeTracking { get; set; }

        public IList<FulltextColumnInfo> IndexColumns { get; set; }

    }
}
