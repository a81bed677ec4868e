namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml.Controls
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  /// <summary>
  /// The first letter of a name, upper case, by which the alphanumerical result list is grouped.
  /// </summary>
  public class FirstLetterConverter : IValueConverter
  {
    public static FirstLetterConverter Instance = new FirstLetterConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var text = value as string;
      if (string.IsNullOrEmpty(text))
      {
        return string.Empty;
      }
      return text.Substring(0, 1).ToUpper();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
