namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// The formats a document is written in.
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// A Word document (.docx).
        /// </summary>
        Word,
    }
}
