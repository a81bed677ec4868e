// Stand-in for Infragistics' shared WPF types (namespaces Infragistics, Infragistics.Collections,
// Infragistics.Windows, .Windows.Controls, .Windows.Themes, .Controls, .Controls.Primitives): comparison
// operators and conditions used by record filtering, the selection strategy that the data presenter
// asks for on a mouse press, theme resource sets, a weak dictionary and tree helpers. Written from the
// project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Primitives")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Charts")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Timelines")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Schedules")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Editors")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Documents")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/Windows", "Infragistics.Windows")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/Windows", "Infragistics.Windows.Controls")]

namespace Infragistics
{
    /// <summary>Raised when a rectangle changes, e.g. the visible window of a chart.</summary>
    public class RectChangedEventArgs : EventArgs
    {
        public RectChangedEventArgs(Rect oldRect, Rect newRect)
        {
            OldRect = oldRect;
            NewRect = newRect;
        }

        public Rect OldRect { get; }
        public Rect NewRect { get; }
    }

    /// <summary>A list of brushes, e.g. the fills a chart or tree map takes in turn.</summary>
    public class BrushCollection : System.Collections.ObjectModel.ObservableCollection<Brush>
    {
    }
}

namespace Infragistics.Controls
{
    /// <summary>A range between a minimum and a maximum, e.g. a zoom bar's visible part.</summary>
    public class Range
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
    }

    /// <summary>A zoom bar: the range (fractions 0 to 1) of its whole that is shown.</summary>
    public class XamZoombar : Control
    {
        public Range Range { get; set; } = new Range { Minimum = 0, Maximum = 1 };
    }
}

namespace Infragistics.Controls.Primitives
{
    /// <summary>The toggle that expands and collapses a row: a plain toggle button.</summary>
    public class ExpansionIndicator : System.Windows.Controls.Primitives.ToggleButton
    {
    }
}

namespace Infragistics.Collections
{
    /// <summary>A dictionary that may hold its keys or values weakly (a weakly held one may be collected, and its entry is gone).</summary>
    public class WeakDictionary<TKey, TValue>
    {
        private readonly bool weakKeys;
        private readonly bool weakValues;
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>(new KeyComparer());

        public WeakDictionary(bool weakKeys, bool weakValues)
        {
            this.weakKeys = weakKeys && !typeof(TKey).IsValueType;
            this.weakValues = weakValues && !typeof(TValue).IsValueType;
        }

        public int Count
        {
            get
            {
                Purge();
                return entries.Count;
            }
        }

        public TValue this[TKey key]
        {
            get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException();
            set => entries[WrapKey(key)] = weakValues ? new WeakReference(value) : (object)value;
        }

        public void Add(TKey key, TValue value)
        {
            if (TryGetValue(key, out _)) throw new ArgumentException("An entry with the key exists.", nameof(key));
            this[key] = value;
        }

        public bool Remove(TKey key) => entries.Remove(WrapKey(key));

        public bool TryGetValue(TKey key, out TValue value)
        {
            value = default(TValue);
            if (!entries.TryGetValue(WrapKey(key), out var stored)) return false;
            var target = weakValues ? ((WeakReference)stored).Target : stored;
            if (weakValues && target == null)
            {
                entries.Remove(WrapKey(key));
                return false;
            }
            value = (TValue)target;
            return true;
        }

        private object WrapKey(TKey key) => weakKeys ? new WeakKey(key) : (object)key;

        private void Purge()
        {
            foreach (var pair in entries.ToList())
                if ((pair.Key is WeakKey k && !k.IsAlive) || (weakValues && !((WeakReference)pair.Value).IsAlive)) entries.Remove(pair.Key);
        }

        private sealed class WeakKey : WeakReference
        {
            public WeakKey(object target) : base(target) { HashCode = target?.GetHashCode() ?? 0; }
            public int HashCode { get; }
        }

        private sealed class KeyComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) =>
                x is WeakKey a && y is WeakKey b ? a.IsAlive && b.IsAlive && object.Equals(a.Target, b.Target) : object.Equals(x, y);

            public int GetHashCode(object obj) => obj is WeakKey key ? key.HashCode : obj?.GetHashCode() ?? 0;
        }
    }
}

