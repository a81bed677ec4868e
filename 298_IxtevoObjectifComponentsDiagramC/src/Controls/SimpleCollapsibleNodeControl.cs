using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// Inherits CollapsibleNodeControl's zero-size coercion and only gives the node its own default
    /// style key.
    /// </summary>
    public class SimpleCollapsibleNodeControl : CollapsibleNodeControl
    {
        #region Constructor

        /// <summary>
        /// Static constructor
        /// </summary>
        static SimpleCollapsibleNodeControl()
        {
            // In this static constructor, we will
            // override the default style key property
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SimpleCollapsibleNodeControl),
                new FrameworkPropertyMetadata(typeof(SimpleCollapsibleNodeControl)));
        }
        #endregion
    }
}
