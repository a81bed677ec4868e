/*
 * Provides helpers on FileProduct for paths and upload size limits. Path helpers build a file's
 * directory chain and resolve a user's working folder. A per-user WorkingFolder entry on the file
 * wins unless it is relative. Otherwise the parent directory's or parent pattern's default is
 * used. Size helpers compare byte counts with a limit given in megabytes and format both for the
 * error message key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class FileProductExtension
    {
        /// <summary>
        /// Bytes per megabyte, 1024 × 1024, used for conversions in both directions.
        /// </summary>
        private static long MegaByte = 1048576;

        public static string GetFileName(this FileProduct entity)
        {
            // Surrounding whitespace is removed from the name before it is used as a path segment.
            return entity.Name.Trim();
        }
        
        public static string GetRelativeDirectoryPath(this FileProduct entity)
        {
            var relativeDirectoryPath = string.Empty;
            var currentDirectory = entity.ParentDirectoryProduct;
            // Walks up the chain and prepends each name, but stops before the root directory, so
            // the root's name is never included. For a file in root/src/ui, this yields
            // Path.Combine("src", "ui"). A file directly in the root gets an empty string.
            while (currentDirectory.ParentDirectoryProduct != null)
            {
                relativeDirectoryPath = Path.Combine(currentDirectory.Name, relativeDirectoryPath);
                currentDirectory = currentDirectory.ParentDirectoryProduct;
            }
            return relativeDirectoryPath;
        }

        public static string GetUserDefaultWorkingFolderPath(this FileProduct fileProduct, DatabaseUser databaseUser)
        {
            // This overload returns only the folder, without the file name.
            return GetUserDefaultWorkingFolderPath(fileProduct, databaseUser, false, false);
        }

        public static string GetUserDefaultWorkingFolderPath(this FileProduct fileProduct, DatabaseUser databaseUser, bool includingCurrent, bool overrideUserWorkingFolders)
        {
            var parentPattern = fileProduct.ParentAsPattern;
            var parentDirectory = fileProduct.ParentDirectoryProduct;
            // A file with neither a parent directory nor a parent pattern falls back to its own
            // name.
            if (parentDirectory == null && parentPattern == null) return fileProduct.Name;

            string defaultPath;

            if (parentDirectory != null)
            {
                // A working folder the user has set on the parent directory takes precedence.
                // Otherwise the directory computes its default for the user within the file's
                // project.
                var workingFolder = parentDirectory.UserWorkingFolders.FirstOrDefault(wf => wf.DatabaseUser == databaseUser);
                defaultPath = workingFolder != null ? workingFolder.Path : parentDirectory.GetUserDefaultWorkingFolderPath(databaseUser, fileProduct.GetProject());
            }
            else
            {
                defaultPath = DirectoryProductExtension.GetUserDefaultWorkingFolderPath(databaseUser, parentPattern);
            }

            // When includingCurrent is true, the trimmed file name is appended to the folder path.
            if (!includingCurrent)
                return defaultPath;

            return Path.Combine(defaultPath, fileProduct.GetFileName());
        }

        public static string GetUserWorkingFolderPath(this FileProduct fileProduct, DatabaseUser databaseUser)
        {
            bool isRelative;
            return fileProduct.GetUserWorkingFolderPath(databaseUser, out isRelative);
        }
        
        /// <summary>
        /// isRelative is also true when the user has no entry. A relative entry's stored Path is
        /// ignored in favour of the default folder.
        /// </summary>
        public static string GetUserWorkingFolderPath(this FileProduct fileProduct, DatabaseUser databaseUser, out bool isRelative)
        {
            var userWorkingFolder = fileProduct.UserWorkingFolders.FirstOrDefault(uwf => uwf.DatabaseUser == databaseUser);
            if (userWorkingFolder != null)
            {
                isRelative = userWorkingFolder.IsRelative;
                return userWorkingFolder.IsRelative ? fileProduct.GetUserDefaultWorkingFolderPath(databaseUser) : userWorkingFolder.Path;
            }
            isRelative = true;
            return fileProduct.GetUserDefaultWorkingFolderPath(databaseUser);
        }

        public static void SetUserWorkingFolder(this FileProduct fileProduct, RiaSession session, DatabaseUser databaseUser, string path)
        {
            // The user's existing entry is reused. Otherwise a new one is created that points to
            // this file through both FileProduct and ParentFileProduct.
            var userWorkingFolder = fileProduct.UserWorkingFolders.FirstOrDefault(uwf => uwf.DatabaseUser == databaseUser);
            if (userWorkingFolder == null)
            {
                userWorkingFolder = new WorkingFolder()
                {
                    Name = string.Empty,
                    StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(WorkingFolder)),
                    DatabaseUser = databaseUser,
                    FileProduct = fileProduct,
                    ParentFileProduct = fileProduct
                };
            }
            // An explicitly set folder is always marked absolute, so GetUserWorkingFolderPath
            // returns this path unchanged.
            userWorkingFolder.IsRelative = false;
            userWorkingFolder.Path = path;
        }

        public static void ResetUserWorkingFolder(this FileProduct fileProduct, DatabaseUser databaseUser)
        {   
            // A null user leaves the entries untouched.
            if (databaseUser == null) return;

            var userWorkingFolders = fileProduct.UserWorkingFolders.Where(uwf => uwf.DatabaseUser == databaseUser);
            foreach (var uwf in userWorkingFolders)
            {
                uwf.Remove();
            }
        }

        /// <summary>
        /// Returns true with a null message when the size fits or no limit is given. Otherwise it
        /// returns false with a message carrying the name, the shown size and the limit.
        /// </summary>
        public static bool AssertNewFileValidWithUploadValidationError(string fileName, long fileSize, double? maxFileSize, out string errorMessage)
        {
            errorMessage = null;

            if (IsFileSizeCorrect(fileSize, maxFileSize))
            {
                return true;
            }

            // maxFileSize has a value here, because a missing limit makes IsFileSizeCorrect return
            // true.
            var maxFileSizeInMbs = GetDisplayFileSizeInMegaBytes(maxFileSize.Value);
            // Rounding can make an oversized file look no larger than the limit, so the shown size
            // is raised. With a 5 MB limit, 5242881 bytes rounds to 5.00 and is shown as 5.01.
            var fileSizeInMbs = GetFileSizeWithMaxSizeFileCorrection(GetDisplayFileSizeInMegaBytes(fileSize), maxFileSizeInMbs);
            errorMessage = string.Format("_MESSAGE_|ValidationError_MaxFileSizeLimit_UploadWithNameAndSizeException|{0}|{1}|{2}",
                                              fileName, fileSizeInMbs, maxFileSizeInMbs);
            return false;
        }

        public static double GetDisplayFileSizeInMegaBytes(this double fileSizeInMegaBytes)
        {
            return Math.Round(fileSizeInMegaBytes, 2);
        }

        public static double GetDisplayFileSizeInMegaBytes(this long fileSizeInBytes)
        {
            // Converts bytes to megabytes rounded to two places, so 1572864 bytes gives 1.5.
            return Math.Round(((double)fileSizeInBytes) / MegaByte, 2);
        }

        public static double GetFileSizeWithMaxSizeFileCorrection(this double fileSize, double maxFileSize)
        {
            // A size that does not exceed the limit is shown as the limit plus 0.01. Larger sizes
            // pass through unchanged.
            return (fileSize <= maxFileSize) ? (maxFileSize + 0.01) : fileSize;
        }
        
        public static bool IsFileSizeCorrect(this long fileSize, double? maxFileSize)
        {
            // A null limit means no limit. The limit in megabytes is converted to bytes, and a
            // size exactly equal to it is accepted.
            return (!maxFileSize.HasValue) || fileSize <=  maxFileSize.Value * MegaByte;
        }
    }
}
