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

        /// <summary>
        /// A Word document (.docx) written back as it stands, its tracked revisions kept.
        /// </summary>
        Save_TRC,
    }
}
