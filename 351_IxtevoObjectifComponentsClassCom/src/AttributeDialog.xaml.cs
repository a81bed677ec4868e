using System;
using System.CodeDom;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	#region usings

	using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor;
	using Ixtevo.RiaFramework.RiaXamlView;


	#endregion
	/// <summary>
	/// Interaktionslogik für AttributeDialog.xaml
	/// </summary>
	public partial class AttributeDialog : Window
	{
		#region Constructor

		/// <summary>
		/// The Save and Save-and-New buttons are expected to carry ViewCommand instances; the key
		/// and closing handlers cast to that type.
		/// </summary>
		public AttributeDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Event handler

		/// <summary>
		/// Handles the PreviewKeyDown event of the DockPanel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
		private void DockPanel_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Swallows every key while either save command is running, so no key can trigger a
			// second save or edit fields mid-save. Unlike Closing, this has no null guard on the
			// buttons or their commands.
			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Handled = true;
			}
		} // DockPanel_PreviewKeyDown()

		/// <summary>
		/// Handles the Closing event of the Window control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing
		/// the event data.</param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing can fire before the commands are bound; without this guard the casts below
			// would throw.
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
			{
				return;
			}

			if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				// Keeps the window open until both save commands have finished.
				e.Cancel = true;
			}
		} // Window_Closing()

		/// <summary>
		/// Takes the Name field but takes a declaration if there is none based on it
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TxtName_OnLostFocus(object sender, RoutedEventArgs e)
		{
			// Only fills a declaration when the field is empty, so a declaration typed by the user
			// is never overwritten.
			AttributeDialogModel model = DataContext as AttributeDialogModel;
			if (null == model || null == model.Declaration)
			{
				//there is no model yet, nothing to do
				return;
			}

			if (String.IsNullOrWhiteSpace(model.Declaration.SemanticName))
			{
				//there is no name, so we can't create a declaration without a name
				return;
			}

			if (!String.IsNullOrWhiteSpace(model.Declaration.DeclarationAsString))
			{
				// a declaration already exists
				return;
			}

			//we base it on the name entered

			try
			{
				// Any failure to turn the name into an identifier is swallowed, leaving the
				// declaration empty.
				String name = ElementName.Create(model.Declaration.SemanticName).ToIdentifier().Value;
				// A name that converts to the identifier Foo gives the declaration "object Foo".
				model.Declaration.DeclarationAsString = "object " + name;
			}
			catch
			{
			}
		} // TxtName_OnLostFocus()
		#endregion

	}
}
