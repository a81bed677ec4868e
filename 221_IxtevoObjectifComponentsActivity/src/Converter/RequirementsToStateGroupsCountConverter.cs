/*
 * Builds the count text for a Kanban column header. It expects three bound values: the
 * requirements, the state group and a nullable bool for the logged-in-user filter. It derives
 * three nested counts: requirements in the group's states, those of them passing the group's user
 * or group filter, and those of that subset associated with the current user. It then picks one of
 * several formats depending on whether a work-in-progress limit exists and whether filtering
 * removed anything. Null, unset or wrongly typed inputs return Binding.DoNothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class RequirementsToStateGroupsCountConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(v => v == null || v == DependencyProperty.UnsetValue)) return Binding.DoNothing;

            var boardRequirements = values[0] as IEnumerable<UserStoryBoardRealizeRequirementViewModel>;
            var stateGroup = values[1] as KanbanBoardPaneStateGroupViewModel;
            // This third value is the column-level logged-in flag. It is distinct from
            // stateGroup.HasLoggedInUserFilter, which is used only inside the user or group
            // filter.
            var hasLoggedInUserFilter = (bool?)values[2];

            if (boardRequirements == null || !hasLoggedInUserFilter.HasValue || stateGroup == null) return Binding.DoNothing;

            var filteredBoardRequirements = boardRequirements.Where(req => stateGroup.StateNames.Contains(req.RequirementCurrentStateName));

            // apply project user / group filter
            var filteredAssociatedProjectUsers = filteredBoardRequirements;
            // Without a user or group filter, the filtered set is the state-matched set itself, so
            // the first two counts are equal.
            if (stateGroup.HasProjectUserOrGroupFilter)
            {
                var stateGroupProjectUserLogIns = stateGroup.AssociatedProjectUsers.Select(apu => apu.UserLogIn).ToList();
                var stateGroupProjectGroupUuids = stateGroup.AssociatedProjectGroups.Select(apg => apg.Uuid).ToList();
                filteredAssociatedProjectUsers = filteredBoardRequirements.Where(req =>
                    // direct/group user assignment
                    req.AssociatedProjectUsers.Any(apu => stateGroupProjectUserLogIns.Contains(apu.DatabaseUserLogin) || stateGroupProjectGroupUuids.Any(uuid => apu.MemberProjectGroupUuids.Contains(uuid)))
                    ||
                    (stateGroup.HasLoggedInUserFilter && req.IsCurrentUserAssociated));
            }

            // The counts nest, with the third no greater than the second and the second no greater
            // than the first. Each Count call enumerates the deferred queries again.
            var reqsCount = filteredBoardRequirements.Count();
            var reqsProjectUserOrGroupCount = filteredAssociatedProjectUsers.Count();
            var reqsProjectUserOrGroupAndLoggedInCount = filteredAssociatedProjectUsers.Count(req => req.IsCurrentUserAssociated);

            if (stateGroup.HasDefinedWiPLimit)
            {
                // Example: limit 5, four requirements in the group's states, two passing the user
                // or group filter, and one of those associated with the current user. With the
                // flag set, 1 < 4 gives "1 (WiP: 4/5)". Without it, 2 < 4 gives "2 (WiP: 4/5)".
                // When nothing is filtered out, for example 4 of 4, the result is "4/5".
                if (hasLoggedInUserFilter.GetValueOrDefault() && reqsProjectUserOrGroupAndLoggedInCount < reqsCount)
                    return string.Format("{0} (WiP: {1}/{2})", reqsProjectUserOrGroupAndLoggedInCount, reqsCount, stateGroup.WorkInProgressLimit);
                else if (reqsProjectUserOrGroupCount < reqsCount)
                    return string.Format("{0} (WiP: {1}/{2})", reqsProjectUserOrGroupCount, reqsCount, stateGroup.WorkInProgressLimit);
                else
                    return string.Format("{0}/{1}", reqsProjectUserOrGroupCount, stateGroup.WorkInProgressLimit);
            }

            // Without a limit, only the narrowed count is shown. The current-user count is used
            // when the column flag is set.
            if (hasLoggedInUserFilter.GetValueOrDefault())
                return reqsProjectUserOrGroupAndLoggedInCount.ToString();

            return reqsProjectUserOrGroupCount.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        public static RequirementsToStateGroupsCountConverter Instance = new RequirementsToStateGroupsCountConverter();
    }
}
