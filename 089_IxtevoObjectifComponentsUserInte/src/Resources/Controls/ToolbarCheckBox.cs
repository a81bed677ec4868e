/*
 * A CheckBox whose static constructor redirects the default style key to its own type, so a theme
 * style keyed by ToolbarCheckBox defines its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ToolbarCheckBox : CheckBox
    {
        static ToolbarCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolbarCheckBox),
                new FrameworkPropertyMetadata(typeof(ToolbarCheckBox)));

        }

        public ToolbarCheckBox():base()
        {
        }
    }
}
