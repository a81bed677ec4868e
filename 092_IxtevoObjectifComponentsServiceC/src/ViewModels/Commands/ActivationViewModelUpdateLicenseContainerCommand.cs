/*
 * Asks LicenseActivationService to update the license held in the view model's CmContainer. It
 * shows the localized update-success text or an error message and returns whether the call
 * completed. Unlike deactivation, it passes the raw container id rather than a CmContainerInfo.
 */
using System;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	internal class ActivationViewModelUpdateLicenseContainerCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		internal bool Execute(ActivationViewModel activationViewModel)
		{
			if (activationViewModel == null)
				throw new ArgumentNullException("activationViewModel");
			activationViewModel.ErrorMessage = string.Empty;
			activationViewModel.SuccessMessage = string.Empty;

			try
			{
				LicenseActivationService.UpdateLicense(activationViewModel.CmContainerId);
				activationViewModel.SuccessMessage = LocalizationManager.Instance.LocalizeString("ActivationDialog_Success_Update", true);
				return true;
			}
			catch (System.ServiceModel.EndpointNotFoundException)
			{
				// This catch has to stay ahead of the general Exception handler, which would
				// otherwise take it. It replaces the technical message with a localized one.
				activationViewModel.ErrorMessage = LocalizationManager.Instance.Localize("ActivationDialog_EndpointNotFoundException", true) + Environment.NewLine + LocalizationManager.Instance.Localize("ActivationDialog_Contact", true);
				return false;
			}
			catch (Exception ex)
			{
				activationViewModel.ErrorMessage = ex.Message + Environment.NewLine + LocalizationManager.Instance.Localize("ActivationDialog_Contact", true);
				return false;
			}
		}
	}
}
