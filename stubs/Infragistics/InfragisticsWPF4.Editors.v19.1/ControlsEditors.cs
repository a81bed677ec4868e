// Stand-in for Infragistics' newer editors (namespace Infragistics.Controls.Editors): XamComboEditor as a
// plain WPF combo box and XamColorPicker as a control holding a colour, with the members the project
// uses; CalendarDimensions from .Primitives. Written from the callers.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("FullTextSearchXaml")]

namespace Infragistics.Controls.Editors
{
    /// <summary>Raised when a combo editor's selected items change. Internal, and visible to the one part that
    /// names it (FullTextSearchXaml): other parts import this namespace beside System.Windows.Controls and mean
    /// that namespace's SelectionChangedEventArgs, which a public type here would make ambiguous.</summary>
    internal class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList RemovedItems { get; }
        public IList AddedItems { get; }
    }

    /// <summary>A combo box; SelectionChanged reports the items added and removed.</summary>
    public class XamComboEditor : ComboBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(object), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public XamComboEditor()
        {
            base.SelectionChanged += (s, e) =>
            {
                if (!ReferenceEquals(e.OriginalSource, this)) return;
                SetCurrentValue(ValueProperty, SelectedValue ?? SelectedItem);
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(e.RemovedItems, e.AddedItems));
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>Raised with SelectionChangedEventArgs when the selection changes.</summary>
        public new event EventHandler SelectionChanged;
        public event EventHandler SelectedItemChanged;

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }

    /// <summary>Raised when a colour picker's colour changes.</summary>
    public class SelectedColorChangedEventArgs : RoutedEventArgs
    {
        public SelectedColorChangedEventArgs(Color? oldColor, Color? newColor, RoutedEvent routedEvent) : base(routedEvent)
        {
            OldColor = oldColor;
            NewColor = newColor;
        }

        public Color? OldColor { get; }
        public Color? NewColor { get; }
    }

    /// <summary>A control holding a colour; setting it raises SelectedColorChanged.</summary>
    public class XamColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(EventHandler<SelectedColorChangedEventArgs>), typeof(XamColorPicker));

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public event EventHandler<SelectedColorChangedEventArgs> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((XamColorPicker)d).RaiseEvent(new SelectedColorChangedEventArgs((Color?)e.OldValue, (Color?)e.NewValue, SelectedColorChangedEvent));
    }
}

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>How many months a calendar shows: rows by columns.</summary>
    public struct CalendarDimensions
    {
        public CalendarDimensions(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
        }

        public int Rows { get; }
        public int Columns { get; }
    }
}
