/*
 * Finds the latest license expiration time among the boxes for one firm code and caches it for
 * twelve hours. Once any box without an expiration time is seen, null is returned from then on
 * without another query.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    public static class LicenseInfoService
    {
        private static bool _licenseHasNoExpirationDate = false;
        private static DateTime? _licenseExpirationDate = null;
        private const uint FIRM_CODE = 5000176;
        private static DateTime? _lastCheck;

        public static DateTime? GetLicenseExpirationDate()
        {
            if (_licenseHasNoExpirationDate)
            {
                return null;
            }

            if (_licenseExpirationDate.HasValue && _lastCheck.HasValue)
            {
                // A check at 08:00 serves cached values until just before 20:00.
                if (DateTime.Now.Subtract(_lastCheck.Value) < TimeSpan.FromHours(12))
                {
                    return _licenseExpirationDate;
                }
            }

            var licenseInfos =
                LicenseContainerService.GetBoxesWithEntryInfos(new uint[] { FIRM_CODE }).Values.ToList();

            _lastCheck = DateTime.Now;

            if (licenseInfos.Any(c => c.FirstExpirationTime.HasValue == false))
            {
                _licenseExpirationDate = null;
                // Nothing resets this flag, so it stays set for the process lifetime.
                _licenseHasNoExpirationDate = true;
                return null;
            }

            // An empty result gives null, which the cache check above ignores, so the next call
            // queries again.
            _licenseExpirationDate = licenseInfos.Select(c => c.FirstExpirationTime).Max();
            return _licenseExpirationDate;
        }
    }
}