namespace Infragistics.Windows
{
    /// <summary>Walks the visual tree.</summary>
    public static class Utilities
    {
        /// <summary>The nearest ancestor of the type (or a type derived from it, where allowed), stopping at the stop type.</summary>
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool allowSubclassOfType, DependencyObject stopAtVisual = null, Type stopAtType = null)
        {
            var current = descendant == null ? null : GetParent(descendant);
            while (current != null && !ReferenceEquals(current, stopAtVisual))
            {
                var currentType = current.GetType();
                if (currentType == type || (allowSubclassOfType && type.IsAssignableFrom(currentType))) return current;
                if (stopAtType != null && stopAtType.IsAssignableFrom(currentType)) return null;
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>The first descendant element with the name.</summary>
        public static FrameworkElement GetDescendantFromName(DependencyObject parent, string name)
        {
            if (parent == null) return null;
            int count = parent is Visual || parent is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(parent) : 0;
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is FrameworkElement element && element.Name == name) return element;
                var found = GetDescendantFromName(child, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The first descendant of the type.</summary>
        public static T GetDescendantFromType<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            int count = parent is Visual ? VisualTreeHelper.GetChildrenCount(parent) : 0;
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match) return match;
                var found = GetDescendantFromType<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element) =>
            (element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : null)
            ?? LogicalTreeHelper.GetParent(element)
            ?? (element as FrameworkContentElement)?.Parent;
    }
}

namespace Infragistics.Windows.Themes
{
    /// <summary>Where a resource set's XAML is: its assembly, theme, grouping and resource path.</summary>
    public abstract class ResourceSetLocator
    {
        public abstract Assembly Assembly { get; }
        public abstract string Theme { get; }
        public abstract string Grouping { get; }
        public abstract string ResourcePath { get; }
    }

    /// <summary>A theme's resources for one grouping, loaded from the XAML the locator names.</summary>
    public abstract class ResourceSet
    {
        private ResourceDictionary resources;

        public abstract string Theme { get; }
        public abstract string Grouping { get; }

        /// <summary>The resources, loaded on first use.</summary>
        public ResourceDictionary Resources => resources ?? (resources = LoadResources());

        protected abstract ResourceDictionary LoadResources();
    }

    /// <summary>A resource set whose XAML a locator names.</summary>
    public abstract class ResourceSet<TLocator> : ResourceSet where TLocator : ResourceSetLocator, new()
    {
        private static readonly TLocator Locator = new TLocator();

        public override string Theme => Locator.Theme;
        public override string Grouping => Locator.Grouping;

        protected override ResourceDictionary LoadResources()
        {
            var assemblyName = Locator.Assembly.GetName().Name;
            return new ResourceDictionary
            {
                Source = new Uri("/" + assemblyName + ";component/" + Locator.ResourcePath.TrimStart('/'), UriKind.Relative)
            };
        }
    }

    public abstract class DataPresenterResourceSet<TLocator> : ResourceSet<TLocator> where TLocator : ResourceSetLocator, new() { }
    public abstract class EditorsResourceSet<TLocator> : ResourceSet<TLocator> where TLocator : ResourceSetLocator, new() { }
    public abstract class PrimitivesResourceSet<TLocator> : ResourceSet<TLocator> where TLocator : ResourceSetLocator, new() { }

    /// <summary>The grouping of the generic data presenter resources.</summary>
    public sealed class DataPresenterGeneric : GenericResourceSet
    {
        public static readonly DataPresenterGeneric Instance = new DataPresenterGeneric();
        private DataPresenterGeneric() : base("DataPresenter") { }
    }

    /// <summary>The grouping of the generic editor resources.</summary>
    public sealed class EditorsGeneric : GenericResourceSet
    {
        public static readonly EditorsGeneric Instance = new EditorsGeneric();
        private EditorsGeneric() : base("Editors") { }
    }

    /// <summary>The grouping of the generic primitive resources.</summary>
    public sealed class PrimitivesGeneric : GenericResourceSet
    {
        public static readonly PrimitivesGeneric Instance = new PrimitivesGeneric();
        private PrimitivesGeneric() : base("Primitives") { }
    }

