/*
 * Adapts a user defined view model command to IContextMenuCommandItem. Name, group, weight and the
 * top-level flag are taken from the command itself. A localized display text is picked for the
 * requested or current language, and the command's creating types are copied into
 * CommandCreatingType objects. The group weight is derived from the configured group nodes.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal class UserDefinedCommandItemAdapter : IContextMenuCommandItem
    {
        public string Name { get; private set; }
        public string DisplayName  { get; private set; }
        public string ContextMenuGroup { get; private set; }
        public long ContextMenuWeight { get; private set; }
        public long ContextMenuGroupWeight { get; private set; }
        public AccessKind RequiredAccessKind { get; private set; }
        public bool IsTopLevelCommand { get; private set; }
        public IList<CommandCreatingType> CreatingTypes { get; private set; }

        public UserDefinedCommandItemAdapter(
            IUserDefinedViewModelCommand adaptee,
            string ietfLanguageTag,
            IDictionary<string, ContextMenuConfigurationCommandNode> commandNodes,
            IDictionary<string, ContextMenuConfigurationGroupNode> groupNodes)
        {
            // This holds the group node for the command's context menu group, or null when that
            // group is not configured.
            var commandNode = XmlConfigurationHelpers.GetGroupNode(adaptee.ContextMenuGroupName, groupNodes);

            Name = adaptee.Name;
            DisplayName = GetUserDefinedCommandText(adaptee, ietfLanguageTag);
            ContextMenuGroup = adaptee.ContextMenuGroupName;
            ContextMenuWeight = adaptee.Weight;
            // Unconfigured groups get a group weight of 0.
            ContextMenuGroupWeight = commandNode != null ? ContextMenuConfigurationHelper.CalculateGroupWeight(commandNode, groupNodes) : 0;
            // The access kind is read through CommandRequiredAccessRightAttribute from the command
            // instance.
            RequiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(adaptee);
            IsTopLevelCommand = adaptee.IsTopLevelCommandInContextMenu;
            CreatingTypes = new List<CommandCreatingType>();

            // A null CommandCreatingTypes leaves CreatingTypes as an empty list rather than null.
            if (adaptee.CommandCreatingTypes != null)
            {
                foreach (var commandCreatingType in adaptee.CommandCreatingTypes)
                {
                    CreatingTypes.Add(
                        new CommandCreatingType
                        {
                            EntityTypeFullName = commandCreatingType.EntityTypeFullName,
                            StereoTypeName = commandCreatingType.StereoTypeName
                        });
                }
            }
        }

        /// <summary>
        /// Picks the display text: the localization for the given language tag, else the command's
        /// DisplayNameFallback.
        /// </summary>
        private static string GetUserDefinedCommandText(IUserDefinedViewModelCommand userDefinedCommand, string ietfLanguageTag)
        {
            // Only a null tag switches to the LocalizationManager's current culture; an empty tag
            // is looked up as given.
            var ietfLanguageTagToUse = ietfLanguageTag ?? LocalizationManager.Instance.CurrentCulture.IetfLanguageTag;

            // A missing Localizations table, a missing entry, or an entry that is empty or
            // whitespace all fall through; for example, "de" mapped to "  " returns
            // DisplayNameFallback.
            if (userDefinedCommand.Localizations != null && userDefinedCommand.Localizations.TryGetValue(ietfLanguageTagToUse, out var specificLocalization) && !string.IsNullOrWhiteSpace(specificLocalization))
            {
                return specificLocalization;
            }

            return userDefinedCommand.DisplayNameFallback;
        }
    }
}
