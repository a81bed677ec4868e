/*
 * Sends a customer's product registration to the registration web service, then moves the
 * backstage to endpoint selection. Execute calls Register first, so if the SOAP call throws, the
 * pending flag stays set and the view does not change. Register fills the request from the form,
 * the UI culture and version data. It also reads a build number from a machine-wide registry key
 * and falls back to "0" when neither key exists.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Security;

using System.Reflection;

using System.ServiceModel;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.RegistrationServiceReference;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using X509Certificate = System.Security.Cryptography.X509Certificates.X509Certificate;
using X509Chain = System.Security.Cryptography.X509Certificates.X509Chain;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
	[CommandPositionAttribute(800)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class CustomerRegistrationViewRegisterCommand : ViewModelCommand<CustomerRegistrationViewModel>
	{
		public override void Execute(CustomerRegistrationViewModel contextViewModel, object contextView)
		{
			Register(contextViewModel);
			StartupConfigurationWriter.SetIsRegistrationPending(false);
			var endpointSelectionViewModel = new EndpointSelectionViewModel();
			endpointSelectionViewModel.InitNew(null);
			ApplicationService.Backstage.BackstageContent = endpointSelectionViewModel;
		}

		private void Register(CustomerRegistrationViewModel contextViewModel)
		{
			var createRegistrationSoapClient = new CreateRegistrationSoapClient();
			try
			{
				// Hooks a process-wide callback on ServicePointManager, so it applies to every
				// HTTPS request made while the SOAP call runs, not only to this client's.
				ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidationCallback;
				
				string productCompanyName = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild.SETTINGS.COMPANY_NAME;
				string productName = GetProductName();
				string currentCulture = CultureInfo.CurrentUICulture.Name;
				// Major and minor numbers come from the entry assembly, the running executable,
				// while GetProductName reads the assembly that holds this command; the two can
				// differ.
				FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
				
				if(!TryGetBuildVersion(fileVersionInfo, out string buildVersion))
				{
					buildVersion = "0";
				}

				createRegistrationSoapClient.RegisterProduct(
					contextViewModel.CompanyName,
					contextViewModel.CompanyPosition,
					contextViewModel.Email,
					contextViewModel.FirstName,
					contextViewModel.LastName,
					true,
					contextViewModel.Salutation,
					currentCulture,
					contextViewModel.SubscribeToNewsletter,
					productCompanyName,
					productName,
					fileVersionInfo.ProductMajorPart.ToString(),
					fileVersionInfo.ProductMinorPart.ToString(),
					buildVersion);
			}
			finally
			{
				// Assigning null drops every registered callback and restores default certificate
				// validation; this runs even when RegisterProduct throws.
				ServicePointManager.ServerCertificateValidationCallback = null;
			}
		}

		private bool ServerCertificateValidationCallback(
			object sender,
			X509Certificate certificate,
			X509Chain chain,
			SslPolicyErrors sslPolicyErrors)
		{
			// Accepts the certificate only when the handshake reported no policy error.
			return sslPolicyErrors == SslPolicyErrors.None;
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
			// With major 7 and minor 2 this yields Software\{company}\{product}\7.2\Server; the
			// second path is the same under Wow6432Node.
			string subKeyV7 = $@"Software\{companyName}\{productName}\{majorVersion}.{minorVersion}\Server";
			string subKeyV6 = $@"Software\Wow6432Node\{companyName}\{productName}\{majorVersion}.{minorVersion}\Server";

			// The first path that opens wins; if neither opens, the method returns false.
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
	}
}
