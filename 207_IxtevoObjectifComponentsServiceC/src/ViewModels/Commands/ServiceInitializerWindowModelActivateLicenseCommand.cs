/*
 * Activates or updates the license with the key typed into the window model and writes the outcome
 * back as localized success or error text. Both messages are cleared first, so a result from an
 * earlier attempt does not linger.
 */
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.ServiceModel;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ViewModels.Commands
{
    public class ServiceInitializerWindowModelActivateLicenseCommand
    {
        /// <summary>
        /// Returns true on success. An unreachable endpoint gets its own localized message, and any
        /// other failure shows the exception's own message; both are followed by the localized
        /// contact hint.
        /// </summary>
        public bool Execute(ServiceInitializerWindowModel contextViewModel)
        {
            if (contextViewModel == null)
                throw new ArgumentNullException("contextViewModel");
            contextViewModel.ErrorMessage = string.Empty;
            contextViewModel.SuccessMessage = string.Empty;

            try
            {
                LicenseActivationService.ActivateOrUpdateLicense(contextViewModel.LicenseActivationKey);
                contextViewModel.SuccessMessage = LocalizationManager.Instance.LocalizeString("ActivationDialog_Success_Update");
                return true;
            }
            catch (EndpointNotFoundException)
            {
                contextViewModel.ErrorMessage = LocalizationManager.Instance.Localize("ActivationDialog_EndpointNotFoundException") + Environment.NewLine +
                    LocalizationManager.Instance.Localize("ActivationDialog_Contact");
                return false;
            }
            catch (Exception ex)
            {
                contextViewModel.ErrorMessage = ex.Message + Environment.NewLine + LocalizationManager.Instance.Localize("ActivationDialog_Contact");
                return false;
            }
        }
    }
}
