using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// A NodeControl that only supplies its own default style key. It gets no zero-size coercion.
    /// </summary>
    public class SimpleNodeControl : NodeControl {
        #region Constructor

        /// <summary>
        /// Static constructor
        /// </summary>
        static SimpleNodeControl() {
            // In this static constructor, we will
            // override the default style key property
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SimpleNodeControl),
                new FrameworkPropertyMetadata(typeof(SimpleNodeControl)));
        }
        #endregion
    }
}
