/*
 * Lists the four SQL Server full-text predicates and table functions by name.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    public enum FulltextFunction
    {
        FreeText,
        Contains,
        Freetexttable,
        Containstable
    }
}
