// Stand-in for Infragistics' XamDockManager (namespaces Infragistics.Windows.DockManager and .Events):
// the dock manager is a plain DockPanel that docks its split panes by their initial location (floating
// ones in a tool window) around its content, the document host; a split pane stacks its panes, a tab
// group pane is a plain TabControl and a content pane a HeaderedContentControl that closes, hides and
// activates itself. SaveLayout and LoadLayout write and read the panes' names and places as XML,
// asking InitializePaneContent for each pane the layout names that is not there. No docking, dragging
// or pinning engine is rebuilt. Written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DockManager.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager")]
[assembly: XmlnsDefinition("http://infragistics.com/DockManager", "Infragistics.Windows.DockManager.Events")]

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// Panes reach the dock manager through its Panes collection, which docks each split pane
    /// beside the content or, once loaded, shows it in an owned tool window, and gives the split
    /// pane a back reference used to find the manager. Split panes and tab groups record themselves
    /// as each child's owner in an attached property. A content pane walks up through those owners
    /// to find its location and manager, even before any item container exists. Layout saving and
    /// loading work over the same owner chain, matching panes by Name, so unnamed panes cannot be
    /// matched on load.
    /// </summary>
    public enum InitialPaneLocation { DockedLeft, DockedTop, DockedRight, DockedBottom, DockableFloating, FloatingOnly }
    public enum PaneLocation { Unknown, DockedLeft, DockedTop, DockedRight, DockedBottom, Floating, FloatingOnly, Document, Unpinned }
    public enum PaneCloseAction { HidePane, RemovePane }
    public enum PaneNavigationOrder { ActivationOrder, VisualOrder }

    /// <summary>Commands a content pane executes on itself.</summary>
    public static class ContentPaneCommands
    {
        public static readonly RoutedCommand Close = new RoutedCommand(nameof(Close), typeof(ContentPaneCommands));
        public static readonly RoutedCommand Activate = new RoutedCommand(nameof(Activate), typeof(ContentPaneCommands));
    }

    /// <summary>Docks its split panes around its content, the document host.</summary>
    [ContentProperty(nameof(Content))]
    public class XamDockManager : DockPanel
    {
        public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached(
            "InitialLocation", typeof(InitialPaneLocation), typeof(XamDockManager), new FrameworkPropertyMetadata(InitialPaneLocation.DockedLeft));
        public static readonly DependencyProperty FloatingLocationProperty = DependencyProperty.RegisterAttached(
            "FloatingLocation", typeof(Point?), typeof(XamDockManager));
        public static readonly DependencyProperty FloatingSizeProperty = DependencyProperty.RegisterAttached(
            "FloatingSize", typeof(Size), typeof(XamDockManager), new FrameworkPropertyMetadata(Size.Empty));

        public static readonly ResourceKey MenuItemSeparatorStyleKey = new ComponentResourceKey(typeof(XamDockManager), nameof(MenuItemSeparatorStyleKey));
        /// <summary>The padding of the real dock manager (a ContentControl); this panel reads it but lays out without it.</summary>
        public static readonly DependencyProperty PaddingProperty = Control.PaddingProperty.AddOwner(typeof(XamDockManager));

        private readonly Dictionary<SplitPane, ToolWindow> toolWindows = new Dictionary<SplitPane, ToolWindow>();
        private FrameworkElement content;

        public XamDockManager()
        {
            LastChildFill = true;
            Panes = new ObservableCollection<SplitPane>();
            Panes.CollectionChanged += OnPanesChanged;
            Loaded += (s, e) => ShowFloatingPanes();
        }

        public ObservableCollection<SplitPane> Panes { get; }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>The content pane activated last.</summary>
        public ContentPane ActivePane { get; internal set; }

        /// <summary>The element in the middle, e.g. the document content host.</summary>
        public FrameworkElement Content
        {
            get => content;
            set
            {
                if (content != null) Children.Remove(content);
                content = value;
                if (content != null) Children.Add(content);
            }
        }

        public event EventHandler<InitializePaneContentEventArgs> InitializePaneContent;
        public event EventHandler<PaneToolWindowEventArgs> ToolWindowLoaded;

        public static InitialPaneLocation GetInitialLocation(DependencyObject d) => (InitialPaneLocation)d.GetValue(InitialLocationProperty);
        public static void SetInitialLocation(DependencyObject d, InitialPaneLocation value) => d.SetValue(InitialLocationProperty, value);
        public static Point? GetFloatingLocation(DependencyObject d) => (Point?)d.GetValue(FloatingLocationProperty);
        public static void SetFloatingLocation(DependencyObject d, Point? value) => d.SetValue(FloatingLocationProperty, value);
        public static Size GetFloatingSize(DependencyObject d) => (Size)d.GetValue(FloatingSizeProperty);
        public static void SetFloatingSize(DependencyObject d, Size value) => d.SetValue(FloatingSizeProperty, value);

        /// <summary>Every content pane, docked, floating or in the document host, in visual order.</summary>
        public IEnumerable<ContentPane> GetPanes(PaneNavigationOrder order)
        {
            var panes = Panes.SelectMany(p => p.ContentPanes()).ToList();
            if (content is DocumentContentHost host) panes.AddRange(host.ContentPanes());
            if (order == PaneNavigationOrder.ActivationOrder && ActivePane != null && panes.Remove(ActivePane)) panes.Insert(0, ActivePane);
            return panes;
        }

        /// <summary>The layout as XML: each pane's name and location, and the tab groups with their panes and selected tab.</summary>
        public string SaveLayout()
        {
            var root = new XElement("xamDockManager", new XAttribute("version", "1"));
            var contentPanes = new XElement("contentPanes");
            foreach (var pane in GetPanes(PaneNavigationOrder.VisualOrder).Where(p => p.SaveInLayout))
                contentPanes.Add(new XElement("contentPane",
                    new XAttribute("name", pane.Name ?? string.Empty),
                    new XAttribute("serializationId", pane.SerializationId ?? string.Empty),
                    new XAttribute("location", pane.PaneLocation),
                    new XAttribute("visibility", pane.Visibility)));
            root.Add(contentPanes);
            var panes = new XElement("panes");
            foreach (var splitPane in Panes) panes.Add(Save(splitPane));
            root.Add(panes);
            if (content is DocumentContentHost host && host.Content is SplitPane documentPane)
                root.Add(new XElement("documentContentHost", Save(documentPane)));
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                root.Save(writer);
                return writer.ToString();
            }
        }

        public void LoadLayout(string layout) => LoadLayout(layout, false);

        /// <summary>Puts the panes the layout names back into their tab groups and split panes; a pane not there
        /// is made and handed to InitializePaneContent for its content. The flag says whether panes the layout
        /// doesn't name are left where they are (true) or hidden.</summary>
        public void LoadLayout(string layout, bool keepUnknownPanes)
        {
            if (string.IsNullOrEmpty(layout)) throw new ArgumentNullException(nameof(layout));
            var root = XElement.Parse(layout);
            var existing = GetPanes(PaneNavigationOrder.VisualOrder).ToList();
            var named = new HashSet<ContentPane>();
            foreach (var element in root.Descendants("tabGroup").Concat(root.Descendants("splitPane")))
            {
                var containerName = (string)element.Attribute("name");
                if (string.IsNullOrEmpty(containerName) || !(FindDescendant(containerName) is FrameworkElement container)) continue;
                foreach (var paneElement in element.Elements("contentPane"))
                {
                    var pane = ResolvePane(paneElement, existing);
                    if (pane == null) continue;
                    named.Add(pane);
                    Move(pane, container);
                }
                if (container is TabGroupPane tabs && int.TryParse((string)element.Attribute("selectedIndex"), out var selected))
                    tabs.SelectedIndex = Math.Min(selected, tabs.Items.Count - 1);
            }
            foreach (var paneElement in root.Elements("contentPanes").Elements("contentPane"))
            {
                var pane = existing.FirstOrDefault(p => p.Name == (string)paneElement.Attribute("name"));
                if (pane != null && Enum.TryParse((string)paneElement.Attribute("visibility"), out Visibility visibility)) pane.Visibility = visibility;
                if (pane != null) named.Add(pane);
            }
            if (!keepUnknownPanes)
                foreach (var pane in existing.Where(p => !named.Contains(p))) pane.Visibility = Visibility.Collapsed;
        }

        internal void OnToolWindowLoaded(ToolWindow window) => ToolWindowLoaded?.Invoke(this, new PaneToolWindowEventArgs(window));

        private ContentPane ResolvePane(XElement element, List<ContentPane> existing)
        {
            var name = (string)element.Attribute("name");
            var pane = existing.FirstOrDefault(p => p.Name == name);
            if (pane != null) return pane;
            var newPane = new ContentPane { SerializationId = (string)element.Attribute("serializationId") };
            if (!string.IsNullOrEmpty(name)) newPane.Name = name;
            var e = new InitializePaneContentEventArgs(newPane);
            InitializePaneContent?.Invoke(this, e);
            pane = e.NewPane;
            if (pane != null) existing.Add(pane);
            return pane;
        }

        private static void Move(ContentPane pane, FrameworkElement container)
        {
            pane.RemoveFromParent();
            if (container is TabGroupPane tabs) tabs.Items.Add(pane);
            else if (container is SplitPane split) split.Panes.Add(pane);
        }

        private FrameworkElement FindDescendant(string name)
        {
            var roots = Panes.Cast<FrameworkElement>().ToList();
            if (content != null) roots.Add(content);
            foreach (var root in roots)
            {
                var found = Find(root, name);
                if (found != null) return found;
            }
            return null;
        }

        private static FrameworkElement Find(FrameworkElement element, string name)
        {
            if (element == null) return null;
            if (element.Name == name) return element;
            IEnumerable children = element is SplitPane split ? split.Panes
                : element is TabGroupPane tabs ? tabs.Items
                : element is ContentControl control && control.Content is FrameworkElement inner ? new[] { inner }
                : (IEnumerable)Array.Empty<object>();
            return children.OfType<FrameworkElement>().Select(c => Find(c, name)).FirstOrDefault(f => f != null);
        }

        private static XElement Save(SplitPane splitPane)
        {
            var element = new XElement("splitPane", new XAttribute("name", splitPane.Name ?? string.Empty),
                new XAttribute("location", GetInitialLocation(splitPane)));
            foreach (var child in splitPane.Panes)
            {
                switch (child)
                {
                    case SplitPane inner: element.Add(Save(inner)); break;
                    case TabGroupPane tabs:
                        var visible = tabs.Items.OfType<ContentPane>().Where(p => p.Visibility == Visibility.Visible).ToList();
                        var tabGroup = new XElement("tabGroup", new XAttribute("name", tabs.Name ?? string.Empty),
                            new XAttribute("selectedIndex", Math.Max(0, visible.IndexOf(tabs.SelectedItem as ContentPane))));
                        foreach (var pane in tabs.Items.OfType<ContentPane>().Where(p => p.SaveInLayout))
                            tabGroup.Add(new XElement("contentPane", new XAttribute("name", pane.Name ?? string.Empty)));
                        element.Add(tabGroup);
                        break;
                    case ContentPane pane when pane.SaveInLayout:
                        element.Add(new XElement("contentPane", new XAttribute("name", pane.Name ?? string.Empty)));
                        break;
                }
            }
            return element;
        }

        private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var pane in e.OldItems?.Cast<SplitPane>() ?? Enumerable.Empty<SplitPane>())
            {
                Children.Remove(pane);
                if (toolWindows.TryGetValue(pane, out var window))
                {
                    window.Content = null;
                    window.Close();
                    toolWindows.Remove(pane);
                }
            }
            foreach (var pane in e.NewItems?.Cast<SplitPane>() ?? Enumerable.Empty<SplitPane>())
            {
                pane.DockManager = this;
                var location = GetInitialLocation(pane);
                if (location == InitialPaneLocation.DockableFloating || location == InitialPaneLocation.FloatingOnly)
                {
                    if (IsLoaded) ShowFloating(pane);
                    continue;
                }
                SetDock(pane, location == InitialPaneLocation.DockedTop ? Dock.Top
                    : location == InitialPaneLocation.DockedRight ? Dock.Right
                    : location == InitialPaneLocation.DockedBottom ? Dock.Bottom : Dock.Left);
                Children.Insert(content != null && Children.Contains(content) ? Children.IndexOf(content) : Children.Count, pane);
            }
        }

        private void ShowFloatingPanes()
        {
            foreach (var pane in Panes.Where(p => !Children.Contains(p) && !toolWindows.ContainsKey(p)).ToList()) ShowFloating(pane);
        }

        private void ShowFloating(SplitPane pane)
        {
            var window = new ToolWindow { Content = pane, Owner = Window.GetWindow(this), ShowInTaskbar = false };
            var location = GetFloatingLocation(pane);
            if (location.HasValue)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = location.Value.X;
                window.Top = location.Value.Y;
            }
            var size = GetFloatingSize(pane);
            if (!size.IsEmpty)
            {
                window.Width = size.Width;
                window.Height = size.Height;
            }
            window.Loaded += (s, e) => OnToolWindowLoaded(window);
            window.Closed += (s, e) => toolWindows.Remove(pane);
            toolWindows[pane] = window;
            window.Show();
        }
    }

    /// <summary>Holds panes side by side or one above the other.</summary>
    [ContentProperty(nameof(Panes))]
    public class SplitPane : ItemsControl
    {
        public static readonly DependencyProperty SplitterOrientationProperty = DependencyProperty.Register(
            nameof(SplitterOrientation), typeof(Orientation), typeof(SplitPane), new FrameworkPropertyMetadata(Orientation.Vertical, OnOrientationChanged));

        public SplitPane()
        {
            Panes = new ObservableCollection<FrameworkElement>();
            Panes.CollectionChanged += (s, e) => PaneOwner.Update(this, e);
            ItemsSource = Panes;
            ApplyOrientation();
        }

        public ObservableCollection<FrameworkElement> Panes { get; }

        public Orientation SplitterOrientation
        {
            get => (Orientation)GetValue(SplitterOrientationProperty);
            set => SetValue(SplitterOrientationProperty, value);
        }

        internal XamDockManager DockManager { get; set; }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is UIElement;

        internal IEnumerable<ContentPane> ContentPanes()
        {
            foreach (var child in Panes)
            {
                switch (child)
                {
                    case ContentPane pane: yield return pane; break;
                    case SplitPane split: foreach (var pane in split.ContentPanes()) yield return pane; break;
                    case TabGroupPane tabs: foreach (var pane in tabs.Items.OfType<ContentPane>()) yield return pane; break;
                }
            }
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((SplitPane)d).ApplyOrientation();

        private void ApplyOrientation()
        {
            var panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(UniformGrid.RowsProperty, SplitterOrientation == Orientation.Vertical ? 1 : 0);
            panel.SetValue(UniformGrid.ColumnsProperty, SplitterOrientation == Orientation.Vertical ? 0 : 1);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }

    /// <summary>Shows content panes as tabs: a plain TabControl whose tabs are PaneTabItems.</summary>
    public class TabGroupPane : TabControl
    {
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            PaneOwner.Update(this, e);
        }

        protected override DependencyObject GetContainerForItemOverride() => new PaneTabItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is PaneTabItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is PaneTabItem tab && item is ContentPane pane)
            {
                tab.Pane = pane;
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(ContentPane.Header)) { Source = pane });
                tab.SetBinding(VisibilityProperty, new Binding(nameof(Visibility)) { Source = pane });
            }
        }
    }

    /// <summary>Remembers which split pane or tab group holds a pane, before any container is generated.</summary>
    internal static class PaneOwner
    {
        private static readonly DependencyProperty OwnerProperty = DependencyProperty.RegisterAttached(
            "Owner", typeof(ItemsControl), typeof(PaneOwner));

        public static ItemsControl Get(DependencyObject element) => (ItemsControl)element.GetValue(OwnerProperty);

        public static void Update(ItemsControl owner, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var item in owner.Items.OfType<DependencyObject>()) item.SetValue(OwnerProperty, owner);
                return;
            }
            foreach (var item in e.OldItems?.OfType<DependencyObject>() ?? Enumerable.Empty<DependencyObject>())
                if (ReferenceEquals(Get(item), owner)) item.ClearValue(OwnerProperty);
            foreach (var item in e.NewItems?.OfType<DependencyObject>() ?? Enumerable.Empty<DependencyObject>())
                item.SetValue(OwnerProperty, owner);
        }
    }

    /// <summary>The tab of one content pane.</summary>
    public class PaneTabItem : TabItem
    {
        public ContentPane Pane { get; internal set; }
    }

    /// <summary>The middle of the dock manager, holding the document panes.</summary>
    public class DocumentContentHost : ContentControl
    {
        internal IEnumerable<ContentPane> ContentPanes() =>
            Content is SplitPane split ? split.ContentPanes()
            : Content is TabGroupPane tabs ? tabs.Items.OfType<ContentPane>()
            : Content is ContentPane pane ? new[] { pane } : Enumerable.Empty<ContentPane>();
    }

    /// <summary>A pane holding one piece of content: it closes (hiding or removing itself), activates itself, and says where it is.</summary>
    public class ContentPane : HeaderedContentControl
    {
        public static readonly DependencyProperty CloseActionProperty = DependencyProperty.Register(
            nameof(CloseAction), typeof(PaneCloseAction), typeof(ContentPane), new FrameworkPropertyMetadata(PaneCloseAction.HidePane));
        public static readonly DependencyProperty SaveInLayoutProperty = DependencyProperty.Register(
            nameof(SaveInLayout), typeof(bool), typeof(ContentPane), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty SerializationIdProperty = DependencyProperty.Register(
            nameof(SerializationId), typeof(string), typeof(ContentPane));
        /// <summary>
        /// Nothing in this stub reads this flag, so a pane with it false can still be put into the
        /// document host, unlike the Infragistics dock manager, which keeps such a pane out of it.
        /// </summary>
        public static readonly DependencyProperty AllowInDocumentHostProperty = DependencyProperty.Register(
            nameof(AllowInDocumentHost), typeof(bool), typeof(ContentPane), new FrameworkPropertyMetadata(true));

        public ContentPane()
        {
            CommandBindings.Add(new CommandBinding(ContentPaneCommands.Close, (s, e) => Close(), (s, e) => e.CanExecute = true));
            CommandBindings.Add(new CommandBinding(ContentPaneCommands.Activate, (s, e) => Activate(), (s, e) => e.CanExecute = true));
        }

        public PaneCloseAction CloseAction
        {
            get => (PaneCloseAction)GetValue(CloseActionProperty);
            set => SetValue(CloseActionProperty, value);
        }

        public bool SaveInLayout
        {
            get => (bool)GetValue(SaveInLayoutProperty);
            set => SetValue(SaveInLayoutProperty, value);
        }

        public string SerializationId
        {
            get => (string)GetValue(SerializationIdProperty);
            set => SetValue(SerializationIdProperty, value);
        }

        public bool AllowInDocumentHost
        {
            get => (bool)GetValue(AllowInDocumentHostProperty);
            set => SetValue(AllowInDocumentHostProperty, value);
        }

        /// <summary>
        /// These docking flags are plain properties that nothing in this stub reads, since it has
        /// no docking engine; in the Infragistics dock manager they limit the sides a pane may be
        /// docked to.
        /// </summary>
        public bool AllowDockingLeft { get; set; } = true;
        public bool AllowDockingRight { get; set; } = true;
        public bool AllowDockingTop { get; set; } = true;
        public bool AllowDockingBottom { get; set; } = true;
        /// <summary>
        /// Nothing here pins or unpins a pane, so this flag has no effect in this stub, while the
        /// Infragistics pane uses it to allow or forbid unpinning.
        /// </summary>
        public bool AllowPinning { get; set; } = true;

        public event EventHandler<PaneClosingEventArgs> Closing;
        public event EventHandler<PaneClosedEventArgs> Closed;
        public event EventHandler<PaneOptionsMenuOpeningEventArgs> OptionsMenuOpening;

        /// <summary>Where the pane is: in the document host, a floating split pane, or docked on a side.</summary>
        public PaneLocation PaneLocation
        {
            get
            {
                for (DependencyObject current = this; current != null; current = Parent(current))
                {
                    if (current is DocumentContentHost) return PaneLocation.Document;
                    if (current is SplitPane split && split.DockManager != null)
                    {
                        switch (XamDockManager.GetInitialLocation(split))
                        {
                            case InitialPaneLocation.DockedTop: return PaneLocation.DockedTop;
                            case InitialPaneLocation.DockedRight: return PaneLocation.DockedRight;
                            case InitialPaneLocation.DockedBottom: return PaneLocation.DockedBottom;
                            case InitialPaneLocation.DockableFloating: return PaneLocation.Floating;
                            case InitialPaneLocation.FloatingOnly: return PaneLocation.FloatingOnly;
                            default: return PaneLocation.DockedLeft;
                        }
                    }
                }
                return PaneLocation.Unknown;
            }
        }

        /// <summary>Runs a ContentPaneCommands command; says whether it ran through.</summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            if (command == ContentPaneCommands.Close) return Close();
            if (command == ContentPaneCommands.Activate) return Activate();
            return false;
        }

        /// <summary>Shows the pane, selects its tab and gives it the focus.</summary>
        public bool Activate()
        {
            Visibility = Visibility.Visible;
            if (Parent(this) is TabGroupPane tabs) tabs.SelectedItem = this;
            var manager = FindManager();
            if (manager != null) manager.ActivePane = this;
            Focus();
            return true;
        }

        /// <summary>Raises Closing (cancellable), then hides or removes the pane as its CloseAction says, then raises Closed.</summary>
        public bool Close()
        {
            var closing = new PaneClosingEventArgs();
            Closing?.Invoke(this, closing);
            if (closing.Cancel) return false;
            if (CloseAction == PaneCloseAction.RemovePane) RemoveFromParent();
            else Visibility = Visibility.Collapsed;
            Closed?.Invoke(this, new PaneClosedEventArgs());
            return true;
        }

        internal void RemoveFromParent()
        {
            var manager = FindManager();
            switch (Parent(this))
            {
                case TabGroupPane tabs: tabs.Items.Remove(this); break;
                case SplitPane split: split.Panes.Remove(this); break;
                case DocumentContentHost host: host.Content = null; break;
            }
            if (manager != null && ReferenceEquals(manager.ActivePane, this)) manager.ActivePane = null;
        }

        private XamDockManager FindManager()
        {
            for (DependencyObject current = this; current != null; current = Parent(current))
            {
                if (current is XamDockManager manager) return manager;
                if (current is SplitPane split && split.DockManager != null) return split.DockManager;
            }
            return null;
        }

        /// <summary>The pane's container: the tab group or split pane holding it, else its tree parent.</summary>
        private static DependencyObject Parent(DependencyObject element)
        {
            if (element is FrameworkElement fe)
            {
                var owner = PaneOwner.Get(fe) ?? ItemsControl.ItemsControlFromItemContainer(fe);
                if (owner == null && fe.Parent is PaneTabItem tab) owner = ItemsControl.ItemsControlFromItemContainer(tab);
                if (owner != null) return owner;
                if (fe.Parent != null) return fe.Parent;
                if (fe.TemplatedParent != null) return fe.TemplatedParent;
            }
            return element is Visual ? VisualTreeHelper.GetParent(element) : null;
        }
    }
}

namespace Infragistics.Windows.DockManager.Events
{
    /// <summary>Asks for the content of a pane that a loaded layout names; the handler may also hand in another pane.</summary>
    public class InitializePaneContentEventArgs : EventArgs
    {
        public InitializePaneContentEventArgs(ContentPane newPane)
        {
            NewPane = newPane;
        }

        public ContentPane NewPane { get; set; }
    }

    public class PaneClosingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
    {
    }

    public class PaneClosedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>Raised when a floating pane's tool window has loaded.</summary>
    public class PaneToolWindowEventArgs : EventArgs
    {
        public PaneToolWindowEventArgs(ToolWindow window)
        {
            Window = window;
        }

        public ToolWindow Window { get; }
    }

    /// <summary>Raised before a pane's options menu opens; its items may be changed.</summary>
    public class PaneOptionsMenuOpeningEventArgs : EventArgs
    {
        public PaneOptionsMenuOpeningEventArgs(IList items)
        {
            Items = items;
        }

        public IList Items { get; }
    }
}

namespace Infragistics.Windows.DockManager.Dragging
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}
