/*
 * Sorts the resources offered when replacing an activity resource by installing a custom comparer
 * on the bound collection's default view. Members of the group or resource request being replaced
 * come first. Items are then ordered by which ids they have, user before group before request
 * before project, and finally by name in the binding's culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    ///  Applies a custom sort order to the activity resources offered for replacement.
    /// </summary>
    public class ReplaceActivityResourceSortingConverter : IValueConverter
    {
        public static ReplaceActivityResourceSortingConverter Instance = new ReplaceActivityResourceSortingConverter();

        /// <summary>
        ///  Sets the custom sort on the default view of the value and returns the value unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The default view is shared by bindings that use the same collection without their
            // own view, so all of them see this sort. A view that is not a ListCollectionView
            // passes through unsorted.
            if (CollectionViewSource.GetDefaultView(value) is ListCollectionView lcv)
            {
                lcv.CustomSort = new ReplaceActivityResourceComparer(culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private class ReplaceActivityResourceComparer : IComparer
        {
            /// <summary>
            /// This factor scales the membership and name results. The null and id checks use fixed
            /// 1 and -1 and would not follow a change to it.
            /// </summary>
            private const int SortDirection = 1;
            private CultureInfo _culture;

            public ReplaceActivityResourceComparer(CultureInfo culture)
            {
                _culture = culture;
            }

            public int Compare(object x, object y)
            {
                var firstActivityResource = x as ActivityDialogActivityResourceViewModel;
                var secondActivityResource = y as ActivityDialogActivityResourceViewModel;

                // When x is not a view model but y is, the result is 1, so such items sort last.
                if (firstActivityResource == null && secondActivityResource != null)
                {
                    return SortDirection;
                }
                else if (firstActivityResource == null || secondActivityResource == null)
                {
                    // Reached when y is not a view model, which puts x first. Also reached when
                    // neither is a view model, which still returns -1.
                    return -1;
                }

                if (firstActivityResource.IsMemberOfGroupOrResourceRequestToReplace !=
                    secondActivityResource.IsMemberOfGroupOrResourceRequestToReplace)
                {
                    // bool.CompareTo orders false before true, so the factor -1 puts members
                    // first. For example, true versus false gives 1 * 1 * -1 = -1.
                    return (firstActivityResource.IsMemberOfGroupOrResourceRequestToReplace
                        .CompareTo(secondActivityResource.IsMemberOfGroupOrResourceRequestToReplace) * SortDirection * -1);
                }
                else if (firstActivityResource.ProjectUserId == null && secondActivityResource.ProjectUserId != null)
                {
                    // From here on, each id in turn puts the item that has it before the one that
                    // lacks it.
                    return 1;
                }
                else if (firstActivityResource.ProjectUserId != null && secondActivityResource.ProjectUserId == null)
                {
                    return -1;
                }
                else if (firstActivityResource.ProjectGroupId == null && secondActivityResource.ProjectGroupId != null)
                {
                    return 1;
                }
                else if (firstActivityResource.ProjectGroupId != null && secondActivityResource.ProjectGroupId == null)
                {
                    return -1;
                }
                else if (firstActivityResource.ResourceRequestId == null && secondActivityResource.ResourceRequestId != null)
                {
                    return 1;
                }
                else if (firstActivityResource.ResourceRequestId != null && secondActivityResource.ResourceRequestId == null)
                {
                    return -1;
                }
                else if (firstActivityResource.ProjectId == null && secondActivityResource.ProjectId != null)
                {
                    return 1;
                }
                else if (firstActivityResource.ProjectId != null && secondActivityResource.ProjectId == null)
                {
                    return -1;
                }
                else if (firstActivityResource.Name != secondActivityResource.Name)
                {
                    // With CompareOptions.StringSort, hyphens, apostrophes and other symbols sort
                    // before letters and digits. Identical names skip this branch and fall through
                    // to 0.
                    return String.Compare(firstActivityResource.Name, secondActivityResource.Name, this._culture, CompareOptions.StringSort)
                        * SortDirection;
                }

                return 0;
            }
        }
    }
}
