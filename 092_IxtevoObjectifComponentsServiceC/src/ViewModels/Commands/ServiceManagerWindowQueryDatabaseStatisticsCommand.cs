/*
 * Exports statistics for a service's database to a JSON file the user picks. The database name
 * comes from the Initial Catalog of the view model's connection string, while the report is
 * queried through the endpoint's connection string. Querying and writing are guarded separately,
 * so a failure in either is logged, shown in a localized message box and returns false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.DatabaseStatisticsReportObjects;
using System.Data.SqlClient;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	public class ServiceManagerWindowQueryDatabaseStatisticsCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Used instead of the localized filter whenever that localized text starts with "@".
		/// </summary>
		private const string NotLocalizedFileFilter = "Json data (*.json)|*.json";

		public bool Execute(ServiceConfigurationViewModel contextViewModel)
		{
			// Forwards a null owner to the full overload.
			return Execute(null, contextViewModel);
		}

		public bool Execute(Window owner, ServiceConfigurationViewModel contextViewModel)
		{
			DateTime now = DateTime.Now;

			var builder = new SqlConnectionStringBuilder(contextViewModel.ConnectionString);

			var databaseName = builder.InitialCatalog;
			var fileFilter = LocalizationManager.Instance.LocalizeString("ServiceManager_ExportDatabaseStatistics_SaveFileDialogFilter", true);
			// Builds the current local time as yyyy-MM-dd HH.mm with zero padding, so suggested
			// names sort by time. Dots replace colons, which Windows file names do not allow.
			var defaultFileName = $"{now.Year:D4}-{now.Month:D2}-{now.Day:D2} {now.Hour:D2}.{now.Minute:D2}";
			var fileName = $"Database Statistics for '{databaseName}' ({defaultFileName})";

			// Cancelling returns true, so a user abort is not reported as an error. fileName is
			// replaced by the chosen full path only when the dialog is confirmed.
			if (!ShowSaveFileDialog(fileFilter.StartsWith("@") ? NotLocalizedFileFilter : fileFilter, ref fileName))
				return true;

			_logger.Info($"Executing command started.");

			DatabaseStatisticsReport report = null;
			try
			{
				_logger.Info($"Querying report data started.");
				var reportGenerator = new DatabaseStatisticsReportGenerator(contextViewModel.EndpointInformation.ConnectionString, databaseName);
				report = reportGenerator.QueryDatabaseStatics();
				_logger.Info($"Querying report data finished.");
			}
			catch (Exception exception)
			{
				string message = LocalizationManager.Instance.LocalizeString("SM_FailedToCollectDatabaseStatistics", true);
				string caption = LocalizationManager.Instance.LocalizeString("SM_ailedToCollectDatabaseStatisticsTitle", true);

				_logger.Error($"Querying report data failed failed.", exception);
				MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}

			try
			{
				_logger.Info($"Serializing report to file started.");
				var formatting = Formatting.Indented;
				// Ignore drops properties that hold their type's default, such as null, 0 or
				// false, from the output.
				var serializationSettings = new JsonSerializerSettings
				{
					DefaultValueHandling = DefaultValueHandling.Ignore
				};

				string json = JsonConvert.SerializeObject(report, formatting, serializationSettings);
				// WriteAllText creates the chosen file or overwrites it.
				File.WriteAllText(fileName, json);
				_logger.Info($"Serializing report to file finished.");
				return true;
			}
			catch (Exception exception)
			{
				string message = LocalizationManager.Instance.LocalizeString("SM_FailedToGenerateDatabaseStatistics", true);
				string caption = LocalizationManager.Instance.LocalizeString("SM_ailedToCollectDatabaseStatisticsTitle", true);

				_logger.Info($"Serializing report to file failed.", exception);
				MessageBox.Show($"{message}{Environment.NewLine}{exception.Message}", caption, MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}
		}

		public bool ShowSaveFileDialog(string extensionFilter, ref string fileName)
		{
			var saveFileDialog = new SaveFileDialog
			{
				RestoreDirectory = true,
				Filter = extensionFilter,
				FileName = fileName
			};

			// ShowDialog returns a nullable bool, and both null and false count as cancel.
			if (!(saveFileDialog.ShowDialog() ?? false))
				return false;

			fileName = saveFileDialog.FileName;
			return true;
		}
	}
}
