/*
 * Holds the key and path recorded for one remotely stored file or directory.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    public class RemoteExtensionServiceUploadedFileInfo
    {
        public string FileKey { get; set; }
        public string FilePath { get; set; }
    }
}
