/*
 * Tells a multi-binding whether the collection bound first contains the item bound second. It
 * returns false when either value is missing or null, or when the first is not an
 * IEnumerable<object>, which a collection of value types never is.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Data;

  using Ixtevo.RiaFramework.RiaViewData;

  public class CollectionContainsItemToBoolConverter : IMultiValueConverter
  {
    public static CollectionContainsItemToBoolConverter Instance = new CollectionContainsItemToBoolConverter();

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (!(values.FirstOrDefault() is IEnumerable<object> collection) || !(values.ElementAtOrDefault(1) is object item))
      {
        return false;
      }

      // EntityId items are matched with EqualsIgnoreVersion, so ids that differ only by version
      // still count as contained; collection elements that are not EntityId are skipped.
      if (item is EntityId itemAsEntityId)
      {
        return collection.OfType<EntityId>().Any(cur => itemAsEntityId.EqualsIgnoreVersion(cur));
      }

      // Any other item type is matched with default equality.
      return collection.Contains(item);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
