/*
 * A Button whose default style key is its own type, so WPF applies a theme style keyed to
 * WindowButton rather than the plain Button style.
 */
using System.Windows.Controls;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	public class WindowButton : Button 
	{
		static WindowButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowButton), new FrameworkPropertyMetadata(typeof(WindowButton)));
		}
	}
}
