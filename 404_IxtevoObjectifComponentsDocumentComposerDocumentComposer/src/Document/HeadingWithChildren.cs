namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// A heading of a Word document and what stands below it up to the next heading of its level or
    /// above, as the requirements import reads them.
    /// </summary>
    public class HeadingWithChildren
    {
        /// <summary>
        /// The heading's text.
        /// </summary>
        public string Heading { get; set; }

        /// <summary>
        /// The text below the heading, as RTF.
        /// </summary>
        public string ChildrenContentRtf { get; set; }
    }
}
