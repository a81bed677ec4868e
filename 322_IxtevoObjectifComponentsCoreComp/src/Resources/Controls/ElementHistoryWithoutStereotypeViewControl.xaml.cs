/*
 * Code-behind for a user control that has no logic of its own; its constructor only loads the
 * markup-defined layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ElementHistoryWithoutStereotypeViewControl.xaml
	/// </summary>
	public partial class ElementHistoryWithoutStereotypeViewControl : UserControl
	{
		public ElementHistoryWithoutStereotypeViewControl()
		{
			InitializeComponent();
		}
	}
}
