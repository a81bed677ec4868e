using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs
{
	/// <summary>
	/// Interaction logic for DatabaseSelectionDialog.xaml: finds SQL Servers and their databases for
	/// the DatabaseSelectionDialogModel set as DataContext; OK (with a server and a database name)
	/// closes it with true. A failing search is shown in a message box.
	/// </summary>
	public partial class DatabaseSelectionDialog
	{
		public DatabaseSelectionDialog()
		{
			InitializeComponent();
		}

		private DatabaseSelectionDialogModel Model => (DatabaseSelectionDialogModel)DataContext;

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			Model.Password = Password.SecurePassword;
		}

		private void OnSearchDbServer(object sender, RoutedEventArgs e)
		{
			Run(() => new DatabaseSelectionDialogSearchDbServerCommand().Execute(Model, LocalOnly.IsChecked == true));
		}

		private void OnSearchDatabases(object sender, RoutedEventArgs e)
		{
			Run(() => new DatabaseSelectionDialogSearchDatabasesCommand().Execute(Model));
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			if (!string.IsNullOrEmpty(Model.FullInstanceName) && !string.IsNullOrEmpty(Model.DatabaseName))
				DialogResult = true;
		}

		private void Run(Action command)
		{
			var cursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				command();
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			finally
			{
				Mouse.OverrideCursor = cursor;
			}
		}
	}
}
