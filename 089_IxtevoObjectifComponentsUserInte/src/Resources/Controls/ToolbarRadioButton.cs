using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>
	/// A Button that can stay in checked state (only one Button in a panel is checked, much like a radio control).
	/// </summary>
	public class ToolbarRadioButton : RadioButton
	{
		static ToolbarRadioButton()
		{
			// Points the default style at ToolbarRadioButton so it looks like a toolbar button
			// while keeping RadioButton's group checking.
			DefaultStyleKeyProperty.OverrideMetadata(typeof( ToolbarRadioButton ), new FrameworkPropertyMetadata(typeof( ToolbarRadioButton )));
			
		}

	}
}
