using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
	/// <summary>
	/// Diagram link label control.
	/// </summary>
	public class LinkLabelControl : ContentControl
	{
		#region Dependency Properties

		/// <summary>
		/// Dependency property for <see cref="LabelType"/>
		/// </summary>
		public static readonly DependencyProperty LabelTypeProperty = DependencyProperty.Register(nameof(LabelType),
			typeof(LabelType), typeof(LinkLabelControl), new FrameworkPropertyMetadata());

		/// <summary>
		/// Dependency property for <see cref="EdgePartViewModel"/>
		/// </summary>
		public static readonly DependencyProperty EdgePartViewModelProperty = DependencyProperty.Register(
			nameof(EdgePartViewModel),
			typeof(GraphEdgePartViewModel), typeof(LinkLabelControl), new FrameworkPropertyMetadata());

		/// <summary>
		/// Dependency property for <see cref="LabelViewModel"/>
		/// </summary>
		public static readonly DependencyProperty LabelViewModelProperty = DependencyProperty.Register(
			nameof(LabelViewModel),
			typeof(ViewModel), typeof(LinkLabelControl), new FrameworkPropertyMetadata());

		/// <summary>
		/// Dependency property for <see cref="LabelContent"/>
		/// </summary>
		public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register(
			nameof(LabelContent), typeof(DataTemplate), typeof(LinkLabelControl),
			new FrameworkPropertyMetadata(null, OnLabelContentChanged));

		/// <summary>
		/// Dependency property for <see cref="UseLabelViewModel"/>
		/// </summary>
		public static readonly DependencyProperty UseLabelViewModelProperty = DependencyProperty.Register(
			nameof(UseLabelViewModel), typeof(bool), typeof(LinkLabelControl), new FrameworkPropertyMetadata());

		/// <summary>
		/// Dependency property for <see cref="IsPressedProperty"/>
		/// </summary>
		public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(nameof(IsPressed),
			typeof(bool), typeof(LinkLabelControl), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Dependency property for <see cref="IsLinkLabelRevisionProperty"/>
		/// </summary>
		public static readonly DependencyProperty IsLinkLabelRevisionProperty = DependencyProperty.Register(
			nameof(IsLinkLabelRevision),
			typeof(bool), typeof(LinkLabelControl), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Dependency property for <see cref="IsLinkLabelReadOnly"/>
		/// </summary>
		public static readonly DependencyProperty IsLinkLabelReadOnlyProperty = DependencyProperty.Register(
			nameof(IsLinkLabelReadOnly),
			typeof(bool), typeof(LinkLabelControl), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Type of the label (Source/Label/Target/Unique/Common)
		/// </summary>
		public LabelType LabelType
		{
			get => (LabelType) GetValue(LabelTypeProperty);
			set => SetValue(LabelTypeProperty, value);
		}

		/// <summary>
		/// View Model for associated edge part
		/// </summary>
		public GraphEdgePartViewModel EdgePartViewModel
		{
			get => (GraphEdgePartViewModel) GetValue(EdgePartViewModelProperty);
			set => SetValue(EdgePartViewModelProperty, value);
		}

		/// <summary>
		/// DataTemplate to be used as label content
		/// </summary>
		public DataTemplate LabelContent
		{
			get => (DataTemplate) GetValue(LabelContentProperty);
			set => SetValue(LabelContentProperty, value);
		}

		/// <summary>
		/// Whether link label should use separated data context view model instead of reference from <see cref="EdgePartViewModel"/>
		/// </summary>
		public bool UseLabelViewModel
		{
			get => (bool) GetValue(UseLabelViewModelProperty);
			set => SetValue(UseLabelViewModelProperty, value);
		}

		/// <summary>
		/// Link label dedicated view model
		/// </summary>
		public ViewModel LabelViewModel
		{
			get => (ViewModel) GetValue(LabelViewModelProperty);
			set => SetValue(LabelViewModelProperty, value);
		}

		/// <summary>
		/// Whether link label control is pressed
		/// </summary>
		public bool IsPressed
		{
			get => (bool) GetValue(IsPressedProperty);
			set => SetValue(IsPressedProperty, value);
		}

		/// <summary>
		/// Visual revision flag
		/// </summary>
		public bool IsLinkLabelRevision
		{
			get => (bool) GetValue(IsLinkLabelRevisionProperty);
			set => SetValue(IsLinkLabelRevisionProperty, value);
		}

		/// <summary>
		/// Visual readonly flag
		/// </summary>
		public bool IsLinkLabelReadOnly
		{
			get => (bool) GetValue(IsLinkLabelReadOnlyProperty);
			set => SetValue(IsLinkLabelReadOnlyProperty, value);
		}

		#endregion Dependency Properties

		/// <summary>
		/// Static constructor.
		/// </summary>
		static LinkLabelControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkLabelControl),
				new FrameworkPropertyMetadata(typeof(LinkLabelControl)));
		}

		/// <summary>
		/// Called when style template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// The handlers are attached here with += on every template application, so applying
			// the template again adds a second subscription to each.
			PreviewMouseDown += OnLinkLabelMouseDown;
			PreviewMouseUp += OnLinkLabelMouseUp;

			// The enum name is spliced into the property paths below, so a label of type Source
			// binds to SourceLabelX, SourceLabelY and SourceLabelAnchor on its data context.
			LabelType labelType = (LabelType)GetValue(LabelTypeProperty);
			LabelPositionConverter converter = new LabelPositionConverter();
			MultiBinding leftBinding = new MultiBinding {Converter = converter, ConverterParameter = "Hor"};
			MultiBinding topBinding = new MultiBinding {Converter = converter, ConverterParameter = "Ver"};
			string parentPath = string.Empty;
			// Common labels, Single labels whose data context is a shared part or is not a
			// GraphEdgeViewModel, and labels with UseLabelViewModel set all read their coordinates
			// from ParentViewModel instead of the data context itself.
			switch (labelType)
			{
				case LabelType.Edge:
					if (DataContext is MultiEdgeSharedPartViewModel || !(DataContext is GraphEdgeViewModel))
					{
						parentPath = "ParentViewModel.";
					}
					break;
				case LabelType.Common:
					parentPath = "ParentViewModel.";
					break;
				default:
					if (UseLabelViewModel)
					{
						parentPath = "ParentViewModel.";
					}
					break;
			}

			Binding xBinding = new Binding(parentPath + labelType + "LabelX") {Mode = BindingMode.OneWay};
			Binding yBinding = new Binding(parentPath + labelType + "LabelY") {Mode = BindingMode.OneWay};
			Binding yPointBinding = new Binding(parentPath + labelType + "LabelAnchor") {Mode = BindingMode.OneWay};
			// Content, ActualWidth and ActualHeight are inputs only so that the converter runs
			// again when the label content or its rendered size changes.
			Binding contentBinding = new Binding("LabelContent")
				{RelativeSource = RelativeSource.Self, Mode = BindingMode.OneWay};
			Binding widthBinding = new Binding("ActualWidth")
				{RelativeSource = RelativeSource.Self, Mode = BindingMode.OneWay};
			Binding heightBinding = new Binding("ActualHeight")
				{RelativeSource = RelativeSource.Self, Mode = BindingMode.OneWay};
			// Both multi bindings pass their values in the same order, and only the first value
			// differs (X or Y); LabelPositionConverter picks the axis from the "Hor" or "Ver"
			// parameter.
			leftBinding.Bindings.Add(xBinding);
			leftBinding.Bindings.Add(yPointBinding);
			leftBinding.Bindings.Add(contentBinding);
			leftBinding.Bindings.Add(widthBinding);
			leftBinding.Bindings.Add(heightBinding);
			topBinding.Bindings.Add(yBinding);
			topBinding.Bindings.Add(yPointBinding);
			topBinding.Bindings.Add(contentBinding);
			topBinding.Bindings.Add(widthBinding);
			topBinding.Bindings.Add(heightBinding);
			SetBinding(Canvas.LeftProperty, leftBinding);
			SetBinding(Canvas.TopProperty, topBinding);
		}

		/// <summary>
		/// Calls when user pressed left mouse button on the label.
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void OnLinkLabelMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (sender is not LinkLabelControl labelControl)
			{
				return;
			}

			// IsPressed is cleared only by the matching PreviewMouseUp on this control, so a
			// release outside the label leaves it set.
			labelControl.SetValue(IsPressedProperty, true);
		}

		/// <summary>
		/// Calls when user releases left mouse button on the label.
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">event args</param>
		private void OnLinkLabelMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (sender is not LinkLabelControl labelControl)
			{
				return;
			}

			labelControl.SetValue(IsPressedProperty, false);
		}

		/// <summary>
		/// Calls when label content is changed.
		/// </summary>
		/// <param name="obj">event sender</param>
		/// <param name="args">event args</param>
		private static void OnLabelContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (obj is not LinkLabelControl control) return;
			// The label is measured with unbounded space, so its desired size is its natural size
			// and is not clipped by the canvas.
			control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			// Sizes are rounded to whole units, so a desired width of 41.6 is stored as 42.
			double height = Math.Round(control.DesiredSize.Height);
			double width = Math.Round(control.DesiredSize.Width);
			GraphEdgePartViewModel edgePart = control.EdgePartViewModel;

			// With no edge part or parent diagram there is nowhere to store the size and no
			// routing strategy, so nothing is recorded.
			if (edgePart == null || edgePart.ParentDiagram == null)
			{
				return;
			}

			IRoutingStrategy routingStrategy = edgePart.ParentDiagram.RoutingStrategy;
			// An edge view model stores one width and height pair for each label type, and only
			// the Single label also triggers the routing step.
			if (edgePart is GraphEdgeViewModel edge)
			{
				if (control.LabelType == LabelType.Edge)
				{
					HandleEdgeLabel(control, routingStrategy, edge);
				}

				if (control.LabelType == LabelType.Source)
				{
					edge.SourceLabelHeight = height;
					edge.SourceLabelWidth = width;
				}

				if (control.LabelType == LabelType.Target)
				{
					edge.TargetLabelHeight = height;
					edge.TargetLabelWidth = width;
				}

				if (control.LabelType == LabelType.Common)
				{
					edge.CommonLabelHeight = height;
					edge.CommonLabelWidth = width;
				}
			}
			else
			{
				// Unique labels store a rounded height but an unrounded width.
				if (edgePart is MultiEdgeUniquePartViewModel && control.LabelType == LabelType.Unique)
				{
					(edgePart as MultiEdgeUniquePartViewModel).UniqueLabelHeight = height;
					(edgePart as MultiEdgeUniquePartViewModel).UniqueLabelWidth = control.DesiredSize.Width;
				}
				// We are located among top-most shared parts and WE have a label defined
				else
				{
					// A Single label on a shared part updates the owning edge only when the part
					// is the top-most shared part.
					if (edgePart.IsTopmostSharedPart && control.LabelType == LabelType.Edge)
					{
						GraphEdgeViewModel owningEdge = edgePart.Edge;
						HandleEdgeLabel(control, routingStrategy, owningEdge);
					}
				}
			}
		}

		/// <summary>
		/// Handle edge label
		/// </summary>
		/// <param name="label">label associated with edge</param>
		/// <param name="routingStrategy">routing strategy</param>
		/// <param name="edge">current edge</param>
		private static void HandleEdgeLabel(LinkLabelControl label, IRoutingStrategy routingStrategy,
			GraphEdgeViewModel edge)
		{
			// The size must be stored before CalculateEdgeLabelIndex runs, because the routing
			// strategy receives the edge carrying these values.
			edge.EdgeLabelHeight = Math.Round(label.DesiredSize.Height);
			edge.EdgeLabelWidth = Math.Round(label.DesiredSize.Width);

			// Check that the segment label index is not set.
			if (edge.IsEdgeLabelVisible && edge.EdgeLabelSegmentIndex == -1)
			{
				// An index of -1 means that no segment has been chosen yet, so an index the
				// routing strategy has already assigned is kept.
				routingStrategy.CalculateEdgeLabelIndex(edge);
			}
		}
	}
}
