using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// CollapsibleNodeControl is a specific NodeControl used to display nodes
    /// that can be collapsed/expanded at will.
    /// </summary>
    public class CollapsibleNodeControl : NodeControl
    {
        #region Constructors

        static CollapsibleNodeControl()
        {
            // Without this override the control would use the NodeControl style and ignore its own
            // default template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CollapsibleNodeControl), new FrameworkPropertyMetadata(typeof(CollapsibleNodeControl)));
        }

        #endregion

        #region Dependency properties

        public static readonly DependencyProperty CollapsedHeightProperty = DependencyProperty.Register("CollapsedHeight", typeof(double), typeof(CollapsibleNodeControl));

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(CollapsibleNodeControl));

        /// <summary>
        /// Changing the view model copies CollapsedHeight into it, so the collapsed height must be
        /// set before or together with the view model to reach it.
        /// </summary>
        public static readonly DependencyProperty GraphNodeViewModelProperty = DependencyProperty.Register("GraphNodeViewModel", typeof(GraphNodeViewModel), typeof(CollapsibleNodeControl), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnGraphNodeViewModelChanged)));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(CollapsibleNodeControl));

        #endregion

        #region Event handlers
        /// <summary>
        /// DependencyPropertyChanged for GraphNodeViewModelProperty.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnGraphNodeViewModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = (CollapsibleNodeControl)obj;
            var viewModel = control.GraphNodeViewModel;
            // A cleared view model gets nothing copied and the base hook is not called.
            if (viewModel == null)
            {
                return;
            }

            // Copied only when the view model changes; a later CollapsedHeight change does not
            // reach an already set view model.
            viewModel.CollapsedHeight = control.CollapsedHeight;

            OnGraphNodeViewModelChanged(control, viewModel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the height of the node when collapsed.
        /// It is passed on to the node's view model.
        /// </summary>
        public double CollapsedHeight
        {
            get => (double)GetValue(CollapsedHeightProperty);
            set => SetValue(CollapsedHeightProperty, value);
        }

        public GraphNodeViewModel GraphNodeViewModel
        {
            get => (GraphNodeViewModel)GetValue(GraphNodeViewModelProperty);
            set => SetValue(GraphNodeViewModelProperty, value);
        }

        /// <summary>
        /// Gets or sets the node header.
        /// </summary>
        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Gets or sets whether the node is expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }
        #endregion
    }
}
