/*
 * Turns a context menu group's configured weight into a sort weight that also carries the weights
 * of its ancestor groups. Parents are read either from an XML configuration document or from a
 * dictionary of group nodes keyed by name. Each level is scaled by 100000 / 10^depth, so a
 * parent's weight outranks anything its children add. The adapters call the dictionary overload
 * with the group node they have resolved for a command.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal static class ContextMenuConfigurationHelper
    {
        /// <summary>
        /// Depth comes from GetGroupLevel, where a group with no parent has depth 1, so a root
        /// group's buffer is 100000 / 10 = 10000.
        /// </summary>
        public static long CalculateGroupWeight(ContextMenuConfigurationGroupNode groupNode, System.Xml.XmlDocument contextMenuConfiguration)
        {
            // The weight buffer of a group is calculated as 100000 / 10^depth,
            // so deeper groups get a smaller buffer added to the weight of their parent group

            long group = Convert.ToInt64(100000 / Math.Pow(10, GetGroupLevel(groupNode, contextMenuConfiguration)));
            // Example: a root group with Weight 2 gives 2 * 10000 = 20000; its child with Weight 3
            // at depth 2 gives 3 * 1000 + 20000 = 23000.
            long groupWeight = groupNode.Weight * group;

            // A parent is followed only when HasParentGroup is set and ParentGroup is non-empty;
            // adding the parent's recursive total makes each ancestor contribute once, at its own
            // scale.
            if (groupNode.HasParentGroup && !string.IsNullOrEmpty(groupNode.ParentGroup))
            {
                var parentGroupNode = XmlConfigurationHelpers.GetGroupNode(contextMenuConfiguration, groupNode.ParentGroup);
                return groupWeight + CalculateGroupWeight(parentGroupNode, contextMenuConfiguration);
            }

            return groupWeight;
        }

        /// <summary>
        /// Counts levels from this group up to the root through the XML lookup; a group without a
        /// parent counts as 1.
        /// </summary>
        private static int GetGroupLevel(ContextMenuConfigurationGroupNode groupNode, System.Xml.XmlDocument contextMenuConfiguration)
        {
            if (groupNode.HasParentGroup && !string.IsNullOrEmpty(groupNode.ParentGroup))
            {
                return 1 + GetGroupLevel(XmlConfigurationHelpers.GetGroupNode(contextMenuConfiguration, groupNode.ParentGroup), contextMenuConfiguration);
            }

            return 1;
        }

        /// <summary>
        /// Same scaling as the XML overload, but parents are resolved through the dictionary; a
        /// parent name missing from the dictionary ends the chain, so that group is handled as a
        /// root.
        /// </summary>
        public static long CalculateGroupWeight(this ContextMenuConfigurationGroupNode groupNode, IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes)
        {
            // The weight buffer for subgroups is calculated as 100000 / 10^depth
            // Example: if depth is 2, then the weight buffer is 100000 / 10^2 = 1000.

            var weightBuffer = Convert.ToInt64(100000 / Math.Pow(10, GetGroupLevel(groupNode, groupNodes)));
            // Convert.ToInt64 rounds the double quotient; from depth 6 on it is 0.1 or less and
            // rounds to 0, so such levels add nothing.
            var groupWeight = groupNode.Weight * weightBuffer;

            if (groupNode.TryGetGroupNode(groupNodes, out var parentGroup))
            {
                return groupWeight + CalculateGroupWeight(parentGroup, groupNodes);
            }

            return groupWeight;
        }

        /// <summary>
        /// Counts levels starting from a parent group name: 1 when the name is empty or not in the
        /// dictionary, otherwise 1 plus the depth of the named group.
        /// </summary>
        private static int GetGroupLevel(this string parentGroupName, IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes)
        {
            if (!string.IsNullOrEmpty(parentGroupName) && groupNodes.TryGetValue(parentGroupName, out var group))
            {
                return 1 + GetGroupLevel(group, groupNodes);
            }

            return 1;
        }

        /// <summary>
        /// Depth of a group node: 1 for a root, plus one for each parent found in the dictionary.
        /// </summary>
        private static int GetGroupLevel(this ContextMenuConfigurationGroupNode groupNode, IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes)
        {
            if (groupNode.TryGetGroupNode(groupNodes, out var parentGroup))
            {
                return 1 + GetGroupLevel(parentGroup, groupNodes);
            }

            return 1;
        }

        /// <summary>
        /// Resolves the parent of groupNode; parentGroup is null whenever false is returned,
        /// because either the short-circuit skips TryGetValue or TryGetValue sets it to default.
        /// </summary>
        private static bool TryGetGroupNode(this ContextMenuConfigurationGroupNode groupNode, IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes, out ContextMenuConfigurationGroupNode parentGroup)
        {
            parentGroup = null;

            return groupNode.HasParentGroup && !string.IsNullOrEmpty(groupNode.ParentGroup) && groupNodes.TryGetValue(groupNode.ParentGroup, out parentGroup);
        }
    }
}
