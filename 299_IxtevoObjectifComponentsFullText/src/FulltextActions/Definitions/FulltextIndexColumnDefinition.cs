/*
 * Input for one column of a CREATE FULLTEXT INDEX statement, where TYPE COLUMN is written only
 * when IsFileIndex is set and LANGUAGE only when Language is non-null.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextIndexColumnDefinition
    {
        public string ColumnName { get; set; }

        public string TypeColumnName { get; set; }

        public bool IsFileIndex { get; set; }

        public int? Language { get; set; }
    }
}
