/*
 * Code-behind for a resource dictionary. When the wheel turns over an info icon, it scrolls the
 * ScrollViewer found inside the icon's tooltip. Turning the wheel up gives a positive Delta, so a
 * Delta of 120 lowers the offset by 120 units and scrolls back toward the top.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Templates
{
	/// <summary>
	/// Interaction logic for XamGridTemplates.xaml
	/// </summary>
	public partial class XamGridTemplate : ResourceDictionary
	{

        private void InfoIcon_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            var infoIcon = sender as FrameworkElement;
            if (infoIcon == null || infoIcon.ToolTip == null) return;
            var scroll = UiHelper.FindVisualChild<ScrollViewer>(infoIcon.ToolTip as DependencyObject);
            if (scroll != null)
            {
                scroll.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
            }
        }
	}
}
