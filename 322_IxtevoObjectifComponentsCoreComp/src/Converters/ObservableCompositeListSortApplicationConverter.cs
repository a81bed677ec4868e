/*
 * Applies a sort comparer and an optional filter to the default collection view of an
 * ObservableCompositeList, and keeps that sort current as items change. The multi-value Convert
 * picks a comparer from a TreeViewSortCriteria, installs it as CustomSort, and subscribes to the
 * list's CollectionChanged and to each item's PropertyChanged. OnCollectionChanged keeps those
 * item subscriptions in step with adds, removes and replaces. When an item's Position, Name or
 * StereoTypeName changes, OnPropertyChanged climbs to a parent view model, reads the named
 * collections from it by reflection, and has their views re-sort the item through an edit and
 * commit. The single-value Convert only passes the list through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class ObservableCompositeListSortApplicationConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Names of the collection properties on the parent view model that are re-sorted after a
        /// change. When empty, the single property "SubElements" is used.
        /// </summary>
        private List<string> _SubElementListNames = new List<string>();

        public static ObservableCompositeListSortApplicationConverter Instance = new ObservableCompositeListSortApplicationConverter();

        public List<string> SubElementListNames
        {
            get
            {
                return _SubElementListNames;
            }
            set
            {
                _SubElementListNames = value;
            }
        }
        /// <summary>
        /// How far above the changed item the collection owner sits. GetSubElementsParentView turns
        /// this into a number of ParentViewModel steps, and the default of 1 means the item's
        /// direct parent.
        /// </summary>
        public int SubElementParentViewModelLevel { get; set; }

        public ObservableCompositeListSortApplicationConverter()
            : base()
        {
            SubElementParentViewModelLevel = 1;
        }

        public virtual object Convert(object[] values, Type target, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be an ObservableCompositeList; otherwise UnsetValue lets the binding
            // fall back.
            if (!(values[0] is ObservableCompositeList))
            {
                return (DependencyProperty.UnsetValue);
            }

            ObservableCompositeList collection = (ObservableCompositeList)values[0];
            // The default view is shared by every binding to this collection, so the sort and
            // filter set here affect all of them.
            ListCollectionView collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(collection);

            // values[1] is optional. It must be a TreeViewSortCriteria, and any enum value without
            // a case throws.
            if (values.Length >= 2 && values[1] != DependencyProperty.UnsetValue)
            {
                TreeViewSortCriteria sortCriteria = (TreeViewSortCriteria)values[1];
                IComparer comparer;

                switch (sortCriteria)
                {
                    case TreeViewSortCriteria.Stereotype:
                        comparer = new ViewModelStereotypeNameComparer();
                        break;

                    case TreeViewSortCriteria.Name:
                        comparer = new ViewModelNameComparer();
                        break;

                    case TreeViewSortCriteria.Position:
                        comparer = new ViewModelPositionComparer();
                        break;

                    case TreeViewSortCriteria.PositionAndName:
                        comparer = new ViewModelPositionAndNameComparer();
                        break;

                    case TreeViewSortCriteria.PositionAndStereotype:
                        comparer = new ViewModelPositionAndStereotypeNameComparer();
                        break;

                    case TreeViewSortCriteria.PackageChildPositionAndStereotype:
                        comparer = new PackageViewModelPositionAndStereotypeNameComparer();
                        break;

                    case TreeViewSortCriteria.TypeAndPositionAndStereotype:
                        comparer = new ViewModelTypeAndPositionComparer();
                        break;

                    case TreeViewSortCriteria.ViewModelTypeAndName:
                        comparer = new ViewModelTypeAndNameComparer();
                        break;

                    case TreeViewSortCriteria.Unknown:
                        comparer = null;
                        break;

                    default:
                        throw new Exception(string.Format("Unknown sort criteria '{0}'.", sortCriteria));
                }

                // The comparer and subscriptions are replaced only when there is no current sort,
                // when the criteria is Unknown, or when the comparer type differs. Converting
                // again with the same criteria therefore leaves the view untouched.
                if (collectionView.CustomSort == null || comparer == null ||
                    collectionView.CustomSort.GetType() != comparer.GetType())
                {
                    // Handlers are removed before they are added. A repeated Convert on the shared
                    // instance thus leaves at most one subscription per list and item, because
                    // removing a handler that is not attached does nothing. PositionAndStereotype
                    // and ViewModelTypeAndName set a comparer here without touching any
                    // subscription.
                    switch (sortCriteria)
                    {
                        case TreeViewSortCriteria.Stereotype:
                        case TreeViewSortCriteria.Name:
                        case TreeViewSortCriteria.Position:
                        case TreeViewSortCriteria.PositionAndName:
                        case TreeViewSortCriteria.PackageChildPositionAndStereotype:
                        case TreeViewSortCriteria.TypeAndPositionAndStereotype:
                            // Cf comment below
                            collection.CollectionChanged -= OnCollectionChanged;
                            collection.CollectionChanged += OnCollectionChanged;

                            foreach (object o in collection)
                            {
                                if (o is INotifyPropertyChanged)
                                {
                                    (o as INotifyPropertyChanged).PropertyChanged -= OnPropertyChanged;
                                    (o as INotifyPropertyChanged).PropertyChanged += OnPropertyChanged;
                                }
                            }

                            break;
                        // Unknown detaches the list and item handlers, and CustomSort becomes
                        // null, so the view is unsorted and RefreshCollection returns early.
                        case TreeViewSortCriteria.Unknown:
                            // Cf comment below
                            collection.CollectionChanged -= OnCollectionChanged;
                            foreach (object o in collection)
                            {
                                if (o is INotifyPropertyChanged)
                                {
                                    (o as INotifyPropertyChanged).PropertyChanged -= OnPropertyChanged;
                                }
                            }
                            break;
                    }

                    collectionView.CustomSort = comparer;
                }
            }

            // values[2] is an optional Predicate<object>. It is reassigned only when it is a
            // different delegate, since setting Filter makes the view refresh.
            if (values.Length >= 3 && values[2] != DependencyProperty.UnsetValue)
            {
                Predicate<object> filter = (Predicate<object>)values[2];

                if (collectionView.Filter == null || collectionView.Filter != filter)
                {
                    collectionView.Filter = filter;
                }
            }

            return (collection);
        }

        // This procedure maintains innerCollection items sorting by 'RefreshCollection' calls
        protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Item subscriptions follow membership. Move and Reset are not handled, so items
            // arriving through a Reset get no handler.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        AttachToPropertyChanged(item);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        DetachFromPropertyChanged(item);
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:
                    foreach (object item in e.OldItems)
                    {
                        DetachFromPropertyChanged(item);
                    }

                    foreach (object item in e.NewItems)
                    {
                        AttachToPropertyChanged(item);
                    }

                    break;
            }
        }

        protected void AttachToPropertyChanged(object item)
        {
            if (item is INotifyPropertyChanged)
            {
                (item as INotifyPropertyChanged).PropertyChanged += OnPropertyChanged;
            }
        }

        protected void DetachFromPropertyChanged(object item)
        {
            if (item is INotifyPropertyChanged)
            {
                (item as INotifyPropertyChanged).PropertyChanged -= OnPropertyChanged;
            }
        }

        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three properties can change the sort order, so any other property change
            // is ignored at once.
            if (e.PropertyName != "Position" && e.PropertyName != "Name" && e.PropertyName != "StereoTypeName")
            {
                return;
            }

            ViewModel viewModel = sender as ViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The owner is found from the changed item, not from the sender list. It throws when
            // the chain of parents runs out.
            ViewModel parentViewModel = GetSubElementsParentView(viewModel);

            // Every configured collection on the owner is refreshed for the same change, and the
            // default is the owner's "SubElements" property.
            if (SubElementListNames.Count > 0)
            {
                foreach (string subElementListName in SubElementListNames)
                {
                    RefreshCollection(sender, e.PropertyName, subElementListName, parentViewModel);
                }
            }
            else
            {
                RefreshCollection(sender, e.PropertyName, "SubElements", parentViewModel);
            }
        }

        private ViewModel GetSubElementsParentView(ViewModel contextViewModel)
        {
            ViewModel parentViewModel = contextViewModel.ParentViewModel;

            // The loop starts at 1 and steps by 2, and each pass moves up one more parent. Traced:
            // level 1 or less makes no pass and gives the direct parent, levels 2 and 3 give the
            // grandparent, and level 4 gives the great-grandparent.
            for (int i = 1; i < SubElementParentViewModelLevel; i += 2)
            {
                if (parentViewModel == null)
                {
                    break;
                }

                parentViewModel = parentViewModel.ParentViewModel;
            }

            if (parentViewModel == null)
            {
                throw new Exception("ParentViewModel not found");
            }

            return (parentViewModel);
        }

        /// <summary>
        /// Re-sorts one item in one collection view, but only when the view's comparer depends on
        /// the property that changed.
        /// </summary>
        private void RefreshCollection(object sender, string changedProperty, string collectionName, ViewModel parentViewModel)
        {
            // The collection is read by reflection from a public instance property with exactly
            // this name. If no such property exists, an ArgumentNullException carrying that
            // message is thrown.
            PropertyInfo property = parentViewModel.GetType().GetProperty(collectionName);

            if (property == null)
            {
                throw new ArgumentNullException(collectionName + " Property not found on ParentViewModel");
            }

            ObservableCompositeList collection = (ObservableCompositeList)property.GetValue(parentViewModel, null);

            ListCollectionView collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(collection);
            // A view with no CustomSort has nothing to keep in order.
            if (collectionView.CustomSort == null)
            {
                return;
            }

            // EditItem followed by CommitEdit makes ListCollectionView move just this item to its
            // sorted position, with no full refresh. These two comparers re-sort on any of the
            // three watched properties.
            if (collectionView.CustomSort is PackageViewModelPositionAndStereotypeNameComparer || collectionView.CustomSort is ViewModelTypeAndPositionComparer)
            {
                collectionView.EditItem(sender);
                collectionView.CommitEdit();
                return;
            }

            // The remaining checks pair each comparer with the properties it reads, for example
            // Name or Position for the position-and-name comparer. A change to any other property
            // leaves the order alone.
            if (collectionView.CustomSort is ViewModelStereotypeNameComparer)
            {
                if (changedProperty == "StereoTypeName" || changedProperty == "Name")
                {
                    collectionView.EditItem(sender);
                    collectionView.CommitEdit();
                    return;
                }
            }

            if (collectionView.CustomSort is ViewModelPositionAndNameComparer)
            {
                if (changedProperty == "Position" || changedProperty == "Name")
                {
                    collectionView.EditItem(sender);
                    collectionView.CommitEdit();
                    return;
                }
            }

            if (collectionView.CustomSort is ViewModelNameComparer && changedProperty == "Name")
            {
                collectionView.EditItem(sender);
                collectionView.CommitEdit();
                return;
            }

            // Comparers not listed above, such as the position-and-stereotype and type-and-name
            // ones, get no re-sort here.
            if (collectionView.CustomSort is ViewModelPositionComparer && changedProperty == "Position")
            {
                collectionView.EditItem(sender);
                collectionView.CommitEdit();
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The single-value form sets no sort. It returns the list unchanged, or UnsetValue for
        /// anything else.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is ObservableCompositeList))
            {
                return (DependencyProperty.UnsetValue);
            }

            return ((ObservableCompositeList)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
