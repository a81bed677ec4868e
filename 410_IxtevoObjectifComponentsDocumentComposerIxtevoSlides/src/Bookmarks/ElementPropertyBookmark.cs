namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides.Bookmarks
{
    /// <summary>A text shape that shows a property value of an element (a collection as one paragraph per value).</summary>
    public class ElementPropertyBookmark : Bookmark
    {
        public string PropertyName { get; set; }
    }
}
