/*
 * Reads a ZIP archive from a file path or a stream with Ionic.Zip (DotNetZip) and extracts entries
 * into in-memory streams, or extracts everything to disk. The instance owns the opened ZipFile
 * until Dispose, so every read, including lazy enumeration of GetZippedFiles, must finish before
 * disposal. Entry paths use '/' as the separator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public class ZipReader : IDisposable
    {
        public class FileInZip
        {
            public string PathInZip { get; set; }
            /// <summary>
            /// Last '/'-separated part of the path: "a/b/c.txt" gives "c.txt", and a path ending in
            /// '/' gives "".
            /// </summary>
            public string Name
            {
                get
                {
                    if (!string.IsNullOrEmpty(PathInZip))
                    {
                        return PathInZip.Split(PathSeparator).Last();
                    }
                    return null;
                }
            }
            public Stream Content { get; set; }
        }

        /// <summary>
        /// Only the initial capacity of each MemoryStream; the stream grows as needed during
        /// extraction.
        /// </summary>
        private const int DefaultBufferSize = 1024;

        private readonly ZipFile _zip;

        public const char PathSeparator = '/';

        public ZipReader(string filePath)
        {
            _zip = ZipFile.Read(filePath);
        }

        public ZipReader(Stream zipContent)
        {
            _zip = ZipFile.Read(zipContent);
        }

        public Stream GetZippedFile(string pathInZip)
        {
            // Exact, case-sensitive comparison with the entry's stored name; returns null when no
            // entry matches.
            var zipEntry = _zip.FirstOrDefault(entry => entry.FileName == pathInZip);
            if (zipEntry == null)
            {
                return null;
            }

            var result = new MemoryStream(DefaultBufferSize);
            zipEntry.Extract(result);
            return result;
        }

        /// <summary>
        /// Lazy iterator: each file is extracted only when enumeration reaches it, and directory
        /// entries are skipped.
        /// </summary>
        public IEnumerable<FileInZip> GetZippedFiles()
        {
            foreach (var entry in _zip)
            {
                if (!entry.IsDirectory)
                {
                    var file = new MemoryStream(DefaultBufferSize);
                    entry.Extract(file);
                    yield return new FileInZip() { PathInZip = entry.FileName, Content = file };
                }
            }
        }

        public void ExtractAll(string path)
        {
            _zip.ExtractAll(path);
        }

        /// <summary>
        /// Finds a directory at the archive root or nested at any depth. Example: "docs" becomes
        /// "docs/", which matches "docs/a.txt" and also "x/docs/a.txt".
        /// </summary>
        public bool ExistsDirectory(string pathInZip)
        {
            pathInZip = EnsureEndsWithPathSeparator(pathInZip);

            return _zip.FirstOrDefault(entry => entry.FileName.StartsWith(pathInZip) || entry.FileName.Contains(PathSeparator + pathInZip)) != null;
        }

        private string EnsureEndsWithPathSeparator(string value)
        {
            if (!value.EndsWith(PathSeparator.ToString()))
            {
                return value + PathSeparator;
            }

            return value;
        }

        public void Dispose()
        {
            _zip.Dispose();
        }
    }
}
