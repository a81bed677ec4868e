using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon
{
    /// <summary>
    /// Convenient extension class for <see cref="string" /> base type
    /// </summary>
    public static class StringExtensions
    {
        public const char SplitterPipeChar = '|';
        public const char SplitterCommaChar = ',';

        /// <summary>
        /// Splits a <see cref="string"/> using the '|' character as a split criteria.
        /// </summary>
        /// <param name="stringToSplit">The source <see cref="string"/> to be splitted</param>
        /// <param name="stringSplitOptions">The <see cref="System.StringSplitOptions"/> used to customize how the string splitting performs</param>
        /// <returns>Returns a <see cref="string[]"/> array of values result from the split operation.</returns>
        public static string[] SplitValueWithPipe(this string stringToSplit, StringSplitOptions stringSplitOptions = StringSplitOptions.RemoveEmptyEntries)
        {
            // Empty entries are removed by default, so "a||b" gives two items.
            return stringToSplit.SplitValue(SplitterPipeChar, stringSplitOptions);
        }

        /// <summary>
        /// Splits a <see cref="string"/> using the ',' character as a split criteria.
        /// </summary>
        /// <param name="stringToSplit">The source <see cref="string"/> to be splitted</param>
        /// <param name="stringSplitOptions">The <see cref="System.StringSplitOptions"/> used to customize how the string splitting performs</param>
        /// <returns>Returns a <see cref="string[]"/> array of values result from the split operation.</returns>
        public static string[] SplitValueWithComma(this string stringToSplit, StringSplitOptions stringSplitOptions = StringSplitOptions.RemoveEmptyEntries)
        {
            return stringToSplit.SplitValue(SplitterCommaChar, stringSplitOptions);
        }
        /// <summary>
        /// Splits a <see cref="string"/> using the obtained from stringSplitChar as a split criteria.
        /// </summary>
        /// <param name="stringToSplit">The source <see cref="string"/> to be splitted.</param>
        /// <param name="splitChar">The <see cref="char"/> to be used as a criteria.</param>
        /// <param name="stringSplitOptions">The <see cref="System.StringSplitOptions"/> used to customize how the string splitting performs.</param>
        /// <returns>Returns a <see cref="string[]"/> array of values result from the split operation.</returns>
        public static string[] SplitValue(this string stringToSplit, char splitChar, StringSplitOptions stringSplitOptions = StringSplitOptions.RemoveEmptyEntries)
        {
            //This could happen on historical revisions, where specific columns might be NULL
            if (string.IsNullOrEmpty(stringToSplit))
            {
                // Null and empty input both give an empty array instead of throwing.
                return new string[] { };
            }

            var splitterArray = new char[] { splitChar };

            // When None is passed, empty entries and surrounding spaces are kept.
            return stringToSplit.Split(splitterArray, stringSplitOptions);

        }
    }
}
