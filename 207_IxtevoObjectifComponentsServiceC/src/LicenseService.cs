/*
 * Refreshes licenses: it fetches the license containers for the firm code, keeps those with a
 * first expiration time, and calls UpdateLicense on each.
 */
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer
{
	public class LicenseService
	{
		public static void UpdateLicenses()
		{
			var boxesWithEntryInfos = LicenseContainerService.GetBoxesWithEntryInfos(new[] { LicenseActivationService.FirmCode });

			var validUpdatableLicenseContainers = boxesWithEntryInfos
				.Where(c => c.Value.FirstExpirationTime.HasValue)
				.Select(kvp => kvp.Value);

			foreach (var licenseContainer in validUpdatableLicenseContainers)
			{
				LicenseActivationService.UpdateLicense(licenseContainer);
			}
		}
	}
}
