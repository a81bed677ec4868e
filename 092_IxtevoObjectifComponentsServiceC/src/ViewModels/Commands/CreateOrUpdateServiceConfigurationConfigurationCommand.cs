/*
 * Writes the Windows-identification web service configuration for one endpoint, either creating it
 * or updating an existing one, with a database creation mode taken from the dialog model. When an
 * update is refused for lack of rights, it saves the generated configuration to a temp file and
 * relaunches this executable elevated to apply it. After any successful path it can queue a start
 * of the service on the owner's dispatcher. All errors are shown in a message box and return
 * false.
 */
using System.IO;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	public class CreateOrUpdateServiceConfigurationConfigurationCommand
	{
		public bool Execute(Window owner, EndpointInformation endpointInformation, ServiceConfigurationDialogModel serviceConfigurationDialogModel, bool update)
		{
			try
			{
				AdministrationService.DbCreationMode dbCreationMode;
				// CreateDatabase together with IsExistingDatabase selects the existing-empty mode,
				// and CreateDatabase alone a new database. Without CreateDatabase the mode is None
				// whatever IsExistingDatabase holds.
				if (serviceConfigurationDialogModel.CreateDatabase && serviceConfigurationDialogModel.IsExistingDatabase)
					dbCreationMode = AdministrationService.DbCreationMode.CreateIntoExistingEmptyDatabase;
				else if (serviceConfigurationDialogModel.CreateDatabase)
					dbCreationMode = AdministrationService.DbCreationMode.CreateNewDatabase;
				else
					dbCreationMode = AdministrationService.DbCreationMode.None;

				if (update)
				{
					// try to update
					AdministrationService.UpdateWindowsIdentificationWebServiceConfiguration(endpointInformation, dbCreationMode, serviceConfigurationDialogModel.DatabaseTemplate);
				}
				else
				{
					AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(endpointInformation, dbCreationMode, serviceConfigurationDialogModel.DatabaseTemplate);
				}
			}
			catch (UnauthorizedAccessException exception)
			{
				if (update)
				{
					// try to update by restarting this application with administrator permissions
					try
					{
						// GetTempPath ends with a separator, and the GUID keeps the name unique,
						// so CreateNew, which throws on an existing file, does not collide.
						string tempFilename = $"{Path.GetTempPath()}{endpointInformation.ServiceIdentifier}_{Guid.NewGuid()}.config";
						using (var stream = new FileStream(tempFilename, FileMode.CreateNew))
						{
							ServiceConfigFileBuilder.BuildWebServiceConfiguration(endpointInformation).Save(stream);
						}
						// The runas verb asks Windows for elevation. The relaunched process
						// receives /reconfigure with the quoted service identifier and the temp
						// file path.
						var info = new System.Diagnostics.ProcessStartInfo(Assembly.GetExecutingAssembly().Location)
						{
							Verb = "runas",
							Arguments = $"/reconfigure \"{endpointInformation.ServiceIdentifier}\" -Config:\"{tempFilename}\""
						};
						var p = System.Diagnostics.Process.Start(info);
						// Waits at most 15000 ms, and skips the wait if Start returned null.
						// Execution then continues to auto-start and returns true whatever the
						// child process did.
						p?.WaitForExit(15000);
					}
					catch (Exception restartException)
					{
						MessageBox.Show(restartException.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
						return false;
					}
				}
				else
				{
					MessageBox.Show(exception.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
					return false;
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}

			if (serviceConfigurationDialogModel.AutoStart)
			{
				// Runs later on the UI thread, after Execute has returned. It finds the service's
				// view model by ServiceIdentifier and quietly does nothing if the window, its
				// DataContext or the entry is missing.
				Action async = () =>
				{
					try
					{
						var serviceManagerWindow = owner as ServiceManagerWindow;
						if (serviceManagerWindow == null)
							return;

						var viewModel = serviceManagerWindow.DataContext as ServiceManagerWindowModel;
						if (viewModel == null)
							return;

						var serviceConfigurationViewModel = viewModel.ServiceConfigurations.FirstOrDefault(vm => vm.ServiceIdentifier == serviceConfigurationDialogModel.ServiceIdentifier);
						if (serviceConfigurationViewModel == null)
							return;

						serviceManagerWindow.StartServiceCommand.Execute(serviceConfigurationViewModel);
					}
					catch (Exception)
					{
					}
				};
				// With no owner nothing is queued, so AutoStart then has no effect.
				owner?.Dispatcher.BeginInvoke(async);
			}

			return true;
		}
	}
}
