/*
 * Builds and opens activity context menus on demand for any FrameworkElement that is given the
 * ContextMenuOpeningHandler attached property. Setting that property to a RoutedEvent subscribes
 * the element to that event and to KeyDown. When the event fires, the handler finds the view
 * models under the clicked element and reads the menu configuration, item style and
 * multi-selection flag attached to the subscribed element through ContextMenuExtension. It then
 * generates a fresh ContextMenu. A static flag, set by the Apps key on KeyDown, is read by the
 * next opening to choose keyboard-relative placement instead of mouse placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DlhSoft.Windows.Shapes;
using DlhSoft.Windows.Controls;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Extensions
{
    public class ActivityContextMenuExtension : DependencyObject
    {
        public static readonly DependencyProperty ContextMenuOpeningHandlerProperty =
            DependencyProperty.RegisterAttached("ContextMenuOpeningHandler", typeof(RoutedEvent), typeof(ActivityContextMenuExtension), new PropertyMetadata(null, ContextMenuOpeningHandlerPropertyChanged));
        /// <summary>
        /// One delegate instance, passed to both AddHandler and RemoveHandler in the
        /// property-changed callback.
        /// </summary>
        private static readonly RoutedEventHandler ContextMenuOpeningHandler = new RoutedEventHandler(ContextMenuOpeningEventHandler);

        /// <summary>
        /// Throws ArgumentNullException for a null element; a null value unsubscribes the element
        /// through the change callback.
        /// </summary>
        public static void SetContextMenuOpeningHandler(FrameworkElement element, RoutedEvent value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("Element must not be null");
            }
            element.SetValue(ContextMenuOpeningHandlerProperty, value);
        }

        private static void ContextMenuOpeningEventHandler(object sender, RoutedEventArgs e)
        {
            // The menu is built for the element where the event started, while its configuration
            // comes from the subscribed element passed as sender; a source that is not a
            // FrameworkElement leaves the event unhandled.
            FrameworkElement sender_element = e.OriginalSource as FrameworkElement;
            if (sender_element == null)
            {
                return;
            }

            DependencyObject sender_dependency_object = (DependencyObject)sender;
            bool multi_selection_enabled = ContextMenuExtension.GetMultiSelectionEnabled(sender_dependency_object);
            System.Xml.XmlDocument context_menu_configuration = ContextMenuExtension.GetContextMenuConfiguration(sender_dependency_object);
            IEnumerable<ViewModel> context_viewmodels = GetContextViewModels(sender_element, multi_selection_enabled);
            Style item_style = ContextMenuExtension.GetContextMenuItemStyle(sender_dependency_object);
            PlacementMode placement_mode = PlacementMode.MousePoint;
            // The flag is reset as soon as it is read, so only the first opening after an Apps key
            // press uses relative placement.
            if (_isContextMenuKeyPressed)
            {
                _isContextMenuKeyPressed = false;
                placement_mode = PlacementMode.RelativePoint;
            }
            sender_element.ContextMenu = ContextMenuExtension.GenerateContextMenu(sender_element, true, context_menu_configuration, context_viewmodels, item_style, placement_mode, false);
            // A new menu replaces the element's ContextMenu on every opening, and it is opened
            // only when generation produced at least one item.
            if (sender_element.ContextMenu != null && sender_element.ContextMenu.HasItems)
            {
                sender_element.ContextMenu.IsOpen = true;
            }
            // The event is marked handled even when no menu opened, which stops it routing
            // further.
            e.Handled = true;
        }

        /// <summary>
        /// Static, so one flag is shared by every subscribed element.
        /// </summary>
        private static bool _isContextMenuKeyPressed;
        private static readonly KeyEventHandler SetIsContextMenuKeyPressedHandler = new KeyEventHandler(SetIsContextMenuKeyPressed);

        private static void SetIsContextMenuKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Apps)
            {
                _isContextMenuKeyPressed = Keyboard.IsKeyDown(e.Key);
            }
        }

        private static void ContextMenuOpeningHandlerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Old handlers are removed before new ones are added, so switching the event moves the
            // subscription and setting null removes it.
            if (e.OldValue != null)
            {
                ((FrameworkElement)d).RemoveHandler((RoutedEvent)e.OldValue, ContextMenuOpeningHandler);
                ((FrameworkElement)d).RemoveHandler(Keyboard.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
            }
            if (e.NewValue != null)
            {
                ((FrameworkElement)d).AddHandler((RoutedEvent)e.NewValue, ContextMenuOpeningHandler);
                ((FrameworkElement)d).AddHandler(Keyboard.KeyDownEvent, SetIsContextMenuKeyPressedHandler);
            }
        }

        /// <summary>
        /// Examples: no DataContext or no resolvable view model gives an empty list; with
        /// multi-selection off, the clicked view model alone; with it on, the Gantt view model's
        /// selected children when there are two or more, the clicked view model when there are zero
        /// or one, and an empty list when no Gantt view model is found.
        /// </summary>
        private static IEnumerable<ViewModel> GetContextViewModels(FrameworkElement sender, bool multiSelectionAllowed)
        {
            if (sender.DataContext == null)
            {
                return new List<ViewModel>();
            }

            ViewModel context_viewmodel;
            if (!TryGetDataContextViewModel(sender, out context_viewmodel) || context_viewmodel == null)
            {
                return new List<ViewModel>();
            }
            if (!multiSelectionAllowed)
            {
                return new[] { context_viewmodel };
            }

            ViewModel gantt_viewmodel = ProjectPlanViewModelUtil.GetGanttViewModel(context_viewmodel);
            if (gantt_viewmodel == null)
            {
                return new List<ViewModel>();
            }
            IEnumerable<ViewModel> context_viewmodels = gantt_viewmodel.GetSelectedChildren(true);
            if (context_viewmodels.Count() <= 1)
            {
                return new List<ViewModel>() { context_viewmodel };
            }
            return context_viewmodels;
        }

        /// <summary>
        /// Tried in order: a dependency-line segment whose parent's DataContext is a
        /// PredecessorItem, then a DataContext that is itself a ViewModel, then the nearest
        /// DataGridRow ancestor holding a GanttChartItem. The Tag cases return true even when Tag
        /// is not a ViewModel, which leaves the out value null for the caller to reject.
        /// </summary>
        private static bool TryGetDataContextViewModel(FrameworkElement sender, out ViewModel contextViewModel)
        {
            if (sender.DataContext is DependencyArrowLine.LineSegment)
            {
                DependencyArrowLine.LineSegment segment = (DependencyArrowLine.LineSegment)sender.DataContext;
                if (segment.Parent != null)
                {
                    if (segment.Parent.DataContext is PredecessorItem)
                    {
                        contextViewModel = (( PredecessorItem )segment.Parent.DataContext).Tag as ViewModel;
                        return true;
                    }
                }
            }
            if (sender.DataContext is ViewModel)
            {
                contextViewModel = (ViewModel)sender.DataContext;
                return true;
            }
            DataGridRow element = UiHelper.TryFindParent<DataGridRow>(sender);
            if (element != null)
            {
                if (element.DataContext is GanttChartItem)
                {
                    contextViewModel = ((GanttChartItem)element.DataContext).Tag as ViewModel;
                    return true;
                }
            }

            contextViewModel = null;
            return false;
        }
    }
}
