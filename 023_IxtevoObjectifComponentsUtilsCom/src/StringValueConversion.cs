using System;
using System.IO;
using Ixtevo.Objectif.Components.UtilsComponent.ISIConstants;

namespace Ixtevo.Objectif.Components.UtilsComponent.Conversion
{
    /// <summary>
    /// Text helpers for sorting, multi-value display and file names.
    /// </summary>
    public static class StringValueConversion
    {
        /// <summary>
        /// Gets a new sort key by a string in upper case
        /// and transforms German umlauts into their base chars
        /// </summary>
        /// <param name="sortKey">String containing the old sorting</param>
        /// <returns>New string for the sortierung</returns>
        public static string GetSortKey(string sortKey)
        {
            // ToUpper uses the current culture, so the result can vary with the thread culture. A
            // null argument throws.
            var toCheck = sortKey.ToUpper();
            
            // Only the upper-case umlauts need replacing, because the text is already upper case.
            // ß and other accented letters are kept.
            toCheck = toCheck.Replace('Ä', 'A');
            toCheck = toCheck.Replace('Ö', 'O');
            toCheck = toCheck.Replace('Ü', 'U');

            return toCheck;            
        }

        /// <summary>
        /// Determines the proper delimiter to use based on the property type
        /// </summary>
        /// <param name="propertyTypeType">The type of property</param>
        /// <returns></returns>
        public static string PropertyValuesDelimiter(isPropertyTypeType propertyTypeType)
        {
            // using semi-colons for multi-value strings used search and display
            if ((propertyTypeType == isPropertyTypeType.AlphaNumeric)
                || (propertyTypeType == isPropertyTypeType.DateValue)
                || (propertyTypeType == isPropertyTypeType.Mixed))
            { return "; "; }

            // All property types not listed above are joined with a comma and a space.
            return ", ";
        }

        /// <summary>
        /// Returns null for null input. Characters rejected by Path.GetInvalidFileNameChars are
        /// removed rather than replaced, so a name made only of such characters becomes empty.
        /// </summary>
        public static string GetValidFileName(string fileName)
        {
            if (fileName == null)
                return null;

            var resultString = fileName;
            var invalidFileChars = Path.GetInvalidFileNameChars();

            foreach (var invalidFileChar in invalidFileChars)
            {
                resultString = resultString.Replace(invalidFileChar.ToString(), string.Empty);
            }

            return resultString;
        }
    }
}
