namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf
{
    /// <summary>
    /// An image of a converted document that is still to be uploaded: the field it belongs to, its
    /// file name and content, and the media node whose URL is set once it is uploaded.
    /// </summary>
    public class AdfMediaInfo
    {
        public string SourceKey { get; set; }

        public string FileName { get; set; }

        public byte[] Content { get; set; }

        public AdfMedia AdfMediaNode { get; set; }
    }
}
