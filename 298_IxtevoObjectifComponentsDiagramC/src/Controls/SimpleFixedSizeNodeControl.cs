using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// A NodeControl with its own default style key. Its width and height are not coerced, since
    /// that metadata targets CollapsibleNodeControl.
    /// </summary>
    public class SimpleFixedSizeNodeControl : NodeControl
    {
        #region Constructor

        /// <summary>
        /// Static constructor
        /// </summary>
        static SimpleFixedSizeNodeControl()
        {
            // In this static constructor, we will
            // override the default style key property
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SimpleFixedSizeNodeControl),
                new FrameworkPropertyMetadata(typeof(SimpleFixedSizeNodeControl)));
        }
        #endregion
    }
}
