// Stand-in for Infragistics' WPF value editors (InfragisticsWPF4.Editors.v19.1, namespace
// Infragistics.Windows.Editors): ValueEditor and the date-time, text, numeric and check editors and the combo items, the sections list and its section base,
// as plain WPF controls that hold a value, with the members the project uses (the combo editor of this
// namespace is in InfragisticsWPF4.v19.1, so that the XAML's shared URI names only the other XamComboEditor).
// Written from the callers; no masked-input or drop-down engine is rebuilt.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.Editors.Events;

[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Windows.Editors")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors.Primitives")]

namespace Infragistics
{
    /// <summary>Boxed values shared so that metadata defaults don't box again.</summary>
    public static class KnownBoxes
    {
        public static readonly object TrueBox = true;
        public static readonly object FalseBox = false;
        public static readonly object HorizontalAlignmentStretchBox = HorizontalAlignment.Stretch;
        public static readonly object VerticalAlignmentStretchBox = VerticalAlignment.Stretch;

    }
}

namespace Infragistics.Windows.Editors
{
    /// <summary>A control that holds one value, shown or edited; it enters and leaves edit mode.</summary>
    public abstract class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.Register(
            nameof(ValueType), typeof(Type), typeof(ValueEditor), new FrameworkPropertyMetadata(typeof(string)));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(ValueEditor), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
        public static readonly DependencyProperty IsAlwaysInEditModeProperty = DependencyProperty.Register(
            nameof(IsAlwaysInEditMode), typeof(bool), typeof(ValueEditor), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
        public static readonly DependencyProperty ValueConstraintProperty = DependencyProperty.Register(
            nameof(ValueConstraint), typeof(ValueConstraint), typeof(ValueEditor));
        public static readonly DependencyProperty FormatProviderProperty = DependencyProperty.Register(
            nameof(FormatProvider), typeof(IFormatProvider), typeof(ValueEditor));

        private bool isInEditMode;

        public event EventHandler<EditModeValidationErrorEventArgs> EditModeValidationError;
        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Type ValueType
        {
            get => (Type)GetValue(ValueTypeProperty);
            set => SetValue(ValueTypeProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool IsAlwaysInEditMode
        {
            get => (bool)GetValue(IsAlwaysInEditModeProperty);
            set => SetValue(IsAlwaysInEditModeProperty, value);
        }

        public ValueConstraint ValueConstraint
        {
            get => (ValueConstraint)GetValue(ValueConstraintProperty);
            set => SetValue(ValueConstraintProperty, value);
        }

        public IFormatProvider FormatProvider
        {
            get => (IFormatProvider)GetValue(FormatProviderProperty);
            set => SetValue(FormatProviderProperty, value);
        }

        public bool IsInEditMode => isInEditMode || IsAlwaysInEditMode;

        /// <summary>The element of the template that takes the keyboard focus: the part named PART_FocusSite.</summary>
        public FrameworkElement FocusSite { get; private set; }

        /// <summary>Whether the editor sits in a grid cell, i.e. inside an element that hosts embedded editors.</summary>
        public bool IsEmbedded
        {
            get
            {
                for (DependencyObject current = this; current != null;
                     current = LogicalTreeHelper.GetParent(current) ?? (current is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(current) : null))
                    if (!ReferenceEquals(current, this) && current is IEmbeddedEditorHost) return true;
                return false;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var site = GetTemplateChild("PART_FocusSite") as FrameworkElement;
            if (ReferenceEquals(site, FocusSite)) return;
            FocusSite = site;
            OnFocusSiteChanged();
        }

        /// <summary>The value the editor had when edit mode began.</summary>
        public object OriginalValue { get; private set; }

        /// <summary>Whether the editor can edit values of the type.</summary>
        public virtual bool CanEditType(Type type) => true;

        /// <summary>Whether the editor can show values of the type.</summary>
        public virtual bool CanRenderType(Type type) => true;

        /// <summary>Enters edit mode unless the editor is read-only.</summary>
        public void StartEditMode()
        {
            if (IsReadOnly || isInEditMode) return;
            OriginalValue = Value;
            isInEditMode = true;
            FocusSite?.Focus();
        }

        /// <summary>Leaves edit mode, keeping the value when it is accepted and valid, else restoring the old one.</summary>
        public void EndEditMode(bool acceptChanges, bool force)
        {
            if (!isInEditMode) return;
            if (acceptChanges && ValueConstraint != null && !ValueConstraint.Validate(Value, ValueType))
            {
                var error = new EditModeValidationErrorEventArgs(this, force);
                EditModeValidationError?.Invoke(this, error);
                if (!force) return;
                acceptChanges = false;
            }
            if (!acceptChanges) Value = OriginalValue;
            isInEditMode = false;
        }

        /// <summary>Called when the element that takes the keyboard focus inside the editor changes.</summary>
        protected virtual void OnFocusSiteChanged()
        {
        }

        protected virtual void OnValueChanged(object previousValue, object currentValue) =>
            ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(previousValue, currentValue));

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((ValueEditor)d).OnValueChanged(e.OldValue, e.NewValue);
    }

    /// <summary>An element that hosts editors embedded in it, e.g. a grid cell's presenter.</summary>
    public interface IEmbeddedEditorHost
    {
    }

    /// <summary>An editor that shows its value as text.</summary>
    public abstract class TextEditorBase : ValueEditor
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(TextEditorBase));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>Selects the whole text: the text box inside the editor, where the template has one.</summary>
        public void SelectAll()
        {
            if (FocusSite is TextBox box) box.SelectAll();
        }

        protected override void OnValueChanged(object previousValue, object currentValue)
        {
            Text = Convert.ToString(currentValue, (FormatProvider ?? CultureInfo.CurrentCulture));
            base.OnValueChanged(previousValue, currentValue);
        }
    }

