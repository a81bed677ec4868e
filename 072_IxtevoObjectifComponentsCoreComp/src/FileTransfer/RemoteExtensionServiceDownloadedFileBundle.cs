/*
 * Holds the downloaded files, each with its target FileProduct, file path and content stream, and
 * lets callers enumerate them in the order they were added or supplied.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    public class RemoteExtensionServiceDownloadedFileBundle : IEnumerable<RemoteExtensionServiceDownloadedFileInfo>
    {
        private readonly List<RemoteExtensionServiceDownloadedFileInfo> _downloadedFiles =
            new List<RemoteExtensionServiceDownloadedFileInfo>();

        public RemoteExtensionServiceDownloadedFileBundle()
        {
        }
        
        
        public RemoteExtensionServiceDownloadedFileBundle(IEnumerable<RemoteExtensionServiceDownloadedFileInfo> downloadedFiles)
        {
            // Copies the given sequence into the bundle's own list, so the source is enumerated
            // once and later changes to it are not seen.
            _downloadedFiles = downloadedFiles.ToList();
        }

        /// <summary>
        /// Only stores the stream reference; nothing in the bundle reads, rewinds or disposes it.
        /// </summary>
        public void AddFile(FileProduct fileProduct, string filePath, System.IO.Stream fileContent)
        {
            _downloadedFiles.Add(new RemoteExtensionServiceDownloadedFileInfo()
            {
                FileProduct = fileProduct,
                FilePath = filePath,
                FileContent = fileContent
            });
        }

        public IEnumerator<RemoteExtensionServiceDownloadedFileInfo> GetEnumerator()
        {
            return _downloadedFiles.GetEnumerator();
        }

        /// <summary>
        /// Non-generic enumeration forwards to the typed enumerator, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
