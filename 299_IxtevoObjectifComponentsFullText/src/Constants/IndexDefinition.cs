/*
 * String constants for the three element names and four attribute names of an index definition, so
 * every use refers to a single spelling.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Constants
{
    public class IndexDefinition
    {
        public const string RootElement = "IndexRootElement";
        public const string TableElement = "IndexTableElement";
        public const string ColumnElement = "IndexColumnElement";
        public const string TableTableAttribute = "table";
        public const string TableEntityAttribute = "entity";
        public const string ColumnColumnAttribute = "column";
        public const string ColumnTypeColumnAttribute = "typeColumn";
    }
}
