/*
 * Reduces a user name to upper-case initials: the first letters of the first and last words, or
 * the single first letter of a one-word name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using System;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class TrimUserNameConverter : IValueConverter
    {
        public static TrimUserNameConverter Instance = new TrimUserNameConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var text = (string)value;
            if (string.IsNullOrEmpty(text))
            {
                return Binding.DoNothing;
            }
            // Empty words from leading, trailing or repeated spaces are dropped.
            var words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Text made only of spaces, such as "   ", leaves no words, so the target stays
            // unchanged.
            if (words.Length == 0)
            {
                return Binding.DoNothing;
            }
            // Example: "ab cd ef" gives "AE", and "ab" gives "A". Middle words are ignored, and
            // ToUpper uses the current culture.
            return (words.Length > 1 ? string.Format("{0}{1}", words.First().First(), words.Last().First()) : words.First().First().ToString()).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