    /// <summary>A generic theme's resource set: its grouping, with no resources of its own here.</summary>
    public abstract class GenericResourceSet : ResourceSet
    {
        private readonly string grouping;

        protected GenericResourceSet(string grouping)
        {
            this.grouping = grouping;
        }

        public override string Theme => "Generic";
        public override string Grouping => grouping;
        protected override ResourceDictionary LoadResources() => new ResourceDictionary();
    }
}

namespace Infragistics.Windows
{
    using Infragistics.Windows.Themes;

    /// <summary>Registers an assembly's resource sets by grouping: a registered set's resources join the application's.</summary>
    public abstract class AssemblyResourceSetLoader
    {
        /// <summary>Registers the sets of the grouping, or of every grouping when it is null.</summary>
        protected abstract void OnRegisterResourceSets(string groupingName);

        /// <summary>Has the loader register the sets of the grouping (every grouping when null).</summary>
        public void RegisterResourceSets(string groupingName) => OnRegisterResourceSets(groupingName);

        /// <summary>Merges the set's resources into the application's resources, once.</summary>
        public static void RegisterResourceSet(ResourceSet resourceSet)
        {
            if (resourceSet == null) throw new ArgumentNullException(nameof(resourceSet));
            var merged = Application.Current?.Resources.MergedDictionaries;
            if (merged != null && !merged.Contains(resourceSet.Resources)) merged.Add(resourceSet.Resources);
        }
    }
}

namespace Infragistics.Windows.Controls
{
    public enum ComparisonOperator
    {
        Equals, NotEquals, LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo, Contains, DoesNotContain,
        Like, NotLike, Match, DoesNotMatch, StartsWith, DoesNotStartWith, EndsWith, DoesNotEndWith, Top, Bottom,
        TopPercentile, BottomPercentile
    }

    [Flags]
    public enum ComparisonOperatorFlags
    {
        None = 0,
        Equals = 1 << 0,
        NotEquals = 1 << 1,
        LessThan = 1 << 2,
        LessThanOrEqualsTo = 1 << 3,
        GreaterThan = 1 << 4,
        GreaterThanOrEqualsTo = 1 << 5,
        Contains = 1 << 6,
        DoesNotContain = 1 << 7,
        Like = 1 << 8,
        NotLike = 1 << 9,
        StartsWith = 1 << 12,
        DoesNotStartWith = 1 << 13,
        EndsWith = 1 << 14,
        DoesNotEndWith = 1 << 15,
        All = ~0
    }

    public enum SortStatus { NotSorted, None = NotSorted, Ascending, Descending }

    /// <summary>What an evaluation of a filter condition may read beside the two values.</summary>
    public class ConditionEvaluationContext
    {
        public object CurrentValue { get; set; }
        public bool IgnoreCase { get; set; } = true;
    }

    /// <summary>Evaluates a comparison itself, or returns null to leave it to the default comparison (it may rewrite the values).</summary>
    public interface IFilterEvaluator
    {
        bool? Evaluate(ComparisonOperator comparisonOperator, ref object lhs, ref object rhs, ConditionEvaluationContext context);
    }

    /// <summary>A condition: a comparison operator and the value compared with.</summary>
    public class ComparisonCondition
    {
        public ComparisonCondition()
        {
        }

        public ComparisonCondition(ComparisonOperator comparisonOperator, object value)
        {
            Operator = comparisonOperator;
            Value = value;
        }

        public ComparisonOperator Operator { get; set; }
        public object Value { get; set; }
        public IFilterEvaluator FilterEvaluator { get; set; }
        public IComparer Comparer { get; set; }

        /// <summary>Whether the value meets the condition.</summary>
        public bool IsMatch(object value, ConditionEvaluationContext context)
        {
            object lhs = value, rhs = Value;
            var custom = FilterEvaluator?.Evaluate(Operator, ref lhs, ref rhs, context ?? new ConditionEvaluationContext());
            if (custom.HasValue) return custom.Value;
            return Compare(Operator, lhs, rhs, Comparer, context?.IgnoreCase ?? true);
        }

