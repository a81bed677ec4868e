// Stand-in for Infragistics' combo editor of namespace Infragistics.Windows.Editors (a value editor
// choosing from a list), with the members the project uses. It lives in this assembly, not beside the other
// editors, because the XAML's shared URI http://schemas.infragistics.com/xaml must name only the
// XamComboEditor of Infragistics.Controls.Editors; this one is reached through http://infragistics.com/Editors.
// Written from the callers; no drop-down engine is rebuilt.
using System.Collections;
using System.Windows;

[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows.Editors
{
    /// <summary>Edits a value chosen from a list: the items source or the items provider's items.</summary>
    public class XamComboEditor : TextEditorBase
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(XamComboEditor));
        public static readonly DependencyProperty ItemsProviderProperty = DependencyProperty.Register(
            nameof(ItemsProvider), typeof(ComboBoxItemsProvider), typeof(XamComboEditor));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            nameof(SelectedIndex), typeof(int), typeof(XamComboEditor), new FrameworkPropertyMetadata(-1, OnSelectedIndexChanged));
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(
            nameof(DisplayMemberPath), typeof(string), typeof(XamComboEditor));
        public static readonly DependencyProperty ValuePathProperty = DependencyProperty.Register(
            nameof(ValuePath), typeof(string), typeof(XamComboEditor));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            nameof(IsEditable), typeof(bool), typeof(XamComboEditor), new FrameworkPropertyMetadata(KnownBoxes.TrueBox));
        public static readonly DependencyProperty DropDownButtonDisplayModeProperty = DependencyProperty.Register(
            nameof(DropDownButtonDisplayMode), typeof(DropDownButtonDisplayMode), typeof(XamComboEditor));
        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedItemChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(XamComboEditor));

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add => AddHandler(SelectedItemChangedEvent, value);
            remove => RemoveHandler(SelectedItemChangedEvent, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ComboBoxItemsProvider ItemsProvider
        {
            get => (ComboBoxItemsProvider)GetValue(ItemsProviderProperty);
            set => SetValue(ItemsProviderProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public string ValuePath
        {
            get => (string)GetValue(ValuePathProperty);
            set => SetValue(ValuePathProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public DropDownButtonDisplayMode DropDownButtonDisplayMode
        {
            get => (DropDownButtonDisplayMode)GetValue(DropDownButtonDisplayModeProperty);
            set => SetValue(DropDownButtonDisplayModeProperty, value);
        }

        /// <summary>The items chosen from: the items source, else the items provider's items.</summary>
        public IList Items
        {
            get
            {
                var source = ItemsSource ?? ItemsProvider?.ItemsSource ?? ItemsProvider?.Items;
                var list = new ArrayList();
                if (source != null) foreach (var item in source) list.Add(item);
                return list;
            }
        }

        private string ResolvedValuePath => ValuePath ?? ItemsProvider?.ValuePath;

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (XamComboEditor)d;
            var items = editor.Items;
            editor.SetCurrentValue(SelectedIndexProperty, items.IndexOf(e.NewValue));
            editor.SetCurrentValue(ValueProperty, ComboBoxItemsProvider.ReadPath(e.NewValue, editor.ResolvedValuePath));
            editor.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, SelectedItemChangedEvent));
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (XamComboEditor)d;
            var items = editor.Items;
            var index = (int)e.NewValue;
            editor.SetCurrentValue(SelectedItemProperty, index >= 0 && index < items.Count ? items[index] : null);
        }
    }
}
