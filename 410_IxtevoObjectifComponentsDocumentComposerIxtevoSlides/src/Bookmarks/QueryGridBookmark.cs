namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides.Bookmarks
{
    /// <summary>A table that shows the rows of a query (its content a <see cref="QueryGridContent"/>).</summary>
    public class QueryGridBookmark : Bookmark
    {
    }
}
