namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf
{
    public static class AdfConverterConstants
    {
        /// <summary>
        /// Start of the file name of every image that the conversion to ADF uploads as an attachment,
        /// which tells these attachments apart from the ones a user attached.
        /// </summary>
        public const string ImagePrefix = "adf-image-";
    }
}
