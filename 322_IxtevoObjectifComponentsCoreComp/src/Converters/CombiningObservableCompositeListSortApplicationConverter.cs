/*
 * Combines several observable composite lists from a multi-binding into one CompositeCollection,
 * applying a sort comparer per list and a shared filter to each list's default collection view.
 * Convert picks the lists, the TreeViewSortCriteria values and the filter predicate out of the
 * bound values by type, so order in the binding only matters among values of the same type. For
 * each list it resolves a criterion through GetCurrentSortDescription and replaces the view's
 * CustomSort when the comparer type changes. In the same step it attaches or detaches the
 * OnCollectionChanged and OnPropertyChanged handlers to match. Because the views come from
 * CollectionViewSource.GetDefaultView, the sort and filter set here are shared by other bindings
 * to the same list that use its default view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class CombiningObservableCompositeListSortApplicationConverter
        : ObservableCompositeListSortApplicationConverter
    {
        /// <summary>
        /// Hides the base class Instance with a singleton of this type, so XAML referencing this
        /// class's Instance gets the combining behaviour.
        /// </summary>
        public new static CombiningObservableCompositeListSortApplicationConverter Instance 
            = new CombiningObservableCompositeListSortApplicationConverter();

        public override object Convert(object[] values, Type target, object parameter, CultureInfo culture)
        {
            CompositeCollection outputCollection = new CompositeCollection();

            List<ObservableCompositeList> observableCompositeLists 
                = values.OfType<ObservableCompositeList>().ToList();

            // With no lists bound, DependencyProperty.UnsetValue tells the binding engine there is
            // no value, so the target falls back instead of receiving an empty collection.
            if (observableCompositeLists.Count == 0)
            {
                return DependencyProperty.UnsetValue;
            }

            // Criteria are matched to lists by position: with lists A, B, C and criteria [Name,
            // Position], A sorts by Name, B by Position and C falls back to the first entry, Name.
            List<TreeViewSortCriteria> orderedSortCriterias 
                = values.OfType<TreeViewSortCriteria>().ToList();

            // Only the first predicate is used; any further ones are ignored.
            Predicate<object> filter
                = values.OfType<Predicate<object>>().FirstOrDefault();

            // handle/ update sortings for all lists
            int dictIndex = 0;
            foreach (ObservableCompositeList observableList in observableCompositeLists) // e.g. for all areas
            {
                // The cast requires the default view to be a ListCollectionView; any other view
                // type throws InvalidCastException.
                System.Windows.Data.ListCollectionView listView
                    = (System.Windows.Data.ListCollectionView)CollectionViewSource.GetDefaultView(observableList);

                // set and subscribe per area
                TreeViewSortCriteria currentSortCriteria;
                // When no criteria are bound at all, this list's sorting and subscriptions are
                // left untouched.
                if (GetCurrentSortDescription(orderedSortCriterias, dictIndex, out currentSortCriteria))
                {
                    IComparer sortMethod;

                    switch (currentSortCriteria)
                    {
                        case TreeViewSortCriteria.Stereotype:
                            sortMethod = new ViewModelStereotypeNameComparer();
                            break;
                        case TreeViewSortCriteria.Name:
                            sortMethod = new ViewModelNameComparer();
                            break;
                        case TreeViewSortCriteria.Position:
                            sortMethod = new ViewModelPositionComparer();
                            break;
                        case TreeViewSortCriteria.Unknown:
                            sortMethod = null;
                            break;
                        default:
                            // Any enum value not listed above fails the whole conversion.
                            throw new Exception(string.Format("Unknown sort criteria '{0}'.", currentSortCriteria));
                    }

                    // The view is only touched when the comparer type would change, since
                    // assigning CustomSort re-sorts the view; Unknown yields a null comparer and
                    // so always enters, clearing the sort and detaching handlers.
                    if (listView.CustomSort == null || sortMethod == null || listView.CustomSort.GetType() != sortMethod.GetType())
                    {
                        if (currentSortCriteria != TreeViewSortCriteria.Unknown)
                        {
                            switch (currentSortCriteria)
                            {
                                case TreeViewSortCriteria.Stereotype:
                                case TreeViewSortCriteria.Name:
                                case TreeViewSortCriteria.Position:

                                    // to be absolutely sure we are only subscribing once
                                    observableList.CollectionChanged -= OnCollectionChanged;

                                    observableList.CollectionChanged += OnCollectionChanged;

                                    System.Collections.Generic.IEnumerable<INotifyPropertyChanged> viewModels;
                                    // Only items present now that implement INotifyPropertyChanged
                                    // are subscribed; the -= before += keeps at most one
                                    // subscription per item, since removing an unattached handler
                                    // does nothing.
                                    viewModels = observableList.OfType<INotifyPropertyChanged>();

                                    foreach (INotifyPropertyChanged vm in viewModels)
                                    {
                                        vm.PropertyChanged -= OnPropertyChanged;

                                        vm.PropertyChanged += OnPropertyChanged;
                                    }

                                    break;
                                default: // no event subscriptions required at this point at the latest
                                    break;
                            }
                        }
                        else
                        {
                            // removal of unnecessary collection events
                            observableList.CollectionChanged -= OnCollectionChanged;

                            System.Collections.Generic.IEnumerable<INotifyPropertyChanged> viewModels;
                            viewModels = observableList.OfType<INotifyPropertyChanged>(); // viewModels
                            foreach (INotifyPropertyChanged vm in viewModels)
                            {
                                vm.PropertyChanged -= OnPropertyChanged;
                            }
                        }

                        // A null comparer removes the custom sort from the view.
                        listView.CustomSort = sortMethod;
                    }
                } // end: set and subscribe per area

                // Without a bound predicate the view keeps whatever filter it already has; a
                // filter is never cleared here.
                if (filter != null)
                {
                    // Delegate equality skips reassignment when the same predicate is bound again,
                    // because setting Filter refreshes the view.
                    if (listView.Filter != null && listView.Filter == filter)
                    {
                        // no need to update; the same filter predicate is already set
                    }
                    else
                    {
                        // update filter predicate
                        listView.Filter = filter;
                    }
                }

                // Containers are added in the order the lists appear in the values, so the
                // composite shows each list's sorted, filtered view one after another.
                outputCollection.Add(new CollectionContainer { Collection = observableList });

                // dictIndex counts lists only, so it stays aligned with the positions in the
                // criteria list.
                dictIndex++;
            } // end: handle/ update sortings for all lists

            return outputCollection;
        }

        /// <summary>
        /// Returns false only when no criteria exist; otherwise picks the criterion at listIndex,
        /// or the first one when listIndex is past the end, e.g. index 2 with two criteria yields
        /// the first criterion.
        /// </summary>
        private bool GetCurrentSortDescription(List<TreeViewSortCriteria> sortDescriptions, int listIndex, out TreeViewSortCriteria resultSortCriteria)
        {
            if (sortDescriptions.Count == 0)
            {
                resultSortCriteria = TreeViewSortCriteria.Unknown;
                return false;
            }

            if (sortDescriptions.Count > listIndex)
            {
                resultSortCriteria = sortDescriptions[listIndex];
                return true;
            }

            resultSortCriteria = sortDescriptions.FirstOrDefault();
            return true;
        }
    }
}
