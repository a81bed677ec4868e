using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// Provides the dynamic 'Run extension' commands for an element.
    /// Adds one command for every user-defined productline extension command that is not shown as a top-level command in the context menu.
    /// </summary>
    public class RunExtensionDynamicCommandExtension : IGenericDynamicViewModelCommandExtension
    {
        public string Name => this.GetType().FullName;

        /// <summary>
        /// Gets a <seealso cref="CommandExtensionKind"/>
        /// </summary>
        public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.Generic;

        /// <summary>
        /// Gets all available dynamic commands for a context view model.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="ViewModel"/> the request was made for.</param>
        /// <param name="devianceEntityId">The provided <see cref="EntityId"/> if not null.</param>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // A null id is allowed here; ShowDynamicCommands then falls back to the context view
            // model's own entity.
            if (!this.IsValidContext(contextViewModel, devianceEntityId))
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // The single id goes through as given, so a null id reaches the command cache as a
            // one-element list holding null.
            return this.InternallyGetDynamicCommands(contextViewModel, new List<EntityId>() { devianceEntityId });
        }

        /// <summary>
        /// Gets all available dynamic commands for a context view model.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="ViewModel"/> the request was made for.</param>
        /// <param name="devianceEntityIds"> An <see cref="System.Collections.Generic.IEnumerable{EntityId}" /> with all selected entities in the UI.</param>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // Each selected entity is checked on its own, so ids that fail the context rules are
            // dropped and do not hide commands for the others.
            var allContextSpecificEntities = devianceEntityIds.Where(dei => this.IsValidContext(contextViewModel, dei)).ToList();

            // An empty or fully filtered selection gives an empty list and skips the workspace
            // menu cache.
            if (!allContextSpecificEntities.Any())
            {
                return new List<DynamicViewModelCommand>();
            }

            return this.InternallyGetDynamicCommands(contextViewModel, allContextSpecificEntities);
        }

        /// <summary>
        /// Gets all available dynamic commands for a context view model.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="ViewModel"/> the request was made for.</param>
        /// <param name="devianceEntityIds"> An <see cref="IList{EntityId}" /> with all deviance instance entities that should be used to load extension commands for.</param>
        public IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
        {
            var extensionCmds = GetNotTopMostUserDefinedProductlineExtensionCommands(contextViewModel, devianceEntityIds);
            return this.BuildDynamicCommands(contextViewModel, extensionCmds);
        }

        private IEnumerable<UserDefinedProductlineExtensionCommand>
            GetNotTopMostUserDefinedProductlineExtensionCommands(ViewModel contextViewModel,
                IEnumerable<EntityId> devianceEntityIds)
        {
            // Commands shown as top-level entries in the context menu are left out, so the same
            // command does not also appear in this submenu.
            return ApplicationService.WorkspaceMenu.GetUserDefinedCommandsFromCache(contextViewModel, devianceEntityIds)
                .OfType<UserDefinedProductlineExtensionCommand>()
                .Where(cmd => !cmd.IsTopLevelCommandInContextMenu);
        }


        /// <summary>
        /// Builds an enumerable collection of DynamicViewModelCommand based on all available user-defined commands.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, IEnumerable<UserDefinedProductlineExtensionCommand> availableCommands)
        {
            IList<DynamicViewModelCommand> dynamicCommands = new List<DynamicViewModelCommand>();

            foreach (var extensionCmd in availableCommands)
            {
                // Each command uses its own deviance entity rather than the context id, so a
                // multi-selection can mix targets.
                var devianceId = extensionCmd.DevianceContextEntityId;

                // Without an icon the icon-name overload is used with an empty name, so the item
                // shows no icon.
                var command = extensionCmd.Icon != null ? new ProductlineExtensionDynamicViewModelCommand(extensionCmd.ExtensionCommandId.Id, GetUserDefinedCommandText(extensionCmd),
                        extensionCmd.Icon, extensionCmd, devianceId) : new ProductlineExtensionDynamicViewModelCommand(extensionCmd.ExtensionCommandId.Id, GetUserDefinedCommandText(extensionCmd), string.Empty, extensionCmd, devianceId);

                dynamicCommands.Add(command);
            }

            return dynamicCommands;
        }

        /// <summary>
        /// Resolution order: text for the current IETF language tag if it is not blank, then
        /// DisplayNameFallback if not empty, then Name.
        /// </summary>
        private string GetUserDefinedCommandText(IUserDefinedViewModelCommand userDefinedCommand)
        {
            var currentLanguageTag = LocalizationManager.Instance.CurrentCulture.IetfLanguageTag;
            if (userDefinedCommand.Localizations != null && userDefinedCommand.Localizations.TryGetValue(currentLanguageTag, out var name))
            {
                if (!string.IsNullOrWhiteSpace(name))
                {
                    return name;
                }
            }

            if (!string.IsNullOrEmpty(userDefinedCommand.DisplayNameFallback))
            {
                return userDefinedCommand.DisplayNameFallback;
            }

            return userDefinedCommand.Name;
        }

        private bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return this.ShowDynamicCommands(contextViewModel, devianceEntityId);
        }

        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // The explicit deviance id wins over the context entity; when both are null nothing is
            // shown.
            var prod = devianceEntityId ?? contextViewModel.EntityId;
            if (prod == null)
            {
                return false;
            }

            // State entities never get extension commands, whatever EntityType is set to.
            if (prod.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                return false;
            }


            // With the wildcard type "*", any entity whose super type is IElement passes. Anything
            // else must match EntityType exactly, so a non-element fails here while EntityType
            // stays "*".
            if (EntityType != "*" || prod.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                if (prod.EntityTypeId != EntityType)
                {
                    return false;
                }
            }

            if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(prod))
            {
                return false;
            }

            // The blacklist still applies after the type check, so an element type on the list is
            // refused.
            if (GetBlacklistedEntityTypes().Contains(prod.EntityTypeId))
            {
                return false;
            }

            // This is checked last because it queries the command cache. The submenu is hidden
            // when no nested extension command applies to the entity.
            if (!GetNotTopMostUserDefinedProductlineExtensionCommands(contextViewModel, new EntityId[] { prod }).Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the EntityTypeId of context entity it supports e.g "Ixtevo.Objectif.Components.EntityComponent.Entities.IAttribute".
        /// </summary>
        public string EntityType { get; } = "*";

        /// <summary>
        /// Gets the <see cref="DynamicViewModelCommandExecutionContext"/>
        /// </summary>
        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Workspace;

        /// <summary>
        /// Gets a list of supported context view model types for the extension.
        /// </summary>
        public IList<string> GetContextViewModelTypes()
        {
            // An empty array means no context view model type is listed.
            return new string[0];
        }

        /// <summary>
        /// Gets a list of not supported entity types.
        /// </summary>
        public IList<string> GetBlacklistedEntityTypes()
        {
            return CoreViewDatas.Constants.ExtensionBlacklistedEntityTypes.EntitiesOrWrappers;
        }

        /// <summary>
        /// Gets the group name of the dynamic commands group.
        /// </summary>
        public string GroupName => "ProductlineExtensionDynamicCommands";

        /// <summary>
        /// Gets the context menu group key of the dynamic commands group.
        /// </summary>
        public string ContextMenuGroupKey => "DynamicExtensionGroup_RunExtension";

        /// <summary>
        /// Gets the context menu name of the dynamic commands group for the reference target.
        /// </summary>
        public string SubMenuName => LocalizationService.Localize("DynamicMenuHeader_RunExtension");

        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // When the deviance entity differs from the context entity, ignoring version, the
            // header names the deviance type instead. For example, "...Entities.IAttribute" is
            // shown as "IAttribute". A null context entity always takes this branch.
            if (contextViewModel.EntityId == null || !contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId))
            {
                // Deviance: Add group to the parent entity instead of using the context menu group
                return string.Format(this.DevianceSubMenuName, devianceEntityId.EntityTypeId.Split('.').Last());
            }
            else
            {
                return this.SubMenuName;
            }
        }

        public string DevianceSubMenuName => LocalizationService.Localize("DynamicMenuHeader_RunExtensionDeviance");

        public string GetSubMenuIconName()
        {
            return "RunExtension";
        }

        /// <summary>
        /// When true, a command is shown in context menu.
        /// </summary>
        public bool ShowInContextMenu => true;
        /// <summary>
        /// Virtual so derived extensions can limit the commands to the extended context menu.
        /// </summary>
        public virtual bool ShowInExtendedContextMenuOnly => false;

        /// <summary>
        /// Gets the required <see cref="Ixtevo.RiaFramework.RiaAccessScopes.AccessKind"/>.
        /// </summary>
        public AccessKind ContextRequiredAccessKind => AccessKind.Write;

        /// <summary>
        /// Gets a value whether check the ContextRequiredAccessKind equal access. 
        /// </summary>
        public bool RequiresEqualityAccessKindCheck => false;

        /// <summary>
        /// Gets a value whether create a sub menu or not.
        /// It's used for UserDefinedCommand as well if they have visible supported context types.
        /// If a user defined command's visible supported context types are empty then a submenu is created automatically.
        /// </summary>
        public bool CreateSubMenu => true;

        /// <summary>
        /// Gets a value whether SupportSharedGroup is enabled or not.
        /// </summary>
        public bool SupportSharedContextMenuGroup => true;

        /// <summary>
        /// Gets a value whether the sub items are loaded on demand or not.
        /// </summary>
        public bool LoadSubItemsLazy => true;

        /// <summary>
        /// Gets the message given when no sub items are available.
        /// </summary>
        public string NoLazySubItemsMessage => "DynamicCommand_Message_NoExtensions";

        /// <summary>
        /// Gets the command position.
        /// </summary>
        public int CommandPosition => 2;

        /// <summary>
        /// Gets weight for multiple weight sorting.
        /// </summary>
        public long Weight => 2;
    }
}
