/*
 * Lets the mouse wheel scroll the ScrollViewer inside an info icon's tooltip while the pointer
 * stays over the icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Templates
{
	/// <summary>
	/// Interaction logic for XamGridTemplates.xaml
	/// </summary>
	public partial class XamGridTemplate : ResourceDictionary
	{
		private void InfoIcon_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			FrameworkElement icon = sender as FrameworkElement;
			if (icon == null || icon.ToolTip == null)
			{
				return;
			}

			ScrollViewer scrollViewer = UiHelper.FindVisualChild<ScrollViewer>(icon.ToolTip as DependencyObject);
			if (scrollViewer != null)
			{
				// Delta is positive when the wheel turns away from the user, so subtracting it
				// scrolls up. Example: offset 300 with Delta 120 becomes 180.
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
			}
		}
	}
}
