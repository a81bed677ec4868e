/*
 * Attached properties for Expander elements. Two boolean flags default to false, and the code
 * shown only stores and reads them. CollapseResetSurroundingGrid holds a routed event. Setting it
 * subscribes one shared handler to that event on the element and unsubscribes the handler from any
 * event set before. When the event reaches an Expander carrying the property, the handler finds an
 * enclosing Grid and sets the Expander's column width and row height to Auto, releasing space that
 * had been sized with star or fixed values. Static fields initialize in text order, so the handler
 * delegate exists before the property is registered.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedExpander : DependencyObject
    {
        public static readonly DependencyProperty IsExpanderWithContentProperty =
            DependencyProperty.RegisterAttached("IsExpanderWithContent", typeof(bool), typeof(ExtendedExpander), new System.Windows.FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ExpanderOnlyHiddenProperty =
            DependencyProperty.RegisterAttached("ExpanderOnlyHidden", typeof(bool), typeof(ExtendedExpander), new System.Windows.FrameworkPropertyMetadata(false));

        /// <summary>
        /// The attribute limits where designers offer this property to Expander elements; it does
        /// not stop code from setting it on other objects.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Expander))]
        public static bool GetIsExpanderWithContent(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsExpanderWithContentProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Expander))]
        public static void SetIsExpanderWithContent(DependencyObject obj, bool value)
        {
            obj.SetValue(IsExpanderWithContentProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(Expander))]
        public static bool GetExpanderOnlyHidden(DependencyObject obj)
        {
            return (bool)obj.GetValue(ExpanderOnlyHiddenProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(Expander))]
        public static void SetExpanderOnlyHidden(DependencyObject obj, bool value)
        {
            obj.SetValue(ExpanderOnlyHiddenProperty, value);
        }

        /// <summary>
        /// A null element is ignored rather than throwing. Setting null on a real element
        /// unsubscribes from any previous event through the change callback.
        /// </summary>
        public static void SetCollapseResetSurroundingGrid(
            FrameworkElement element, RoutedEvent value)
        {
            if (element == null)
            {
                return;
            }
            element.SetValue(CollapseResetSurroundingGridProperty, value);
        }

        public static RoutedEvent GetCollapseResetSurroundingGrid(
            FrameworkElement element)
        {
            if (element == null)
            {
                return null;
            }
            return (RoutedEvent)element.GetValue(
                CollapseResetSurroundingGridProperty);
        }

        /// <summary>
        /// Runs on each change of the attached event. The handler is removed from the old event
        /// before it is added to the new one, so switching events does not leave two subscriptions.
        /// </summary>
        private static void CollapseResetSurroundingGridPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue,
                    _collapseResetSurroundingGridEventHandler);
            }
            if (e.NewValue != null)
            {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue,
                    _collapseResetSurroundingGridEventHandler);
            }
        }

        private readonly static RoutedEventHandler
            _collapseResetSurroundingGridEventHandler =
            CollapseResetSurroundingGridEventHandler;

        /// <summary>
        /// The sender is the element the handler was added to, so the method acts only when the
        /// property sits on an Expander.
        /// </summary>
        private static void CollapseResetSurroundingGridEventHandler(
            object sender, RoutedEventArgs e)
        {
            var expander = sender as Expander;
            if (expander == null)
            {
                return;
            }
            Grid surroundingGrid = UiHelper.TryFindParent<Grid>(expander);
            if (surroundingGrid == null)
            {
                return;
            }
            // Example: an Expander with Grid.Column 1 and Grid.Row 2 resets ColumnDefinitions[1]
            // and RowDefinitions[2]. A grid with no explicit definitions of one kind is left
            // unchanged for that kind.
            int columnIndex = Grid.GetColumn(expander);
            int rowIndex = Grid.GetRow(expander);
            if (surroundingGrid.ColumnDefinitions.Count > 0)
            {
                surroundingGrid.ColumnDefinitions[columnIndex].Width = GridLength.Auto;
            }
            if (surroundingGrid.RowDefinitions.Count > 0)
            {
                surroundingGrid.RowDefinitions[rowIndex].Height = GridLength.Auto;
            }
        }

        private readonly static PropertyMetadata
            CollapseResetSurroundingGridMetaData =
            new PropertyMetadata(null,
                CollapseResetSurroundingGridPropertyChanged);

        public static readonly DependencyProperty
            CollapseResetSurroundingGridProperty =
            DependencyProperty.RegisterAttached(
                "CollapseResetSurroundingGrid", typeof(RoutedEvent),
                typeof(ExtendedExpander), CollapseResetSurroundingGridMetaData);
    }
}
