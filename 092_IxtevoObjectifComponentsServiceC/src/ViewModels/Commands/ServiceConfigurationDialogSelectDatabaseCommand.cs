/*
 * Opens the database selection dialog, seeded from the configuration dialog's current connection
 * string. On confirmation it copies the chosen connection string, create flag, existing flag and
 * template back into the configuration dialog model. These four assignments share one try block,
 * so an exception stops at the failing one and returns false.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using System;
	using System.Windows;

	using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs;

	public class ServiceConfigurationDialogSelectDatabaseCommand
	{
		public bool Execute(Window owner, ServiceConfigurationDialogModel contextViewModel)
		{
			DatabaseSelectionDialog databaseSelectionDialog = new DatabaseSelectionDialog();
			DatabaseSelectionDialogModel databaseSelectionDialogModel;
			if (!string.IsNullOrEmpty(contextViewModel.ConnectionString))
			{
				// An unparsable stored connection string does not block the dialog; it falls back
				// to an empty selection model.
				try
				{
					databaseSelectionDialogModel = new DatabaseSelectionDialogModel(contextViewModel.ConnectionString);
				}
				catch
				{
					databaseSelectionDialogModel = new DatabaseSelectionDialogModel();
				}
			}
			else
			{
				databaseSelectionDialogModel = new DatabaseSelectionDialogModel();
			}

			databaseSelectionDialog.DataContext = databaseSelectionDialogModel;

			if (owner != null)
				databaseSelectionDialog.Owner = owner;
			bool? showDialog = databaseSelectionDialog.ShowDialog();
			// Cancel or closing the window (false or null) leaves the context untouched and still
			// returns true.
			if (showDialog.GetValueOrDefault())
			{
				try
				{
					contextViewModel.ConnectionString = databaseSelectionDialogModel.GetConnectionInfo().GetConnectionString(databaseSelectionDialogModel.DatabaseName);
					// A database must be created when none exists yet, or when the chosen one
					// exists but is empty.
					contextViewModel.CreateDatabase = !databaseSelectionDialogModel.IsExistingDatabase || databaseSelectionDialogModel.IsExistingEmptyDatabase;
					contextViewModel.IsExistingDatabase = databaseSelectionDialogModel.IsExistingDatabase;
					contextViewModel.DatabaseTemplate = databaseSelectionDialogModel.DatabaseTemplate;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return true;
		}
	}
}
