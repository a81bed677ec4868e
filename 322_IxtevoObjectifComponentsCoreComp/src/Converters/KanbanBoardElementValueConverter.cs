/*
 * Turns a "number unit" string from a kanban board element into display text. The number is
 * reformatted for a culture, and the unit is replaced by its localized abbreviation or, failing
 * that, by its localized name. Whenever a step cannot proceed, the input value is returned through
 * the same single-line handling. The two shared instances differ only in whether the result is
 * collapsed to one line.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Threading;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class KanbanBoardElementValueConverter : IMultiValueConverter
  {
    public static KanbanBoardElementValueConverter Instance = new KanbanBoardElementValueConverter(false);

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (values.Length != 2 && values.Length != 3)
      {
        return Binding.DoNothing;
      }

      var lv_value = values[0] as string;
      var lv_type = values[1] as string;

      if (string.IsNullOrEmpty(lv_value) || string.IsNullOrEmpty(lv_type))
      {
        return GetDefaultOrSingleLine(lv_value);
      }

      // Only text with exactly one space is treated as a number followed by a unit key; for
      // example, "2.5 Days" splits into "2.5" and "Days".
      var lv_valueBuffer = lv_value.Split(' ');
      if (lv_valueBuffer.Length != 2)
      {
        return GetDefaultOrSingleLine(lv_value);
      }

      // For type "T" and unit "Days", the keys tried are "T_Days_Abbreviation" and then "T_Days".
      var lv_localKey = $"{lv_type}_{lv_valueBuffer[1]}_Abbreviation";
      var lv_localKeyFallback = $"{lv_type}_{lv_valueBuffer[1]}";

      var lv_abbreviation = LocalizationManager.Instance.Localize(lv_localKey, false, false, false) as string;
      if (string.IsNullOrEmpty(lv_abbreviation))
      {
        lv_abbreviation = LocalizationManager.Instance.Localize(lv_localKeyFallback, false, false, false) as string;
      }

      if (string.IsNullOrEmpty(lv_abbreviation))
      {
        return GetDefaultOrSingleLine(lv_value);
      }

      // A third value that is not a CultureInfo falls back to the thread's current culture.
      var lv_culture = values.Length == 3 ? values[2] as System.Globalization.CultureInfo : null;
      lv_culture = lv_culture ?? Thread.CurrentThread.CurrentCulture;

      // The number is parsed with the invariant culture. For example, "2.5" becomes "2,50" under a
      // comma-decimal culture. Text that parses as neither double nor long is kept as it is.
      if (double.TryParse(lv_valueBuffer[0], System.Globalization.NumberStyles.Number,
        System.Globalization.CultureInfo.InvariantCulture, out var lv_value1))
      {
        lv_valueBuffer[0] = lv_value1.ToString("0.00", lv_culture);
      }
      else if (long.TryParse(lv_valueBuffer[0], System.Globalization.NumberStyles.Number,
        System.Globalization.CultureInfo.InvariantCulture, out var lv_value2))
      {
        lv_valueBuffer[0] = lv_value2.ToString(lv_culture);
      }

      var lv_result = $"{lv_valueBuffer[0]} {lv_abbreviation}";

      return GetDefaultOrSingleLine(lv_result);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    #region SingleLine
    private bool isSingleLine;
    public KanbanBoardElementValueConverter(bool singleLine)
    {
      isSingleLine = singleLine;
    }

    /// <summary>
    /// In single-line mode, null, empty or non-string values yield Binding.DoNothing, and line
    /// breaks become spaces. Otherwise the value passes through unchanged.
    /// </summary>
    private object GetDefaultOrSingleLine(object value)
    {
      if (!isSingleLine)
      {
        return value;
      }
      var text = value as string;
      if (string.IsNullOrEmpty(text))
      {
        return Binding.DoNothing;
      }

      text = text.Replace(Environment.NewLine, " ");
      return text;
    }
    #endregion SingleLine

    public static KanbanBoardElementValueConverter SingleLineInstance = new KanbanBoardElementValueConverter(singleLine: true);

  }
}
