/*
 * Two adapters let code add files and directories through IZipPacker without depending on whether
 * a ProductCommon.ZipPackager or an Ionic.Zip.ZipFile does the packing.
 */
using System.IO;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    internal class ZipPackagerWrapper : IZipPacker
    {
        private ProductCommon.ZipPackager packer;

        public ZipPackagerWrapper(ProductCommon.ZipPackager packer)
        {
            this.packer = packer;
        }

        void IZipPacker.AddDirectory(string directoryName, string relativeDirectoryPath)
        {
            this.packer.AddDirectory(directoryName, relativeDirectoryPath);
        }

        void IZipPacker.AddFile(string fileName, string relativeDirectoryPath, Stream content)
        {
            // Forwards the call with the stream moved to the first argument, matching the
            // packager's parameter order.
            this.packer.AddFile(content, fileName, relativeDirectoryPath);
        }
    }

    /// <summary>
    /// uses Ionic Zip.
    /// This is done as long as Ionic.ZipFile is used. Can be removed if Ionic is removed
    /// </summary>
    internal class IonicZipWrapper : IZipPacker
    {
        private Ionic.Zip.ZipFile zipFile;

        public IonicZipWrapper(Ionic.Zip.ZipFile zipFile)
        {
            this.zipFile = zipFile;
        }

        void IZipPacker.AddDirectory(string directoryName, string relativeDirectoryPath)
        {
            // Entries are named with Path.Combine, so an empty relative path yields just the name,
            // and the separator follows the platform.
            this.zipFile.AddDirectoryByName(Path.Combine(relativeDirectoryPath, directoryName));
        }

        void IZipPacker.AddFile(string fileName, string relativeDirectoryPath, Stream content)
        {
            // The stream's content is passed as the bytes from ReadAllBytes rather than as the
            // stream itself.
            this.zipFile.AddEntry(Path.Combine(relativeDirectoryPath, fileName), content.ReadAllBytes());
        }
    }
}
