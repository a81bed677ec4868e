/*
 * Validates the key typed into the activation dialog, activates a license with it and reports the
 * outcome through the view model's ErrorMessage and SuccessMessage, returning true only on
 * success. One special key value takes a personal-edition path that uses locally read product
 * information. Every other key goes to LicenseActivationService together with the available
 * CmContainers.
 */
using System;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.License;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	internal class ActivationViewModelActivateLicenseCommand
	{
		internal bool Execute(ActivationViewModel activationViewModel)
		{
			if (activationViewModel == null)
				throw new ArgumentNullException("activationViewModel");
			// Both messages are cleared first so no earlier result lingers. A null or empty key
			// then returns false with both messages left empty.
			activationViewModel.ErrorMessage = string.Empty;
			activationViewModel.SuccessMessage = string.Empty;
			if (string.IsNullOrEmpty(activationViewModel.ActivationKey))
				return false;

			string activationKey = activationViewModel.ActivationKey;
			// The key is compared with the decimal text of the hash code of a fixed string, and
			// only an exact match takes the personal-edition path.
			if (activationKey.Equals(("LicenseActivation.ActivatePersonalEdition").GetHashCode().ToString()))
			{
				try
				{
					string productVersion, productKey;
					int customerNumber;
					int cmContainer;
					LicenseActivation.GetProductInformation(out productVersion, out productKey, out customerNumber, out cmContainer);
					LicenseActivation.ActivatePersonalEdition(productKey, customerNumber, cmContainer);
					activationViewModel.SuccessMessage = LocalizationManager.Instance.LocalizeString("ActivationDialog_Success_Activate", true);
					return true;
				}
				catch (Exception ex)
				{
					activationViewModel.ErrorMessage = ex.Message + Environment.NewLine + LocalizationManager.Instance.Localize("ActivationDialog_Contact", true);
					return false;
				}
			}

			try
			{
				LicenseActivationService.ActivateOrUpdateLicense(activationViewModel.ActivationKey, activationViewModel.AvailableCmContainers);
				activationViewModel.SuccessMessage = LocalizationManager.Instance.LocalizeString("ActivationDialog_Success_Update", true);
				return true;
			}
			catch (System.ServiceModel.EndpointNotFoundException)
			{
				// An unreachable endpoint gets its own localized text instead of the exception
				// message. Every error branch appends the contact hint.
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
