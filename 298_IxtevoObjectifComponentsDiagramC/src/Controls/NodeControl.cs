/*
 * Defines a diagram node control whose dependency properties hold sizing limits, shape, corner
 * margin, decorator and adorner content, resize and decorator placement, revision and read-only
 * flags, and click availability. Assigning a GraphNodeViewModel is the only point where the
 * control writes into the view model: the change callback copies minimum and default sizes, the
 * shape and the corner margin at that moment. Values set on the control afterwards are not pushed
 * until the view model is assigned again. The static constructor adds Width and Height coercion
 * for CollapsibleNodeControl that replaces a zero size with the defaults. Setting IsClickTarget to
 * false greys out the node and turns off hit testing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    public class NodeControl : ContentControl
    {
        #region DiagramNodeViewModel Dependency property
        /// <summary>
        /// GraphNodeViewModel Dependency Property
        /// </summary>
        public static readonly DependencyProperty GraphNodeViewModelProperty =
            DependencyProperty.Register("GraphNodeViewModel", typeof(GraphNodeViewModel), typeof(NodeControl),
                new UIPropertyMetadata(null, OnGraphNodeViewModelChanged));

        /// <summary>
        /// Assigning a view model runs OnGraphNodeViewModelChanged, which fills in that view
        /// model's minimum sizes, zero sizes, shape and corner margin from this control's current
        /// property values.
        /// </summary>
        public GraphNodeViewModel GraphNodeViewModel
        {
            get { return (GraphNodeViewModel)GetValue(GraphNodeViewModelProperty); }
            set { SetValue(GraphNodeViewModelProperty, value); }
        }
        #endregion

        #region DefaultWidth Dependency property
        /// <summary>
        /// DefaultWidth Dependency Property
        /// </summary>
        public static readonly DependencyProperty DefaultWidthProperty =
            DependencyProperty.Register("DefaultWidth", typeof(double), typeof(NodeControl),
                new UIPropertyMetadata((double)10));

        /// <summary>
        /// Width given to the view model when its Width is 0, and the upper bound for its MinWidth;
        /// defaults to 10.
        /// </summary>
        public double DefaultWidth
        {
            get { return (double)GetValue(DefaultWidthProperty); }
            set { SetValue(DefaultWidthProperty, value); }
        }
        #endregion

        #region Default Height Dependency property
        /// <summary>
        /// Default Height Dependency Property
        /// </summary>
        public static readonly DependencyProperty DefaultHeightProperty =
            DependencyProperty.Register("DefaultHeight", typeof(double), typeof(NodeControl),
                new UIPropertyMetadata((double)10));

        /// <summary>
        /// Height given to the view model when its Height is 0, and the upper bound for its
        /// MinExpandedHeight; defaults to 10.
        /// </summary>
        public double DefaultHeight
        {
            get { return (double)GetValue(DefaultHeightProperty); }
            set { SetValue(DefaultHeightProperty, value); }
        }
        #endregion

        #region MinNodeWidth Dependency property 
        /// <summary>
        /// Minimum Width Dependency Property
        /// </summary>
        public static readonly DependencyProperty MinNodeWidthProperty =
            DependencyProperty.Register("MinNodeWidth", typeof(double), typeof(NodeControl),
                new UIPropertyMetadata((double)2));

        /// <summary>
        /// Copied into the view model's MinWidth only when greater than 0, and lowered to the
        /// node's width when that width is smaller; defaults to 2.
        /// </summary>
        public double MinNodeWidth
        {
            get { return (double)GetValue(MinNodeWidthProperty); }
            set { SetValue(MinNodeWidthProperty, value); }
        }
        #endregion

        #region MinNodeHeight Dependency property
        /// <summary>
        /// Minimum Height Dependency Property
        /// </summary>
        public static readonly DependencyProperty MinNodeHeightProperty =
            DependencyProperty.Register("MinNodeHeight", typeof(double), typeof(NodeControl),
                new UIPropertyMetadata((double)2));

        /// <summary>
        /// Copied into the view model's MinExpandedHeight only when greater than 0, and lowered to
        /// the node's height when that height is smaller; defaults to 2.
        /// </summary>
        public double MinNodeHeight
        {
            get { return (double)GetValue(MinNodeHeightProperty); }
            set { SetValue(MinNodeHeightProperty, value); }
        }
        #endregion

        #region NodeDecorator Dependency property
        public static readonly DependencyProperty NodeDecoratorProperty =
            DependencyProperty.Register("NodeDecorator", typeof(Object), typeof(NodeControl),
                new UIPropertyMetadata(null));

        public object NodeDecorator
        {
            get { return GetValue(NodeDecoratorProperty); }
            set { SetValue(NodeDecoratorProperty, value); }
        }
        #endregion

        #region NodeAdorner Dependency property
        public static readonly DependencyProperty NodeAdornerProperty =
            DependencyProperty.Register("NodeAdorner", typeof(Object), typeof(NodeControl),
                new UIPropertyMetadata(null));

        public object NodeAdorner
        {
            get { return GetValue(NodeAdornerProperty); }
            set { SetValue(NodeAdornerProperty, value); }
        }
        #endregion

        #region ShapeProperty Dependency property
        /// <summary>
        /// Default ShapeKind Dependency Property
        /// </summary>
        public static readonly DependencyProperty ShapeProperty =
            DependencyProperty.Register("Shape", typeof(ShapeKind), typeof(NodeControl),
                new UIPropertyMetadata(ShapeKind.Rectangle));

        /// <summary>
        /// Defaults to Rectangle and is copied into the view model every time a view model is
        /// assigned, whatever its value.
        /// </summary>
        public ShapeKind Shape
        {
            get { return (ShapeKind)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }
        #endregion

        #region Corner Margin Dependency property
        /// <summary>
        /// Corner Margin Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerMarginProperty =
            DependencyProperty.Register("CornerMargin", typeof(double), typeof(NodeControl),
                new UIPropertyMetadata((double)0));

        /// <summary>
        /// Only positive values are copied into the view model, so the default of 0 leaves the view
        /// model's own corner margin untouched.
        /// </summary>
        public double CornerMargin
        {
            get { return (double)GetValue(CornerMarginProperty); }
            set { SetValue(CornerMarginProperty, value); }
        }
        #endregion

        #region ResizeDirection Dependency property
        /// <summary>
        /// ResizeDirection Dependency Property
        /// </summary>
        public static readonly DependencyProperty ResizeDirectionProperty =
            DependencyProperty.Register("ResizeDirection", typeof(ResizeDirections), typeof(NodeControl), new FrameworkPropertyMetadata(ResizeDirections.All));

        /// <summary>
        /// Defaults to All; nothing in this class reads the value, so it only has an effect through
        /// bindings or templates.
        /// </summary>
        public ResizeDirections ResizeDirection
        {
            get { return (ResizeDirections)GetValue(ResizeDirectionProperty); }
            set { SetValue(ResizeDirectionProperty, value); }
        }

        public enum ResizeDirections
        {
            Width,
            Height,
            WidthAndHeight,
            Diagonal,
            All,
            None
        }
        #endregion

        #region DecoratorPosition Dependency property
        /// <summary>
        /// DecoratorPosition Dependency Property
        /// </summary>
        public static readonly DependencyProperty DecoratorPositionProperty =
            DependencyProperty.Register("DecoratorPosition", typeof(DecoratorPositions), typeof(NodeControl),
                new FrameworkPropertyMetadata(DecoratorPositions.Center));

        /// <summary>
        /// Defaults to Center; like ResizeDirection it has no change callback here.
        /// </summary>
        public DecoratorPositions DecoratorPosition
        {
            get { return (DecoratorPositions)GetValue(DecoratorPositionProperty); }
            set { SetValue(DecoratorPositionProperty, value); }
        }

        public enum DecoratorPositions
        {
            Left,
            Right,
            Top,
            Bottom,
            Center
        }
        #endregion

        #region IsNodeRevision Dependency property
        /// <summary>
        /// IsNodeRevision Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsNodeRevisionProperty =
            DependencyProperty.Register("IsNodeRevision", typeof(bool), typeof(NodeControl),
                new FrameworkPropertyMetadata(false));

        public bool IsNodeRevision
        {
            get { return (bool)GetValue(IsNodeRevisionProperty); }
            set { SetValue(IsNodeRevisionProperty, value); }
        }
        #endregion

        #region IsNodeReadOnly Dependency property
        /// <summary>
        /// IsNodeReadOnly Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsNodeReadOnlyProperty =
            DependencyProperty.Register("IsNodeReadOnly", typeof(bool), typeof(NodeControl),
                new FrameworkPropertyMetadata(false));

        public bool IsNodeReadOnly
        {
            get { return (bool)GetValue(IsNodeReadOnlyProperty); }
            set { SetValue(IsNodeReadOnlyProperty, value); }
        }
        #endregion

        #region IsClickTarget Dependency Property

        /// <summary>
        /// Defaults to true; changes go through OnIsClickTargetPropertyChanged, which switches the
        /// dimmed, non-clickable appearance on or off.
        /// </summary>
        public static readonly DependencyProperty IsClickTargetProperty =
            DependencyProperty.Register("IsClickTarget", typeof(bool), typeof(NodeControl),
                new UIPropertyMetadata(true, OnIsClickTargetPropertyChanged));

        /// <summary>
        /// Mouse is over Model treebrowser and the item is
        /// valid for a click.
        /// </summary>
        public bool IsClickTarget
        {
            get { return (bool)GetValue(IsClickTargetProperty); }
            set { SetValue(IsClickTargetProperty, value); }
        }
        #endregion

        #region Constructor and static method declarations

        #region Constructor

        /// <summary>
        /// Static constructor
        /// </summary>
        static NodeControl()
        {
            // In this static constructor, we will
            // override the default style key property
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NodeControl),
                new FrameworkPropertyMetadata(typeof(NodeControl)));

            // Metadata carrying only a coercion callback, so every Width value set on the target
            // type passes through CoerceWidth before it is stored.
            FrameworkPropertyMetadata _minWidthMetadata = new FrameworkPropertyMetadata()
            {
                CoerceValueCallback = CoerceWidth
            };


            FrameworkPropertyMetadata _minHeightMetadata = new FrameworkPropertyMetadata()
            {
                CoerceValueCallback = CoerceHeight
            };

            // The overrides are registered for CollapsibleNodeControl and its subclasses, not for
            // NodeControl itself; the casts in CoerceWidth and CoerceHeight rely on receiving only
            // that type.
            WidthProperty.OverrideMetadata(typeof(CollapsibleNodeControl), _minWidthMetadata);
            HeightProperty.OverrideMetadata(typeof(CollapsibleNodeControl), _minHeightMetadata);
        }
        #endregion

        #region CoerceValueCallback


        /// <summary>
        /// Centralized validation of the width, so as that a
        /// width of zero is replaced by the default width.
        /// </summary>
        private static object CoerceWidth(DependencyObject d, Object basevalue)
        {
            // Only an exact zero is replaced; NaN, the WPF value for automatic size, compares
            // unequal to 0 and passes through unchanged. For example, Width 0 with DefaultWidth 10
            // becomes 10, and the view model's Width is also set to 10 so both agree.
            if ((double)basevalue == 0)
            {
                CollapsibleNodeControl rect = (CollapsibleNodeControl)d;
                //Assigning the default width back to the view model.
                if (rect.GraphNodeViewModel != null)
                    rect.GraphNodeViewModel.Width = rect.DefaultWidth;
                // The returned value is the one WPF stores in place of the zero.
                return rect.DefaultWidth;
            }

            return basevalue;
        }

        /// <summary>
        /// Centralized validation of the height, so as that a
        /// height of zero is replaced by the default height.
        /// </summary>
        private static object CoerceHeight(DependencyObject d, Object basevalue)
        {
            // Same rule as CoerceWidth for height: a zero height becomes DefaultHeight in both the
            // control and the view model.
            if ((double)basevalue == 0)
            {
                CollapsibleNodeControl rect = (CollapsibleNodeControl)d;
                //Assigning the default height back to the view model.
                if (rect.GraphNodeViewModel != null)
                    rect.GraphNodeViewModel.Height = rect.DefaultHeight;
                return rect.DefaultHeight;
            }

            return basevalue;
        }
        #endregion

        #region OnGraphNodeModelChanged

        /// <summary>
        /// Event raised when the node model has been assigned to a view
        /// </summary>
        private static void OnGraphNodeViewModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The direct cast holds because this callback is registered only on NodeControl's
            // GraphNodeViewModel property.
            var nodeControl = (NodeControl)obj;
            var nodeViewModel = nodeControl.GraphNodeViewModel;
            // The protected overload does the work, so subclasses can reapply these settings with
            // a control and view model of their own.
            OnGraphNodeViewModelChanged(nodeControl, nodeViewModel);
        }

        protected static void OnGraphNodeViewModelChanged(NodeControl nodeControl, GraphNodeViewModel nodeViewModel)
        {
            // No work is done when the view model is cleared to null.
            if (nodeControl == null || nodeViewModel == null)
            {
                return;
            }
            //Height
            var minHeight = nodeViewModel.Height > 0
                ? Math.Min(nodeControl.MinNodeHeight, nodeViewModel.Height)
                : nodeControl.MinNodeHeight;
            // Worked example: MinNodeHeight 2 with a view model Height of 1 gives
            // MinExpandedHeight 1; with Height 0 it gives 2. DefaultMinExpandedHeight always
            // receives the unreduced MinNodeHeight.
            if (nodeControl.MinNodeHeight > 0)
            {
                nodeViewModel.MinExpandedHeight = minHeight;
                nodeViewModel.DefaultMinExpandedHeight = nodeControl.MinNodeHeight;
            }
            //Minimum should not go beyond default
            if (nodeViewModel.MinExpandedHeight > nodeControl.DefaultHeight)
            {
                // This cap also applies when MinNodeHeight is 0 or less, so a minimum already in
                // the view model is cut too. Example: MinExpandedHeight 15 and DefaultHeight 10
                // set both minimum values to 10.
                nodeViewModel.MinExpandedHeight = nodeControl.DefaultHeight;
                nodeViewModel.DefaultMinExpandedHeight = nodeControl.DefaultHeight;
            }
            //Width
            var minWidth = nodeViewModel.Width > 0
                ? Math.Min(nodeControl.MinNodeWidth, nodeViewModel.Width)
                : nodeControl.MinNodeWidth;
            // Mirrors the height step: MinNodeWidth 2 with a Width of 1 gives MinWidth 1, with
            // Width 0 it gives 2.
            if (nodeControl.MinNodeWidth > 0)
            {
                nodeViewModel.MinWidth = minWidth;
                nodeViewModel.DefaultMinWidth = nodeControl.MinNodeWidth;
            }
            //Minimum should not go beyond default
            if (nodeViewModel.MinWidth > nodeControl.DefaultWidth)
            {
                // Caps the width minimums at DefaultWidth in the same way as the height cap above.
                nodeViewModel.MinWidth = nodeControl.DefaultWidth;
                nodeViewModel.DefaultMinWidth = nodeControl.DefaultWidth;
            }

            // Default Width and Height.
            if (nodeViewModel.Width == 0)
            {
                // Runs after the minimums were computed, so a zero width got MinNodeWidth as its
                // minimum before it is set to DefaultWidth here.
                nodeViewModel.Width = nodeControl.DefaultWidth;
            }
            if (nodeViewModel.Height == 0)
            {
                nodeViewModel.Height = nodeControl.DefaultHeight;
            }

            //Apply shape to the view model (e.g., parallelogram). This property will enable
            //viewmodel to return different shape points, based on each shape kind.
            nodeViewModel.Shape = nodeControl.Shape;

            //Corner margin
            if (nodeControl.CornerMargin > 0)
            {
                // A zero or negative CornerMargin on the control leaves the view model's value as
                // it was.
                nodeViewModel.CornerMargin = nodeControl.CornerMargin;
            }
        }
        #endregion



        #region IsClickTarget Property Changed

        private static void OnIsClickTargetPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NodeControl element = d as NodeControl;
            if (element == null)
            {
                return;
            }

            // The restore runs only when an Effect is present, which is the state a previous false
            // value left behind; it clears the greyscale and brings back full opacity and mouse
            // input.
            if ((bool)e.NewValue && element.Effect != null)
            {
                element.Effect = null;
                element.Opacity = 1;
                element.IsHitTestVisible = true;
            }

            if (!(bool)e.NewValue)
            {
                // A false value applies the greyscale effect, 40% opacity and disables hit
                // testing, so the node no longer receives mouse input.
                element.Effect = new GreyscaleEffect();
                element.Opacity = 0.4;
                element.IsHitTestVisible = false;
            }
        }
        #endregion

        #endregion
    }
}
