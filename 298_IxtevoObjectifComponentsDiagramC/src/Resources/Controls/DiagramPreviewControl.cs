/*
 * A content control whose appearance comes from a default style keyed to its own type. Its size is
 * fixed at 100 by 100 once its template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    public class DiagramPreviewControl : ContentControl
    {
        static DiagramPreviewControl()
        {
            // Makes the theme lookup use the style keyed by this type instead of the one inherited
            // from ContentControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiagramPreviewControl), new FrameworkPropertyMetadata(typeof(DiagramPreviewControl)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Since it is never rendered, we don't need dimensions.
            Width = 100;
            Height = 100;
        }
    }
}
