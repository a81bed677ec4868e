/*
 * Joins a folder and a file name from a two-value binding into one path string. Invalid characters
 * are first removed from the name and replaced in the folder, and any other number of values gives
 * an empty string.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class PathConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string path = string.Empty;
            // Each set of invalid characters is escaped for use inside a regex character class.
            // The trailing "+" makes a whole run count as one match, so a run of bad folder
            // characters becomes a single "_".
            string invalidPathsChars = Regex.Escape(new string(Path.GetInvalidPathChars()));
            string invalidPathsCharsPattern = string.Format("[{0}]+", invalidPathsChars);
            string invalidfilesChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
            string invalidFilesCharsPattern = string.Format("[{0}]+", invalidfilesChars);

            if (values.Length == 2)
            {
                string currentPath = values[0] as string;
                string fileName = values[1] as string;

                // File-name characters are deleted, so "re?port*.txt" becomes "report.txt". A
                // value that is not a string counts as empty.
                fileName = fileName != null ? Regex.Replace(fileName, invalidFilesCharsPattern, "") : string.Empty;
                currentPath = currentPath != null ? Regex.Replace(currentPath, invalidPathsCharsPattern, "_") : string.Empty;
                // On Windows the path separators are among the invalid file-name characters, so
                // the cleaned name is appended as a single segment.
                path = Path.Combine(currentPath, fileName);
            }

            return path;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
