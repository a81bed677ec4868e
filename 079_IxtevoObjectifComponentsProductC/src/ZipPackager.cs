/*
 * Builds, reads and extracts zip packages through System.IO.Packaging, storing every entry as a
 * part whose URI starts with the TopMostDirectory segment. Empty directories cannot exist as
 * parts, so each is stored as an empty placeholder part with the pldummy extension. The listing
 * methods treat such parts as directories, and extraction creates their folders without writing
 * them. An instance opens exactly one package in its constructor; every other instance member
 * throws once it is closed. The static CompressDirectory builds a package from a whole folder and
 * hands back the rewound output stream.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Web;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductCommon
{
    public class ZipPackager : IDisposable
    {
        /// <summary>
        /// Marker extension for placeholder parts; readers test EndsWith against it to tell
        /// directory entries from files.
        /// </summary>
        public const string DummyFileExtension = @"pldummy";
        /// <summary>
        /// First segment of every part URI; readers strip it, for example by skipping its length
        /// plus two slashes in ExtractToDirectory.
        /// </summary>
        private const string TopMostDirectory = "TopMostDirectory";

        /// <summary>
        /// Null before opening and after closing; each public instance operation checks it and
        /// throws NullReferenceException when null.
        /// </summary>
        private ZipPackage _zipPackage;
        private bool _disposed;

        public static void Init()
        {
        }

        private static void AddFileToZipPackageStream(string filePath, Uri relativeFileUri, ZipPackage zipPackage)
        {
            // FileShare.ReadWrite lets files still held open for writing elsewhere be read; the
            // stream is disposed by the overload below.
            AddFileToZipPackageStream(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), relativeFileUri, zipPackage);
        }

        /// <summary>
        /// Deletes any existing part with the same URI before creating it, so adding a path twice
        /// keeps the last content. Parts are stored uncompressed with an empty content type, and
        /// the given stream is disposed here even when nothing is copied.
        /// </summary>
        private static void AddFileToZipPackageStream(Stream stream, Uri relativeFileUri, ZipPackage zipPackage)
        {
            var partUriDocument = PackUriHelper.CreatePartUri(relativeFileUri);
            if (zipPackage.PartExists(partUriDocument))
                zipPackage.DeletePart(partUriDocument);

            var packagePart = zipPackage.CreatePart(partUriDocument, string.Empty, CompressionOption.NotCompressed);

            using (stream)
            using (var packagePartStream = packagePart.GetStream())
            {
                if (stream != null && packagePartStream != null)
                    stream.CopyTo(packagePartStream);
            }
        }

        /// <summary>
        /// Writes an empty placeholder part, replacing one already at that URI.
        /// </summary>
        private static void AddDirectoryToZipPackageStream(Uri relativeDirectoryUri, ZipPackage zipPackage)
        {
            var partUriDocument = PackUriHelper.CreatePartUri(relativeDirectoryUri);
            if (zipPackage.PartExists(partUriDocument))
                zipPackage.DeletePart(partUriDocument);

            zipPackage.CreatePart(partUriDocument, string.Empty, CompressionOption.NotCompressed);
        }

        /// <summary>
        /// The returned FileStream stays open and positioned at 0; the caller owns and must dispose
        /// it.
        /// </summary>
        public static FileStream CompressDirectory(string directoryPath, string zipPackagePath, bool recursive)
        {
            var recursiveFileAndDirectoryOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // FileMode.Create truncates an existing file at zipPackagePath.
            var outFileStream = new FileStream(zipPackagePath, FileMode.Create);

            // Without a trailing separator the last segment of this base URI counts as a file
            // name, so MakeRelativeUri from C:\data\src to C:\data\src\a.txt gives src/a.txt.
            var currentDirectoryUri = new Uri(directoryPath);
            var files = Directory.GetFiles(directoryPath, "*", recursiveFileAndDirectoryOption).ToArray();
            var emptyDirectories = Directory.GetDirectories(directoryPath, "*", recursiveFileAndDirectoryOption)
                .Where(directory => !files.Any(file => file.StartsWith(directory + Path.DirectorySeparatorChar))).ToArray();
            // The package is written out when this using block ends, after which the stream is
            // rewound for the caller.
            using (var zipPackage = (ZipPackage)Package.Open(outFileStream, FileMode.Create))
            {
                foreach (var absoluteFilePath in files)
                {
                    var absoluteFileUri = new Uri(absoluteFilePath);
                    AddFileToZipPackageStream(absoluteFilePath, CreateRelativeUri(TopMostDirectory, "/" + currentDirectoryUri.MakeRelativeUri(absoluteFileUri).OriginalString), zipPackage);
                }

                foreach (var absoluteDirectoryPath in emptyDirectories)
                {
                    // A random base name gives each empty directory its own placeholder part.
                    var dummyFileName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + "." + DummyFileExtension;
                    var absoluteDirectoryUri = new Uri(Path.Combine(absoluteDirectoryPath, dummyFileName));
                    AddDirectoryToZipPackageStream(CreateRelativeUri(TopMostDirectory, "/" + currentDirectoryUri.MakeRelativeUri(absoluteDirectoryUri).OriginalString), zipPackage);
                }
            }

            outFileStream.Position = 0;
            return outFileStream;
        }

        public ZipPackager(string zipPackagePath, FileMode fileMode, FileAccess fileAccess)
        {
            OpenZipPackage(zipPackagePath, fileMode, fileAccess);
        }

        public ZipPackager(Stream zipPackageStream)
        {
            OpenZipPackage(zipPackageStream);
        }

        private void OpenZipPackage(string zipPackagePath, FileMode fileMode, FileAccess fileAccess)
        {
            // Only one package per instance; a second open attempt throws instead of replacing the
            // first.
            if (_zipPackage != null)
                throw new Exception("You can only open one ZipPackage per instance.");
            _zipPackage = (ZipPackage)Package.Open(zipPackagePath, fileMode, fileAccess);
        }

        private void OpenZipPackage(Stream zipPackageStream)
        {
            if (_zipPackage != null)
                throw new Exception("You can only open one ZipPackage per instance.");
            _zipPackage = (ZipPackage)Package.Open(zipPackageStream);
        }

        public void AddFile(string filePath, string relativeDirectory)
        {
            // Keeps the source file's own name inside the package.
            AddFile(filePath, Path.GetFileName(filePath), relativeDirectory);
        }

        public void AddFile(string filePath, string newFileName, string relativeDirectory)
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have to open a ZipPackage first before you can add files.");

            string relativeFilePath = null;
            // Unless it starts with "./", relativeDirectory must be a prefix of filePath and is
            // cut off, with or without a trailing backslash: C:\src\sub\a.txt with C:\src gives
            // sub\a.txt.
            if (!relativeDirectory.StartsWith(@"./"))
                relativeFilePath = relativeDirectory.EndsWith(@"\") ? filePath.Substring(relativeDirectory.Length) : filePath.Substring(relativeDirectory.Length + 1);
            else
                relativeFilePath = Path.Combine(relativeDirectory, Path.GetFileName(filePath));

            // Strips the original file name to keep only the directory part and appends
            // newFileName: sub\a.txt renamed to b.txt becomes TopMostDirectory\sub\b.txt.
            var relativeFileUri = newFileName != null ? CreateRelativeUri(TopMostDirectory, relativeFilePath.Remove(relativeFilePath.Length - Path.GetFileName(filePath).Length),
                                                                                            newFileName)
                                                      : CreateRelativeUri(TopMostDirectory, relativeFilePath);

            AddFileToZipPackageStream(filePath, relativeFileUri, _zipPackage);
        }

        /// <summary>
        /// Takes ownership of stream, which is disposed after copying; forward slashes in
        /// relativeDirectory become backslashes.
        /// </summary>
        public void AddFile(Stream stream, string fileName, string relativeDirectory)
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have to open a ZipPackage first before you can add files.");

            var relativeFileUri = CreateRelativeUri(TopMostDirectory, relativeDirectory.Replace('/', '\\'), fileName);

            AddFileToZipPackageStream(stream, relativeFileUri, _zipPackage);
        }

        public void AddDirectory(string directoryPathOrName, string relativeDirectory)
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have to open a ZipPackage first before you can add directories.");

            // Placeholder named just ".pldummy", so each directory holds at most one and adding it
            // again replaces it.
            var dummyFileName = @"." + DummyFileExtension;

            if (!relativeDirectory.StartsWith(@"./"))
            {
                // Same prefix stripping as in AddFile: directory C:\src\sub with C:\src yields
                // sub\.pldummy.
                var relativeCurrentDirectory = relativeDirectory.EndsWith(@"\") ? directoryPathOrName.Substring(relativeDirectory.Length) : directoryPathOrName.Substring(relativeDirectory.Length + 1);
                AddDirectoryToZipPackageStream(CreateRelativeUri(TopMostDirectory, relativeCurrentDirectory, dummyFileName), _zipPackage);
            }
            else
            {
                AddDirectoryToZipPackageStream(CreateRelativeUri(TopMostDirectory, relativeDirectory, directoryPathOrName, dummyFileName), _zipPackage);
            }
        }

        /// <summary>
        /// Resolves relativePath against baseDirectory, or the current directory when it is null or
        /// empty, and throws InvalidDataException if the result leaves the base: base C:\out with
        /// ..\x resolves to C:\x and throws.
        /// </summary>
        private static string GetPathInsideDirectory(string baseDirectory, string relativePath)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;

            var combinedPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            if (!combinedPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(combinedPath + Path.DirectorySeparatorChar, basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("The package entry '" + relativePath + "' lies outside the target directory.");

            return combinedPath;
        }

        private static Uri CreateRelativeUri(string topMostDirectory, params string[] values)
        {
            // Escapes '#' as %23 so it is not read as a URI fragment.
            var path = Path.Combine(values).Replace(@"#", @"%23");

            // Three cases: "./sub/a" gives TopMostDirectory/sub/a, a path starting with a slash or
            // backslash is appended directly, anything else gets a backslash in between.
            return path.StartsWith(@"./")
                    ? new Uri(topMostDirectory + path.Substring(1), UriKind.Relative)
                    : path.StartsWith(@"/") || path.StartsWith(@"\")
                            ? new Uri(topMostDirectory + path, UriKind.Relative)
                            : new Uri(topMostDirectory + "\\" + path, UriKind.Relative);
        }

        public bool IsEmpty()
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have not opened a ZipPackage yet.");

            return !_zipPackage.GetParts().Any();
        }

        /// <summary>
        /// Closing writes the package; resetting the field makes later calls throw.
        /// </summary>
        private void CloseZipPackage()
        {
            if (_zipPackage != null)
                _zipPackage.Close();
            _zipPackage = null;
        }

        /// <summary>
        /// Only marks the instance disposed; the package is never closed from here.
        /// </summary>
        ~ZipPackager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Explicit interface implementation; Close is the public way to reach the same disposal.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Closing the package touches other managed objects, so it only happens on
                // explicit disposal and never from the finalizer.
                if (disposing)
                {
                    CloseZipPackage();
                    GC.SuppressFinalize(this);
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Repeated calls do nothing because _disposed is already set.
        /// </summary>
        public void Close()
        {
            Dispose(true);
        }

        public System.Collections.Generic.IEnumerable<string> GetRootDirectoriesAndFiles()
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have not opened a ZipPackage yet.");

            var rootDirectoriesFiles = new System.Collections.Generic.List<string>();

            foreach (var part in _zipPackage.GetParts())
            {
                // A part URI such as /TopMostDirectory/sub/a.txt splits into "", TopMostDirectory,
                // sub and a.txt.
                var relativeFileProductUri = part.Uri.ToString().Split('/');
                //If there are only three levels then the file is in a directory below the root
                var relativeFileProductPath = HttpUtility.UrlDecode((relativeFileProductUri.Count() >= 4 ? relativeFileProductUri[2] + @"/" : relativeFileProductUri[2]).Replace("+", "%2B"));

                if (!rootDirectoriesFiles.Contains(relativeFileProductPath))
                    rootDirectoriesFiles.Add(relativeFileProductPath);
            }

            return rootDirectoriesFiles;
        }

        public System.Collections.Generic.IEnumerable<string> GetDirectoriesAndFiles()
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have not opened a ZipPackage yet.");

            var directoriesAndFiles = new System.Collections.Generic.List<string>();

            foreach (var part in _zipPackage.GetParts())
            {
                var relativeFileProductPath = part.Uri.ToString();
                var relativeFileProductUri = relativeFileProductPath.Split('/');
                // Segment 1 is the TopMostDirectory prefix, cleared when the URI has only one
                // segment so the lengths below still add up.
                var rootDirectory = relativeFileProductUri[1];
                var fileName = relativeFileProductUri.Last();

                if(rootDirectory == fileName)
                    rootDirectory = String.Empty;

                // For /TopMostDirectory/sub/.pldummy (length 30) this is 30 - 16 - 8 - 1 = 5, so
                // Substring(17, 5) gives /sub/; a normal file keeps its full tail, such as
                // /sub/a.txt.
                var relativePath = relativeFileProductPath.Length - rootDirectory.Length - fileName.Length - 1;
                var directoryOrFilePath = (fileName.EndsWith(DummyFileExtension)) ? relativeFileProductPath.Substring(1 + rootDirectory.Length, relativePath) : relativeFileProductPath.Substring(1 + rootDirectory.Length);

                if (!directoriesAndFiles.Contains(directoryOrFilePath))
                    directoriesAndFiles.Add(HttpUtility.UrlDecode(directoryOrFilePath.Replace("+", "%2B")));
            }

            return directoriesAndFiles;
        }

        public Stream GetFileStream(string relativeFilePath)
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have not opened a ZipPackage yet.");

            // Maps the path the same way the Add methods do so lookups hit the same part URIs.
            var partUriDocument = CreateRelativeUri(TopMostDirectory, relativeFilePath);

            // A path ending in a slash names a directory and yields null.
            if (partUriDocument.ToString().EndsWith(@"/"))
                return null;
            var partUri = PackUriHelper.CreatePartUri(partUriDocument);
            try
            {
                // The caller owns the returned stream; a missing part or any exception gives null.
                return _zipPackage.GetPart(partUri).GetStream();
            }
            catch
            {
                return null;
            }
        }

        public bool FileExists(string relativeFilePath)
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have not opened a ZipPackage yet.");

            // Uses the same URI mapping as the writing side, so relative paths must match what was
            // added.
            var partUriDocument = PackUriHelper.CreatePartUri(CreateRelativeUri(TopMostDirectory, relativeFilePath));
            return _zipPackage.PartExists(partUriDocument);
        }

        public void ExtractToDirectory(string path)
        {
            if (_zipPackage == null)
                throw new NullReferenceException("You have not opened a ZipPackage yet.");

            foreach (var part in _zipPackage.GetParts())
            {
                using (var partStream = part.GetStream())
                {
                    // Plus signs are escaped so UrlDecode keeps them.
                    var fullPath = HttpUtility.UrlDecode(part.Uri.ToString().Replace("+", "%2B"));
                    var partialPath = new StringBuilder();

                    var splitPath = fullPath.Split('/');
                    // Segments after the prefix and before the file name form the folder:
                    // /TopMostDirectory/sub/a.txt gives sub\.
                    for (var i = 2; i < splitPath.Count() - 1; i++)
                    {
                        partialPath.Append(splitPath[i]);
                        partialPath.Append('\\');
                    }

                    var directoryPath = GetPathInsideDirectory(path, partialPath.ToString());
                    // Removes "/TopMostDirectory/" (its length plus two slashes), leaving
                    // sub\a.txt.
                    var filePath = fullPath.Remove(0, TopMostDirectory.Length + 2).Replace('/', '\\');
                    // Both target paths are checked so an entry resolving outside path throws
                    // InvalidDataException before anything is written.
                    var targetFilePath = GetPathInsideDirectory(path, filePath);

                    // Folders are created for placeholder parts too, which is how empty
                    // directories come back.
                    if (!Directory.Exists(directoryPath))
                        Directory.CreateDirectory(directoryPath);

                    if (!filePath.EndsWith(DummyFileExtension))
                    {
                        // FileMode.Create overwrites an existing file with the same name.
                        using (FileStream outFileStream = new FileStream(targetFilePath, FileMode.Create))
                        {
                            partStream.CopyTo(outFileStream);
                        }
                    }
                }
            }
        }
    }
}
