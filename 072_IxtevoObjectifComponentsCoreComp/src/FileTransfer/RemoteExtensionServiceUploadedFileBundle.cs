/*
 * Records where files and directories were stored remotely. Each local FileProduct or
 * DirectoryProduct is mapped to the key and path assigned to it. Files and directories live in
 * separate dictionaries, so lookups and listings address them separately, and only files can be
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    public class RemoteExtensionServiceUploadedFileBundle
    {
        private readonly Dictionary<FileProduct, RemoteExtensionServiceUploadedFileInfo> _remotelyStoredFiles = new Dictionary<FileProduct, RemoteExtensionServiceUploadedFileInfo>();
        private readonly Dictionary<DirectoryProduct, RemoteExtensionServiceUploadedFileInfo> _remotelyStoredDirectories = new Dictionary<DirectoryProduct, RemoteExtensionServiceUploadedFileInfo>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same file is added twice;
        /// AddStoredDirectory behaves the same way for directories.
        /// </summary>
        public void AddStoredFile(FileProduct file, string assignedFileKey, string assignedFilePath)
        {
            _remotelyStoredFiles.Add(file, new RemoteExtensionServiceUploadedFileInfo
            {
                FileKey = assignedFileKey,
                FilePath = assignedFilePath
            });
        }
        
        public void AddStoredDirectory(DirectoryProduct directory, string assignedFileKey, string assignedFilePath)
        {
            _remotelyStoredDirectories.Add(directory, new RemoteExtensionServiceUploadedFileInfo
            {
                FileKey = assignedFileKey,
                FilePath = assignedFilePath
            });
        }

        public IEnumerable<RemoteExtensionServiceUploadedFileInfo> GetStoredAttachments()
        {
            // Files come first, then directories. The result is a lazy view, so changes made
            // before it is enumerated still show up.
            return _remotelyStoredFiles.Values.Concat(_remotelyStoredDirectories.Values);
        }

        public IEnumerable<RemoteExtensionServiceUploadedFileInfo> GetStoredFiles()
        {
            return _remotelyStoredFiles.Values;
        }

        public IEnumerable<RemoteExtensionServiceUploadedFileInfo> GetStoredDirectories()
        {
            return _remotelyStoredDirectories.Values;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a file that was never added; GetStoredDirectoryInfos
        /// behaves the same for directories.
        /// </summary>
        public RemoteExtensionServiceUploadedFileInfo GetStoredFileInfos(FileProduct file)
        {
            return _remotelyStoredFiles[file];
        }
        
        public RemoteExtensionServiceUploadedFileInfo GetStoredDirectoryInfos(DirectoryProduct directory)
        {
            return _remotelyStoredDirectories[directory];
        }

        public void RemoveStoredFile(FileProduct file)
        {
            // Removing a file that is not present does nothing.
            _remotelyStoredFiles.Remove(file);
        }

        public void RemoveStoredFileByKey(string key)
        {
            // Only the first entry whose FileKey equals the key is found. If none matches,
            // FirstOrDefault returns the default pair and the method returns without changing
            // anything.
            var fileToRemove = _remotelyStoredFiles.FirstOrDefault(f => f.Value.FileKey.Equals(key));

            if (fileToRemove.Equals(default(KeyValuePair<FileProduct, RemoteExtensionServiceUploadedFileInfo>)))
            {
                return;
            }
            
            _remotelyStoredFiles.Remove(fileToRemove.Key);
        }
    }
}
