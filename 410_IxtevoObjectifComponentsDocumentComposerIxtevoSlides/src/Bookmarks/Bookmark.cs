using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides.Bookmarks
{
    /// <summary>
    /// A shape of a presentation, found by its name, whose content the generation fills. A name
    /// of its own ("Bookmark:Package/Element/Property") carries the path to its element; a name
    /// that a mapping configures carries none.
    /// </summary>
    public abstract class Bookmark
    {
        public string Name { get; set; }

        /// <summary>Names of the owned elements leading from the deck's element context to the bookmark's element.</summary>
        public List<string> NavigationPath { get; set; } = new List<string>();

        /// <summary>What the shape shows after the generation; null leaves the shape as it is (or takes a linked deck's).</summary>
        public object Content { get; set; }
    }
}