        internal static bool Compare(ComparisonOperator op, object lhs, object rhs, IComparer comparer, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            string left = Convert.ToString(lhs) ?? string.Empty, right = Convert.ToString(rhs) ?? string.Empty;
            switch (op)
            {
                case ComparisonOperator.Contains: return left.IndexOf(right, comparison) >= 0;
                case ComparisonOperator.DoesNotContain: return left.IndexOf(right, comparison) < 0;
                case ComparisonOperator.StartsWith: return left.StartsWith(right, comparison);
                case ComparisonOperator.DoesNotStartWith: return !left.StartsWith(right, comparison);
                case ComparisonOperator.EndsWith: return left.EndsWith(right, comparison);
                case ComparisonOperator.DoesNotEndWith: return !left.EndsWith(right, comparison);
                case ComparisonOperator.Like: return Like(left, right, ignoreCase);
                case ComparisonOperator.NotLike: return !Like(left, right, ignoreCase);
            }
            int order = CompareValues(lhs, rhs, comparer, comparison);
            switch (op)
            {
                case ComparisonOperator.Equals: return order == 0;
                case ComparisonOperator.NotEquals: return order != 0;
                case ComparisonOperator.LessThan: return order < 0;
                case ComparisonOperator.LessThanOrEqualTo: return order <= 0;
                case ComparisonOperator.GreaterThan: return order > 0;
                case ComparisonOperator.GreaterThanOrEqualTo: return order >= 0;
                default: return false;
            }
        }

        private static int CompareValues(object lhs, object rhs, IComparer comparer, StringComparison comparison)
        {
            if (comparer != null) return comparer.Compare(lhs, rhs);
            if (lhs == null || rhs == null) return lhs == null ? (rhs == null ? 0 : -1) : 1;
            if (lhs is IComparable comparable && lhs.GetType() == rhs.GetType()) return comparable.CompareTo(rhs);
            try
            {
                if (lhs is IComparable c) return c.CompareTo(Convert.ChangeType(rhs, lhs.GetType()));
            }
            catch (Exception)
            {
                // compared as text below
            }
            return string.Compare(Convert.ToString(lhs), Convert.ToString(rhs), comparison);
        }

        private static bool Like(string text, string pattern, bool ignoreCase)
        {
            var regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(text, regex,
                ignoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
        }

        public override string ToString() => Operator + " " + Value;
    }

    /// <summary>Operands that stand for special values, e.g. blanks.</summary>
    public static class SpecialFilterOperandFactory
    {
        /// <summary>Matches null, DBNull and empty text.</summary>
        public sealed class BlanksOperand
        {
            public static readonly BlanksOperand Instance = new BlanksOperand();
            private BlanksOperand() { }
            public bool IsMatch(object value) => value == null || value is DBNull || (value is string s && s.Length == 0);
            public override string ToString() => "(Blanks)";
        }
    }

    /// <summary>An item that can be selected, activated and dragged.</summary>
    public interface ISelectableItem
    {
        bool IsSelected { get; }
        bool IsSelectable { get; }
        bool IsDraggable { get; }
        bool IsTabStop { get; }
    }

    /// <summary>What a selection strategy asks of the control whose items it selects.</summary>
    public interface ISelectionHost
    {
        SelectionStrategyBase GetSelectionStrategyForItem(ISelectableItem item);
        bool IsItemSelectableWithCurrentSelection(ISelectableItem item);
        bool ActivateItem(ISelectableItem item, bool preventScrollItemIntoView);
        void ClearSnapshot();
        void SnapshotSelection(ISelectableItem item);
        ISelectableItem GetPivotItem(ISelectableItem item);
        void SetPivotItem(ISelectableItem item, bool isRangeSelect);
        bool SelectItem(ISelectableItem item, bool clearExistingSelection);
        bool SelectRange(ISelectableItem item, bool clearExistingSelection);
        bool DeselectItem(ISelectableItem item);
        bool DeselectRange(ISelectableItem item);
        bool ClearSelectionOfItem(ISelectableItem item);
        bool IsMaxSelectedItemsReached(ISelectableItem item);
        UIElement RootElement { get; }
    }

    public enum SelectionState { None, AwaitingDrag, AwaitingSelectionChange, AwaitingCancellableSelectionChange, SelectionChanged, Dragging }

