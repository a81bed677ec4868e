/*
 * Adapts a ViewModelCommandInfo to IContextMenuCommandItem. Access kind and creating types are
 * read from attributes on the type that declares the command's default constructor. Weight, group,
 * group weight and the top-level flag come only from the configured command and group nodes. A
 * command with no configured node therefore keeps 0, null, 0 and false.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal class ViewModelCommandInfoItemAdapter : IContextMenuCommandItem
    {
        public string Name { get; private set; }
        public string DisplayName  { get; private set; }
        public string ContextMenuGroup { get; private set; }
        public long ContextMenuWeight { get; private set; }
        public long ContextMenuGroupWeight { get; private set; }
        public AccessKind RequiredAccessKind { get; private set; }
        public bool IsTopLevelCommand { get; private set; }
        public IList<CommandCreatingType> CreatingTypes { get; private set; }

        public ViewModelCommandInfoItemAdapter(
            ViewModelCommandInfo adaptee,
            IDictionary<string, ContextMenuConfigurationCommandNode> commandNodes,
            IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes,
            bool isExport)
        {
            Name = adaptee.CommandName;
            // The command name doubles as the display name.
            DisplayName = adaptee.CommandName;
            RequiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKindByType(adaptee.DefaultConstructor.DeclaringType);
            CreatingTypes = new List<CommandCreatingType>();

            // Adds one CommandCreatingType for each CommandCreatingTypesAttribute entry found on
            // the declaring type.
            foreach (var commandCreatingType in CommandCreatingTypesAttribute.GetFromType(adaptee.DefaultConstructor.DeclaringType))
            {
                CreatingTypes.Add(new CommandCreatingType { EntityTypeFullName = commandCreatingType.EntityTypeFullName, StereoTypeName = commandCreatingType.StereoTypeName });
            }

            var commandNode = XmlConfigurationHelpers.GetCommandNode(adaptee.CommandName, commandNodes);
            if (commandNode != null)
            {
                // The weight comes from the configuration, not from the command info.
                ContextMenuWeight = commandNode.Weight;

                // Searching for a groupNode at first is necessary because the command nodes are never added to deviances
                // So calculating the groupWeight with the groupName from the commandverusNull checking the groupNode leads to nullreferenceerrors or wrong weights
                var groupNode = XmlConfigurationHelpers.GetGroupNode(commandNode.GroupName, groupNodes);

                if (groupNode != null)
                {
                    // A nested group that does not create its own submenu is folded into its
                    // parent. For example, group "B" with ParentGroup "A" and CreateSubMenuGroup
                    // false yields "A", while a root group keeps the command's GroupName. The
                    // group weight still follows B's own chain.
                    ContextMenuGroup = (!string.IsNullOrEmpty(groupNode.ParentGroup) && groupNode.CreateSubMenuGroup == false) ? groupNode.ParentGroup : commandNode.GroupName;
                    ContextMenuGroupWeight = ContextMenuConfigurationHelper.CalculateGroupWeight(groupNode, groupNodes);
                    // Top level only for a root group that does not allow a submenu.
                    IsTopLevelCommand = groupNode.AllowSubMenu == false && string.IsNullOrEmpty(groupNode.ParentGroup);
                }
            }
        }
    }
}
