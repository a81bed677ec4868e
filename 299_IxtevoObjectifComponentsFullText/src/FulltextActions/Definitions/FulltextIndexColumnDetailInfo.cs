/*
 * Describes one column of an existing full-text index: its id and name, an optional type column by
 * nullable id and name, and a numeric language.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextIndexColumnDetailInfo
    {
        public long IndexColumnId { get; set; }

        public string IndexColumnName { get; set; }

        public long? IndexTypeColumnId { get; set; }

        public string IndexTypeColumnName { get; set; }

        public long IndexLanguage { get; set; }
    }
}
