using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// A node control that has a fixed size.
    /// </summary>
    public class FixedSizeNodeControl : NodeControl
    {
        static FixedSizeNodeControl()
        {
            // Without this override the control would use the NodeControl style instead of its own
            // default template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FixedSizeNodeControl), new FrameworkPropertyMetadata(typeof(FixedSizeNodeControl)));
        }
    }
}
