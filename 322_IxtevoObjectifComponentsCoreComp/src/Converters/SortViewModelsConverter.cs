/*
 * Presents an observable source collection as a separate, sorted ObservableCollection of view
 * models that follows the source. Convert creates the target, subscribes a handler to the source's
 * CollectionChanged event, and fills the target once through OnSourceCollectionChanged. Each later
 * change rebuilds the whole target: it clears the target, collects the ViewModel items, sorts them
 * with ViewModelComparer and adds them back. The comparer sorts by the string property named in
 * the converter parameter, or by Name if there is none, and one comparer instance is shared by the
 * first fill and every later rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    [ValueConversion(typeof(INotifyCollectionChanged), typeof(ObservableCollection<ViewModel>))]
    public class SortViewModelsConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for XAML bindings; every Convert call creates its own comparer and
        /// target.
        /// </summary>
        public static SortViewModelsConverter Instance = new SortViewModelsConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue tells the binding that no value was produced. It is returned when the
            // input is not both notifying and enumerable, and when any exception occurs during
            // setup, because the catch below swallows it.
            object result = DependencyProperty.UnsetValue;

            try
            {
                // Both interfaces are needed: the change event keeps the target current, and
                // enumeration reads the items.
                if (value is INotifyCollectionChanged && value is IEnumerable)
                {
                    ViewModelComparer comparer = new ViewModelComparer();
                    if (parameter != null)
                    {
                        // The parameter's string form names the property read from each view
                        // model; that property is expected to hold a string.
                        comparer.SortAttribute = parameter.ToString();
                    }

                    INotifyCollectionChanged sourceCollection = (INotifyCollectionChanged)value;
                    ObservableCollection<ViewModel> targetCollection = new ObservableCollection<ViewModel>();
                    // The handler holds the target copy only weakly, so the source does not keep it
                    // alive, and removes itself on the first change after the target copy has been
                    // collected.
                    WeakReference weakTarget = new WeakReference(targetCollection);
                    NotifyCollectionChangedEventHandler handler = null;
                    handler = (s, e) =>
                    {
                        ObservableCollection<ViewModel> target = weakTarget.Target as ObservableCollection<ViewModel>;
                        if (target == null)
                        {
                            ((INotifyCollectionChanged)s).CollectionChanged -= handler;
                            return;
                        }
                        OnSourceCollectionChanged(
                            (INotifyCollectionChanged)s,
                            target,
                            comparer,
                            e);
                    };
                    sourceCollection.CollectionChanged += handler;

                    // The first fill passes an Add event it creates itself; the rebuild never
                    // reads the event arguments and always works from the full source.
                    OnSourceCollectionChanged(
                        sourceCollection,
                        targetCollection,
                        comparer,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, sourceCollection));

                    result = targetCollection;
                }
            }
            catch
            {
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static void OnSourceCollectionChanged(
            INotifyCollectionChanged source,
            ObservableCollection<ViewModel> target,
            ViewModelComparer viewModelComparer,
            NotifyCollectionChangedEventArgs e)
        {
            // Clear raises a Reset on the target, followed by one Add per sorted item. The kind of
            // change in e is ignored.
            target.Clear();
            List<ViewModel> targetList = new List<ViewModel>();
            foreach (object item in (IEnumerable)source)
            {
                if (item is ViewModel)
                {
                    targetList.Add(item as ViewModel);
                }
            }

            if (targetList.Count == 0)
            {
                // With no view models, the target stays empty after the Clear above.
                return;
            }

            targetList.Sort(viewModelComparer);
            foreach (ViewModel item in targetList)
            {
                target.Add(item);
            }
        }

        private class ViewModelComparer : IComparer<ViewModel>
        {
            private string _sortAttribute;
            private PropertyInfo _propertyInfo;

            public string SortAttribute
            {
                private get { return _sortAttribute ?? "Name"; }
                set { _sortAttribute = value; }
            }

            public int Compare(ViewModel x, ViewModel y)
            {
                try
                {
                    // The property is looked up once, on the first compared item's type, and
                    // cached for all later comparisons and rebuilds. An item of an unrelated type
                    // makes GetValue throw, and the catch turns that into 0.
                    if (_propertyInfo == null)
                    {
                        _propertyInfo = x.GetType().GetProperty(SortAttribute);
                    }
                    if (_propertyInfo == null)
                    {
                        // With no such property every pair compares equal, and because List.Sort
                        // is not stable the source order is not guaranteed to survive.
                        return 0;
                    }
                    string xval = (string)_propertyInfo.GetValue(x, null);
                    string yval = (string)_propertyInfo.GetValue(y, null);
                    // A null value on x throws, and the catch returns 0. A null value on y against
                    // a non-null x gives 1, so y sorts first.
                    return xval.CompareTo(yval);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
