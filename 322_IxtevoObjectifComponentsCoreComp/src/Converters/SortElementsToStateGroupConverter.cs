/*
 * Produces the elements shown in one kanban state group: those whose current state belongs to the
 * group, optionally narrowed by the group's user and group filters. When the first value is not
 * null, it is filtered and returned unsorted. Otherwise the second value, the full element list,
 * is filtered and ordered by the board's sort kind. The state group's parent must be the board
 * model, or nothing is produced, and the results are lazy sequences evaluated when the target
 * enumerates them.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class SortElementsToStateGroupConverter : IMultiValueConverter
    {
        public static SortElementsToStateGroupConverter Instance = new SortElementsToStateGroupConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The array is indexed directly, so fewer than three values throws
            // IndexOutOfRangeException.
            var elements = values[0] as IEnumerable<ElementKanbanBoardPaneElementViewModel>;
            var allElements = values[1] as IEnumerable<ElementKanbanBoardPaneElementViewModel>;
            var stateGroup = values[2] as ElementKanbanBoardPaneStateGroupViewModel;
            if (allElements == null || stateGroup == null)
            {
                return Binding.DoNothing;
            }
            var board = stateGroup.ParentViewModel as ElementKanbanBoardPaneModel;
            if (board == null)
            {
                return Binding.DoNothing;
            }
            // Logins and group uuids are built into lists once, so the per-element filters do not
            // rerun these projections.
            var stateGroupProjectUserLogIns = stateGroup.AssociatedProjectUsers.Select(apu => apu.UserLogIn).ToList();
            var stateGroupProjectGroupUuids = stateGroup.AssociatedProjectGroups.Select(apg => apg.Uuid).ToList();
            IEnumerable<ElementKanbanBoardPaneElementViewModel> filteredNewStateElements;
            if (elements != null)
            {
                var stateElements = elements.Where(el => stateGroup.StateNames.Contains(el.CurrentStateName));
                // An element passes when any of its users matches a group login or belongs to one
                // of the group uuids. It also passes, regardless of any user match, when the
                // logged-in-user filter is set and the current user is associated, because &&
                // binds tighter than ||.
                filteredNewStateElements = stateGroup.HasProjectUserOrGroupFilter ?
                    stateElements.Where(el => el.ElementUsers.Any(user => stateGroupProjectUserLogIns.Contains(user.Login) || stateGroupProjectGroupUuids.Any(uuid => user.MemberProjectGroupUuids.Contains(uuid))) || stateGroup.HasLoggedInUserFilter && el.IsCurrentUserAssociated) :
                    stateElements;
                return filteredNewStateElements;
            }
            var filteredAllStateElements = allElements.Where(el => stateGroup.StateNames.Contains(el.CurrentStateName));
            IEnumerable<ElementKanbanBoardPaneElementViewModel> filteredAllElements;
            if (stateGroup.HasProjectUserOrGroupFilter)
            {
                filteredAllElements = filteredAllStateElements.Where(el => el.ElementUsers.Any(user => stateGroupProjectUserLogIns.Contains(user.Login) || stateGroupProjectGroupUuids.Any(uuid => user.MemberProjectGroupUuids.Contains(uuid))) || stateGroup.HasLoggedInUserFilter && el.IsCurrentUserAssociated);
            }
            else
            {
                filteredAllElements = filteredAllStateElements;
            }
            // Stereotype and state sorting break ties by name, and an unknown sort kind leaves the
            // target unchanged.
            switch (board.StateGroupElementsSortKind)
            {
                case ElementKanbanBoardElementsSortingKind.Stereotype:
                    return filteredAllElements.OrderBy(el => el.StereoTypeName).ThenBy(el => el.Name);
                case ElementKanbanBoardElementsSortingKind.Name:
                    return filteredAllElements.OrderBy(el => el.Name);
                case ElementKanbanBoardElementsSortingKind.State:
                    return filteredAllElements.OrderBy(el => el.CurrentStatePosition).ThenBy(el => el.Name);
                default:
                    return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
