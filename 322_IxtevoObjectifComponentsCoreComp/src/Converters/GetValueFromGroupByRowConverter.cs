/*
 * Produces the header text for an Infragistics grid group-by row by reading the grouped column's
 * value from the first ViewModel in the group. Convert clears both lookup properties and sets one
 * of them from the grouped column key, and TryGetProperty then reads whichever is set. A key in
 * square brackets names an entry of the ViewModel's AdditionalValues dictionary; any other key
 * names a property. Any exception makes the binding keep its current value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class GetValueFromGroupByRowConverter : IValueConverter
  {
    /// <summary>
    /// Localized text shown when the grouped value is null or cannot be found; it is read once,
    /// when the converter is constructed.
    /// </summary>
    private readonly string _emptyString =
        LocalizationManager.Instance.LocalizeString("TreeGridView_Grouping_EmptyValue", true, false, false);

    /// <summary>
    /// One shared instance serves every binding that uses it, so PropertyName and
    /// AdditionalValueName reflect the most recent Convert call.
    /// </summary>
    public static GetValueFromGroupByRowConverter Instance =
        new GetValueFromGroupByRowConverter();

    /// <summary>
    /// Holds the bracketed column key with its brackets, for example "[Priority]", or null when the
    /// key names a property.
    /// </summary>
    public string AdditionalValueName { get; set; }

    /// <summary>
    /// Holds a column key that does not start with "[", and is read by TryGetProperty.
    /// </summary>
    public string PropertyName { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        // Both are reset first, so a key left from a previous row cannot be read for this one.
        PropertyName = null;
        AdditionalValueName = null;

        if (value == null || value == DependencyProperty.UnsetValue)
        {
          return Binding.DoNothing;
        }

        GroupByRow groupByRow = value as GroupByRow;
        if (groupByRow == null)
        {
          return Binding.DoNothing;
        }

        RowCollection rows = groupByRow.Rows;
        if (rows == null || !rows.Any())
        {
          return Binding.DoNothing;
        }

        Row firstRow = rows.FirstOrDefault();
        if (firstRow == null)
        {
          return Binding.DoNothing;
        }

        ViewModel viewModel = firstRow.Data as ViewModel;
        if (viewModel == null)
        {
          // With nested grouping, the first child is itself a group-by row, so the first ViewModel
          // among its records is used instead.
          GroupByRow row = firstRow as GroupByRow;
          if (row == null)
          {
            return Binding.DoNothing;
          }
          viewModel = row.GroupByData.Records.Cast<object>().OfType<ViewModel>().FirstOrDefault();
        }

        if (viewModel == null)
        {
          return Binding.DoNothing;
        }

        string columnKey = ((RowsManager)groupByRow.Manager).GroupedColumn.Key;

        // For example, "[Priority]" goes to AdditionalValueName and "Title" goes to PropertyName.
        if (columnKey.StartsWith("["))
        {
          AdditionalValueName = columnKey;
        }
        else
        {
          PropertyName = columnKey;
        }

        string propertyValue;
        // The bool result is not used, because on failure propertyValue already holds the
        // empty-value text.
        TryGetProperty(viewModel, out propertyValue);

        // Values of this column are passed through TicksToManDaysConverter, and the text of its
        // result is shown.
        if (columnKey == "PlannedWorkload")
        {
          propertyValue = new TicksToManDaysConverter()
            .Convert(propertyValue, typeof(double), null, culture).ToString();
        }

        return propertyValue;
      }
      catch
      {
        return Binding.DoNothing;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Reads the value as text. A found property gives its string or ToString text, or the
    /// empty-value text when null, and returns true. Otherwise the AdditionalValues dictionary is
    /// tried, and failing that it returns the empty-value text and false.
    /// </summary>
    private bool TryGetProperty(object item, out string value)
    {
      if (PropertyName != null)
      {
        PropertyInfo info = item.GetType().GetProperty(PropertyName);

        if (info != null)
        {
          object resultValue = info.GetValue(item, null);
          if (resultValue != null)
          {
            value = resultValue as string ?? resultValue.ToString();
          }
          else
          {
            value = _emptyString;
          }
          return true;
        }
      }

      if (AdditionalValueName != null)
      {
        PropertyInfo info = item.GetType().GetProperty("AdditionalValues");
        if (info == null)
        {
          // Convert catches this exception and returns Binding.DoNothing.
          throw new ArgumentException(
            string.Format(
              "Could not find AdditionalValues-Property on ViewModelType '{0}'", item.GetType().FullName));
        }

        // Drops the first and last characters, so "[Priority]" becomes "Priority"; "[]" becomes
        // empty and is not looked up.
        string additionalValueName = AdditionalValueName.Substring(1, AdditionalValueName.Length - 2);

        object addValue;
        if (!string.IsNullOrEmpty(additionalValueName) &&
            ((System.Collections.Generic.Dictionary<string, object>)info.GetValue(item, null))
            .TryGetValue(additionalValueName, out addValue))
        {
          value = addValue.ToString();
          return true;
        }
      }

      value = _emptyString;
      return false;
    }

  }
}
