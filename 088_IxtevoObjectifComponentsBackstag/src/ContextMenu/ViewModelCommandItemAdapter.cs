/*
 * Adapts a live IViewModelCommand instance to IContextMenuCommandItem. The weight comes from the
 * command itself, defaulting to 0 when unset. Access kind and creating types are read from the
 * command's attributes and runtime type. Group, group weight and the top-level flag are taken from
 * the configured command and group nodes, and stay null, 0 and false for unconfigured commands.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal class ViewModelCommandItemAdapter : IContextMenuCommandItem
    {
        public string Name { get; private set; }
        public string DisplayName  { get; private set; }
        public string ContextMenuGroup { get; private set; }
        public long ContextMenuWeight { get; private set; }
        public long ContextMenuGroupWeight { get; private set; }
        public AccessKind RequiredAccessKind { get; private set; }
        public bool IsTopLevelCommand { get; private set; }
        public IList<CommandCreatingType> CreatingTypes { get; private set; }

        public ViewModelCommandItemAdapter(
            IViewModelCommand adaptee,
            IDictionary<string, ContextMenuConfigurationCommandNode> commandNodes,
            IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes,
            bool isExport)
        {
            Name = adaptee.Name;
            DisplayName = adaptee.Name;
            // A null ContextMenuWeight becomes 0; the configured command node's weight is not used
            // by this adapter.
            ContextMenuWeight = adaptee.ContextMenuWeight ?? 0;
            RequiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(adaptee);
            CreatingTypes = new List<CommandCreatingType>();

            // Attributes are looked up on the runtime type of the command instance, not on the
            // interface it is passed as.
            foreach (CommandCreatingTypesAttribute attrib in
                CommandCreatingTypesAttribute.GetFromType(adaptee.GetType()))
            {
                CreatingTypes.Add(
                    new CommandCreatingType
                    {
                        EntityTypeFullName = attrib.EntityTypeFullName,
                        StereoTypeName = attrib.StereoTypeName
                    });
            }

            // Commands without a configured node keep ContextMenuGroup null, group weight 0 and
            // IsTopLevelCommand false.
            var commandNode = XmlConfigurationHelpers.GetCommandNode(adaptee.Name, commandNodes);

            if (commandNode != null)
            {
                // Searching for a groupNode at first is necessary because the command nodes are never added to deviances
                // So calculating the groupWeight with the groupName from the commandverusNull checking the groupNode leads to nullreferenceerrors or wrong weights
                var groupNode = XmlConfigurationHelpers.GetGroupNode(commandNode.GroupName, groupNodes);

                if (groupNode != null)
                {
                    // Folding rule: a group with a parent and CreateSubMenuGroup false puts the
                    // command into the parent group; otherwise the command's configured GroupName
                    // is kept.
                    ContextMenuGroup = (!string.IsNullOrEmpty(groupNode.ParentGroup) && groupNode.CreateSubMenuGroup == false) ? groupNode.ParentGroup : commandNode.GroupName;
                    ContextMenuGroupWeight = ContextMenuConfigurationHelper.CalculateGroupWeight(groupNode, groupNodes);
                    // Only a root group with AllowSubMenu false makes the command top level.
                    IsTopLevelCommand = groupNode.AllowSubMenu == false && string.IsNullOrEmpty(groupNode.ParentGroup);
                }
            }
        }
    }
}
