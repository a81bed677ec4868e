/*
 * Gathers a view group's children of several kinds into one flat list and gives children that lack
 * a position consecutive positions after the highest existing one. GetMaxPosition chains the other
 * two methods: it collects the children, assigns missing positions through SetPosition, and only
 * then reads the maximum.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.Extensions
{
    public static class ViewGroupExtensions
    {
        public static IList<IElement> GetViewGroupItems(this ViewGroup viewGroup, RiaSession session)
        {
            // Items are added kind by kind (references, call commands, links, patterns,
            // separators, then child view groups), so list order follows kind, not position.
            IList<IElement> childItems = new List<IElement>();
            IEnumerable<IDomainDependency> childInstances = from i in viewGroup.GetChildViewGroupReferenceItems(session) select i.Instance;
            foreach (var instance in childInstances)
            {
                childItems.Add(instance);
            }

            IEnumerable<IDomainDependency> callCommandItems = from i in viewGroup.GetChildViewGroupCommandItems(session) select i.Instance;
            foreach (var instance in callCommandItems)
            {
                childItems.Add(instance);
            }

            IEnumerable<IDomainElement> linkItems = from i in viewGroup.GetChildViewGroupLinkItems(session) select i.Instance;
            foreach (var instance in linkItems)
            {
                childItems.Add(instance);
            }

            IEnumerable<IDomainDependency> patternItems = from i in viewGroup.GetChildViewGroupPatternItems(session) select i.Instance;
            foreach (var instance in patternItems)
            {
                childItems.Add(instance);
            }

            IEnumerable<IDomainElement> separatorItems = from i in viewGroup.GetChildViewGroupSeparatorItems(session) select i.Instance;
            foreach (var instance in separatorItems)
            {
                childItems.Add(instance);
            }

            foreach (var instance in viewGroup.ChildViewGroups)
            {
                childItems.Add(instance);
            };

            return childItems;
        }

        public static void EnsureChildrenHavePositions(this ViewGroup ownerElement, IList<IElement> childItems)
        {
            // A null owner returns at once and leaves every child unpositioned.
            if (ownerElement == null)
            {
                return;
            }

            // Sorting by stereotype name and then by name makes the order of newly assigned
            // positions repeatable for the same set of children.
            var nonPos = childItems.Where(p => p.ElementPosition == null).OrderBy(p => p.StereoType.Name).ThenBy(p => p.Name).ToList();
            if (nonPos.Count == 0)
            {
                return;
            }

            // When no child has a position the counter starts at -1, so the first one gets 0;
            // otherwise it starts at the current maximum, e.g. positions 3 and 7 plus two
            // unpositioned children give 8 and 9.
            long currentPosition = -1;
            if (nonPos.Count != childItems.Count)
            {
                currentPosition = childItems.Where(i => i.ElementPosition != null).Max(i => i.ElementPosition.Position);
            }
            foreach (var viewGroup in nonPos)
            {
                currentPosition ++;
                viewGroup.SetPosition(currentPosition);
            }
        }

        public static long GetMaxPosition(this ViewGroup contextViewGroup, RiaSession session)
        {
            var childItems = GetViewGroupItems(contextViewGroup, session);
            contextViewGroup.EnsureChildrenHavePositions(childItems);

            if (childItems.Count > 0)
            {
                // This relies on the previous step having given every child a position, since Max
                // reads ElementPosition on each item.
                var position = childItems.Max(i => i.ElementPosition.Position);
                return position;
            }

            // An empty view group yields 0, the same value as a group whose only child sits at
            // position 0.
            return 0;
        }
    }
}
