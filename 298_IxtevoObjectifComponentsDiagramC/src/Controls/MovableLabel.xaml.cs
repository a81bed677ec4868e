/*
 * A user control that shows a text label on a diagram edge. It tracks hover and pressed state from
 * mouse events. When its text changes, it measures its natural size and writes the rounded height
 * and width into the size fields of the edge view model that match LabelType: edge, source,
 * target, common or unique. For edge labels, it also asks the diagram's routing strategy to pick a
 * segment when the label is visible and no segment has been chosen yet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// Interaction logic for MovableLabel.xaml
    /// </summary>
    public partial class MovableLabel : UserControl
    {

        /// <summary>
        /// The change callback sets the text and reports the label's measured size to the edge view
        /// model.
        /// </summary>
        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register
           ("LabelContent", typeof(String), typeof(MovableLabel), new FrameworkPropertyMetadata(OnLabelContentChanged));

        public static readonly DependencyProperty LabelTypeProperty = DependencyProperty.Register
           ("LabelType", typeof(LabelType), typeof(MovableLabel));

        public static readonly DependencyProperty EdgePartViewModelProperty = DependencyProperty.Register
           ("EdgePartViewModel", typeof(GraphEdgePartViewModel), typeof(MovableLabel));

        /// <summary>
        /// IsPressed and IsMouseInside are set only by this control's own mouse handlers, so a
        /// template or style can react to them.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register("IsPressed", typeof(bool), typeof(MovableLabel));

        public static readonly DependencyProperty IsMouseInsideProperty = DependencyProperty.Register("IsMouseInside", typeof(bool), typeof(MovableLabel));

        /// <summary>
        /// Shares TextBlock's Foreground property and inherits it down the tree. It defaults to the
        /// system control text brush.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
                TextBlock.ForegroundProperty.AddOwner(typeof(MovableLabel),
                new FrameworkPropertyMetadata(SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.Inherits));

        public MovableLabel()
        {
        	this.InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The preview (tunnelling) events reach this label before its child elements can
            // handle the press or release.
            PreviewMouseDown += MoveableLabelMouseDown;
            PreviewMouseUp += MovableLabelMouseUp;
            MouseEnter += MovableLabelMosueEnter;
            MouseLeave += MovableLabelMosueLeave;
        }


        void MovableLabelMosueLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            IsMouseInside = false;
        }

        void MovableLabelMosueEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            IsMouseInside = true;
        }

        void MoveableLabelMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsPressed = true;
        }

        void MovableLabelMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            IsPressed = false;
        }

        /// <summary>
        /// Measuring with unlimited space makes DesiredSize the label's natural size, which is then
        /// rounded. For example, 42.6 by 15.3 becomes a height of 15 and a width of 43.
        /// </summary>
        static void OnLabelContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var movableLabel = (MovableLabel)obj;
            movableLabel.LabelTextBlock.Text = (string)obj.GetValue(LabelContentProperty);
            movableLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var height = Math.Round(movableLabel.DesiredSize.Height);
            var width = Math.Round(movableLabel.DesiredSize.Width);
            var edgePartVM = movableLabel.EdgePartViewModel;
            // The text is still updated without an edge view model or parent diagram, but no size is reported.
            if (edgePartVM == null || edgePartVM.ParentDiagram == null) return;
            var routingStrategy = edgePartVM.ParentDiagram.RoutingStrategy;
            // A full edge takes the size for the field chosen by LabelType. A unique part takes
            // only a Unique label. Any other part takes an Edge label only when it is the topmost
            // shared part, and then its Edge receives the size.
            if (edgePartVM is GraphEdgeViewModel)
            {
                var edgeVMasEdge = edgePartVM as GraphEdgeViewModel;
                if (movableLabel.LabelType == LabelType.Edge)
                {
                    HandleEdgeLabel(movableLabel, routingStrategy, edgeVMasEdge);
                }
                else if (movableLabel.LabelType == LabelType.Source)
                {
                    edgeVMasEdge.SourceLabelHeight = height;
                    edgeVMasEdge.SourceLabelWidth = width;
                }
                else if (movableLabel.LabelType == LabelType.Target)
                {
                    edgeVMasEdge.TargetLabelHeight = height;
                    edgeVMasEdge.TargetLabelWidth = width;
                }
                else if (movableLabel.LabelType == LabelType.Common)
                {
                    edgeVMasEdge.CommonLabelHeight = height;
                    edgeVMasEdge.CommonLabelWidth = width;
                }
            }
            else if (edgePartVM is MultiEdgeUniquePartViewModel && movableLabel.LabelType == LabelType.Unique)
            {
                (edgePartVM as MultiEdgeUniquePartViewModel).UniqueLabelHeight = height;
                (edgePartVM as MultiEdgeUniquePartViewModel).UniqueLabelWidth = movableLabel.DesiredSize.Width;
            }
            else if (edgePartVM.IsTopmostSharedPart && movableLabel.LabelType == LabelType.Edge)
            {
                var edgeVMasEdge = edgePartVM.Edge;
                HandleEdgeLabel(movableLabel, routingStrategy, edgeVMasEdge);
            }
        }

        /// <summary>
        /// Writes the rounded size to the edge. A segment index of -1 means no segment is chosen
        /// yet, and only then, for a visible label, does the routing strategy calculate one.
        /// </summary>
        private static void HandleEdgeLabel(MovableLabel label, IRoutingStrategy routingStrategy, GraphEdgeViewModel edge)
        {
            edge.EdgeLabelHeight = Math.Round(label.DesiredSize.Height);
            edge.EdgeLabelWidth = Math.Round(label.DesiredSize.Width);
            if (edge.IsEdgeLabelVisible && edge.EdgeLabelSegmentIndex == -1)
                routingStrategy.CalculateEdgeLabelIndex(edge);
        }

        /// <summary>
        /// Each change reruns OnLabelContentChanged, which measures the label again and updates the
        /// edge view model's label size.
        /// </summary>
        public String LabelContent
        {
            get { return (string)GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        /// <summary>
        /// Selects which size fields of the edge view model receive the measured size.
        /// </summary>
        public LabelType LabelType
        {
            get { return (LabelType)GetValue(LabelTypeProperty); }
            set { SetValue(LabelTypeProperty, value); }
        }

        public GraphEdgePartViewModel EdgePartViewModel
        {
            get { return (GraphEdgePartViewModel)GetValue(EdgePartViewModelProperty); }
            set { SetValue(EdgePartViewModelProperty, value); }
        }

        public bool IsPressed
        {
            get { return (bool)GetValue(IsPressedProperty); }
            set { SetValue(IsPressedProperty, value); }
        }

        public bool IsMouseInside
        {
            get { return (bool)GetValue(IsMouseInsideProperty); }
            set { SetValue(IsMouseInsideProperty, value); }
        }
        public System.Windows.Media.Brush Foreground
        {
            get { return (System.Windows.Media.Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }
    }
}
