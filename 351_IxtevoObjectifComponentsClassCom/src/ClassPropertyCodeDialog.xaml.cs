namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	#region usings

	using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
	using System;
	using System.Windows;

	#endregion

	/// <summary>
	/// Interaktionslogik für ClassPropertyCodeDialog.xaml
	/// </summary>
	public partial class ClassPropertyCodeDialog : Window
	{
		#region Constructor

		public ClassPropertyCodeDialog()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Event handler
		/// <summary>
		/// Handles the Click event of the Close button
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void OnClose(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window opened with ShowDialog and returns true to the
			// caller.
			DialogResult = true;
		} // OnClose()

		/// <summary>
		/// Handles the Click event of the Apply
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void OnApply(object sender, RoutedEventArgs e)
		{
			// Apply copies the text into the model but leaves the dialog open.
			try
			{
				// The cast throws if DataContext is not a ClassPropertyCodeDialogModel; that error
				// is shown in the message box.
				ClassPropertyCodeDialogModel model = (ClassPropertyCodeDialogModel)this.DataContext;
				// The getter is assigned before the setter, so a failure in the setter leaves only
				// the getter applied.
				model.OrderedGetterCode = txtGetterCode.Text;
				model.OrderedSetterCode = txtSetterCode.Text;
			} // try{..}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
			} // catch(){..}
		} // OnApply()
		#endregion

	} // class ClassPropertyCodeDialog{...}
}
