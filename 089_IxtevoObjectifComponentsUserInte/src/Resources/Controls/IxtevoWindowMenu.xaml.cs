namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	#region using directives

	using System.Windows;
	using System.Windows.Controls;

	#endregion

	/// <summary>
	/// Logic of the IxtevoWindowMenu usercontrol.
	/// </summary>
	public partial class IxtevoWindowMenu : UserControl
	{
		/// <summary>
		///  Constructor
		/// </summary>
		public IxtevoWindowMenu()
		{
			// Loads the markup of IxtevoWindowMenu.xaml, which declares no content, so the
			// control starts empty.
			InitializeComponent();
		}
	}
}
