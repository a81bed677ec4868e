/*
 * Reports whether a selected project user belongs to a project group's user list, comparing
 * EntityId values with EqualsIgnoreVersion. The first value may be a single ViewModel or a
 * collection of them. The second value must be an IEnumerable<ViewModel>; otherwise the result is
 * false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class ProjectGroupContainsUserConverter : IMultiValueConverter {
        public static ProjectGroupContainsUserConverter Instance = new ProjectGroupContainsUserConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var selectedProjectUserView = values.FirstOrDefault() as ViewModel;
            var projectGroupProjectUsers = values.ElementAtOrDefault(1) as IEnumerable<ViewModel>;

            // Single-selection path: true when any group member's EntityId matches the selected
            // view's EntityId, ignoring version.
            if (selectedProjectUserView != null && projectGroupProjectUsers != null) {
                return projectGroupProjectUsers.Any(cur => cur.EntityId.EqualsIgnoreVersion(selectedProjectUserView.EntityId));
            }

            // Collection path: only a selection with exactly one item is checked, so empty or
            // multi-item selections yield false.
            var selectedProjectUsers = values.FirstOrDefault() as IEnumerable;
            if (selectedProjectUsers != null && this.HasSingleItem(selectedProjectUsers) && projectGroupProjectUsers != null) {
                var selectedProjectUsersEnumerator = selectedProjectUsers.GetEnumerator();
                // Moves to the first and only item. The lambda reads Current on each comparison
                // and casts it to ViewModel.
                selectedProjectUsersEnumerator.MoveNext();
                return projectGroupProjectUsers.Any(cur =>
                    cur.EntityId.EqualsIgnoreVersion(((ViewModel) selectedProjectUsersEnumerator.Current).EntityId));
            }

            return false;
        }

        /// <summary>
        /// Enumerates at most two items and returns true only when the first MoveNext succeeds and
        /// the second fails. For example, one item gives true, and zero or two items give false.
        /// </summary>
        private bool HasSingleItem(IEnumerable enumerable) {
            var enumerator = enumerable.GetEnumerator();
            if (enumerator.MoveNext() && enumerator.MoveNext() == false) {
                return true;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
