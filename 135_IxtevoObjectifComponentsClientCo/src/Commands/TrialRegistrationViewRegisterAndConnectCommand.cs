/*
 * Registers a trial through the registration web service, which answers with an endpoint address,
 * then signs in to that endpoint with the email and password from the form. The
 * pending-registration flag is cleared right after the service call and before connecting, so a
 * failed connection still counts as registered. On a failed connection, endpoint selection opens
 * with that endpoint preselected and a localized error. On success, logon runs and project
 * creation is handed to the view service's Dispatch.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceModel;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.RegistrationServiceReference;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Action = System.Action;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
    [CommandPositionAttribute(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TrialRegistrationViewRegisterAndConnectCommand : ViewModelCommand<TrialRegistrationViewModel>
    {
        public override void Execute(TrialRegistrationViewModel contextViewModel, object contextView)
        {
            var endpointAddress = RegisterAndGetEndpointAddress(contextViewModel);
            StartupConfigurationWriter.SetIsRegistrationPending(false);

            // The out message is discarded; the error shown is always the fixed localized
            // registration-failed text.
            if(!RiaServiceConnection.Instance.TryConnectWithCustomCredentials(
                endpointAddress,
                contextViewModel.Email,
                contextViewModel.SecurePassword,
                out string _))
            {
                ShowEndpointSelectionWithErrorMessage(
                    endpointAddress, 
                    (string)LocalizationService.Localize("RegistrationMessages_Error_RegistrationFailed"));
                ApplicationService.ConnectedToServer = false;
                return;
            }
             
            // A successful connect alone is not enough: the flag becomes true only when a
            // connected base address was recorded, and otherwise the command ends with neither
            // logon nor an error view.
            ApplicationService.ConnectedToServer = ApplicationService.ConnectedEndpointBaseAddress != null;
            if(!ApplicationService.ConnectedToServer)
            {
                return;
            }
            
            ApplicationService.ExecuteLogon();
            
            // Project creation is queued through the view service instead of running directly;
            // ShowCreateProjectViewModel wraps the application as a view model and runs the
            // create-project command on it.
            ViewModelService.Instance.ViewService.Dispatch(new Action(ShowCreateProjectViewModel));
        }

        private void ShowCreateProjectViewModel()
        {
            var applicationViewModel = ApplicationService.Application.ToViewModel();
            new ApplicationCommandsCreateProjectCommand().Execute(applicationViewModel, null);
        }

        private static string RegisterAndGetEndpointAddress(TrialRegistrationViewModel contextViewModel)
        {
            var createRegistrationSoapClient = new CreateRegistrationSoapClient();
            string productCompanyName = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild.SETTINGS.COMPANY_NAME;
            string productName = GetProductName();
            string currentCulture = CultureInfo.CurrentUICulture.Name;
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

            if (!TryGetBuildVersion(fileVersionInfo, out string buildVersion))
            {
                buildVersion = "0";
            }

            // Converting first means a null SecurePassword throws ArgumentNullException before any
            // request is sent; RegisterTrial transmits the plain string.
            string unsecurePassword = ConvertToUnsecureString(contextViewModel.SecurePassword);

            // The returned string serves as the endpoint address for the connect and for matching
            // entries in ShowEndpointSelectionWithErrorMessage.
            return createRegistrationSoapClient.RegisterTrial(
                contextViewModel.Email,
                unsecurePassword,
                contextViewModel.Name,
                currentCulture,
                contextViewModel.SubscribeToNewsletter,
                productCompanyName,
                productName,
                fileVersionInfo.ProductMajorPart.ToString(),
                fileVersionInfo.ProductMinorPart.ToString(),
                buildVersion);
        }

        private static string GetProductName()
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return fileVersionInfo.ProductName;
        }

        private static bool TryGetBuildVersion(FileVersionInfo fileVersionInfo, out string buildVersion)
        {
            int majorVersion = fileVersionInfo.ProductMajorPart;
            int minorVersion = fileVersionInfo.ProductMinorPart;
            string companyName = fileVersionInfo.CompanyName;
            string productName = fileVersionInfo.ProductName;
            // Unlike the customer command, which reads the Server key, this reads the Client key:
            // for version 7.2, Software\{company}\{product}\7.2\Client, then the Wow6432Node copy.
            string subKeyV7 = $@"Software\{companyName}\{productName}\{majorVersion}.{minorVersion}\Client";
            string subKeyV6 = $@"Software\Wow6432Node\{companyName}\{productName}\{majorVersion}.{minorVersion}\Client";

            RegistryKey v6 = Registry.LocalMachine.OpenSubKey(subKeyV7)
                          ?? Registry.LocalMachine.OpenSubKey(subKeyV6);

            if (v6 != null)
            {
                // If the key exists without a BuildVersion value, GetValue returns null and
                // ToString throws.
                buildVersion = v6.GetValue("BuildVersion").ToString();
                return true;
            }

            buildVersion = null;
            return false;
        }

        private static void ShowEndpointSelectionWithErrorMessage(string endpointAddress, string errorMessage)
        {
            var endpointSelectionViewModel = new EndpointSelectionViewModel();
            endpointSelectionViewModel.InitNew(null);
            EndpointEntryViewModel selectedEndpointEntryViewModel =
                endpointSelectionViewModel.EndpointEntries.First(e => e.Address == endpointAddress);
            selectedEndpointEntryViewModel.ErrorMessage = errorMessage;
            endpointSelectionViewModel.SelectedEndpoint = selectedEndpointEntryViewModel;

            ApplicationService.Backstage.BackstageContent = endpointSelectionViewModel;
        }

        private static string ConvertToUnsecureString(SecureString securePassword)
        {
            if(securePassword == null)
            {
                throw new ArgumentNullException(nameof(securePassword));
            }

            IntPtr unmanagedString = IntPtr.Zero;
            try
            {
                // Copies the secure contents into unmanaged Unicode memory so a managed string can
                // be built from it.
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                // Zeroes and frees the unmanaged copy whether or not conversion succeeded; the
                // returned managed string stays in memory.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }
}
