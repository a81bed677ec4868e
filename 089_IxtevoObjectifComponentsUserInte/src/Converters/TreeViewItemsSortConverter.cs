/*
 * Wraps bound item lists in ListCollectionView objects sorted ascending by one or more property
 * names, so tree levels show in order and the source lists are left unchanged. The parameter is a
 * '|'-separated list of property names and defaults to "Name". A CompositeCollection is rebuilt,
 * with each of its containers sorted in the same way.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class TreeViewItemsSortConverter : IValueConverter
    {
        public static TreeViewItemsSortConverter Instance = new TreeViewItemsSortConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == Binding.DoNothing)
            {
                return Binding.DoNothing;
            }

            if (string.IsNullOrEmpty((string)parameter))
            {
                parameter = "Name";
            }

            // Example: "Type|Name" sorts by Type first and then by Name among items with equal
            // Types, because sort descriptions apply in the order they are added.
            var propertyNames = ((string)parameter).Split('|');

            var compositeCollection = value as CompositeCollection;
            if (compositeCollection != null)
            {
                var solution = new CompositeCollection();
                foreach (var item in compositeCollection)
                {
                    // Each entry must be a CollectionContainer, or the cast throws. A container
                    // whose collection is not an IList is left out of the rebuilt collection.
                    var collection = ((CollectionContainer)item).Collection as IList;
                    if (collection != null)
                    {
                        // A new view is built for each conversion, so its sort descriptions do not
                        // touch other views over the same list.
                        var listView = new ListCollectionView(collection);
                        foreach (var name in propertyNames)
                        {
                            var sortDescription = new SortDescription(name, ListSortDirection.Ascending);
                            listView.SortDescriptions.Add(sortDescription);
                        }

                        solution.Add(new CollectionContainer {Collection = listView});
                    }
                }

                return solution;
            }

            // A value that is neither a CompositeCollection nor an IList, such as a plain
            // IEnumerable, leaves the target unchanged.
            var itemsSource = value as IList;
            if (itemsSource == null)
            {
                return Binding.DoNothing;
            }

            {
                var listView = new ListCollectionView(itemsSource);
                foreach (var name in propertyNames)
                {
                    var sortDescription = new SortDescription(name, ListSortDirection.Ascending);
                    listView.SortDescriptions.Add(sortDescription);
                }

                return listView;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Editing back through this converter always yields null.
            return null;
        }
    }
}
