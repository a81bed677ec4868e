/*
 * Describes one downloaded file: the product it belongs to, its file path and its content stream.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    public class RemoteExtensionServiceDownloadedFileInfo
    {
        public FileProduct FileProduct { get; set; }
        public string FilePath { get; set; }
        public System.IO.Stream FileContent { get; set; }
    }
}
