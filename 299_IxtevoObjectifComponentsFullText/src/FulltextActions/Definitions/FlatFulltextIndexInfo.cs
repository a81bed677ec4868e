/*
 * Carries one full-text index column as a single flat row, repeating the catalog, table and index
 * fields beside the column's own id, name, type column, language id and stoplist id.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FlatFulltextIndexInfo
    {
        public long CatalogId { get; set; }

        public string CatalogName { get; set; }

        public bool IsCatalogAccent { get; set; }

        public long IndexTableId { get; set; }

        public string IndexTableName { get; set; }

        public long IndexIndexId { get; set; }

        public string IndexIndexName { get; set; }

        public bool IsIndexEnabled { get; set; }

        public string IndexTrackingState { get; set; }

        public long IndexColumnId { get; set; }

        public string IndexColumnName { get; set; }

        /// <summary>
        /// Nullable, so a row can carry no type column id.
        /// </summary>
        public long? IndexTypeColumnId { get; set; }

        public string IndexTypeColumnName { get; set; }

        public long IndexLanguage { get; set; }

        public long IndexStoplistId { get; set; }
    }
}