    /// <summary>Turns mouse presses and keys into selection changes on its host.</summary>
    public abstract class SelectionStrategyBase
    {
        protected SelectionStrategyBase(ISelectionHost selectionHost)
        {
            SelectionHost = selectionHost ?? throw new ArgumentNullException(nameof(selectionHost));
        }

        protected ISelectionHost SelectionHost { get; }

        /// <summary>Handles a left mouse press on the item; returns whether the press may go on (e.g. to a drag).</summary>
        protected abstract bool ProcessMouseLeftButtonDown(ISelectableItem item, MouseEventArgs e, bool forceDrag);

        /// <summary>Selects the item from the keyboard.</summary>
        public abstract bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool controlKeyDown, bool forceToggle);

        public bool HandleMouseLeftButtonDown(ISelectableItem item, MouseEventArgs e) => ProcessMouseLeftButtonDown(item, e, false);

        protected static bool IsShiftKeyPressed => (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
        protected static bool IsControlKeyPressed => (Keyboard.Modifiers & ModifierKeys.Control) != 0;
    }

    /// <summary>Single, extended (Ctrl adds, Shift ranges) selection.</summary>
    public class SelectionStrategyExtended : SelectionStrategyBase
    {
        public SelectionStrategyExtended(ISelectionHost selectionHost) : base(selectionHost)
        {
        }

        protected SelectionState CurrentSelectionState { get; set; }
        protected double InitialXPos { get; set; }
        protected double InitialYPos { get; set; }
        protected ISelectableItem CurrentSelectableItem { get; set; }

        protected Point GetMousePointInRootElementCoordinates(MouseEventArgs e)
        {
            var root = SelectionHost.RootElement;
            return root == null ? default(Point) : e.GetPosition(root);
        }

        protected override bool ProcessMouseLeftButtonDown(ISelectableItem item, MouseEventArgs e, bool forceDrag)
        {
            if (!SelectionHost.IsItemSelectableWithCurrentSelection(item)) return false;
            var point = GetMousePointInRootElementCoordinates(e);
            InitialXPos = point.X;
            InitialYPos = point.Y;
            CurrentSelectableItem = item;
            if (!SelectionHost.ActivateItem(item, true)) return false;
            return SelectItemViaKeyboard(item, IsShiftKeyPressed, IsControlKeyPressed, false);
        }

        public override bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool controlKeyDown, bool forceToggle)
        {
            if (item == null || !item.IsSelectable) return false;
            CurrentSelectionState = SelectionState.SelectionChanged;
            if (shiftKeyDown)
            {
                SelectionHost.ClearSnapshot();
                SelectionHost.SnapshotSelection(item);
                return SelectionHost.SelectRange(item, !controlKeyDown);
            }
            SelectionHost.SetPivotItem(item, false);
            if (controlKeyDown || forceToggle)
                return item.IsSelected ? SelectionHost.DeselectItem(item) : SelectionHost.SelectItem(item, false);
            return SelectionHost.SelectItem(item, true);
        }
    }

    /// <summary>Only one item is selected at a time.</summary>
    public class SelectionStrategySingle : SelectionStrategyExtended
    {
        public SelectionStrategySingle(ISelectionHost selectionHost) : base(selectionHost) { }

        public override bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool controlKeyDown, bool forceToggle) =>
            base.SelectItemViaKeyboard(item, false, false, false);
    }

    public enum SelectionType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag, Range }

    /// <summary>A floating window that holds panes: a plain WPF window.</summary>
    public class ToolWindow : Window
    {
        public bool UseOSNonClientArea { get; set; } = true;
    }
}

namespace Infragistics.Windows.Controls.Events
{
    /// <summary>Routed event data that a handler can cancel.</summary>
    public class CancelableRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Infragistics.Controls.Menus
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}

namespace Infragistics.Controls.Layouts
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}

namespace Infragistics.Windows.Selection
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}

namespace Infragistics.Windows.Helpers
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}

namespace Infragistics.Windows.Ribbon
{
    /// <summary>Keeps the namespace that the project's using directives name; no type of it is used.</summary>
    internal static class NamespaceMarker { }
}
