/*
 * Adds drag-aware auto-scrolling and a selection-driven reflection cleanup to a WPF TreeView.
 * During a drag, the PreviewDragOver handler scrolls the template's ScrollViewer whenever the
 * pointer comes near an edge. Each selection change records the runtime type of the newly selected
 * item. Once the tree has no items, the recorded types are used to reset matching entries in the
 * control's internal dependency-property value store through reflection, and the set is then
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class SortableTreeView : TreeView
    {
        public static readonly DependencyProperty ShowToolBarProperty =
            DependencyProperty.Register("ShowToolBar", typeof(bool), typeof(SortableTreeView),
                new FrameworkPropertyMetadata(false));

        public static DependencyProperty ToolBarContentProperty =
            DependencyProperty.Register("ToolBarContent", typeof(object), typeof(SortableTreeView),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ToolBarPositionProperty =
            DependencyProperty.Register("ToolBarPosition", typeof(Position), typeof(SortableTreeView),
                new UIPropertyMetadata(Position.Top));

        public enum Position
        {
            Top,
            Left,
            Bottom,
            Right
        }

        public bool ShowToolBar
        {
            get => (bool)GetValue(ShowToolBarProperty);
            set => SetValue(ShowToolBarProperty, value);
        }

        public object ToolBarContent
        {
            get => GetValue(ToolBarContentProperty);
            set => SetValue(ToolBarContentProperty, value);
        }

        public Position ToolBarPosition
        {
            get => (Position)GetValue(ToolBarPositionProperty);
            set => SetValue(ToolBarPositionProperty, value);
        }

        static SortableTreeView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SortableTreeView),
                new FrameworkPropertyMetadata(typeof(SortableTreeView)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


            // The handler is attached here, not in the constructor, because scrolling relies on
            // the ScrollViewer that only exists once the template has been applied.
            PreviewDragOver += (SortableTreeViewDragOver);
        }

        /// <summary>
        /// The edge bands are 21 px at the top and left and 28 px at the bottom and right. For
        /// example, with ActualHeight 300, a pointer at Y 280 is past 272, so the view scrolls down
        /// by 7 px for each DragOver event.
        /// </summary>
        private static void SortableTreeViewDragOver(object sender, DragEventArgs e)
        {

            var treeView = sender as SortableTreeView;

            if (treeView == null)
            {
                return;
            }

            var scrollViewer = UiHelper.FindChild<ScrollViewer>(treeView);
            var marginAll = new Thickness(21, 21, 28, 28);
            var posY = e.GetPosition(treeView).Y;
            var posX = e.GetPosition(treeView).X;

            // The faster step applies only when Control is the sole modifier held; Ctrl+Shift, for
            // instance, gives 7.
            var speed = Keyboard.Modifiers == ModifierKeys.Control ? 21 : 7;

            if (posY < marginAll.Top)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - speed);
            }
            else if (posY > treeView.ActualHeight - marginAll.Bottom)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + speed);
            }

            // Horizontal scrolling is checked separately from vertical, so a pointer in a corner
            // scrolls along both axes in the same event.
            if (posX < marginAll.Left)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - speed);
            }
            else if (posX > treeView.ActualWidth - marginAll.Right)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + speed);
            }

            // The event is left unhandled so that drop-target logic further along the route still
            // sees the DragOver.
            e.Handled = false;
        }

        /// <summary>
        /// Getter for DependencyObject's non-public EffectiveValues property, looked up once for
        /// the whole type.
        /// </summary>
        private static readonly MethodInfo _effectiveValuesGetMethod =
            typeof(DependencyObject).GetProperty("EffectiveValues",
                BindingFlags.DeclaredOnly | BindingFlags.Instance |
                BindingFlags.NonPublic).GetGetMethod(true);

        /// <summary>
        /// Getter for the internal EffectiveValueEntry.Value. Because GetType is called with
        /// throwOnError true, a missing type raises an exception from the static initializer.
        /// </summary>
        private static readonly MethodInfo _effectiveValueEntryValueGetMethod =
            typeof(DependencyObject).Assembly.GetType("System.Windows.EffectiveValueEntry", true).GetProperty("Value",
                BindingFlags.DeclaredOnly | BindingFlags.Instance |
                BindingFlags.NonPublic).GetGetMethod(true);


        /// <summary>
        /// Runtime types of the items selected since the last cleanup; as a set, it stores each
        /// type only once.
        /// </summary>
        private readonly HashSet<Type> _typesSelected = new HashSet<Type>();

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);

            if (e.NewValue != null)
            {
                _typesSelected.Add(e.NewValue.GetType());
            }

            // The cleanup runs only when the tree is empty and at least one selection has been
            // recorded.
            if (Items.Count == 0 && _typesSelected.Count > 0)
            {
                Array effectiveValues = (Array)_effectiveValuesGetMethod.Invoke(this, null);
                for (int i = 0; i < effectiveValues.Length; i++)
                {
                    var entryValue = _effectiveValueEntryValueGetMethod.Invoke(effectiveValues.GetValue(i), null);

                    if (entryValue != null)
                    {
                        if (_typesSelected.Contains(entryValue.GetType()))
                        {
                            // Array.SetValue with null on a value-type element stores that element
                            // type's default, which resets entry i.
                            effectiveValues.SetValue(null, i);
                        }
                        else
                        {
                            var bindExp = entryValue as System.Windows.Data.BindingExpression;
                            // A binding entry is reset when its explicit Source object has one of
                            // the recorded types. Bindings that use no explicit Source are left
                            // alone.
                            if (bindExp != null && bindExp.ParentBinding.Source != null && _typesSelected.Contains(bindExp.ParentBinding.Source.GetType()))
                            {
                                effectiveValues.SetValue(null, i);
                            }
                        }
                    }
                }

                _typesSelected.Clear();
            }
        }
    }
}
