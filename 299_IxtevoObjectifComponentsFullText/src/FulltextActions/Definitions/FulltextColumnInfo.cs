/*
 * Describes one indexed column by id and name, an optional type column by nullable id and name,
 * and its language as a name.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextColumnInfo
    {
        public long ColumnId { get; set; }

        public string ColumnName { get; set; }

        public long? TypeColumnId { get; set; }

        public string TypeColumnName { get; set; }

        public string LanguageName { get; set; }
    }
}
