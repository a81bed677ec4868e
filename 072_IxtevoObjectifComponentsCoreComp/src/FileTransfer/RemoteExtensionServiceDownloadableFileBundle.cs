/*
 * Collects remote file paths to download, each with the FileProducts that should receive that
 * file. Because paths are the keys, one path can feed several products; GetFileProductsWithPath
 * turns this around into one path per product.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    public class RemoteExtensionServiceDownloadableFileBundle
    {
        private readonly Dictionary<string, List<FileProduct>> _filePathsToDownoad = new Dictionary<string, List<FileProduct>>();
        
        public void AddFilePath(string filePathToDownload, FileProduct targetFileProduct)
        {
            // The first product for a path creates that path's list and later products append to
            // it. Adding the same product twice under one path keeps both entries.
            if (!_filePathsToDownoad.ContainsKey(filePathToDownload))
            {
                _filePathsToDownoad.Add(filePathToDownload, new List<FileProduct>());
            }
            
            _filePathsToDownoad[filePathToDownload].Add(targetFileProduct);
        }
        
        public IEnumerable<string> GetFilePaths()
        {
            // Returns a copy of the keys, so later additions do not change a list already handed
            // out.
            return _filePathsToDownoad.Keys.ToList();
        }

        public Dictionary<FileProduct, string> GetFileProductsWithPath()
        {
            Dictionary<FileProduct, string> fileProductsWithPath = new Dictionary<FileProduct, string>();
            
            foreach (var filePathsToFileProductList in _filePathsToDownoad)
            {
                foreach (var fileProduct in filePathsToFileProductList.Value)
                {
                    // The indexer overwrites, so a product added under two different paths keeps
                    // only one of them. Example: "a"→[p1, p2] gives p1→"a" and p2→"a".
                    fileProductsWithPath[fileProduct] = filePathsToFileProductList.Key;
                }
            }

            return fileProductsWithPath;
        }
    }
}
