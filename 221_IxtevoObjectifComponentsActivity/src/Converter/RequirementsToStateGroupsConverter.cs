/*
 * Produces the requirements shown in one Kanban state-group column. It expects three bound values:
 * an optional source collection, the requirement collection and the state group. Requirements are
 * kept when their current state name is in the group's StateNames. If the group has a user or
 * group filter, they must also match one of its associated users or project groups, or be
 * associated with the current user when the logged-in filter is on. The first value, when it is a
 * collection, takes precedence and keeps its own order. Otherwise the second value is used and
 * sorted by RequirementName.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class RequirementsToStateGroupsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var board = values[0] as IEnumerable<UserStoryBoardRealizeRequirementViewModel>;
            var boardReqs = values[1] as IEnumerable<UserStoryBoardRealizeRequirementViewModel>;
            var stateGroup = values[2] as KanbanBoardPaneStateGroupViewModel;

            // The second and third values are required even when the first value supplies the
            // source. If either is missing, Binding.DoNothing leaves the target unchanged.
            if (boardReqs == null || stateGroup == null) return Binding.DoNothing;

            // The login and UUID lists are projected once, so the per-requirement lambdas below
            // only do lookups.
            var stateGroupProjectUserLogIns = stateGroup.AssociatedProjectUsers.Select(apu => apu.UserLogIn).ToList();
            var stateGroupProjectGroupUuids = stateGroup.AssociatedProjectGroups.Select(apg => apg.Uuid).ToList();



            // The first value wins over the second whenever it is a requirement collection, and no
            // sorting is applied on this path.
            if (board != null)
            {
                var filteredReqs = board.Where(req => stateGroup.StateNames.Contains(req.RequirementCurrentStateName));

                if (!stateGroup.HasProjectUserOrGroupFilter)
                {
                    return filteredReqs;
                }

                // A requirement passes if any associated user's DatabaseUserLogin is among the
                // group's logins. It also passes if any associated user's MemberProjectGroupUuids
                // contains a group UUID, so membership in a listed group is enough without the
                // login being listed. Failing both, it passes when the logged-in filter is on and
                // the current user is associated.
                return filteredReqs
                    .Where(req =>
                        req.AssociatedProjectUsers.Any(apu => stateGroupProjectUserLogIns.Contains(apu.DatabaseUserLogin) || stateGroupProjectGroupUuids.Any(uuid => apu.MemberProjectGroupUuids.Contains(uuid)))
                        || (stateGroup.HasLoggedInUserFilter && req.IsCurrentUserAssociated));
            }

            // The result is a deferred LINQ query, so it is re-evaluated against the live
            // collections each time the target enumerates it.
            var filteredBoardReqs = boardReqs.Where(req => stateGroup.StateNames.Contains(req.RequirementCurrentStateName))
                .OrderBy(req => req.RequirementName);

            if (!stateGroup.HasProjectUserOrGroupFilter)
            {
                return filteredBoardReqs;
            }

            // This uses the same user, group and logged-in criteria as the first-value path,
            // applied after sorting.
            return filteredBoardReqs.Where(req =>
                req.AssociatedProjectUsers.Any(apu => stateGroupProjectUserLogIns.Contains(apu.DatabaseUserLogin) || stateGroupProjectGroupUuids.Any(uuid => apu.MemberProjectGroupUuids.Contains(uuid)))
                ||
                (stateGroup.HasLoggedInUserFilter && req.IsCurrentUserAssociated));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        public static RequirementsToStateGroupsConverter Instance = new RequirementsToStateGroupsConverter();
    }
}
