/*
 * Builds WPF context menus for view models when a configured routed event fires, in two phases.
 * First, GenerateContextMenu gathers four kinds of commands: the view model's own commands,
 * dynamic extensions, generic dynamic extensions paired with entities, and user-defined commands.
 * It filters them and writes one node per command into a new XmlDocument, grouped as the source
 * configuration says and sorted by Weight. Second, RefreshContextMenuItems walks that document and
 * turns each node into a MenuItem, adding separators and optional submenus; extension submenus
 * fill on a background task when first opened. A ViewModelCommandsInfo instance carries the same
 * command lists through both phases, because menu items are found again by matching node names and
 * entity hash codes against those lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using System.Xml;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagramXamlView;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;

using Infragistics.Controls.Grids;

using System.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Hosts attached properties and static helpers. Every menu-building member is static, so menus
    /// for all elements share the key-press flag, the items lock and the logger.
    /// </summary>
    public class ContextMenuExtension : DependencyObject, INotifyPropertyChanged
    {
        #region ViewModelCommandInfo

        /// <summary>
        /// Pairs one generic dynamic extension with one entity it applies to. The same extension
        /// appears once for each context entity whose ShowDynamicCommands check passed.
        /// </summary>
        public class GenericDynamicViewModelCommandInfo
        {
            public IGenericDynamicViewModelCommandExtension Command { get; set; }

            public EntityId EntityId { get; set; }
        }

        #endregion ViewModelCommandInfo

        #region ContextMenuItemStyles

        /// <summary>
        /// Styles resolved once per menu build in RefreshContextMenuItems and handed to every item
        /// factory below.
        /// </summary>
        private class ContextMenuItemStyles
        {
            public Style ContextMenuItemStyle { get; set; }

            public Style DynamicCommandIconStyle { get; set; }

            public Style DynamicCommandSubMenuStyle { get; set; }
        }

        #endregion ContextMenuItemStyles

        #region ViewModelCommandsInfo

        /// <summary>
        /// Carries the collected commands from the XML-building phase to the menu-item phase. Both
        /// phases must see the same lists, because menu items are created by looking up node names
        /// and entity hashes in these lists.
        /// </summary>
        public class ViewModelCommandsInfo
        {
            public ViewModel CommandContext { get; set; }
            public List<IViewModelCommand> CommandsSource { get; set; }
            /// <summary>
            /// Starts empty and gets each view model command that AddCommands placed in the result
            /// XML; CreateCommandMenuItem searches only this list.
            /// </summary>
            public List<IViewModelCommand> FilteredCommandsSource { get; set; }
            public List<IDynamicViewModelCommandExtension> DynamicExtensions { get; set; }
            public List<GenericDynamicViewModelCommandInfo> GenericDynamicExtensions { get; set; }
            public List<IUserDefinedViewModelCommand> UserDefinedCommandsSource { get; set; }
            /// <summary>
            /// When true, generic commands need IsAvailableInDialogs="true" on their configuration
            /// node, and user-defined commands are left out entirely.
            /// </summary>
            public bool CheckGenericCommandSupportsDialogContext { get; set; }
        }

        /// <summary>
        /// Marker attribute names. The Append methods write them on command nodes, and
        /// InsertContextCommand reads them back to choose which factory builds the MenuItem.
        /// </summary>
        private const string IS_DYNAMIC_EXTENSION_ATTRIBUTE = "IsDynamicExtension";
        private const string IS_GENERIC_DYNAMIC_EXTENSION_ATTRIBUTE = "IsGenericDynamicExtension";
        private const string IS_GENERIC_DYNAMIC_COMMAND_GROUP_ATTRIBUTE = "IsGenericDynamicExtensionCommandGroup";
        private const string IS_USER_DEFINED_COMMAND_ATTRIBUTE = "IsUserDefinedCommand";
        private const string WEIGHT_ATTRIBUTE = "Weight";
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ContextMenuExtension));

        #endregion ViewModelCommandsInfo

        #region DependencyProperties

        #region ContextMenuItemStyle

        /// <summary>
        /// Style for plain command items. It is also the fallback for dynamic command items when
        /// the DynamicCommandMenuItemStyle resource is missing.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemStyleProperty =
            DependencyProperty.RegisterAttached("ContextMenuItemStyle",
                typeof(Style),
                typeof(ContextMenuExtension),
                new UIPropertyMetadata(null));

        public static Style GetContextMenuItemStyle(DependencyObject obj)
        {
            return (Style)obj.GetValue(ContextMenuItemStyleProperty);
        }

        public static void SetContextMenuItemStyle(DependencyObject obj, Style value)
        {
            obj.SetValue(ContextMenuItemStyleProperty, value);
        }

        #endregion ContextMenuItemStyle

        #region FilterGenericCommandsNotAllowedInDialog

        /// <summary>
        /// Read by the opening handler and passed on as filterGenericCommandsNotAllowedInDialog,
        /// which turns on CheckGenericCommandSupportsDialogContext.
        /// </summary>
        public static readonly DependencyProperty FilterGenericCommandsNotAllowedInDialogProperty =
            DependencyProperty.RegisterAttached("FilterGenericCommandsNotAllowedInDialog",
                typeof(bool),
                typeof(ContextMenuExtension),
                new PropertyMetadata(false));

        public static bool GetFilterGenericCommandsNotAllowedInDialog(DependencyObject obj)
        {
            return (bool)obj.GetValue(FilterGenericCommandsNotAllowedInDialogProperty);
        }

        public static void SetFilterGenericCommandsNotAllowedInDialog(DependencyObject obj, bool value)
        {
            obj.SetValue(FilterGenericCommandsNotAllowedInDialogProperty, value);
        }

        #endregion FilterGenericCommandsNotAllowedInDialog

        #region MultiSelectionEnabled

        /// <summary>
        /// Defaults to true. When false, GetContextViewModels returns only the clicked view model
        /// and ignores the selection.
        /// </summary>
        public static readonly DependencyProperty MultiSelectionEnabledProperty =
            DependencyProperty.RegisterAttached("MultiSelectionEnabled",
                typeof(bool),
                typeof(ContextMenuExtension),
                new UIPropertyMetadata(true));

        public static bool GetMultiSelectionEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(MultiSelectionEnabledProperty);
        }

        public static void SetMultiSelectionEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(MultiSelectionEnabledProperty, value);
        }

        #endregion MultiSelectionEnabled

        #region ContextStereoType

        public static readonly DependencyProperty ContextStereoTypeNameProperty =
            DependencyProperty.RegisterAttached("ContextStereoTypeName",
                typeof(string),
                typeof(ContextMenuExtension),
                new FrameworkPropertyMetadata(null));

        public static string GetContextStereoTypeName(DependencyObject obj)
        {
            return (string)obj.GetValue(ContextStereoTypeNameProperty);
        }

        public static void SetContextStereoTypeName(DependencyObject obj, string value)
        {
            obj.SetValue(ContextStereoTypeNameProperty, value);
        }

        #endregion ContextStereoType

        #region ContextMenuConfiguration

        /// <summary>
        /// Source configuration holding Group and ContextMenuCommand nodes. The selection-based
        /// GenerateContextMenu returns null when this is not set.
        /// </summary>
        public static readonly DependencyProperty ContextMenuConfigurationProperty =
            DependencyProperty.RegisterAttached("ContextMenuConfiguration",
                typeof(XmlDocument),
                typeof(ContextMenuExtension),
                new FrameworkPropertyMetadata(null));

        public static XmlDocument GetContextMenuConfiguration(DependencyObject obj)
        {
            return (XmlDocument)obj.GetValue(ContextMenuConfigurationProperty);
        }

        public static void SetContextMenuConfiguration(DependencyObject obj, XmlDocument value)
        {
            obj.SetValue(ContextMenuConfigurationProperty, value);
        }

        /// <summary>
        /// Builds a new configuration with the four Add steps, in this order, and then sorts it by
        /// Weight. The source configuration provides group and command prototypes.
        /// </summary>
        private static XmlDocument BuildXmlConfiguration(string contextStereoTypeHierarchy, XmlNode sourceXmlConfiguration, ViewModelCommandsInfo commandsInfo)
        {
            XmlNode rootNode;
            XmlDocument targetDocument = XmlConfigurationHelpers.PrepareResultConfigGroups(out rootNode, "ContextMenuConfiguration", "ContextMenuGroups");
            XmlNode defaultGroup = GetGroupNode(targetDocument, "Default");

            // An exception in any step is logged as a warning, and the nodes added so far are
            // kept. Any steps after the failing one do not run, so the menu comes out partly
            // filled rather than not at all.
            try
            {
                AddCommands(targetDocument, sourceXmlConfiguration, defaultGroup, rootNode, commandsInfo, contextStereoTypeHierarchy);
                AddDynamicExtensions(targetDocument, sourceXmlConfiguration, defaultGroup, rootNode, commandsInfo);
                AddGenericDynamicExtensions(targetDocument, sourceXmlConfiguration, defaultGroup, rootNode, commandsInfo);
                AddUserDefinedCommands(targetDocument, sourceXmlConfiguration, defaultGroup, rootNode, commandsInfo);
            }
            catch (Exception e)
            {
                _logger.Warn(e.Message, e);
            }

            // Sorts numerically on the Weight attribute, so the order nodes were appended in does
            // not decide the order of items in the menu.
            XmlConfigurationHelpers.SortXml(targetDocument.DocumentElement, WEIGHT_ATTRIBUTE, XmlDataType.Number, Thread.CurrentThread.CurrentUICulture);
            return targetDocument;
        }

        /// <summary>
        /// Non-shared extensions get one command node per extension and entity. Shared-group
        /// extensions get one group-command node per ContextMenuGroupKey, and that node later
        /// expands into a single lazily filled submenu.
        /// </summary>
        private static void AddGenericDynamicExtensions(XmlDocument targetDocument, XmlNode sourceXmlConfiguration, XmlNode defaultGroup, XmlNode rootNode, ViewModelCommandsInfo commandsInfo)
        {
            XmlNode lastTargetNode = rootNode;

            // The node name is the extension's runtime type full name.
            // CreateGenericDynamicExtensionMenuItem matches on that name together with the
            // EntityId hash.
            foreach (GenericDynamicViewModelCommandInfo dynamicExtension in commandsInfo.GenericDynamicExtensions.Where((ex) => !ex.Command.SupportSharedContextMenuGroup))
            {
                string commandName = dynamicExtension.Command.GetType().FullName;
                string dynamicGroupName = dynamicExtension.Command.GroupName;
                if (IsCommandAvailableInFunctionalScopes(commandName, dynamicExtension.EntityId.StereoTypeId))
                {
                    XmlNode commandGroup = GetGenericDynamicTargetGroup(targetDocument, sourceXmlConfiguration, rootNode, lastTargetNode, dynamicGroupName);
                    AppendGenericDynamicCommand(targetDocument, commandGroup, dynamicExtension.EntityId, commandName, dynamicExtension.Command.Weight);

                    // Every call to GetGenericDynamicTargetGroup therefore receives rootNode as
                    // its target node.
                    lastTargetNode = rootNode;
                }
            }

            // Extensions that share a ContextMenuGroupKey are grouped across all entities, so two
            // extensions with the key "Export", on three entities, yield one node.
            foreach (IGrouping<string, GenericDynamicViewModelCommandInfo> group in
                    commandsInfo.GenericDynamicExtensions.Where(ex => ex.Command.SupportSharedContextMenuGroup).GroupBy((ex) => ex.Command.ContextMenuGroupKey))
            {
                // The group node takes its weight and group from the lowest-weight member. With
                // weights 30, 10 and 20, the 10 decides the node's position in the menu.
                GenericDynamicViewModelCommandInfo genericDynamicSubGroup =
                    (from cmd in @group
                     orderby cmd.Command.Weight
                     select cmd).FirstOrDefault();

                if (genericDynamicSubGroup != null)
                {
                    string dynamicGroupName = genericDynamicSubGroup.Command.GroupName;
                    string commandName = genericDynamicSubGroup.Command.ContextMenuGroupKey;
                    // Here the functional-scope check uses the extension's Name, whereas the
                    // non-shared loop above uses the type full name.
                    if (IsCommandAvailableInFunctionalScopes(genericDynamicSubGroup.Command.Name, genericDynamicSubGroup.EntityId.StereoTypeId))
                    {
                        XmlNode commandGroup = GetGenericDynamicTargetGroup(targetDocument, sourceXmlConfiguration, rootNode, lastTargetNode, dynamicGroupName);
                        AppendGenericDynamicCommandGroup(targetDocument, commandGroup, commandName, genericDynamicSubGroup.Command.Weight);
                        lastTargetNode = rootNode;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one IsDynamicExtension node per extension that passes the scope check. These nodes
        /// carry no EntityId, because the extensions act on the context view model itself.
        /// </summary>
        private static void AddDynamicExtensions(XmlDocument targetDocument, XmlNode sourceXmlConfiguration, XmlNode defaultGroup, XmlNode rootNode, ViewModelCommandsInfo commandsInfo)
        {
            XmlNode lastTargetNode = rootNode;

            foreach (IDynamicViewModelCommandExtension dynamicExtension in commandsInfo.DynamicExtensions)
            {
                string commandName = dynamicExtension.GetType().FullName;
                string dynamicGroupName = dynamicExtension.GroupName;
                // An extension that implements IFunctionalScopeAvailabilityHandler decides for
                // itself. Any other extension is checked against the hidden command names for the
                // context entity's stereo type.
                if (dynamicExtension is IFunctionalScopeAvailabilityHandler functionalScopeHandler)
                {
                    if (!functionalScopeHandler.IsAvailableInFunctionalScopes(commandsInfo.CommandContext))
                    {
                        continue;
                    }
                }
                else if (!IsCommandAvailableInFunctionalScopes(commandName, commandsInfo.CommandContext.EntityId.StereoTypeId))
                {
                    continue;
                }
                XmlNode commandGroup = GetGenericDynamicTargetGroup(targetDocument, sourceXmlConfiguration, rootNode, lastTargetNode, dynamicGroupName);
                // A null entity id makes AppendGenericDynamicCommand mark the node
                // IsDynamicExtension instead of IsGenericDynamicExtension.
                AppendGenericDynamicCommand(targetDocument, commandGroup, null, commandName, dynamicExtension.Weight);

                lastTargetNode = rootNode;
            }
        }

        /// <summary>
        /// Adds one node per user-defined command that passes visibility, access-kind,
        /// functional-scope and create-availability checks, keyed by the command's deviance context
        /// entity.
        /// </summary>
        private static void AddUserDefinedCommands(XmlDocument targetDocument, XmlNode sourceXmlConfiguration, XmlNode defaultGroup, XmlNode rootNode, ViewModelCommandsInfo commandsInfo)
        {
            if (commandsInfo.CheckGenericCommandSupportsDialogContext)
            {
                return; // user defined commands are not allowed for dialogs (at least at the moment)
            }
            XmlNode lastTargetNode = rootNode;

            foreach (IUserDefinedViewModelCommand userDefinedCommand in commandsInfo.UserDefinedCommandsSource)
            {
                if (!userDefinedCommand.IsVisible(commandsInfo.CommandContext)) continue;

                string commandName = userDefinedCommand.Name;
                string commandGroupName = userDefinedCommand.ContextMenuGroupName;
                // Each check below drops the command silently; there is no logging, so a missing
                // item means one of these returned false.
                if (!userDefinedCommand.DevianceContextEntityId.HasContextRequiredAccessKindToExecuteCommand(userDefinedCommand)) continue;

                if (!IsCommandAvailableInFunctionalScopes(commandName, userDefinedCommand.DevianceContextEntityId.StereoTypeId)) continue;

                if (!ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(userDefinedCommand.CommandCreatingTypes)) continue;

                // Runs only when GetGenericDynamicTargetGroup has to create the group. The new
                // group gets AllowSubMenu="false", which InsertContextCommand reads when deciding
                // whether to fold commands into a submenu.
                Action<XmlNode> setupDefaultGroupNode = (defaultGroupNode) =>
                {
                    if (defaultGroupNode is XmlElement defaultGroupNodeElement)
                    {
                        defaultGroupNodeElement.SetAttribute("AllowSubMenu", "false");
                    }
                };
                XmlNode userDefinedCommandGroup = GetGenericDynamicTargetGroup(targetDocument, sourceXmlConfiguration, rootNode, lastTargetNode, commandGroupName, setupDefaultGroupNode);
                AppendUserDefinedCommand(targetDocument, userDefinedCommandGroup, userDefinedCommand.DevianceContextEntityId, commandName, userDefinedCommand.Weight);

                lastTargetNode = rootNode;
            }
        }

        /// <summary>
        /// Returns the group node in the target document that a dynamic command should go under.
        /// The group is created and nested under its parent group first, if needed.
        /// </summary>
        private static XmlNode GetGenericDynamicTargetGroup(XmlDocument targetDocument, XmlNode sourceXmlConfiguration, XmlNode rootNode, XmlNode targetNode, string targetGroupName, Action<XmlNode> setupDefaultGroupNode = null)
        {
            XmlNode targetGroup = null;
            // A group already copied into the target wins over the source configuration's
            // prototype. GetGroupNode searches the whole document in either case.
            XmlNode genericDynamicExtensionGroupNode = GetGroupNode(targetDocument, targetGroupName) ?? GetGroupNode(sourceXmlConfiguration, targetGroupName);
            if (genericDynamicExtensionGroupNode == null)
            {
                // Group name unknown in both documents: a new Group node is created, and only in
                // this case does the setup callback run.
                XmlConfigurationHelpers.CreateNodeFromPrototype(targetDocument, targetNode, "Group", "Name", targetGroupName, out genericDynamicExtensionGroupNode);
                if (setupDefaultGroupNode != null)
                {
                    setupDefaultGroupNode(genericDynamicExtensionGroupNode);
                }
            }
            // A Group attribute names the parent group. The parent is ensured under targetNode,
            // and the parent then becomes the place the group itself is ensured under.
            if (genericDynamicExtensionGroupNode.Attributes["Group"] != null)
            {
                string genericDynamicExtensionGroup = genericDynamicExtensionGroupNode.Attributes["Group"].Value;
                XmlNode genericDynamicExtensionGroupNodeToAppendTo = GetGroupNode(targetDocument, genericDynamicExtensionGroup) ?? GetGroupNode(sourceXmlConfiguration, genericDynamicExtensionGroup);

                XmlConfigurationHelpers.EnsureNodeExists(targetDocument, targetNode, genericDynamicExtensionGroupNodeToAppendTo, "Group", "Name", out targetNode);
            }
            else
            {
                targetNode = rootNode;
            }
            // Gives back the group node that lives in the target document, which is the node
            // command elements get appended to.
            XmlConfigurationHelpers.EnsureNodeExists(targetDocument, targetNode, genericDynamicExtensionGroupNode, "Group", "Name", out targetGroup);

            return targetGroup;
        }

        /// <summary>
        /// The node's Name is the ContextMenuGroupKey, which CreateGenericDynamicSubGroupMenuItem
        /// later uses to gather the extensions that share it.
        /// </summary>
        private static XmlNode AppendGenericDynamicCommandGroup(XmlDocument targetDocument, XmlNode targetGroup, string commandName, long weight)
        {
            XmlElement commandElement = targetDocument.CreateNode(XmlNodeType.Element, "ContextMenuCommand", "") as XmlElement;
            commandElement.SetAttribute("Name", commandName);
            commandElement.SetAttribute(WEIGHT_ATTRIBUTE, weight.ToString(CultureInfo.InvariantCulture));
            commandElement.SetAttribute(IS_GENERIC_DYNAMIC_COMMAND_GROUP_ATTRIBUTE, "true");
            XmlConfigurationHelpers.ImportAndAppendNodeToParentNode(targetDocument, targetGroup, commandElement);
            return commandElement;
        }

        /// <summary>
        /// The weight is written with the invariant culture so that GetWeight and SortXml read it
        /// back as a plain integer string.
        /// </summary>
        private static void AppendGenericDynamicCommand(XmlDocument targetDocument, XmlNode targetGroup, EntityId genericCommandEntityId, string commandName, long weight)
        {
            XmlElement commandElement = targetDocument.CreateNode(XmlNodeType.Element, "ContextMenuCommand", "") as XmlElement;
            commandElement.SetAttribute("Name", commandName);
            commandElement.SetAttribute(WEIGHT_ATTRIBUTE, weight.ToString(CultureInfo.InvariantCulture));
            if (genericCommandEntityId != null)
            {
                commandElement.SetAttribute(IS_GENERIC_DYNAMIC_EXTENSION_ATTRIBUTE, "true");
                // Only the version-independent hash of the entity is stored. The renderer compares
                // this integer, so two ids that differ only by version map to the same node.
                commandElement.SetAttribute("EntityId", genericCommandEntityId.GetHashCodeIgnoreVersion().ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                commandElement.SetAttribute(IS_DYNAMIC_EXTENSION_ATTRIBUTE, "true");
            }
            XmlConfigurationHelpers.ImportAndAppendNodeToParentNode(targetDocument, targetGroup, commandElement);
        }

        /// <summary>
        /// Same shape as a generic dynamic command node, but flagged IsUserDefinedCommand. An
        /// EntityId is always written, so the command must have a deviance context entity.
        /// </summary>
        private static void AppendUserDefinedCommand(XmlDocument targetDocument, XmlNode targetGroup, EntityId genericCommandEntityId, string commandName, long weight)
        {
            XmlElement commandElement = targetDocument.CreateNode(XmlNodeType.Element, "ContextMenuCommand", "") as XmlElement;
            commandElement.SetAttribute("Name", commandName);
            commandElement.SetAttribute(WEIGHT_ATTRIBUTE, weight.ToString(CultureInfo.InvariantCulture));
            commandElement.SetAttribute(IS_USER_DEFINED_COMMAND_ATTRIBUTE, "true");
            commandElement.SetAttribute("EntityId", genericCommandEntityId.GetHashCodeIgnoreVersion().ToString(CultureInfo.InvariantCulture));
            XmlConfigurationHelpers.ImportAndAppendNodeToParentNode(targetDocument, targetGroup, commandElement);
        }

        /// <summary>
        /// Copies the configuration node of each visible, available view model command into the
        /// target, under its configured group and parent group. Every command that gets a node is
        /// recorded in FilteredCommandsSource for the item phase.
        /// </summary>
        private static void AddCommands(XmlDocument targetDocument, XmlNode sourceXmlConfiguration, XmlNode defaultGroup, XmlNode rootNode, ViewModelCommandsInfo commandsInfo, string contextStereoTypeHierarchy)
        {
            XmlNode lastTargetNode = rootNode;

            // Grouped by Name, so several instances with one name (for example, generic commands
            // for different entities) are handled together by the break at the end.
            foreach (IGrouping<string, IViewModelCommand> commandGroup in commandsInfo.CommandsSource.GroupBy((cmd) => cmd.Name))
            {
                foreach (IViewModelCommand viewModelCommand in commandGroup)
                {
                    // Product configuration and visibility are checked first and cheaply; the
                    // context, scope and create-type checks below consult caches and the
                    // configuration provider.
                    if (!viewModelCommand.IsAvailableInProductConfiguration()) continue;
                    if (!viewModelCommand.IsVisible(commandsInfo.CommandContext)) continue;

                    // IsCommandAvailableInContext returns bool?, and only an explicit true passes,
                    // so a null (no stereo type said anything) hides the command.
                    if (IsCommandAvailableInContext(commandsInfo.CommandContext, viewModelCommand, contextStereoTypeHierarchy) == true
                        && IsCommandAvailableInFunctionalScopes(viewModelCommand)
                        && ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute.GetFromObject(viewModelCommand)))
                    {
                        string commandName = viewModelCommand.Name;
                        // Looks the command up by Name anywhere in the source configuration. The
                        // first match in document order is used.
                        XmlNode commandNode = sourceXmlConfiguration.SelectSingleNode(String.Format("//ContextMenuCommand[@Name='{0}']", commandName));
                        if (commandNode == null)
                        {
                            // Commands the configuration does not mention are placed into the
                            // Default group by the helper, and the group resolution below is
                            // skipped.
                            XmlConfigurationHelpers.CreateContextCommandInGroup(viewModelCommand, targetDocument, commandName, defaultGroup);
                            continue;
                        }

                        // The entity hash is written before the node is appended, so that the node
                        // in the result identifies this instance. CreateCommandMenuItem needs it
                        // to tell apart same-named commands for different entities.
                        if (viewModelCommand is IGenericViewModelCommand)
                        {
                            ((XmlElement)commandNode).SetAttribute("EntityId",
                                                                   ((GenericViewModelCommand)viewModelCommand).DevianceContextEntityId.GetHashCodeIgnoreVersion()
                                                                                                              .ToString(CultureInfo.InvariantCulture));
                            // In dialog context, a generic command is kept only if its
                            // configuration node sets IsAvailableInDialogs to true. A missing
                            // attribute counts as false.
                            if (commandsInfo.CheckGenericCommandSupportsDialogContext &&
                                !GetBoolValue(commandNode, "IsAvailableInDialogs"))
                            {
                                continue;
                            }
                        }

                        // Configured commands must have a Group attribute; its value is the name
                        // of the group node to place the command in.
                        string commandNodeGroup = commandNode.Attributes["Group"].Value;
                        XmlNode commandGroupNode = GetGroupNode(targetDocument, commandNodeGroup) ??
                                                   GetGroupNode(sourceXmlConfiguration, commandNodeGroup);
                        // A group named by a command but missing from both documents is created
                        // directly under rootNode.
                        if (commandGroupNode == null)
                        {
                            XmlConfigurationHelpers.CreateNodeFromPrototype(targetDocument, rootNode,
                                                                            "Group", "Name",
                                                                            commandNodeGroup, out commandGroupNode);
                        }

                        // Group nesting is two levels deep here: the parent group under rootNode,
                        // then the command's group under that parent.
                        if (commandGroupNode.Attributes["Group"] != null)
                        {
                            string commandGroupNodeGroup = commandGroupNode.Attributes["Group"].Value;
                            XmlNode parentGroup = GetGroupNode(targetDocument, commandGroupNodeGroup) ??
                                                  GetGroupNode(sourceXmlConfiguration, commandGroupNodeGroup);
                            XmlConfigurationHelpers.EnsureNodeExists(targetDocument, rootNode, parentGroup,
                                                    "Group", "Name", out lastTargetNode);
                        }
                        else
                        {
                            lastTargetNode = rootNode;
                        }

                        XmlNode targetGroup = null;
                        // The command's group is ensured under the parent chosen above, and then
                        // the command node is appended into it.
                        XmlConfigurationHelpers.EnsureNodeExists(targetDocument, lastTargetNode, commandGroupNode, "Group", "Name", out targetGroup);
                        XmlConfigurationHelpers.ImportAndAppendNodeToParentNode(targetDocument, targetGroup, commandNode);

                        lastTargetNode = rootNode;
                        // Recorded only after a node was added. CreateCommandMenuItem can only
                        // resolve commands found in this list.
                        commandsInfo.FilteredCommandsSource.Add(viewModelCommand);

                        // Without the attribute, only the first passing instance of a name is
                        // kept. For example, three "Open" generic commands for entities A, B and C
                        // yield only A's item.
                        if (!GenericCommandContextMenuBehaviorAttribute.AllowsMultipleInstancesForSameType(viewModelCommand))
                        {
                            // avoid that commands are added multiple times for the same entity type
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the configuration provider about each stereo type in the context hierarchy and, for
        /// generic commands, in the command entity's hierarchy. The answers are folded into one
        /// bool?, where null means no stereo type gave an answer.
        /// </summary>
        private static bool? IsCommandAvailableInContext(ViewModel commandContext, IViewModelCommand viewModelCommand, string contextStereoTypeNameOrHierarchy)
        {
            bool? isCommandVisibleInContext = null;

            // A value containing '|' is treated as a hierarchy of stereo type names, and each
            // level is asked in turn.
            if (contextStereoTypeNameOrHierarchy != null
                && contextStereoTypeNameOrHierarchy.Contains('|'))
            {
                string[] stereoTypeNames = contextStereoTypeNameOrHierarchy.Split('|');
                foreach (string stereoTypeName in stereoTypeNames)
                {
                    bool? tmpResult = isCommandVisibleInContext;
                    bool? currentParentResult = ContextMenuConfigurationProvider.IsCommandAvailableInContext(commandContext, stereoTypeName, viewModelCommand);

                    // Once true, the result stays true. From null, only a true answer changes it.
                    // From false, the next answer replaces it, even with null. Example for levels
                    // A|B|C answering null, true, false: null, then true, then still true.
                    isCommandVisibleInContext = tmpResult == true || !(currentParentResult == true || tmpResult != null)
                        ? tmpResult
                        : currentParentResult;
                }
            }
            else
            {
                // A single name, or null, is passed on to the provider as it is.
                isCommandVisibleInContext = ContextMenuConfigurationProvider.IsCommandAvailableInContext(commandContext, contextStereoTypeNameOrHierarchy, viewModelCommand);
            }

            // Generic commands also take into account the stereo type hierarchy of the entity they
            // act on, combined with the result so far by the same rule.
            if (viewModelCommand is IGenericViewModelCommand)
            {
                var commandStereoTypeHiearchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(((IGenericViewModelCommand)viewModelCommand).DevianceContextEntityId.StereoTypeId);
                // A missing hierarchy in the cache gives an empty list, which leaves the context
                // result unchanged.
                List<string> genericCommandStereoTypeHiearchy = commandStereoTypeHiearchy?.Split('|')?.ToList() ?? new List<string>();
                foreach (string stereoTypeName in genericCommandStereoTypeHiearchy)
                {
                    bool? tmpResult = isCommandVisibleInContext;
                    bool? currentParentResult = ContextMenuConfigurationProvider.IsCommandAvailableInContext(commandContext, stereoTypeName, viewModelCommand);

                    isCommandVisibleInContext = tmpResult == true || !(currentParentResult == true || tmpResult != null)
                        ? tmpResult
                        : currentParentResult;
                }
            }

            return isCommandVisibleInContext;
        }
        /// <summary>
        /// Non-generic commands are never hidden by functional scope. Generic ones are checked
        /// against their deviance context entity's stereo type.
        /// </summary>
        private static bool IsCommandAvailableInFunctionalScopes(IViewModelCommand viewModelCommand)
        {
            if (!(viewModelCommand is IGenericViewModelCommand))
            {
                return true;
            }
            EntityId commandContext = ((IGenericViewModelCommand)viewModelCommand).DevianceContextEntityId;
            return IsCommandAvailableInFunctionalScopes(viewModelCommand.Name, commandContext.StereoTypeId);
        }

        /// <summary>
        /// A command is hidden when its exact name appears in the cached hidden names for that
        /// stereo type. The comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool IsCommandAvailableInFunctionalScopes(string commandName, string contextStereoTypeId)
        {
            IEnumerable<string> hiddenCommandNames = ApplicationService.WorkspaceMenu.GetHiddenFunctionalScopeCommandNamesFromCache(contextStereoTypeId);
            return !hiddenCommandNames.Contains(commandName);
        }
        #endregion ContextMenuConfiguration

        #region DUPLICATES

        /// <summary>
        /// Walks the configuration tree and logs a warning for every set of sibling groups, or
        /// sibling commands, that share a Weight. Returns true when any level has such a set.
        /// </summary>
        private static bool CheckForDuplicates(XmlNode parentNode)
        {
            bool containsDuplicates = false;

            IEnumerable<XmlNode> childGroupNodes = parentNode.SelectNodes("./Group").OfType<XmlNode>();
            IEnumerable<XmlNode> childCommandNodes = parentNode.SelectNodes("./ContextMenuCommand").OfType<XmlNode>();

            // Nodes without a Weight fall under the null key, so two unweighted siblings are also
            // reported. A non-integer Weight makes GetWeight throw.
            IEnumerable<IGrouping<int?, XmlNode>> groupWithSameWeight = childGroupNodes.GroupBy((d) => GetWeight(d));
            IEnumerable<IGrouping<int?, XmlNode>> commandsWithSameWeight = childCommandNodes.GroupBy((d) => GetWeight(d));
            IEnumerable<XmlNode> duplicateGroups = groupWithSameWeight.Where((grp) => grp.Count() > 1).SelectMany((grp) => grp).ToList();
            IEnumerable<XmlNode> duplicateCommands = commandsWithSameWeight.Where((grp) => grp.Count() > 1).SelectMany((grp) => grp).ToList();
            if (duplicateGroups.Any())
            {
                containsDuplicates = true;
                string res = "ContextMenuGroups with same weight found:" + Environment.NewLine;
                // A shallow clone logs only the element and its attributes, not its children.
                res += String.Join(Environment.NewLine, duplicateGroups.Select((d) => d.CloneNode(false).OuterXml));
                _logger.Warn(res);
            }
            if (duplicateCommands.Any())
            {
                containsDuplicates = true;
                string res = "ContextMenuItems with same weight found:" + Environment.NewLine;
                res += String.Join(Environment.NewLine, duplicateCommands.Select((d) => d.CloneNode(false).OuterXml));
                _logger.Warn(res);
            }

            // Recurses into every child node, including command nodes and text nodes. For nodes
            // with no children it simply finds nothing.
            foreach (System.Xml.XmlNode childNode in parentNode.ChildNodes)
            {
                containsDuplicates |= CheckForDuplicates(childNode);
            }

            return containsDuplicates;
        }

        #endregion

        /// <summary>
        /// Turns the result XML into menu items. It walks each top-level group, passing loose
        /// commands and sub-group commands to InsertContextCommand in document order, and carries
        /// the submenu and separator state from one call to the next.
        /// </summary>
        private static void RefreshContextMenuItems(ContextMenu contextMenu, ViewModelCommandsInfo commandsInfo, XmlDocument resultConfig, Style contextMenuItemStyle)
        {
            // Selects the Group elements directly under ContextMenuGroups. Groups nested deeper
            // are reached only as the children of these.
            XmlNodeList rootGroups = resultConfig.SelectNodes("//ContextMenuGroups/./Group");

            bool previousGroupIsSubmenu = false;
            bool previousCreatesSubMenuGroup;

            if (rootGroups == null)
            {
                return;
            }

            // DynamicCommandSubMenuStyle may be null when the resource is missing. InitSubMenuItem
            // then leaves the default style on the item.
            ContextMenuItemStyles contextMenuItemStyles = new ContextMenuItemStyles
            {
                ContextMenuItemStyle = contextMenuItemStyle,
                DynamicCommandIconStyle = Application.Current.TryFindResource("DynamicCommandMenuItemStyle") as Style
                                          ?? contextMenuItemStyle,
                DynamicCommandSubMenuStyle = Application.Current.TryFindResource("DynamicCommandSubMenuStyle") as Style
            };

            previousCreatesSubMenuGroup = false;
            previousGroupIsSubmenu = false;
            XmlNode previousGroup = null;

            foreach (XmlNode group in rootGroups)
            {
                MenuItem subMenu = null;
                List<XmlNode> contextCommands = new List<XmlNode>();
                // Loose commands collect until a sub-group appears; then they are flushed so that
                // the menu order follows the document order.
                foreach (System.Xml.XmlNode child in group.ChildNodes)
                {
                    bool subGroupCreatesSubMenuGroup = false;
                    if (child.Name == "ContextMenuCommand")
                    {
                        // A loose command ends any submenu started by an earlier sub-group, so
                        // later sub-groups open a fresh one.
                        subMenu = null;
                        contextCommands.Add(child);
                        continue;
                    }
                    if (child.Name == "Group")
                    {
                        previousGroup = group;
                        // Commands seen before this sub-group are inserted as the group's own
                        // items, with no subgroup.
                        if (contextCommands.Count > 0)
                        {
                            previousGroupIsSubmenu = InsertContextCommand(contextMenu, commandsInfo, contextMenuItemStyles, group, null, null, contextCommands, previousGroupIsSubmenu, ref subMenu, ref subGroupCreatesSubMenuGroup);
                        }
                        contextCommands.Clear();

                        // Only the sub-group's direct ContextMenuCommand children are rendered;
                        // groups nested inside it are not visited here.
                        XmlNodeList subGroupContextCommands = child.SelectNodes("./ContextMenuCommand");
                        if (subGroupContextCommands != null)
                        {
                            List<XmlNode> subGroupContextCommandsList = subGroupContextCommands.OfType<XmlNode>().ToList();
                            previousGroupIsSubmenu = InsertContextCommand(contextMenu, commandsInfo, contextMenuItemStyles, group, null, child, subGroupContextCommandsList, previousGroupIsSubmenu, ref subMenu, ref subGroupCreatesSubMenuGroup);
                        }
                    }
                }
                // Commands after the last sub-group, or all commands of a group that has no
                // sub-groups, are flushed here.
                if (contextCommands.Count > 0)
                {
                    // previousGroup equals this group when a sub-group was seen, which suppresses
                    // the separator between a group's sub-groups and its trailing commands.
                    previousGroupIsSubmenu = InsertContextCommand(contextMenu, commandsInfo, contextMenuItemStyles, group, previousGroup, null, contextCommands, previousGroupIsSubmenu, ref subMenu, ref previousCreatesSubMenuGroup);
                }
                previousGroup = group;
            }
        }

        /// <summary>
        /// Collects dynamic extensions that apply to the view model as a whole. All of them are
        /// skipped unless the view model shows either entity or revision dynamic commands.
        /// </summary>
        private static List<IDynamicViewModelCommandExtension> GetDynamicCommandExtensions(ViewModel contextViewModel)
        {
            List<IDynamicViewModelCommandExtension> dynamicExtensions = new List<IDynamicViewModelCommandExtension>();

            bool createdForEntity = contextViewModel.ShowDynamicCommands;
            bool createdForRevision = contextViewModel.ShowDynamicRevisionCommands;

            // Neither kind requested: returns an empty list without asking the extension service.
            if (!createdForEntity && !createdForRevision)
            {
                return dynamicExtensions;
            }
            // ToList takes a snapshot of the service's extensions before the loop runs.
            foreach (IDynamicViewModelCommandExtension dynamicCommandExtension in DynamicViewModelCommandExtensionService.GetDynamicViewModelCommandExtensions().ToList())
            {
                if (dynamicCommandExtension.ShowInContextMenu &&
                    contextViewModel.ValidCommandExtensionKinds.HasFlag(dynamicCommandExtension.CommandExtensionKind) && 
                    IsGenericDynamicExtensionValid(createdForEntity, createdForRevision, dynamicCommandExtension.ExecutionContext) &&
                    dynamicCommandExtension.ShowDynamicCommands(contextViewModel))
                {
                      dynamicExtensions.Add(dynamicCommandExtension);
                }
            }
            return dynamicExtensions;
        }

        /// <summary>
        /// Collects generic dynamic extensions as one entry per extension and context entity that
        /// the extension accepts. Extensions marked ShowInExtendedContextMenuOnly are included here
        /// and removed later when filters apply.
        /// </summary>
        private static List<GenericDynamicViewModelCommandInfo> GetGenericDynamicCommandExtensions(ViewModel contextViewModel)
        {
            List<GenericDynamicViewModelCommandInfo> dynamicExtensions = new List<GenericDynamicViewModelCommandInfo>();

            bool createdForEntity = contextViewModel.ShowGenericDynamicCommands;
            bool createdForRevision = contextViewModel.ShowGenericDynamicRevisionCommands;

            if (!createdForEntity && !createdForRevision)
            {
                return dynamicExtensions;
            }

            // The view model's own entity comes first, then its deviance ids, with version-only
            // duplicates removed. For example, A, A (another version) and B give A and B.
            List<EntityId> contextEntityIds = new List<EntityId> {contextViewModel.EntityId}.Concat(contextViewModel.DevianceCommandContextEntityIds)
                                                                                             .Distinct(new EntityId.EntityVersionIndependentComparer()).ToList();
            foreach (IGenericDynamicViewModelCommandExtension dynamicCommandExtension in DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions().ToList())
            {
                try
                {
                    // An extension must be shown in either the normal or the extended context menu
                    // to be considered at all.
                    if (!dynamicCommandExtension.ShowInContextMenu && !dynamicCommandExtension.ShowInExtendedContextMenuOnly)
                    {
                        continue;
                    }

                    if (!contextViewModel.ValidCommandExtensionKinds.HasFlag(dynamicCommandExtension.CommandExtensionKind))
                    {
                        continue;
                    }

                    if (!IsGenericDynamicExtensionValid(createdForEntity, createdForRevision, dynamicCommandExtension.ExecutionContext))
                    {
                        continue;
                    }

                    // Each accepted entity adds its own entry, so one extension can yield several
                    // menu entries.
                    foreach (EntityId contextEntityId in contextEntityIds)
                    {
                        if (dynamicCommandExtension.ShowDynamicCommands(contextViewModel, contextEntityId))
                        {
                            GenericDynamicViewModelCommandInfo entityCommandInfo = new GenericDynamicViewModelCommandInfo()
                                                                                   {
                                                                                       Command = dynamicCommandExtension,
                                                                                       EntityId = contextEntityId
                                                                                   };
                            dynamicExtensions.Add(entityCommandInfo);
                        }
                    }
                }
                catch(Exception ex)
                {
                    // A failing extension is logged and skipped. Entries it already added for
                    // earlier entities stay in the list.
                    _logger.Error(ex);
                }
            }
            return dynamicExtensions;
        }

        /// <summary>
        /// Returns false while the workspace is hidden. Otherwise Entity extensions follow
        /// showForEntity, Revision extensions follow showForRevision, and any other context needs
        /// either one.
        /// </summary>
        private static bool IsGenericDynamicExtensionValid(bool showForEntity, bool showForRevision,
                                                           DynamicViewModelCommandExecutionContext extensionExecutionContext)
        {
            if (!ApplicationService.WorkspaceIsVisible) return false;
            switch (extensionExecutionContext)
            {
                case DynamicViewModelCommandExecutionContext.Entity:
                    return showForEntity;
                case DynamicViewModelCommandExecutionContext.Revision:
                    return showForRevision;
                default:
                    return showForEntity || showForRevision;
            }
        }

        /// <summary>
        /// Fetches user-defined commands for the view model's entity and its deviance entities from
        /// the cache, keeping only those flagged as top-level context menu entries.
        /// </summary>
        private static List<IUserDefinedViewModelCommand> GetUserDefinedCommands(ViewModel contextViewModel)
        {
            List<IUserDefinedViewModelCommand> commands = new List<IUserDefinedViewModelCommand>();

            bool createdForEntity = contextViewModel.ShowDynamicCommands;
            bool createdForRevision = contextViewModel.ShowGenericEntityCommands;

            if (!createdForEntity && !createdForRevision)
            {
                return commands;
            }

            // Unlike the generic extension lookup, duplicates are not removed here; the cache
            // receives the ids as they are.
            List<EntityId> contextEntityIds = (new[] { contextViewModel.EntityId }
                                              .Concat(contextViewModel.DevianceCommandContextEntityIds)).ToList();

            IEnumerable<IUserDefinedViewModelCommand> viewModelCommands = ApplicationService.WorkspaceMenu.GetUserDefinedCommandsFromCache(contextViewModel, contextEntityIds);
            commands.AddRange(viewModelCommands.Where((cmd) => cmd.IsTopLevelCommandInContextMenu));

            return commands;
        }

        /// <summary>
        /// Continuation of a lazy submenu. It runs on the UI context and replaces the placeholder
        /// with the loaded items, or with a message item when nothing came back.
        /// </summary>
        private static void LoadDynamicCommands(ContextMenu contextMenu, MenuItem dynamicCommandsSubMenu, ObservableCollection<FrameworkElement> subMenuItems, ContextMenuItemStyles menuItemStyles, List<DynamicViewModelCommand> dynamicCommands, string message,
                                                bool isGeneric)
        {
            void FocusMenuItem(object sender, RoutedEventArgs routedEventArgs)
            {
                if (sender is MenuItem menuItem) menuItem.Focus();
            }

            // If the menu closed before loading finished, nothing is changed. The placeholder
            // stays, so the next opening starts the load again.
            if (!contextMenu.IsOpen) return;

            Style subMenuItemStyle = isGeneric ? menuItemStyles.DynamicCommandIconStyle : menuItemStyles.ContextMenuItemStyle;
            // The same lock was registered with EnableCollectionSynchronization for this
            // collection, so WPF reads and these writes do not interleave.
            lock (_itemsLock)
            {
                subMenuItems.Clear();
                foreach (MenuItem menuItem in InitSubMenuItems(dynamicCommands, subMenuItemStyle))
                {
                    subMenuItems.Add(menuItem);
                }

                // An empty result still shows one item, either the extension's message key or the
                // generic empty text, so the submenu never opens blank.
                if (subMenuItems.Count == 0)
                {
                    string localizationIdentifier = String.IsNullOrEmpty(message) ? "ContextMenu_LazyLoading_Empty" : message;
                    MenuItem defaultMenuItem = new MenuItem()
                    {
                        Header = LocalizationManager.Instance.Localize(localizationIdentifier),
                        Style = subMenuItemStyle
                    };
                    subMenuItems.Add(defaultMenuItem);
                }

                if (subMenuItems.Count > 0)
                {
                    // Focuses the first item once it is in the visual tree, so keyboard navigation
                    // starts inside the newly filled submenu.
                    subMenuItems[0].Loaded += FocusMenuItem;
                }
            }

            // Focuses the submenu itself after the change so that its new items are brought into
            // view.
            dynamicCommandsSubMenu.BeginInit();
            dynamicCommandsSubMenu.Focus();
            dynamicCommandsSubMenu.EndInit();
        }

        /// <summary>
        /// A null style keeps the item's default style. The icon name is stored in Tag for the
        /// style to use.
        /// </summary>
        private static MenuItem InitSubMenuItem(string headerName, string iconName, Style subMenuItemStyle)
        {
            MenuItem extensionSubMenu = new MenuItem { Header = headerName, Tag = iconName };
            if (subMenuItemStyle != null)
            {
                extensionSubMenu.Style = subMenuItemStyle;
            }
            return extensionSubMenu;
        }

        /// <summary>
        /// Add a placeholder submenu to the submenu 
        /// </summary>
        /// <param name="dynamicCommandsSubMenu"> The specified submenu item. </param>
        /// <param name="placeholderMenuItem"> The placeholder submenu item. </param>
        private static ObservableCollection<FrameworkElement> InitPlaceholderSubMenu(MenuItem dynamicCommandsSubMenu, MenuItem placeholderMenuItem)
        {
            // Create a loading indicator with a bindable data context based on some predefined dot sliding progress bar
            DataTemplate loadingIndicator = new DataTemplate { DataType = typeof(MenuItem) };
            FrameworkElementFactory progressBarFactory = new FrameworkElementFactory(typeof(DotProgressbar));
            progressBarFactory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            progressBarFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(30, 0, 0, 0));
            progressBarFactory.SetValue(DotProgressbar.IsRunningProperty, true);
            loadingIndicator.VisualTree = progressBarFactory;
            placeholderMenuItem.HeaderTemplate = loadingIndicator;
            var subMenuItems = new ObservableCollection<FrameworkElement>();
            // The submenu is bound to this collection instead of taking items directly, so the
            // lazy loader can later swap the placeholder out through the collection.
            dynamicCommandsSubMenu.ItemsSource = subMenuItems;

            // Add lock to all items
            BindingOperations.EnableCollectionSynchronization(subMenuItems, _itemsLock);
            // The add happens under the same lock that was just registered for the collection,
            // like every later change to it.
            lock (_itemsLock)
            {
                subMenuItems.Add(placeholderMenuItem);
            }

            return subMenuItems;
        }

        /// <summary>
        /// Lazy iterator: MenuItems are only created when the caller enumerates, which in
        /// LoadDynamicCommands happens inside the lock on the UI thread.
        /// </summary>
        public static IEnumerable<MenuItem> InitSubMenuItems(List<DynamicViewModelCommand> dynamicCommands, Style contextMenuItemStyle)
        {
            foreach (DynamicViewModelCommand command in dynamicCommands)
            {
                MenuItem subMenuViewModelItem = new MenuItem
                {
                    Header = command.Name,
                    DataContext = command,
                    Style = contextMenuItemStyle
                };
                // Raw icon bytes take precedence over an icon name; a command with neither gets no
                // icon.
                if (command.Icon != null)
                {
                    subMenuViewModelItem.Icon = new
                        Image { Source = LoadImage(command.Icon) };
                }
                else if (!String.IsNullOrEmpty(command.IconName))
                {
                    // The icon name is resolved to a DataTemplate by StringToIconConverter with
                    // the "ContextMenuIcon" parameter; a result that is not a DataTemplate leaves
                    // the template null.
                    subMenuViewModelItem.Icon = new ContentControl
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(2),
                        UseLayoutRounding = true,
                        ContentTemplate =
                            StringToIconConverter.Instance.Convert(command.IconName, typeof(object), "ContextMenuIcon",
                                                                   Thread.CurrentThread.CurrentUICulture) as DataTemplate
                    };
                }
                // Ties help lookup to the command object, so help requested on this item refers to
                // its command.
                HelpProvider.SetHelpContext(subMenuViewModelItem, command);
                yield return subMenuViewModelItem;
            }
        }

        /// <summary>
        /// Decodes image bytes into a frozen BitmapImage; null or empty input gives null.
        /// </summary>
        private static BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            BitmapImage image = new BitmapImage();
            using (MemoryStream mem = new MemoryStream(imageData))
            {
                mem.Position = 0;
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole stream during EndInit, which is what allows the
                // MemoryStream to be disposed right after.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = null;
                image.StreamSource = mem;
                image.EndInit();
            }
            // Freezing makes the image read-only and lets it be shared across threads.
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Adds one run of command nodes to the menu. It decides on separators and on whether to
        /// fold the run into a submenu, builds each item with the factory its node's marker
        /// selects, and returns whether this run became a plain group submenu. The caller feeds
        /// that back in as previousGroupIsSubmenu.
        /// </summary>
        private static bool InsertContextCommand(ContextMenu contextMenu, ViewModelCommandsInfo commandsSource, ContextMenuItemStyles menuItemStyles, XmlNode group, XmlNode previousGroup, XmlNode subgroup, List<XmlNode> contextCommands, bool previousGroupIsSubmenu, ref MenuItem subMenu, ref bool previousCreatesSubMenuGroup)
        {
            // An empty run clears the current submenu and leaves the separator state as it was.
            if (contextCommands != null && contextCommands.Count == 0)
            {
                subMenu = null;
                return previousGroupIsSubmenu;
            }

            // 4 is the default minimum item count before folding into a submenu.
            int subMenuMinItems = Convert.ToInt32("4");
            bool allowSubMenu = false;
            bool createSubMenuGroup = false;
            if (subgroup != null && subgroup.Attributes != null)
            {
                // allowSubMenu turns true whenever the attribute parses, whether it says true or
                // false. createSubMenuGroup holds the parsed value and decides whether the submenu
                // is named after the sub-group.
                if (subgroup.Attributes["CreateSubMenuGroup"] != null && Boolean.TryParse(subgroup.Attributes["CreateSubMenuGroup"].Value, out createSubMenuGroup))
                {
                    allowSubMenu = true;
                }
                if (allowSubMenu && subgroup.Attributes["SubMenuMinItems"] != null)
                {
                    // A value that does not parse sets the minimum to 0, so any non-empty run
                    // qualifies.
                    int.TryParse(subgroup.Attributes["SubMenuMinItems"].Value, out subMenuMinItems);
                }
            }

            bool sortItemsAlphabetically = false;
            if (subgroup != null && subgroup.Attributes != null
                     && subgroup.Attributes["SortAlphabetically"] != null)
            {
                 if(!bool.TryParse(subgroup.Attributes["SortAlphabetically"].Value, out sortItemsAlphabetically))
                 {
                     sortItemsAlphabetically = false;    
                 }
            }

            // Group-level settings apply only when the sub-group did not already allow a submenu.
            if (!allowSubMenu)
            {
                if (group.Attributes["SubMenuMinItems"] != null)
                {
                    int.TryParse(group.Attributes["SubMenuMinItems"].Value, out subMenuMinItems);
                }
                if (group.Attributes["AllowSubMenu"] != null)
                    Boolean.TryParse(group.Attributes["AllowSubMenu"].Value, out allowSubMenu);
            }
            // The run folds into a submenu when it exceeds 4 items or the minimum, and submenus
            // are allowed. With a minimum of 2, three items fold; with 10, five items still fold,
            // because 5 > 4.
            bool createSubMenu = (contextCommands.Count > 4 || contextCommands.Count > subMenuMinItems) && allowSubMenu;

            // Separators between runs are skipped around sub-group submenus. Two plain-submenu
            // runs in a row also share the separator already there, and runs from the same group
            // never get one between them.
            if (!createSubMenuGroup && !previousCreatesSubMenuGroup)
            {
                // if previous group was submenu, there's no need to add a separator because it already exists
                if (!previousGroupIsSubmenu || !createSubMenu)
                {
                    if (group != previousGroup)
                    {
                        AddSeparator(contextMenu, group);
                    }
                }
            }

            // A second sub-group going into an already open submenu is set apart by a separator
            // inside that submenu.
            if (subgroup != null && subMenu != null)
            {
                AddSeparator(subMenu, subgroup);
            }

            // The submenu header is localized from "ContextMenuGroup_" plus the sub-group's name,
            // or the group's name.
            if (createSubMenu)
            {
                string submenuName = createSubMenuGroup ? subgroup.Attributes["Name"].Value : group.Attributes["Name"].Value;
                // An existing submenu is reused. Consecutive sub-groups in one top-level group
                // therefore share the submenu opened by the first of them.
                if (!String.IsNullOrEmpty(submenuName) && subMenu == null)
                {
                    subMenu = new MenuItem();
                    subMenu.Header = LocalizationManager.Instance.Localize(String.Format("ContextMenuGroup_{0}", submenuName));
                    contextMenu.Items.Add(subMenu);
                }
            }

            List<MenuItem> commandMenuItems = new List<MenuItem>();
            foreach (XmlNode currentNode in contextCommands.Cast<XmlNode>().Where((currentNode) => currentNode != null))
            {
                // The flags are checked in a fixed order, so a node marked with more than one of
                // them is built by the first match.
                bool isDynamicExtensionCommandNode = GetBoolValue(currentNode, IS_DYNAMIC_EXTENSION_ATTRIBUTE);
                bool isGenericDynamicExtensionCommandNode = GetBoolValue(currentNode, IS_GENERIC_DYNAMIC_EXTENSION_ATTRIBUTE);
                bool isGenericDynamicExtensionGroupNode = GetBoolValue(currentNode, IS_GENERIC_DYNAMIC_COMMAND_GROUP_ATTRIBUTE);
                bool isUserDefinedCommandNode = GetBoolValue(currentNode, IS_USER_DEFINED_COMMAND_ATTRIBUTE);

                MenuItem commandMenuItem = null;
                if (isDynamicExtensionCommandNode)
                {
                    commandMenuItem = CreateDynamicExtensionMenuItem(contextMenu, commandsSource, menuItemStyles, currentNode);
                }
                else if (isGenericDynamicExtensionCommandNode)
                {
                    commandMenuItem = CreateGenericDynamicExtensionMenuItem(contextMenu, commandsSource, menuItemStyles, currentNode);
                }
                else if (isGenericDynamicExtensionGroupNode)
                {
                    commandMenuItem = CreateGenericDynamicSubGroupMenuItem(contextMenu, commandsSource, menuItemStyles, currentNode);
                }
                else if (isUserDefinedCommandNode)
                {
                    commandMenuItem = CreateUserDefinedCommandMenuItem(commandsSource, menuItemStyles.ContextMenuItemStyle, currentNode);
                }
                else
                {
                    commandMenuItem = CreateCommandMenuItem(commandsSource, menuItemStyles.ContextMenuItemStyle, currentNode);
                }
                if (commandMenuItem != null)
                {
                    commandMenuItems.Add(commandMenuItem);
                }
            }

            // Sorting orders items by their Header value. Items go into the submenu when one is
            // set, and into the menu otherwise.
            if (sortItemsAlphabetically)
            {
                foreach (MenuItem commandMenuItem in commandMenuItems.OrderBy((item) => item.Header))
                {
                    if (subMenu != null)
                    {
                        subMenu.Items.Add(commandMenuItem);
                        continue;
                    }
                    contextMenu.Items.Add(commandMenuItem);
                }
            }
            else
            {
                foreach (MenuItem commandMenuItem in commandMenuItems)
                {
                    if (subMenu != null)
                    {
                        subMenu.Items.Add(commandMenuItem);
                        continue;
                    }
                    contextMenu.Items.Add(commandMenuItem);
                }
            }

            // A sub-group submenu does not count as a plain group submenu for the next separator
            // decision.
            previousGroupIsSubmenu = createSubMenu && !createSubMenuGroup;
            previousCreatesSubMenuGroup = createSubMenuGroup;
            return previousGroupIsSubmenu;
        }

        /// <summary>
        /// Builds the submenu for one non-shared generic extension and entity, found by the node's
        /// type name and EntityId hash. Items load on first opening.
        /// </summary>
        private static MenuItem CreateGenericDynamicExtensionMenuItem(ContextMenu contextMenu, ViewModelCommandsInfo commandsSource, ContextMenuItemStyles menuItemStyles, XmlNode currentNode)
        {
            string commandName = currentNode.Attributes["Name"].Value;
            // context does not provide the version information
            if (!Int32.TryParse(currentNode.Attributes["EntityId"].Value, out int entityIdAsHashCode)) return null;

            // With several matches, each match overwrites this, and the last one is returned.
            MenuItem extensionSubMenu = null;
            // Loop through the Generic Dynamic Extensions and create a submenu for each of that extension
            foreach (GenericDynamicViewModelCommandInfo genericExtensionInfo in commandsSource.GenericDynamicExtensions.Where(
                command => !command.Command.SupportSharedContextMenuGroup && command.Command.GetType().FullName == commandName && command.EntityId.GetHashCodeIgnoreVersion() == entityIdAsHashCode))
            {
                IGenericDynamicViewModelCommandExtension genericExtension = genericExtensionInfo.Command;
                // An eager extension is asked for its commands here only to see if any exist; the
                // list is fetched again when the submenu opens.
                if (genericExtension.LoadSubItemsLazy || genericExtension.GetDynamicCommands(commandsSource.CommandContext, genericExtensionInfo.EntityId).ToList().Count != 0)
                {

                    // The default header is the raw key string, not localized, unless the
                    // extension supplies a submenu name below.
                    extensionSubMenu = InitSubMenuItem(String.Format("ContextMenuGroup_{0}", commandName), null, menuItemStyles.DynamicCommandSubMenuStyle);
                    if (extensionSubMenu == null) return null;

                    // A custom header and icon are used only when the extension asks for a submenu
                    // or loads lazily.
                    if (genericExtension.CreateSubMenu || genericExtension.LoadSubItemsLazy)
                        extensionSubMenu = InitSubMenuItem(genericExtension.GetSubMenuName(commandsSource.CommandContext, genericExtensionInfo.EntityId),
                                                           genericExtension.GetSubMenuIconName(), menuItemStyles.DynamicCommandSubMenuStyle);

                    // Create the add the placeholder submenu
                    MenuItem placeholderMenuItem = new MenuItem { Style = menuItemStyles.ContextMenuItemStyle };
                    ObservableCollection<FrameworkElement>  subMenuItems = InitPlaceholderSubMenu(extensionSubMenu, placeholderMenuItem);

                    // Register the OnSubmenuOpened Event for the submenu
                    extensionSubMenu.SubmenuOpened += (s, e) =>
                    {
                        MenuItem dynamicMenuItem = (MenuItem)s;
                        // Loads only while the placeholder is still the only item, so each submenu
                        // is filled at most once after a successful load.
                        if (dynamicMenuItem.Items.Count == 1 && dynamicMenuItem.Items[0] == placeholderMenuItem)
                        {
                            // GetDynamicCommands runs on a thread-pool thread. The continuation
                            // goes back to the UI synchronization context captured when the
                            // submenu opened.
                            Task.Factory.StartNew(() => genericExtension.GetDynamicCommands(commandsSource.CommandContext, genericExtensionInfo.EntityId).ToList())
                                .ContinueWith((dynamicCommandsTask) =>
                                              {
                                                  List<DynamicViewModelCommand> dynamicCommands= dynamicCommandsTask.Result ??
                                                                          new List<DynamicViewModelCommand>();
                                                  LoadDynamicCommands(contextMenu, dynamicMenuItem, subMenuItems, menuItemStyles, dynamicCommands, genericExtension.NoLazySubItemsMessage, true);
                                              }, TaskScheduler.FromCurrentSynchronizationContext());
                        }
                    };
                }
            }
            // Null when no match exists or every match had no commands; InsertContextCommand then
            // adds nothing for this node.
            return extensionSubMenu;
        }

        /// <summary>
        /// Builds one submenu for every shared-group extension with the node's ContextMenuGroupKey,
        /// across all entities. Its items are loaded together on first opening.
        /// </summary>
        private static MenuItem CreateGenericDynamicSubGroupMenuItem(ContextMenu contextMenu, ViewModelCommandsInfo commandsSource, ContextMenuItemStyles menuItemStyles, XmlNode currentNode)
        {
            string dynamicSubGroupName = currentNode.Attributes["Name"].Value;
            // Searches all generic dynamic entries, not just those with the node's entity, so
            // every entity's extension joins the submenu.
            List<GenericDynamicViewModelCommandInfo> availableExtensions =
                commandsSource.GenericDynamicExtensions.Where(
                                  command => command.Command.SupportSharedContextMenuGroup && command.Command.ContextMenuGroupKey == dynamicSubGroupName)
                              .ToList();

            if (!availableExtensions.Any()) return null;

            MenuItem extensionSubMenu = null;
            extensionSubMenu =
                InitSubMenuItem(LocalizationService.Localize(String.Format("ContextMenuGroup_{0}", dynamicSubGroupName)),
                                                                    null, menuItemStyles.DynamicCommandSubMenuStyle);
            // Tag holds the group key instead of an icon name.
            extensionSubMenu.Tag = dynamicSubGroupName;

            // Create the add the placeholder submenu
            MenuItem placeholderMenuItem = new MenuItem { Style = menuItemStyles.ContextMenuItemStyle };
            ObservableCollection<FrameworkElement> subMenuItems = InitPlaceholderSubMenu(extensionSubMenu, placeholderMenuItem);

            // Register the OnSubmenuOpened Event for the submenu
            extensionSubMenu.SubmenuOpened += (s, e) =>
            {
                MenuItem dynamicMenuItem = (MenuItem)s;
                // Loaded once, as in the non-shared case; the empty text key is
                // "ContextMenuGroup_" plus the key plus "_NoItems".
                if (dynamicMenuItem.Items.Count == 1 && dynamicMenuItem.Items[0] == placeholderMenuItem)
                {
                    string noItemsLocalization = String.Format("ContextMenuGroup_{0}_NoItems", dynamicSubGroupName);
                    // GetGenericDynamicCommands calls each extension type once with all of its
                    // entities and sorts the merged result.
                    Task.Factory.StartNew(() => GetGenericDynamicCommands(commandsSource.CommandContext, availableExtensions))
                        .ContinueWith((dynamicCommandsTask) =>
                                      {
                                          List<DynamicViewModelCommand> dynamicCommands = dynamicCommandsTask.Result ??
                                                                  new List<DynamicViewModelCommand>();
                                          LoadDynamicCommands(contextMenu, dynamicMenuItem, subMenuItems, menuItemStyles, dynamicCommands, noItemsLocalization, true);
                                      }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            };

            return extensionSubMenu;
        }

        /// <summary>
        /// Eager extensions with no commands are skipped. An eager extension with CreateSubMenu
        /// false leaves extensionSubMenu unset or still holding an earlier one, and its items go
        /// into that menu, or straight into the context menu when none is set.
        /// </summary>
        private static MenuItem CreateDynamicExtensionMenuItem(ContextMenu contextMenu, ViewModelCommandsInfo commandsSource, ContextMenuItemStyles menuItemStyles, XmlNode currentNode)
        {
            string commandName = currentNode.Attributes["Name"].Value;
            MenuItem extensionSubMenu = null;
            // Loop through the Dynamic Extensions and create a submenu for each of that extension
            foreach (IDynamicViewModelCommandExtension dynamicCommandExtension in commandsSource.DynamicExtensions.Where(
                command => command.GetType().FullName == commandName))
            {
                List<DynamicViewModelCommand> dynamicCommands = null;
                // Eager extensions are asked now, and an empty result skips the extension, so no
                // empty submenu appears.
                if (!dynamicCommandExtension.LoadSubItemsLazy)
                {
                    dynamicCommands = dynamicCommandExtension.GetDynamicCommands(commandsSource.CommandContext).ToList();
                    if (dynamicCommands.Count == 0)
                    {
                        continue;
                    }
                }

                // Lazy extensions always get a new submenu item here, so the lazy branch below
                // always has one.
                if (dynamicCommandExtension.CreateSubMenu || dynamicCommandExtension.LoadSubItemsLazy)
                {
                    extensionSubMenu = InitSubMenuItem(dynamicCommandExtension.SubMenuName, string.Empty, null);
                }

                //Sublevel items are lazily loaded
                if (dynamicCommandExtension.LoadSubItemsLazy && extensionSubMenu != null)
                {
                    // Create the add the placeholder submenu
                    MenuItem placeholderMenuItem = new MenuItem {Style = menuItemStyles.ContextMenuItemStyle};
                    // Lazy items use ContextMenuItemStyle, because LoadDynamicCommands is called
                    // with isGeneric false.
                    ObservableCollection<FrameworkElement> subMenuItems = InitPlaceholderSubMenu(extensionSubMenu, placeholderMenuItem);

                    // Register the OnSubmenuOpened Event for the submenu
                    extensionSubMenu.SubmenuOpened += (s, e) =>
                    {
                        MenuItem dynamicMenuItem = (MenuItem)s;
                        if (dynamicMenuItem.Items.Count == 1 && dynamicMenuItem.Items[0] == placeholderMenuItem)
                        {
                            Task.Factory.StartNew(() => dynamicCommandExtension.GetDynamicCommands(commandsSource.CommandContext).ToList())
                                .ContinueWith((dynamicCommandsTask) =>
                                              {
                                                  List<DynamicViewModelCommand> loadedCommands =
                                                      dynamicCommandsTask.Result ?? new List<DynamicViewModelCommand>();
                                                  LoadDynamicCommands(contextMenu, dynamicMenuItem, subMenuItems,
                                                                      menuItemStyles, loadedCommands,
                                                                      dynamicCommandExtension.NoLazySubItemsMessage, false);
                                              }, TaskScheduler.FromCurrentSynchronizationContext());
                        }
                    };
                }
                else
                {
                    // The items are added right away, into the submenu or into the context menu at
                    // its current end.
                    LoadNotLazyDynamicCommands(contextMenu, extensionSubMenu, dynamicCommands,
                                               menuItemStyles.ContextMenuItemStyle);
                }
            }

            // Either the last submenu created, or null; when null, the items already sit in the
            // context menu.
            return extensionSubMenu;
        }

        /// <summary>
        /// Adds the items straight to the submenu's Items. These submenus have no ItemsSource,
        /// since only lazy submenus get one.
        /// </summary>
        private static void LoadNotLazyDynamicCommands(ContextMenu contextMenu, MenuItem dynamicCommandsSubMenu, List<DynamicViewModelCommand> dynamicCommands, Style dynamicCommandIconStyle)
        {
            ItemsControl targetItemsControl = dynamicCommandsSubMenu != null ? dynamicCommandsSubMenu : contextMenu;
            foreach(MenuItem subMenuItem in InitSubMenuItems(dynamicCommands , dynamicCommandIconStyle))
            {
                targetItemsControl.Items.Add(subMenuItem);
            }
        }

        /// <summary>
        /// Finds the user-defined command by Name and EntityId hash. A MenuItem is returned even
        /// when nothing matches; it then has a null DataContext, and no icon or help context.
        /// </summary>
        private static MenuItem CreateUserDefinedCommandMenuItem(ViewModelCommandsInfo commandsSource, Style contextMenuItemStyle, XmlNode currentNode)
        {
            string commandName = currentNode.Attributes["Name"].Value;
            IUserDefinedViewModelCommand currentCommand = null;
            foreach (IUserDefinedViewModelCommand command in commandsSource.UserDefinedCommandsSource.Where
                    (command => command.Name == commandName))
            {
                // Without a readable EntityId on the node, no candidate can match.
                if (TryGetEntityIdAsHashCodeFromXmlNode(currentNode, out int entityHashCode))
                {
                    if (command.DevianceContextEntityId.GetHashCodeIgnoreVersion() == entityHashCode)
                    {
                        currentCommand = command;
                        break;
                    }
                }
            }

            // The style binds the item's content and command to its DataContext.
            MenuItem userDefinedCommand = new MenuItem()
            {
                DataContext = currentCommand,
                Style = contextMenuItemStyle,
            };

            if (currentCommand?.Icon != null)
            {
                userDefinedCommand.Icon = new Image { Source = LoadImage(currentCommand.Icon) };
            }

            if (currentCommand != null)
            {
                HelpProvider.SetHelpContext(userDefinedCommand, currentCommand);
            }


            return userDefinedCommand;
        }

        /// <summary>
        /// Finds the view model command for a node and writes the node's Weight and Group back onto
        /// the command, then wraps the command in a MenuItem.
        /// </summary>
        private static MenuItem CreateCommandMenuItem(ViewModelCommandsInfo commandsSource, Style contextMenuItemStyle, XmlNode currentNode)
        {
            string commandName = currentNode.Attributes["Name"].Value;
            IViewModelCommand currentCommand = null;
            foreach (IViewModelCommand command in commandsSource.FilteredCommandsSource.Where
                    (command => command.Name == commandName))
            {
                try
                {
                    // This is written before the entity check, so it also reaches same-named
                    // commands that are then skipped.
                    command.ContextMenuWeight = GetWeight(currentNode);

                    XmlAttribute contextMenuGroup = currentNode.Attributes["Group"];
                    if (contextMenuGroup != null)
                        command.ContextMenuGroup = contextMenuGroup.Value;
                }
                catch
                {
                }

                // Generic commands must also match the node's EntityId hash; other commands match
                // by name alone.
                if (command is GenericViewModelCommand)
                {
                    if (!TryGetEntityIdAsHashCodeFromXmlNode(currentNode, out int entityHashCode)) continue;

                    if (((GenericViewModelCommand)command).DevianceContextEntityId.GetHashCodeIgnoreVersion() != entityHashCode)
                        continue;
                }

                currentCommand = command;
                break;
            }

            // No match leaves the DataContext null, and help is then set with a null context.
            MenuItem commandMenuItem = new MenuItem
            {
                DataContext = currentCommand,
                Style = contextMenuItemStyle,
            };

            HelpProvider.SetHelpContext(commandMenuItem, currentCommand);

            return commandMenuItem;
        }

        /// <summary>
        /// Reads the EntityId attribute as an int. It returns false, with 0, when the node, its
        /// attributes or the attribute is missing, empty or not an integer.
        /// </summary>
        private static bool TryGetEntityIdAsHashCodeFromXmlNode(XmlNode currentNode, out int entityId)
        {
            entityId = 0;
            
            if (currentNode == null || currentNode.Attributes == null || currentNode.Attributes["EntityId"] == null)
            {
                return false;
            }
            string genericEntityAttribute = currentNode.Attributes["EntityId"].Value;
            if (String.IsNullOrEmpty(genericEntityAttribute))
                return false;
            
            if (!Int32.TryParse(genericEntityAttribute, out int entityHashCode))
                return false;
            entityId = entityHashCode;
            return true;
        }

        /// <summary>
        /// Adds a separator only if the group has children, the control already has items, and the
        /// last item is not a separator. This avoids leading or doubled separators.
        /// </summary>
        private static void AddSeparator(ItemsControl itemsControl, XmlNode group)
        {
            if (group.ChildNodes.Count > 0)
            {
                if (itemsControl.Items.Count > 0 && itemsControl.Items[itemsControl.Items.Count - 1].GetType() != typeof(Separator))
                {
                    Separator separator = new Separator();
                    itemsControl.Items.Add(separator);
                }
            }
        }

        /// <summary>
        /// Prepares the "ViewModelContextMenu" resource to open at the mouse over the tree item; it
        /// does not fill in items.
        /// </summary>
        public static ContextMenu CreateAggregatedContextMenu(TreeViewItem treeViewItem, TreeView treeView, IList selectedItems)
        {
            ContextMenu contextMenu = (ContextMenu)Application.Current.TryFindResource("ViewModelContextMenu");
            contextMenu.HasDropShadow = true;
            contextMenu.PlacementTarget = treeViewItem;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;

            return contextMenu;
        }

        /// <summary>
        /// Null when the node has no attributes or no Weight. Int32.Parse throws on a non-integer
        /// value, and a long weight beyond int range throws too.
        /// </summary>
        private static Nullable<int> GetWeight(System.Xml.XmlNode node)
        {
            Nullable<int> weight = null;
            if (node.Attributes != null)
            {

                XmlAttribute weightAttribute = node.Attributes[WEIGHT_ATTRIBUTE];
                if (weightAttribute != null)
                {
                    weight = Int32.Parse(weightAttribute.Value);
                }
            }
            return weight;
        }

        /// <summary>
        /// The path starts with "//", so the search covers the whole document the node belongs to,
        /// not only its descendants; the first match in document order wins.
        /// </summary>
        private static XmlNode GetGroupNode(XmlNode node, string groupName)
        {
            return node.SelectSingleNode(string.Format("//Group[@Name='{0}']", groupName));
        }

        /// <summary>
        /// True only when the attribute exists and parses as true, case-insensitively. Anything
        /// else, including a missing node, gives false.
        /// </summary>
        private static bool GetBoolValue(XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null)
            {
                return false;
            }
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
            {
                return false;
            }
            return bool.TryParse(attribute.Value, out bool value) && value;
        }

        /// <summary>
        /// Copies entries from second into first for keys first lacks, so first's values win. first
        /// is changed in place, or created when null; a null second returns null.
        /// </summary>
        public static IDictionary<TKey, TValue> Merge<TKey, TValue>(IDictionary<TKey, TValue> first, IDictionary<TKey, TValue> second)
        {
            if (second == null) return null;
            if (first == null) first = new Dictionary<TKey, TValue>();

            foreach (var item in second)
            {
                if (!first.ContainsKey(item.Key)) first.Add(item.Key, item.Value);
            }

            return first;
        }

        #endregion DependencyProperties

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged

        #region ICommand

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        #endregion ICommand

        #region ContextMenuOpeningHandler

        /// <summary>
        /// The value is the routed event to listen for. Setting it attaches the opening handler and
        /// the Apps-key listener to the element.
        /// </summary>
        public static readonly DependencyProperty ContextMenuOpeningHandlerProperty =
            DependencyProperty.RegisterAttached("ContextMenuOpeningHandler", typeof(RoutedEvent), typeof(ContextMenuExtension), new PropertyMetadata(null, ContextMenuOpeningHandlerPropertyChanged));

        /// <summary>
        /// Held in static fields so RemoveHandler gets the same delegate instances that AddHandler
        /// registered.
        /// </summary>
        private static readonly RoutedEventHandler ContextMenuOpeningHandler = ContextMenuOpeningEventHandler;
        private static readonly KeyEventHandler SetIsContextMenuKeyPressedHandler = SetIsContextMenuKeyPressed;

        /// <summary>
        /// Full type names of view models whose context menu must not open from the menu key.
        /// </summary>
        private static IEnumerable<string> DisabledContextMenuKeyViewContexts = new List<string>
        {
            "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.NavigationBarViewModel"
        };

        private static readonly ConcurrentDictionary<string, bool?> CachedCommandAccessibility = new ConcurrentDictionary<string, bool?>();

        /// <summary>
        /// Set by the Apps key's KeyDown and cleared by the next opening, so that opening places
        /// the menu relative to the element.
        /// </summary>
        private static bool _isContextMenuKeyPressed;
        /// <summary>
        /// Guards every lazily filled submenu collection; it is registered with WPF collection
        /// synchronization for each one.
        /// </summary>
        private static readonly object _itemsLock = new object();

        public static RoutedEvent GetContextMenuOpeningHandler(DependencyObject obj)
        {
            return (RoutedEvent)obj.GetValue(ContextMenuOpeningHandlerProperty);
        }

        public static void SetContextMenuOpeningHandler(DependencyObject obj, RoutedEvent value)
        {
            obj.SetValue(ContextMenuOpeningHandlerProperty, value);
        }

        /// <summary>
        /// Rebuilds and opens the menu for the element that raised the event. Every time past the
        /// null source check it marks the event handled, so the owner's default menu does not also
        /// open.
        /// </summary>
        private static void ContextMenuOpeningEventHandler(object sender, RoutedEventArgs e)
        {
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            var placementMode = PlacementMode.MousePoint;
            // The flag is cleared before the suppression check, so a suppressed key press does not
            // affect the next right-click.
            if (_isContextMenuKeyPressed)
            {
                _isContextMenuKeyPressed = false;

                var viewModelType = (e.Source as FrameworkElement)?.DataContext?.GetType().FullName;
                // Suppression returns before Handled is set, which leaves the event to other
                // handlers.
                bool contextMenuShouldBeSuppressed = DisabledContextMenuKeyViewContexts.Contains(viewModelType);
                if (contextMenuShouldBeSuppressed)
                {
                    return;
                }

                // Keyboard openings are placed relative to the element; GenerateContextMenu
                // offsets them to its middle.
                placementMode = PlacementMode.RelativePoint;

                // In a XamGrid the active cell's control is used; with no active cell the source
                // becomes null and nothing opens.
                if (originalSource is XamGrid xamGridControl) originalSource = xamGridControl.ActiveCell?.Control;
                // For an ItemsControl bound to InitialsGridProperty[], its visual parent is used,
                // since that is where GenerateContextMenu finds the view model.
                if (originalSource is ItemsControl itemsControl && itemsControl.ItemsSource is InitialsGridProperty[]) {
                    originalSource = VisualTreeHelper.GetParent(itemsControl) as FrameworkElement;
                }
            }

            // Without a source element nothing is built, and the event stays unhandled.
            if (originalSource == null) return;
            DependencyObject contextMenuOwner = (DependencyObject)sender;
            bool multiSelectionEnabled = GetMultiSelectionEnabled(contextMenuOwner);
            var contextMenuConfig = GetContextMenuConfiguration(contextMenuOwner);
            var selection = GetContextViewModels(originalSource, multiSelectionEnabled);
            var itemStyle = GetContextMenuItemStyle(contextMenuOwner);
            var filterGenericCommandsNotAllowedInDialog = GetFilterGenericCommandsNotAllowedInDialog(contextMenuOwner);

            bool shiftIsPressed = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            // An admin in context who holds Shift gets the unfiltered menu, including
            // extended-only extensions.
            var applyContextMenuFilters = !(WorkspaceService.CurrentUserIsAdminInContext() && shiftIsPressed);
            originalSource.ContextMenu = GenerateContextMenu(originalSource, applyContextMenuFilters, contextMenuConfig, selection, itemStyle, placementMode, filterGenericCommandsNotAllowedInDialog);
            // A menu with no items is assigned but not opened.
            if (originalSource.ContextMenu != null && originalSource.ContextMenu.HasItems)
                originalSource.ContextMenu.IsOpen = true;

            e.Handled = true;
        }

        /**
         * Registers the event handlers for the ModelBrowser.
         *
         * @param d The model browser as DependencyObject.
         * @param e The PropertyChangedEventArgs which may contain the old and the new value of the event.
         */
        private static void ContextMenuOpeningHandlerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements get handlers; on other objects the property has no effect.
            FrameworkElement modelBrowser = d as FrameworkElement;
            if (modelBrowser == null)
                return;

            // Removing the old handlers first stops a changed event from firing the opening
            // handler twice.
            if (e.OldValue != null)
            {
                modelBrowser.RemoveHandler((RoutedEvent)e.OldValue, ContextMenuOpeningHandler);
                modelBrowser.RemoveHandler(UIElement.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
            }
            if (e.NewValue != null)
            {
                modelBrowser.AddHandler((RoutedEvent)e.NewValue, ContextMenuOpeningHandler);
                modelBrowser.AddHandler(UIElement.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
            }
        }

        /// <summary>
        /// Keyboard.IsKeyDown gives true while the Apps key is held.
        /// </summary>
        private static void SetIsContextMenuKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Apps){
                _isContextMenuKeyPressed = Keyboard.IsKeyDown(e.Key);
            }
        }
        #endregion ContextMenuOpeningHandler

        #region Logic Helpers

        /// <summary>
        /// Builds a context menu for one view model: collects and filters its commands, writes the
        /// result configuration and fills a new ContextMenu. Returns null for a null or deleted
        /// view model.
        /// </summary>
        public static ContextMenu GenerateContextMenu(FrameworkElement placementTarget, ViewModel contextViewModel,
                                                        bool applyFilters, XmlDocument contextMenuConfiguration,
                                                        Style contextMenuItemStyle, PlacementMode placementMode = PlacementMode.MousePoint, bool filterGenericCommandsNotAllowedInDialog = false)
        {
            // A deleted view model gets no menu, even though its element may still be on screen.
            if (contextViewModel == null || contextViewModel.ViewModelState == ViewModelState.Deleted)
            {
                return null;
            }

            // The hierarchy stays null for view models without an entity;
            // IsCommandAvailableInContext then asks the provider with null.
            string contextStereoTypeHierarchy = null;
            if (contextViewModel.EntityId != null)
            {
                contextStereoTypeHierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(contextViewModel.EntityId.StereoTypeId);
            }

            // ToList copies the command references, so the RemoveAll and AddRange below leave the
            // view model's own collection unchanged.
            ViewModelCommandsInfo commandsSource = new ViewModelCommandsInfo
            {
                CommandContext = contextViewModel,
                CommandsSource = contextViewModel.Commands.Values.ToList().ToList(),
                FilteredCommandsSource = new List<IViewModelCommand>(),
                DynamicExtensions = GetDynamicCommandExtensions(contextViewModel),
                GenericDynamicExtensions = GetGenericDynamicCommandExtensions(contextViewModel),
                UserDefinedCommandsSource = GetUserDefinedCommands(contextViewModel),
            };

            // The dialog rule applies when the top-most view model is an extended dialog that
            // supports context menus, or when the owner asks for it.
            var topMostViewModel = contextViewModel.TopMostViewModel;
            bool isExtendedDialog = topMostViewModel is IExtendedDialogModel extendedDialog &&
                                    extendedDialog.DialogSupportsContextMenus;
            commandsSource.CheckGenericCommandSupportsDialogContext = isExtendedDialog ||
                                                                      filterGenericCommandsNotAllowedInDialog;

            // Generic commands are added to the same list, so the filters and AddCommands treat
            // them like the others.
            commandsSource.CommandsSource.AddRange(contextViewModel.GenericCommands);

            var contextMenuConfigProvider = contextViewModel.TopMostViewModel as IContextMenuConfigurationProvider;
            // Filtering drops extended-only generic extensions; without filtering, as with admin
            // plus Shift, they stay.
            if (applyFilters)
            {
                commandsSource.GenericDynamicExtensions.RemoveAll(cmd => cmd.Command.ShowInExtendedContextMenuOnly);
            }

            if (applyFilters && contextMenuConfigProvider != null && contextMenuConfigProvider.ContextMenuFilterConfiguration != null)
            {
                var providerSpecifiedFilterKind = contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuFilterKind;
                // "Blacklist", in any case, removes the commands named in the filter
                // configuration. Any other kind keeps only the commands named there.
                if (providerSpecifiedFilterKind.Equals("Blacklist", StringComparison.InvariantCultureIgnoreCase))
                {
                    commandsSource.CommandsSource.RemoveAll(cmd => contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuCommands.Any
                                                                                                   (cmc => cmd.Name.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                    commandsSource.DynamicExtensions.RemoveAll(cmd => contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuCommands.Any
                                                                                               (cmc => cmd.Name.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                    commandsSource.GenericDynamicExtensions.RemoveAll(cmd => contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuCommands.Any
                                                                                                      (cmc => cmd.Command.Name.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                    commandsSource.UserDefinedCommandsSource.RemoveAll(cmd => contextMenuConfigProvider.ContextMenuFilterConfiguration.UserDefinedViewModelCommands.Any
                                                                                                       (cmc => cmd.CommandName.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                }
                else
                {
                    // Whitelist: an empty command list in the filter removes every command of that
                    // kind.
                    commandsSource.CommandsSource.RemoveAll(cmd => !contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuCommands.Any
                                                                                             (cmc => cmd.Name.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                    commandsSource.DynamicExtensions.RemoveAll(cmd => !contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuCommands.Any
                                                                                                (cmc => cmd.Name.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                    commandsSource.GenericDynamicExtensions.RemoveAll(cmd => !contextMenuConfigProvider.ContextMenuFilterConfiguration.ContextMenuCommands.Any
                                                                                                       (cmc => cmd.Command.Name.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                    commandsSource.UserDefinedCommandsSource.RemoveAll(cmd => !contextMenuConfigProvider.ContextMenuFilterConfiguration.UserDefinedViewModelCommands.Any(
                                                                                  cmc => cmd.CommandName.Equals(cmc.Name, StringComparison.InvariantCultureIgnoreCase)));
                }
            }

            // Every list is final from here on; BuildXmlConfiguration and the renderer read these
            // same lists.
            XmlDocument resultConfig = BuildXmlConfiguration(contextStereoTypeHierarchy, contextMenuConfiguration, commandsSource);

            var itemsControl = new ContextMenu
            {
                PlacementTarget = placementTarget,
                Placement = placementMode,
                DataContext = contextViewModel,
                Tag = new List<MenuItem>()
            };
            // Keyboard-opened menus appear halfway down the target and 15 px to the right; a 40 px
            // row opens 20 px down.
            if (placementMode == PlacementMode.RelativePoint && placementTarget != null)
            {
                itemsControl.VerticalOffset = placementTarget.ActualHeight / 2;
                itemsControl.HorizontalOffset = 15;
            }

            RefreshContextMenuItems(itemsControl, commandsSource, resultConfig, contextMenuItemStyle);

            return itemsControl;
        }

        /// <summary>
        /// Picks the view model for the menu from the selection or from the target's data context,
        /// then calls the single-view-model overload. Returns null when no single view model can be
        /// found.
        /// </summary>
        public static ContextMenu GenerateContextMenu(FrameworkElement placementTarget, bool applyFilters, XmlDocument contextMenuConfiguration,
                                                        IEnumerable<ViewModel> selectedViewModels,
                                                        Style contextMenuItemStyle, PlacementMode placementMode = PlacementMode.MousePoint, bool filterGenericCommandsNotAllowedInDialog = false)
        {
            if (placementTarget == null) return null;

            if (contextMenuConfiguration == null) return null;
            // With no selection, the target's data context is used, or that of its nearest
            // ItemsControl parent.
            if (!selectedViewModels.Any())
            {
                ItemsControl parentItemsControl = UiHelper.TryFindParent<ItemsControl>(placementTarget);
                ViewModel placementViewModel = placementTarget.DataContext as ViewModel ??
                                               (parentItemsControl != null ? parentItemsControl.DataContext as ViewModel : null);

                if (placementViewModel == null || placementViewModel.ViewModelState == ViewModelState.Deleted)
                {
                    // A grid bound to InitialsGridProperty[] holds its view model on its visual
                    // parent, so that parent's data context is tried before giving up.
                    if (parentItemsControl != null && parentItemsControl.ItemsSource is InitialsGridProperty[])
                    {
                        placementViewModel = (VisualTreeHelper.GetParent(parentItemsControl) as FrameworkElement)
                                             ?.DataContext as ViewModel;
                        if(placementViewModel == null || placementViewModel.ViewModelState == ViewModelState.Deleted)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }

                }

                return GenerateContextMenu(placementTarget, placementViewModel, applyFilters, contextMenuConfiguration, contextMenuItemStyle, placementMode, filterGenericCommandsNotAllowedInDialog);
            }

            // With several selected, every view model other than the clicked one is deselected, so
            // the menu always acts on a single item.
            if (selectedViewModels.Count() > 1)
            {
                ViewModel placementViewModel = placementTarget.DataContext as ViewModel;
                // This changes IsSelected on the view models, so the visible selection collapses
                // to the clicked item.
                foreach (ViewModel deselectedViewModel in selectedViewModels.Where(vm => vm != placementViewModel))
                {
                    deselectedViewModel.IsSelected = false;
                }
                // Where is lazy, so the Count below re-reads IsSelected after the deselection. It
                // gives zero, and therefore null, when the clicked item was not selected.
                selectedViewModels = selectedViewModels.Where(vm => vm.IsSelected);
            }

            // Exactly one left: the menu is built for it. Otherwise null is returned.
            if (selectedViewModels.Count() == 1)
            {
                ViewModel selectedViewModel = selectedViewModels.First();
                return GenerateContextMenu(placementTarget, selectedViewModel, applyFilters, contextMenuConfiguration, contextMenuItemStyle, placementMode, filterGenericCommandsNotAllowedInDialog);
            }

            return null;
        }

        #endregion

        #region Logic

        /// <summary>
        /// Accepts a ViewModel data context directly, or a Waypoint, whose EdgePart is used.
        /// Anything else gives false and null.
        /// </summary>
        private static bool TryGetDataContextViewModel(FrameworkElement sender, out ViewModel contextViewModel)
        {
            if (sender.DataContext is ViewModel)
            {
                contextViewModel = (ViewModel)sender.DataContext;
                return true;
            }

            // A waypoint's menu is the menu of the edge part it belongs to.
            if (sender.DataContext is Waypoint)
            {
                contextViewModel = ((Waypoint)sender.DataContext).EdgePart;
                return true;
            }

            contextViewModel = null;
            return false;
        }

        /// <summary>
        /// Returns the view models the menu applies to: the clicked one, or all selected children
        /// of its top-most view model when more than one is selected.
        /// </summary>
        private static IEnumerable<ViewModel> GetContextViewModels(FrameworkElement sender, bool multiSelectionAllowed)
        {
            if (sender.DataContext == null) return new List<ViewModel>();

            ViewModel holder;
            if (!TryGetDataContextViewModel(sender, out holder)) return new List<ViewModel>();

            // With multi-selection off, the selection state is not read at all.
            if (!multiSelectionAllowed) return new[] { holder };

            ViewModel topMostViewModel = holder.TopMostViewModel;
            if (topMostViewModel.ViewModelState == ViewModelState.Deleted) return new List<ViewModel>();

            // A single selected child, or none, falls back to the clicked view model, so a
            // right-click on an unselected item still gets a menu.
            IEnumerable<ViewModel> selectedChildren = topMostViewModel.GetSelectedChildren(true);
            return selectedChildren.Count() > 1 ? selectedChildren : new List<ViewModel> { holder };
        }

        /// <summary>
        /// Opens a context menu for an element from code. The settings are read from sender and the
        /// view model from originalSource, with filters always applied.
        /// </summary>
        public static void InvokeContextMenu(DependencyObject sender, FrameworkElement originalSource, PlacementMode placementMode)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            if (originalSource == null)
                throw new ArgumentNullException("originalSource");

            bool multiSelectionEnabled = GetMultiSelectionEnabled(sender);
            var contextMenuConfig = GetContextMenuConfiguration(sender);
            var selection = GetContextViewModels(originalSource, multiSelectionEnabled);
            var itemStyle = GetContextMenuItemStyle(sender);

            // Unlike the event handler, this opens any non-null menu, even one with no items.
            originalSource.ContextMenu = GenerateContextMenu(originalSource, true, contextMenuConfig, selection, itemStyle, placementMode);

            if (originalSource.ContextMenu != null)
                originalSource.ContextMenu.IsOpen = true;
        }

        #endregion Logic

        /// <summary>
        /// Groups the entries by extension type and calls each type once with all of its entities,
        /// then merges the results. Only the first entry's extension instance is called for each
        /// type.
        /// </summary>
        private static List<DynamicViewModelCommand> GetGenericDynamicCommands(ViewModel commandContext, IList<GenericDynamicViewModelCommandInfo> commandInfos)
        {
            NaturalSortComparer stringComparer = new NaturalSortComparer();
            List<DynamicViewModelCommand> dynamicCommands = new List<DynamicViewModelCommand>();

            // For example, extension X with entities A and B plus extension Y with C makes two
            // calls: X with A and B, and Y with C.
            foreach (IGrouping<Type, GenericDynamicViewModelCommandInfo> genericCommandGroup in commandInfos.GroupBy((command) => command.Command.GetType()))
            {
                GenericDynamicViewModelCommandInfo commandInfo = genericCommandGroup.FirstOrDefault();
                if (commandInfo != null)
                {
                    IEnumerable<EntityId> contextEntityIds = genericCommandGroup.Select((cg) => cg.EntityId);
                    // A type's commands for several entities are returned by one call, so the
                    // extension can merge or de-duplicate them.
                    dynamicCommands.AddRange(commandInfo.Command.GetDynamicCommands(commandContext, contextEntityIds));
                }
            }

            // The merged list is ordered by Name with NaturalSortComparer, so items from different
            // extensions are mixed in name order.
            return dynamicCommands.OrderBy((cmd) => cmd.Name, stringComparer).ToList();
        }
    }
}
