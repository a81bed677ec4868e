namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Helpers
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Deals with temporary files for github integration.
    /// </summary>
    public static class GitHubTempFileHelper
    {
        /// <summary>
        /// Determines if temp file exists.
        /// </summary>
        /// <param name="repositoryId">Id of the repository</param>
        /// <param name="commitId">Id of the commit</param>
        /// <param name="gitHubFilePath">Path of the file in github</param>
        /// <param name="tempFilePath">Path of the temp file</param>
        /// <returns>True if temp file path exists otherwise false</returns>
        public static bool TempFileExists(long repositoryId, string commitId, string gitHubFilePath, out string tempFilePath)
        {
            // The same path rules apply here as in CreateTempFile. A path that leaves the commit
            // folder throws ArgumentException instead of returning false.
            tempFilePath = BuildTempFilePath(repositoryId, commitId, gitHubFilePath);

            return File.Exists(tempFilePath);
        }

        /// <summary>
        /// Create a temp file.
        /// </summary>
        /// <param name="repositoryId">Id of the repository</param>
        /// <param name="commitId">Id of the commit</param>
        /// <param name="filePath">Path of the file</param>
        /// <param name="content">Content of the file</param>
        /// <returns>path of the file system temp file</returns>
        public static string CreateTempFile(long repositoryId, string commitId, string filePath, string content)
        {
            var tempFilePath = BuildTempFilePath(repositoryId, commitId, filePath);

            // Creates every missing folder level, so nested repository paths such as "src/a/b.cs"
            // can be written. It does nothing if the folders already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(tempFilePath));

            // File.Create overwrites an existing cached file for the same repository, commit and
            // path.
            using (FileStream fileStream = File.Create(tempFilePath))
            {
                // new UTF8Encoding() writes no byte order mark. A null content throws before
                // anything is written, but the empty file has already been created.
                byte[] contentBytes = new UTF8Encoding().GetBytes(content);
                fileStream.Write(contentBytes, 0, contentBytes.Length);
            }

            return tempFilePath;
        }

        private static string BuildTempFilePath(long repositoryId, string commitId, string gitHubFilePath)
        {
            string tempFolder = Path.GetFullPath(Path.GetTempPath());
            // Files are grouped per repository and commit. For example, repository 42 and commit
            // "abc" give "<temp>\42_abc\".
            string commitFolder = Path.GetFullPath(Path.Combine(tempFolder, string.Format("{0}_{1}", repositoryId, commitId)));
            // GetFullPath resolves ".." segments before the containment check. So "../x.txt"
            // resolves outside the commit folder and is rejected below.
            string tempFilePath = Path.GetFullPath(Path.Combine(commitFolder, gitHubFilePath));

            // Both checks are needed. The first guards the folder built from commitId, and the
            // second guards the file path from gitHubFilePath.
            if (!IsInsideFolder(commitFolder, tempFolder) || !IsInsideFolder(tempFilePath, commitFolder))
            {
                throw new ArgumentException("The file path must stay inside the temporary repository folder.", nameof(gitHubFilePath));
            }

            return tempFilePath;
        }

        private static bool IsInsideFolder(string path, string folder)
        {
            // A trailing separator is appended so that a sibling such as "C:\Temp2" does not count
            // as inside "C:\Temp".
            string folderWithSeparator = folder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                ? folder
                : folder + Path.DirectorySeparatorChar;
            // The length test is strict, so the folder itself does not count as inside. The
            // comparison ignores case, matching the file system on Windows.
            return path.Length > folderWithSeparator.Length
                && path.StartsWith(folderWithSeparator, StringComparison.OrdinalIgnoreCase);
        }
    }
}