    public class XamTextEditor : TextEditorBase
    {
    }

    public class XamNumericEditor : TextEditorBase
    {
        public XamNumericEditor()
        {
            ValueType = typeof(decimal);
        }
    }

    /// <summary>Edits a date and time; DateValue is the value as a date.</summary>
    public class XamDateTimeEditor : TextEditorBase
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            nameof(Mask), typeof(string), typeof(XamDateTimeEditor));
        public static readonly DependencyProperty InputMaskProperty = DependencyProperty.Register(
            nameof(InputMask), typeof(string), typeof(XamDateTimeEditor));
        public static readonly DependencyProperty MinDateTimeProperty = DependencyProperty.Register(
            nameof(MinDateTime), typeof(DateTime?), typeof(XamDateTimeEditor));
        public static readonly DependencyProperty MaxDateTimeProperty = DependencyProperty.Register(
            nameof(MaxDateTime), typeof(DateTime?), typeof(XamDateTimeEditor));
        public static readonly DependencyProperty AutoFillDateProperty = DependencyProperty.Register(
            nameof(AutoFillDate), typeof(AutoFillDate), typeof(XamDateTimeEditor));
        public static readonly DependencyProperty SpinButtonDisplayModeProperty = DependencyProperty.Register(
            nameof(SpinButtonDisplayMode), typeof(SpinButtonDisplayMode), typeof(XamDateTimeEditor));

        public XamDateTimeEditor()
        {
            ValueType = typeof(DateTime);
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public string InputMask
        {
            get => (string)GetValue(InputMaskProperty);
            set => SetValue(InputMaskProperty, value);
        }

        public DateTime? MinDateTime
        {
            get => (DateTime?)GetValue(MinDateTimeProperty);
            set => SetValue(MinDateTimeProperty, value);
        }

        public DateTime? MaxDateTime
        {
            get => (DateTime?)GetValue(MaxDateTimeProperty);
            set => SetValue(MaxDateTimeProperty, value);
        }

        public AutoFillDate AutoFillDate
        {
            get => (AutoFillDate)GetValue(AutoFillDateProperty);
            set => SetValue(AutoFillDateProperty, value);
        }

        public SpinButtonDisplayMode SpinButtonDisplayMode
        {
            get => (SpinButtonDisplayMode)GetValue(SpinButtonDisplayModeProperty);
            set => SetValue(SpinButtonDisplayModeProperty, value);
        }

        /// <summary>The value as a date: a DateTime value, or text parsed in the editor's culture.</summary>
        public DateTime? DateValue
        {
            get
            {
                switch (Value)
                {
                    case DateTime date: return date;
                    case string text when DateTime.TryParse(text, FormatProvider ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out var parsed): return parsed;
                    default: return null;
                }
            }
        }

        public override bool CanEditType(Type type) => (Nullable.GetUnderlyingType(type) ?? type) == typeof(DateTime);
    }

    /// <summary>Edits a bool as a check box.</summary>
    public class XamCheckEditor : ValueEditor
    {
        public XamCheckEditor()
        {
            ValueType = typeof(bool);
        }

        public bool? IsChecked
        {
            get => Value as bool?;
            set => Value = value;
        }
    }

    /// <summary>The items a combo editor chooses from, with the paths of their display text and value.</summary>
    public class ComboBoxItemsProvider : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(ComboBoxItemsProvider));
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(
            nameof(DisplayMemberPath), typeof(string), typeof(ComboBoxItemsProvider));
        public static readonly DependencyProperty ValuePathProperty = DependencyProperty.Register(
            nameof(ValuePath), typeof(string), typeof(ComboBoxItemsProvider));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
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

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        /// <summary>The value of the item's property named by the path (the item itself without a path or property).</summary>
        public static object ReadPath(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path)) return item;
            var property = System.ComponentModel.TypeDescriptor.GetProperties(item).Find(path, false);
            return property == null ? item : property.GetValue(item);
        }
    }

    /// <summary>An item of a combo editor's list: its value and the text shown for it.</summary>
    public class ComboBoxDataItem
    {
        public ComboBoxDataItem(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; set; }
        public string DisplayText { get; set; }
        public override string ToString() => DisplayText;
    }

    /// <summary>The list of a masked editor's sections, which holds the keyboard focus while a section is edited.</summary>
    public class SectionsList : ItemsControl
    {
    }

    /// <summary>One section of a masked editor's input (a date's day, month or year part).</summary>
    public abstract class SectionBase
    {
    }

    /// <summary>A month calendar: a plain WPF calendar.</summary>
    public class XamMonthCalendar : System.Windows.Controls.Calendar
    {
    }

    public enum ValidateAsType { Unknown, Text, Boolean, Byte, DateTime, Decimal, Double, Integer16, Integer32, Integer64, Single }

    /// <summary>The bounds and type a value must keep.</summary>
    public class ValueConstraint : DependencyObject
    {
        public object MinInclusive { get; set; }
        public object MaxInclusive { get; set; }
        public ValidateAsType ValidateAsType { get; set; }
        public bool Nullable { get; set; } = true;

        /// <summary>Whether the value is null where allowed, or within the bounds once converted to the type.</summary>
        public bool Validate(object value, Type targetType)
        {
            if (value == null || (value is string s && s.Length == 0)) return Nullable;
            var type = System.Nullable.GetUnderlyingType(targetType ?? typeof(object)) ?? targetType ?? value.GetType();
            object converted;
            try
            {
                converted = type == typeof(object) || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return false;
            }
            if (!(converted is IComparable comparable)) return true;
            if (MinInclusive != null && comparable.CompareTo(ConvertBound(MinInclusive, converted.GetType())) < 0) return false;
            if (MaxInclusive != null && comparable.CompareTo(ConvertBound(MaxInclusive, converted.GetType())) > 0) return false;
            return true;
        }

        private static object ConvertBound(object bound, Type type) =>
            type.IsInstanceOfType(bound) ? bound : Convert.ChangeType(bound, type, CultureInfo.InvariantCulture);
    }

    public enum AutoFillDate { None, Year, MonthAndYear }
    public enum SpinButtonDisplayMode { Never, Always, Focused, MouseOver, OnlyInEditMode }
    public enum DropDownButtonDisplayMode { Always, MouseOver, Focused, OnlyInEditMode, Never }

    /// <summary>True when the value is not null.</summary>
    public class NotNullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }

    /// <summary>Visible when the value is not null, else collapsed.</summary>
    public class NotNullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null ? Visibility.Visible : Visibility.Collapsed;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }

    /// <summary>Turns an item's index among its count into a z-index that falls as the index grows (values: index, count).</summary>
    public class ZIndexDescendingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || !(values[0] is int index)) return 0;
            int count = values.Length > 1 && values[1] is int c ? c : 0;
            return count - index;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
    }
}

namespace Infragistics.Windows.Editors.Events
{
    /// <summary>Raised when an editor's value breaks its constraint as edit mode ends.</summary>
    public class EditModeValidationErrorEventArgs : RoutedEventArgs
    {
        public EditModeValidationErrorEventArgs(ValueEditor editor, bool forceExitEditMode)
        {
            Editor = editor;
            ForceExitEditMode = forceExitEditMode;
        }

        public ValueEditor Editor { get; }
        public bool ForceExitEditMode { get; }
    }
}

namespace Infragistics.Windows.Editors.UIAutomationPeers
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}
