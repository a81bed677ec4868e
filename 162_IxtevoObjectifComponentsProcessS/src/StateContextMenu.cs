/*
 * Builds a context menu's items from an XML layout of grouped commands, and rebuilds them only
 * when the menu opens. The dependency property callbacks just set dirty flags when a value
 * changes. The Opened handler rebuilds when a flag is set or the menu is empty, then clears the
 * flags. A rebuild asks GetContextMenuConfiguration for a result document sorted by weight, which
 * keeps only the commands that GetIsCommandAccessible allows through application resources. It
 * then turns each ContextMenuCommand of each Group into a MenuItem bound to the matching command,
 * with separators between groups.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.XPath;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterClient
{
    public class StateContextMenu : ContextMenu
    {

        /// <summary>
        /// Changing the layout document only marks the menu dirty, and the items are rebuilt the
        /// next time it opens.
        /// </summary>
        public static readonly DependencyProperty ContextMenuConfigurationProperty =
            DependencyProperty.Register("ContextMenuConfiguration", typeof (XmlDocument), typeof (StateContextMenu),
                                        new FrameworkPropertyMetadata(null,
                                                                      ContextMenuConfigurationChanged));

        /// <summary>
        /// Registered as attached but read here through the instance wrapper; its value becomes the
        /// stereotype part of the access resource keys.
        /// </summary>
        public static readonly DependencyProperty ContextStereoTypeNameProperty =
            DependencyProperty.RegisterAttached("ContextStereoTypeName",
                                                typeof (string),
                                                typeof (StateContextMenu),
                                                new FrameworkPropertyMetadata(null,
                                                                              ContextStereoTypeNameChanged));

        public static readonly DependencyProperty ContextMenuItemStyleProperty =
            DependencyProperty.Register("ContextMenuItemStyle", typeof (Style), typeof (StateContextMenu),
                                        new UIPropertyMetadata(null));

        

        /// <summary>
        /// This sequence is both filtered into the result layout and searched for each item's
        /// DataContext. It must be non-null when the menu opens, because both loops enumerate it.
        /// </summary>
        public static readonly DependencyProperty CommandsSourceProperty =
            DependencyProperty.Register("CommandsSource", typeof (IEnumerable<IViewModelCommand>),
                                        typeof (StateContextMenu),
                                        new FrameworkPropertyMetadata(null,
                                                                      CommandsSourcePropertyChanged));

        private bool _contextCommandsChanged;
        private bool _contextStatesChanged;
        private bool _contextStereotypNameChanged;
        private bool _contextMenuConfigurationChanged;

        public StateContextMenu()
        {
            Opened += StateContextMenu_Opened;
        }

        static void ContextStatesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is StateContextMenu && args.OldValue != args.NewValue)
                (dependencyObject as StateContextMenu)._contextStatesChanged = true;
        }


        public XmlDocument ContextMenuConfiguration
        {
            get { return (XmlDocument) GetValue(ContextMenuConfigurationProperty); }
            set { SetValue(ContextMenuConfigurationProperty, value); }
        }

        static void ContextMenuConfigurationChanged(DependencyObject dependencyObject,
                                                    DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is StateContextMenu && args.OldValue != args.NewValue)
                (dependencyObject as StateContextMenu)._contextMenuConfigurationChanged = true;
        }

        public string ContextStereoTypeName
        {
            get { return (string) GetValue(ContextStereoTypeNameProperty); }
            set { SetValue(ContextStereoTypeNameProperty, value); }
        }

        static void ContextStereoTypeNameChanged(DependencyObject dependencyObject,
                                                 DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is StateContextMenu && args.OldValue != args.NewValue)
                (dependencyObject as StateContextMenu)._contextStereotypNameChanged = true;
        }

        public Style ContextMenuItemStyle
        {
            get { return (Style)GetValue(ContextMenuItemStyleProperty); }
            set { SetValue(ContextMenuItemStyleProperty, value); }
        }

        public IEnumerable<IViewModelCommand> CommandsSource
        {
            get { return (IEnumerable<IViewModelCommand>) GetValue(CommandsSourceProperty); }
            set { SetValue(CommandsSourceProperty, value); }
        }

        static void CommandsSourcePropertyChanged(DependencyObject dependencyObject,
                                                  DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is StateContextMenu && args.OldValue != args.NewValue)
                (dependencyObject as StateContextMenu)._contextCommandsChanged = true;
        }

        void StateContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // An empty menu also forces a rebuild, so the first opening builds items even when no
            // change was recorded. A rebuild that yields no items repeats on every opening.
            if (_contextCommandsChanged || _contextMenuConfigurationChanged
                || _contextStereotypNameChanged || _contextStatesChanged
                || Items.Count == 0)
            {
                // The sender is this menu, so the view model is taken from the menu's own
                // DataContext.
                RefreshContextMenu(sender as FrameworkElement);
                // The flags are cleared only after the rebuild returns, so if it throws they stay
                // set and the next opening tries again.
                _contextCommandsChanged = false;
                _contextMenuConfigurationChanged = false;
                _contextStereotypNameChanged = false;
                _contextStatesChanged = false;
            }
        }

        void RefreshContextMenu(FrameworkElement source)
        {
            // Clearing first means a rebuild always starts from nothing and never merges with
            // earlier items.
            Items.Clear();
            // A DataContext that is not a ViewModel gives null here, and the access check then
            // throws as soon as CommandsSource holds any command.
            ViewModel viewModel = source.DataContext as ViewModel;
            XmlDocument resultConfig = GetContextMenuConfiguration(ContextStereoTypeName, ContextMenuConfiguration, CommandsSource, viewModel);
            XPathNavigator navigator = resultConfig.CreateNavigator();

            if (navigator != null)
            {
                var groupCounter = 0;
                XPathExpression groupQuery = navigator.Compile("//Group");
                XPathNodeIterator groupIterator = navigator.Select(groupQuery);
                foreach (XPathNavigator group in groupIterator)
                {
                    groupCounter++;
                    XPathExpression commandQuery = group.Compile(".//ContextMenuCommand");
                    foreach (XPathNavigator currentCommand in group.Select(commandQuery))
                    {
                        if (currentCommand != null)
                        {
                            // Takes the first command whose Name equals the Name attribute. If
                            // none matches, the item is still added, with a null DataContext.
                            IViewModelCommand contextCommand = CommandsSource.AsEnumerable()
                                .Where(
                                    command => command.Name == currentCommand.GetAttribute("Name", ""))
                                .FirstOrDefault();

                            // No header or command is assigned here; whatever the item shows must
                            // come from ContextMenuItemStyle working against the command set as
                            // DataContext.
                            var contextMenuItem = new MenuItem
                                {
                                    DataContext = contextCommand,
                                    Style = ContextMenuItemStyle
                                };
                            
                            Items.Add(contextMenuItem);
                        }
                    }
                    // A separator may follow every group but the last. Example: group A with two
                    // commands, B with no child nodes and C with one command give a1, a2,
                    // separator, c1. B adds nothing, and C, being last, gets no trailing
                    // separator.
                    if (groupCounter < groupIterator.Count)
                    {
                        int childrenCount = group.SelectChildren(XPathNodeType.All).Count;
                        int itemsCount = Items.Count;

                        // Skipping when the last item is already a separator keeps a group that
                        // has children but no commands from producing two separators in a row.
                        if (childrenCount > 0 && itemsCount > 0 && Items[itemsCount - 1].GetType() != typeof(Separator))
                        {
                            var itemsSeparator = new Separator();
                            Items.Add(itemsSeparator);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks commandsSource once. Inaccessible commands are dropped, commands found in
        /// contextMenuConfiguration go under their configured group, and all others go into the
        /// Default group.
        /// </summary>
        public static XmlDocument GetContextMenuConfiguration(string contextStereoTypeName, XmlNode contextMenuConfiguration,
                                                              IEnumerable<IViewModelCommand> commandsSource, ViewModel contextDataContext)
        {
            XmlNode resultConfigNode;
            XmlDocument resultConfig = XmlConfigurationHelpers.PrepareResultConfigGroups(out resultConfigNode,
                                                                                         "ContextMenuConfiguration",
                                                                                         "ContextMenuGroups");

            // Looked up once before the loop; every uncategorized command is placed in this node.
            XmlNode defaultGroup = resultConfig.SelectSingleNode("//Group[@Name='Default']");
            XmlNode node = null;

            foreach (IViewModelCommand command in commandsSource)
            {
                string commandName = command.Name;

                // Access is checked before the configuration is searched, so a denied command
                // never appears, whether it is configured or not.
                if (!GetIsCommandAccessible(contextDataContext, contextStereoTypeName, commandName))
                {
                    continue;
                }

                // Only the first entry with this name anywhere in the configuration counts;
                // another entry of the same name in a different group is ignored.
                XmlNode commandOfConfig = contextMenuConfiguration.SelectSingleNode(string.Format("//ContextMenuCommand" +
                                                                                                   "[@Name='{0}']",
                                                                                                   commandName));

                if (commandOfConfig == null)
                {
                    // ContextMenu is uncategorized, add to default configuration
                    XmlConfigurationHelpers.CreateContextCommandInGroup(command, resultConfig, commandName, defaultGroup);
                    System.Diagnostics.Trace.TraceInformation(string.Format("Uncategorized command: {0}", commandName));
                    continue;
                }

                XmlNode newParentNode = commandOfConfig.ParentNode;
                // The helper hands back the command's group in the result, added when missing.
                XmlConfigurationHelpers.EnsureNodeExists(resultConfig, resultConfigNode, newParentNode, "Group", "Name", out node);
                XmlConfigurationHelpers.ImportAndAppendNodeToParentNode(resultConfig, node, commandOfConfig);
            }

            // Sort xml configuration by weight attribute
            XmlConfigurationHelpers.SortXml(resultConfig.DocumentElement, "Weight", XmlDataType.Number,
                                            System.Threading.Thread.CurrentThread.CurrentUICulture);
            return resultConfig;
        }

        /// <summary>
        /// Resolves access through application resources keyed by top-most view model type,
        /// stereotype, context view model type and command. Keys are tried from most to least
        /// specific, stopping at the first found. Example with top T, stereotype S, view V, command
        /// C: T|S|V|C, then T|*|V|C, then *|S|V|C, then *|*|V|C.
        /// </summary>
        private static bool GetIsCommandAccessible(ViewModel contextDataContext, string contextStereoTypeName, string commandName)
        {
            // check if command is accessible
           
            string contextViewType = contextDataContext.GetType().Name;
            // Both type parts use the runtime type's short Name without namespace, so view models
            // with equal names in different namespaces share one key.
            string topMostViewType = contextDataContext.TopMostViewModel.GetType().Name;
            
            object isaccessible = null;

            // Without a stereotype the most specific key is skipped, and the third lookup formats
            // the null as empty, giving *||V|C.
            if (contextStereoTypeName != null)
            {
                isaccessible =
                    Application.Current.
                                      TryFindResource(string.Format("{0}|{1}|{2}|{3}",
                                                                    topMostViewType, 
                                                                    contextStereoTypeName, 
                                                                    contextViewType,
                                                                    commandName));    
            }

            if (isaccessible == null)
            {
                isaccessible = Application.Current.TryFindResource(
                    string.Format("{0}|*|{1}|{2}",
                                  topMostViewType,
                                  contextViewType,
                                  commandName));
            }

            if (isaccessible == null)
            {
                isaccessible = Application.Current.TryFindResource(
                    string.Format("*|{0}|{1}|{2}",
                                  contextStereoTypeName,
                                  contextViewType, 
                                  commandName));
            }

            if (isaccessible == null)
            {
                isaccessible = Application.Current.TryFindResource(
                    string.Format("*|*|{0}|{1}",
                                  contextViewType, 
                                  commandName));
            }

            // No matching resource means denied. A resource that is found must be a bool, or the
            // cast throws.
            if (isaccessible == null || !(bool)isaccessible)
            {
                return false;
            }

            return true;
        }
    }
}
