/*
 * A content control whose default template lays a small Thumb over its content. The Thumb's drag
 * events change the control's own Width and Height, and a double click sets both back to NaN.
 * OnApplyTemplate finds the Thumb by the part name PART_Grip and moves the event handlers from any
 * previous grip to the new one, so a replaced template leaves no handler behind. In the default
 * template, the grip's alignment comes from the same converter the drag handler asks for the
 * grip's side, so placement and drag sign agree. Subclasses can change how a new height or the
 * automatic size is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Shows its content with a grip in one corner; dragging the grip resizes the control in its
    /// ResizeDirection, and a double click on the grip gives the control its automatic size back.
    /// The grip sits where ResizerGripAlignmentConverter puts the GripPosition.
    /// </summary>
    public class Resizer : ContentControl
    {
        /// <summary>
        /// Grip_DragDelta tests this for inequality. Vertical, the default, changes only the
        /// height, Horizontal only the width, and any other value changes both.
        /// </summary>
        public static readonly DependencyProperty ResizeDirectionProperty =
            DependencyProperty.Register("ResizeDirection", typeof(ResizeDirection), typeof(Resizer), new FrameworkPropertyMetadata(ResizeDirection.Vertical));

        /// <summary>
        /// The converter maps this corner to two alignments and a cursor. Grip_DragDelta uses the
        /// same mapping to choose the sign of a drag.
        /// </summary>
        public static readonly DependencyProperty GripPositionProperty =
            DependencyProperty.Register("GripPosition", typeof(ResizeGripPosition), typeof(Resizer), new FrameworkPropertyMetadata(ResizeGripPosition.Default));

        public static readonly DependencyProperty IsGripEnabledProperty =
            DependencyProperty.Register("IsGripEnabled", typeof(bool), typeof(Resizer), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty IsGripVisibleProperty =
            DependencyProperty.Register("IsGripVisible", typeof(bool), typeof(Resizer), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// When false, a double click on the grip keeps the current explicit size.
        /// </summary>
        public static readonly DependencyProperty IsAutoSizeEnabledProperty =
            DependencyProperty.Register("IsAutoSizeEnabled", typeof(bool), typeof(Resizer), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Grip from the current template, kept so its handlers can be removed when another
        /// template is applied. It is null when the template has no Thumb named PART_Grip.
        /// </summary>
        private Thumb _grip;

        static Resizer()
        {
            // Every Resizer gets this code-built template unless a style or the instance sets
            // another one.
            TemplateProperty.OverrideMetadata(typeof(Resizer), new FrameworkPropertyMetadata(CreateDefaultTemplate()));
        }

        public ResizeDirection ResizeDirection
        {
            get { return (ResizeDirection)GetValue(ResizeDirectionProperty); }
            set { SetValue(ResizeDirectionProperty, value); }
        }

        public ResizeGripPosition GripPosition
        {
            get { return (ResizeGripPosition)GetValue(GripPositionProperty); }
            set { SetValue(GripPositionProperty, value); }
        }

        public bool IsGripEnabled
        {
            get { return (bool)GetValue(IsGripEnabledProperty); }
            set { SetValue(IsGripEnabledProperty, value); }
        }

        public bool IsGripVisible
        {
            get { return (bool)GetValue(IsGripVisibleProperty); }
            set { SetValue(IsGripVisibleProperty, value); }
        }

        public bool IsAutoSizeEnabled
        {
            get { return (bool)GetValue(IsAutoSizeEnabledProperty); }
            set { SetValue(IsAutoSizeEnabledProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // Unhooks the old grip first, so a re-applied template doesn't leave the previous
            // Thumb still resizing this control.
            if (_grip != null)
            {
                _grip.DragDelta -= Grip_DragDelta;
                _grip.MouseDoubleClick -= Grip_MouseDoubleClick;
            }

            base.OnApplyTemplate();

            _grip = GetTemplateChild("PART_Grip") as Thumb;
            if (_grip != null)
            {
                _grip.DragDelta += Grip_DragDelta;
                _grip.MouseDoubleClick += Grip_MouseDoubleClick;
            }
        }

        /// <summary>
        /// Only drag resizing of the height goes through here, so a subclass can adjust or react to
        /// it. Width is always set directly.
        /// </summary>
        protected virtual void SetHeight(double newHeight)
        {
            Height = newHeight;
        }

        protected virtual void SetAutoSize()
        {
            if (!IsAutoSizeEnabled)
            {
                return;
            }

            // NaN lets layout size the control to its content and container again.
            Height = double.NaN;
            Width = double.NaN;
        }

        private void Grip_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // A grip on the left or at the top grows the control when dragged away from it, so
            // the change counts negative there.
            var gripOnLeft = (HorizontalAlignment)ResizerGripAlignmentConverter.Instance.Convert(GripPosition, null, Orientation.Horizontal, null) == HorizontalAlignment.Left;
            var gripOnTop = (VerticalAlignment)ResizerGripAlignmentConverter.Instance.Convert(GripPosition, null, Orientation.Vertical, null) == VerticalAlignment.Top;

            // Example: grip on the right, ActualWidth 100, MinWidth 40 and a drag of -80 give
            // max(40, 20) = 40, so the width never drops below MinWidth or zero.
            if (ResizeDirection != ResizeDirection.Vertical)
            {
                var change = gripOnLeft ? -e.HorizontalChange : e.HorizontalChange;
                // Starts from ActualWidth rather than Width, because Width is NaN while the
                // control is auto-sized.
                Width = Math.Max(Math.Max(MinWidth, 0), ActualWidth + change);
            }

            if (ResizeDirection != ResizeDirection.Horizontal)
            {
                var change = gripOnTop ? -e.VerticalChange : e.VerticalChange;
                SetHeight(Math.Max(Math.Max(MinHeight, 0), ActualHeight + change));
            }

            // Marks the routed drag event handled, so handlers further up the tree don't also act
            // on it.
            e.Handled = true;
        }

        private void Grip_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SetAutoSize();
            e.Handled = true;
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            grid.AppendChild(content);

            // The name must match the part OnApplyTemplate looks up, or the grip shows but never
            // resizes.
            var grip = new FrameworkElementFactory(typeof(Thumb), "PART_Grip");
            grip.SetValue(WidthProperty, 8.0);
            grip.SetValue(HeightProperty, 8.0);
            // The converter parameter selects which axis GripPosition is converted for: horizontal
            // here, vertical on the next line.
            grip.SetBinding(HorizontalAlignmentProperty, new Binding("GripPosition") { RelativeSource = RelativeSource.TemplatedParent, Converter = ResizerGripAlignmentConverter.Instance, ConverterParameter = Orientation.Horizontal });
            grip.SetBinding(VerticalAlignmentProperty, new Binding("GripPosition") { RelativeSource = RelativeSource.TemplatedParent, Converter = ResizerGripAlignmentConverter.Instance, ConverterParameter = Orientation.Vertical });
            grip.SetBinding(CursorProperty, new Binding("GripPosition") { RelativeSource = RelativeSource.TemplatedParent, Converter = ResizerGripCursorConverter.Instance });
            grip.SetBinding(IsEnabledProperty, new Binding("IsGripEnabled") { RelativeSource = RelativeSource.TemplatedParent });
            // Hiding the grip collapses it, and a disabled grip stays visible but raises no drag
            // events.
            grip.SetBinding(VisibilityProperty, new Binding("IsGripVisible") { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            grid.AppendChild(grip);

            return new ControlTemplate(typeof(Resizer)) { VisualTree = grid };
        }
    }
}
