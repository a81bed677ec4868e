/*
 * Builds the count label for one kanban state group from three bound values: the board's elements,
 * the group, and a flag for showing only the logged-in user's elements. Elements are narrowed to
 * the group's states and then, if the group has a user or group filter, to those tied to its
 * users, project groups or the current user. The counts are shown as a bare number or, when the
 * group has a work-in-progress limit, together with that limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
	public class ElementsInStateGroupCountConverter : IMultiValueConverter
	{
		public static ElementsInStateGroupCountConverter Instance = new ElementsInStateGroupCountConverter();

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A missing or unset binding leaves the target unchanged instead of showing a partial
			// count.
			if (values.Any(v => v == null || v == DependencyProperty.UnsetValue))
				return Binding.DoNothing;

			var kanbanElements = values[0] as System.Collections.Generic.IEnumerable<ElementKanbanBoardPaneElementViewModel>;
			var stateGroup = values[1] as ElementKanbanBoardPaneStateGroupViewModel;
			bool? showCompleteWiP = (bool?) values[2];
			if (kanbanElements == null || stateGroup == null || showCompleteWiP == null)
				return Binding.DoNothing;

			// This query is deferred, so each Count below enumerates the elements through this
			// filter again.
			var filteredElementsByState = kanbanElements.Where(el => stateGroup.StateNames.Contains(el.CurrentStateName));

			IEnumerable<ElementKanbanBoardPaneElementViewModel> filteredElements;
			if (!stateGroup.HasProjectUserOrGroupFilter)
			{
				filteredElements = filteredElementsByState;
			}
			else
			{
				// These are built once as lists so the per-element predicate does not project the
				// group's users and groups again for every element.
				var stateGroupProjectUserLogIns = stateGroup.AssociatedProjectUsers.Select(apu => apu.UserLogIn).ToList();
				var stateGroupProjectGroupUuids = stateGroup.AssociatedProjectGroups.Select(apg => apg.Uuid).ToList();

				// An element passes if any of its users is one of the group's users or belongs to
				// one of its project groups, or if the group also filters on the logged-in user
				// and that user is associated.
				filteredElements = filteredElementsByState.Where(el => el.ElementUsers.Any(user => stateGroupProjectUserLogIns.Contains(user.Login) || stateGroupProjectGroupUuids.Any(uuid => user.MemberProjectGroupUuids.Contains(uuid)))|| (stateGroup.HasLoggedInUserFilter && el.IsCurrentUserAssociated));

			}

			var totalElementsCount = filteredElementsByState.Count();
			var filteredElementsCount = filteredElements.Count();
			var filteredByLoggedInUserElementsCount = filteredElements.Count(el => el.IsCurrentUserAssociated);

			// Example: 5 elements in state, 3 after filtering, limit 4, flag off gives "3 (WiP:
			// 5/4)". If all 5 pass, the result is "5/4".
			if (stateGroup.HasDefinedWiPLimit)
			{
				if (showCompleteWiP == true && filteredByLoggedInUserElementsCount < totalElementsCount)
					return $"{filteredByLoggedInUserElementsCount} (WiP: {totalElementsCount}/{stateGroup.WorkInProgressLimit})";
				
				if (filteredElementsCount < totalElementsCount)
					return $"{filteredElementsCount} (WiP: {totalElementsCount}/{stateGroup.WorkInProgressLimit})";

				return $"{filteredElementsCount}/{stateGroup.WorkInProgressLimit}";
				
			}

			if (showCompleteWiP == true)
				return filteredByLoggedInUserElementsCount.ToString();

			return filteredElementsCount.ToString();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
