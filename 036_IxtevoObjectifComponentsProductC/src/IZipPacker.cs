/*
 * Contract for adding stream-backed files and directories under a relative path inside an archive.
 */
using System.IO;
namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    interface IZipPacker
    {
        void AddFile(string fileName, string relativeDirectoryPath, Stream content);

        void AddDirectory(string directoryName, string relativeDirectoryPath);
    }
}
