/*
 * Starts a trial license from the product key, customer number and CmContainer that
 * LicenseActivation.GetProductInformation reads. It reports success, or the exception text plus a
 * localized contact hint, through the view model.
 */
using System;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.License;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	internal class ActivationViewModelActivateTrialLicenseCommand
	{
		internal bool Execute(ActivationViewModel activationViewModel)
		{
			if (activationViewModel == null)
				throw new ArgumentNullException("activationViewModel");

			activationViewModel.ErrorMessage = string.Empty;
			activationViewModel.SuccessMessage = string.Empty;
			try
			{
				string productVersion, productKey;
				int customerNumber;
				int cmContainer;
				LicenseActivation.GetProductInformation(out productVersion, out productKey, out customerNumber, out cmContainer);
				LicenseActivation.ActivateTrial(productKey, customerNumber, cmContainer);
				activationViewModel.SuccessMessage = LocalizationManager.Instance.LocalizeString("ActivationDialog_Success_Activate", true);
			}
			catch (Exception ex)
			{
				activationViewModel.ErrorMessage = ex.Message + Environment.NewLine + LocalizationManager.Instance.Localize("ActivationDialog_Contact", true);
				return false;
			}

			// This is reached only when both the information lookup and ActivateTrial return
			// without throwing.
			return true;
		}
	}
}
