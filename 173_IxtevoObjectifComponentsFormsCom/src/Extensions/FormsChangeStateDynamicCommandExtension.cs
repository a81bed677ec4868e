using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    /// <summary>
    /// This <see cref="IDynamicViewModelCommand"/> offers commands to change the selected state (enum value) of an element shown in a references control.
    /// </summary>
    /// <seealso cref="IDynamicViewModelCommandExtension"/>
    public class FormsChangeStateDynamicCommandExtension : IDynamicViewModelCommandExtension
    {
        /// <summary>
        /// The name of the command extension (The full name of its type).
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Gets the kind of the dynamic command (view model or element specific).
        /// </summary>
        /// <value>
        /// The dynamic command kind.
        /// </value>
        public CommandExtensionKind CommandExtensionKind
        {
            get { return CommandExtensionKind.RelationshipProperty; }
        }

        /// <summary>
        /// Gets the dynamic commands.
        /// </summary>
        /// <param name="contextViewModel">The context view model containing this property.</param>
        /// <param name="contextElementId">The entity ID of the context element.</param>
        /// <param name="currentStateId">The ID of the current state of the context element.</param>
        /// <returns>
        /// The list of dynamic commands to show in the context menu.
        /// </returns>
        /// <remarks>
        /// These infos are only needed for context specific commands (commands related to an element).
        /// </remarks>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId contextElementId, EntityId currentStateId)
        {
            
            // The element and state IDs are ignored; the commands depend only on the enum property
            // view model itself.
            return this.GetDynamicCommands(contextViewModel);
        }

        /// <summary>
        /// Gets the dynamic commands.
        /// </summary>
        /// <param name="contextViewModel">The context view model containing this property.</param>
        /// <returns>
        /// The list of dynamic commands to show in the context menu.
        /// </returns>
        /// <remarks>
        /// These infos are only needed for context specific commands (commands related to an element).
        /// </remarks>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel)
        {
            
            // Only enum properties get state commands; any other view model yields an empty list
            // rather than an error.
            var enumViewModel = contextViewModel as QueryEnumPropertyViewModel;

            if (enumViewModel == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // BuildDynamicCommandsForId is an iterator, so this try only covers creating the
            // sequence; exceptions raised while the menu enumerates it are not caught here.
            try
            {
                return this.BuildDynamicCommandsForId(enumViewModel);
            }
            catch (Exception e)
            {
                // A failure is reported to the error provider and the menu simply shows no state
                // commands.
                ErrorProvider.Instance.AddError(e);
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

        }

        /// <summary>
        /// Builds one command per selectable state other than the current one, ordered by position.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> BuildDynamicCommandsForId(QueryEnumPropertyViewModel enumViewModel)
        {
            // Drops the current state by key, then keeps only the first entry per display value,
            // so two states sharing a label such as two "Done" entries give one command.
            var accessibleStates = enumViewModel.AvailableValues
                .Where(cur => enumViewModel.SelectedValue == null || cur.Key != enumViewModel.SelectedValue.Key)
                .GroupBy(cur => cur.Value)
                .Select(group => { return group.First(); })
                .OrderBy(cur => cur.Position);

            // The query is deferred, so SelectedValue is read when the menu enumerates the
            // commands, not when this method is called.
            foreach (var accessibleState in accessibleStates)
            {
                // Also skips states whose display value equals the current one even when their key
                // differs, which the key filter above does not catch.
                if (enumViewModel.SelectedValue != null && enumViewModel.SelectedValue.Value != null && enumViewModel.SelectedValue.Value.Equals(accessibleState.Value))
                {
                    continue;
                }

                // States without an icon use the other constructor and the "EmptyState"
                // placeholder.
                if (accessibleState.Icon != null)
                {
                    yield return new DynamicViewModelCommand(
                        accessibleState.InstanceId.ToString(),
                        accessibleState.Value,
                        accessibleState.Icon,
                        (viewModel, context) =>
                        {
                            // Each lambda captures its own loop variable (foreach gives a fresh
                            // variable per iteration in C# 5 and later), so every command sets its
                            // own state.
                            enumViewModel.SelectedValue = accessibleState;
                        },
                        this);
                }
                else
                {
                    yield return new DynamicViewModelCommand(
                        accessibleState.InstanceId.ToString(),
                        accessibleState.Value,
                        (viewModel, context) =>
                        {
                            enumViewModel.SelectedValue = accessibleState;
                        },
                        "EmptyState",
                        this);
                }
            }
        }

        /// <summary>
        /// Determines whether the dynamic commands should be shown in context menu or not.
        /// </summary>
        /// <param name="contextViewModel">The context view model containing this property.</param>
        /// <returns>
        /// True if the dynamic commands should be shown in context menu.
        /// </returns>
        public bool ShowDynamicCommands(ViewModel contextViewModel)
        {
            // Commands appear only for enum properties nested directly in a relationship property
            // and never on revision view models, which are not editable.
            return contextViewModel != null && !contextViewModel.IsRevisionViewModel && contextViewModel is QueryEnumPropertyViewModel && contextViewModel.ParentViewModel is QueryRelationshipPropertyViewModel;
        }

        /// <summary>
        /// Gets a value indicating whether load of sub items should be done on demand indirect per <see cref="IDynamicViewModelCommand.GetSubCommands"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if to load menu items on demand; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// If <see cref="ShowDynamicCommands(ViewModel, EntityId, out string)"/> is available, loading process is only indirect invoked if on show returns true.
        /// </remarks>
        public bool LoadSubItemsLazy
        {
            // With lazy loading the sub-items are only built when the sub-menu opens, via
            // GetDynamicCommands.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether a sub-menu commands should be created.
        /// </summary>
        /// <value>
        /// <c>true</c> if create sub-menu commands; otherwise, <c>false</c>.
        /// </value>
        public bool CreateSubMenu
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the name of the sub-menu.
        /// </summary>
        /// <value>The name of the sub-menu.</value>
        public string SubMenuName
        {
            get { return LocalizationService.Localize("DynamicViewModelCommand_SubMenu_FormsChangeState"); }
        }

        /// <summary>
        /// Gets the command position in the context menu.
        /// </summary>
        /// <remarks>
        /// Works relative on existing static commands weighted as follows:
        /// -3: StructuralCommands Begin
        /// -2: NavigationCommands Begin
        /// -1: ManipulativeCommands Begin
        /// 1: ManipulativeCommands End
        /// 2: NavigationCommands End
        /// 3: StructuralCommands End
        /// </remarks>
        public int CommandPosition
        {
            // 1 places the command at the end of the manipulative commands, per the weights listed
            // above.
            get { return 1; }
        }

        /// <summary>
        /// Gets the message resource key to display, if LoadSubItemsLazy works indirect and no sub items are available.
        /// </summary>
        /// <value>
        /// The message resource key.
        /// </value>
        public string NoLazySubItemsMessage
        {
            // Resource key shown when the lazily loaded sub-menu turns out empty, for example when
            // the element has only one state.
            get { return "DynamicViewModelCommand_SubMenu_NoLazySubItemsMessage"; }
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string GroupName
        {
            get { return "ManipulativeCommands"; }
        }

        /// <summary>
        /// Gets the weight of this command inside the group.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        public long Weight
        {
            get { return 3; }
        }

        /// <summary>
        /// Gets the execution context in which the command is available.
        /// </summary>
        /// <value>
        /// The execution context.
        /// </value>
        public DynamicViewModelCommandExecutionContext ExecutionContext
        {
            get { return DynamicViewModelCommandExecutionContext.Entity; }
        }

        /// <summary>
        /// Gets a value indicating whether to show this command in context menu only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if to show in context menu only; otherwise, <c>false</c>.
        /// </value>
        public virtual bool ShowInContextMenu
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether to show this command in extended context menu only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if to show in extended context menu only; otherwise, <c>false</c>.
        /// </value>
        public virtual bool ShowInExtendedContextMenuOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the kind of the required access right for the context.
        /// </summary>
        /// <value>
        /// The kind of the required access right.
        /// </value>
        public virtual Ixtevo.RiaFramework.RiaAccessScopes.AccessKind ContextRequiredAccessKind
        {
            // Write access is required because each command changes the element's state.
            get { return Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write; }
        }

        /// <summary>
        /// Gets value indicating whether equality access kind check is required. True: equal, False: greater or equal.
        /// </summary>
        /// <value>
        /// <c>true</c> if required equality access kind check is required; otherwise, <c>false</c>.
        /// </value>
        public virtual bool RequiresEqualityAccessKindCheck
        {
            // False means any access kind greater than or equal to Write passes the check.
            get { return false; }
        }
    }
}
