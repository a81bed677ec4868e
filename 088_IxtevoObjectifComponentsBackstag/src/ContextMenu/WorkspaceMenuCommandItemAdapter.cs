/*
 * Wraps a view-model command as a context-menu command item. The name is copied from the command,
 * and menu placement, required access kind and creatable entity types are read from attributes on
 * the command's type. Every property is set once in the constructor and has a private setter, so
 * the values stay fixed after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    /// <summary>
    /// The workspace menu command item adapter.
    /// </summary>
    internal class WorkspaceMenuCommandItemAdapter : IContextMenuCommandItem
    {
        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public string DisplayName { get; private set; }

        /// <inheritdoc/>
        public string ContextMenuGroup { get; private set; }

        /// <inheritdoc/>
        public long ContextMenuWeight { get; private set; }

        /// <inheritdoc/>
        public long ContextMenuGroupWeight { get; private set; }

        /// <inheritdoc/>
        public AccessKind RequiredAccessKind { get; private set; }

        /// <inheritdoc/>
        public bool IsTopLevelCommand { get; private set; }

        /// <inheritdoc/>
        public IList<CommandCreatingType> CreatingTypes { get; private set; }

        /// <inheritdoc/>
        public WorkspaceMenuCommandItemAdapter(IViewModelCommand adaptee)
        {
            // The attributes are read from the runtime type of the adaptee, which is the same type
            // that supplies the creating types further down.
            var workspaceMenuCommandAttributes = WorkspaceMenuCommandAttribute.GetFromType(adaptee.GetType());
            // Only commands carrying at least one such attribute can be adapted. Any other command
            // makes the constructor throw before any property is set.
            if (!workspaceMenuCommandAttributes.Any())
            {
                throw new ArgumentException("Adaptee is not a WorkspaceMenuCommand.", "adaptee");
            }

            this.Name = adaptee.Name;
            // The display name is the command name itself; no separate label is looked up here.
            this.DisplayName = adaptee.Name;
            // When several attributes are present, only the first supplies the weight and the
            // group.
            this.ContextMenuWeight = workspaceMenuCommandAttributes.First().CommandWeight;
            this.ContextMenuGroup = workspaceMenuCommandAttributes.First().GroupName;
            // The group weight is derived from the group name, so "InfoGroup" gives 200.
            this.ContextMenuGroupWeight = this.GetWorkspaceMenuGroupWeight(workspaceMenuCommandAttributes.First().GroupName);
            this.RequiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(adaptee);
            // Every command adapted by this class is reported as a top-level command.
            this.IsTopLevelCommand = true;
            this.CreatingTypes = new List<CommandCreatingType>();
            // Each creating-types attribute is copied into a new CommandCreatingType. A command
            // without such attributes keeps the empty list.
            foreach (var commandCreatingType in CommandCreatingTypesAttribute.GetFromType(adaptee.GetType()))
            {
                this.CreatingTypes.Add(new CommandCreatingType
                                           { EntityTypeFullName = commandCreatingType.EntityTypeFullName, StereoTypeName = commandCreatingType.StereoTypeName });
            }
        }

        /// <summary>
        /// Maps the four known group names to 0, 100, 200 and 300. Any other name, including null,
        /// falls to the default of 400, the largest weight.
        /// </summary>
        private long GetWorkspaceMenuGroupWeight(string groupName)
        {
            switch (groupName)
            {
                case "TopicsGroup":
                    return 0L;
                case "BrowserGroup":
                    return 100L;
                case "InfoGroup":
                    return 200L;
                case "SettingsGroup":
                    return 300L;
                default:
                    return 400L;
            }
        }
    }
}
