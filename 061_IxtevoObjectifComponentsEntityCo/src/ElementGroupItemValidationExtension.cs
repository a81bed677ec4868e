/*
 * Validates one ElementGroupItem against two rules: a target may appear only once in a group, and
 * group targets must not form a loop of nested groups. Deleted items pass with an empty string. A
 * cycle is found by a depth-first walk from the target group through the groups it contains. The
 * walk reports a loop if it reaches the group that owns the item.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class ElementGroupItemValidationExtension : EntityExtensionBase<ElementGroupItem> 
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(ISession session, ElementGroupItem elementGroupItem)
        {
            var viewDataResponse = "";
            // Deleted items are not validated.
            if (elementGroupItem.IsEntityDeleted) return viewDataResponse;

            // The item being validated is itself one match in its group, so a count above one
            // means another item already points at the same target. Targets are compared by Id.
            if (elementGroupItem.Group.GroupItems.Count(item => item.GroupItemTarget.Id == elementGroupItem.GroupItemTarget.Id) > 1)
            {
                viewDataResponse = string.Format("_MESSAGE_|Entity_ElementGroupItem_Validation_ReferenceAlreadyExists|{0}|{1}",
                    elementGroupItem.Group.Name, elementGroupItem.GroupItemTarget.Name);
            }
            else if (elementGroupItem.GroupItemTarget is ElementGroup)
            {
                IList<ElementGroup> alreadyVisitedGroups = new List<ElementGroup>();
                // The search starts at the target and looks for the owning group. For example, if
                // A gets an item targeting B and B already holds an item targeting A, the walk
                // from B reaches A and returns true.
                if (CheckForCyclesInElementGroup((ElementGroup)elementGroupItem.GroupItemTarget, elementGroupItem.Group, ref alreadyVisitedGroups))
                {
                    viewDataResponse = string.Format("_MESSAGE_|Entity_ElementGroupItem_Validation_CircularGroupsNotAllowed|{0}|{1}",
                        elementGroupItem.Group.Name, elementGroupItem.GroupItemTarget.Name);
                }
            }

            return viewDataResponse;
        }

        /// <summary>
        /// Performs a depth-first search. One visited list is shared by every recursive call, so
        /// each group is expanded at most once, and the walk ends even when other loops exist
        /// below.
        /// </summary>
        private static bool CheckForCyclesInElementGroup(ElementGroup group, ElementGroup firstGroup, ref IList<ElementGroup> alreadyVisitedGroups)
        {
            // Reaching the starting group means the new item closes a loop. A group that was
            // already visited has been searched already, so it is not expanded again.
            if (group == firstGroup)
            {
                return true;
            }

            if (alreadyVisitedGroups.Contains(group))
            {
                return false;
            }

            alreadyVisitedGroups.Add(group);

            foreach (var item in group.GroupItems)
            {
                // Items whose target is not an ElementGroup are skipped, and the first branch that
                // finds a loop stops the search.
                if ((item.GroupItemTarget is ElementGroup) && CheckForCyclesInElementGroup((ElementGroup)item.GroupItemTarget, firstGroup, ref alreadyVisitedGroups))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
