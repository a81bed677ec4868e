namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides.Bookmarks
{
    /// <summary>A picture that shows a rendered image (its content the image bytes).</summary>
    public class ImageBookmark : Bookmark
    {
        /// <summary>Width of the picture in pixels (96 dpi).</summary>
        public long Width { get; set; }

        /// <summary>Height of the picture in pixels (96 dpi).</summary>
        public long Height { get; set; }

        /// <summary>The text after '|' in the bookmark's name, e.g. a time range "from-to".</summary>
        public string Parameter { get; set; }
    }
}
