/*
 * Adapts a dynamic view model command extension to the IContextMenuCommandItem shape used to build
 * context menus. Name, group, weight and access kind come straight from the extension. The display
 * name depends on whether the extension is generic, and the group weight is derived from the
 * configured group nodes through ContextMenuConfigurationHelper.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal class DynamicCommandExtensionItemAdapter : IContextMenuCommandItem
    {
        public string Name { get; private set; }
        public string DisplayName  { get; private set; }
        public string ContextMenuGroup { get; private set; }
        public long ContextMenuWeight { get; private set; }
        public long ContextMenuGroupWeight { get; private set; }
        public AccessKind RequiredAccessKind { get; private set; }
        public bool IsTopLevelCommand { get; private set; }
        public IList<CommandCreatingType> CreatingTypes { get; private set; }

        public DynamicCommandExtensionItemAdapter(
            IDynamicViewModelCommandExtensionBase adaptee,
            IDictionary<string, ContextMenuConfigurationCommandNode> commandNodes,
            IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes,
            bool isExport)
        {
            Name = adaptee.Name;
            ContextMenuGroup = adaptee.GroupName;
            ContextMenuWeight = adaptee.Weight;
            RequiredAccessKind = adaptee.ContextRequiredAccessKind;
            // Extension commands are always marked top level, whatever the group configuration
            // says.
            IsTopLevelCommand = true;
            // No creating types are gathered for extensions, so this list stays empty.
            CreatingTypes = new List<CommandCreatingType>();

            // Generic extensions fall back to DevianceSubMenuName when SubMenuName is null or
            // empty; other extensions use SubMenuName as it is, even if empty.
            if (adaptee is IGenericDynamicViewModelCommandExtension genericDynamicViewModelCommandExtension)
            {
                var subMenuName = adaptee.SubMenuName;
                DisplayName = string.IsNullOrEmpty(subMenuName) ? genericDynamicViewModelCommandExtension.DevianceSubMenuName : subMenuName;
            }
            else
            {
                DisplayName = adaptee.SubMenuName;
            }

            var groupNode = XmlConfigurationHelpers.GetGroupNode(adaptee.GroupName, groupNodes);

            // When the extension's group is not among the configured group nodes,
            // ContextMenuGroupWeight keeps its default of 0.
            if (groupNode != null)
            {
                ContextMenuGroupWeight = ContextMenuConfigurationHelper.CalculateGroupWeight(groupNode, groupNodes);
            }
        }
    }
}
