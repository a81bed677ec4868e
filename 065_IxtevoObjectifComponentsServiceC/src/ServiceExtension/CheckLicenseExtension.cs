using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Threading;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension
{
    /// <summary>
    /// Built-in extension. Priority 100 places it ahead of any extension with a lower priority in
    /// every lifecycle call.
    /// </summary>
    public sealed class CheckLicenseExtension : ServiceExtensionBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CheckLicenseExtension));

        /// <summary>
        /// Timer to check for license updates
        /// </summary>
        private Timer _checkLicenseTimer;

        /// <summary>
        ///     Priority of this extensions
        /// </summary>
        public override int Priority => 100;

        /// <summary>
        ///     Initializes this extension
        /// </summary>
        public override void Initialize()
        {
            try
            {
                _logger.Info("Initialize Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension.CheckLicenseExtension");
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
            }
        }

        /// <summary>
        ///     This function gets called when the service extension manager is loaded - it does NOT mean that system is fully loaded. Do not use any cast references!
        ///     The root transaction already exists but no culture is set. The database connection is therefore not available full loading the codebase at this time is not recommend
        /// </summary>
        public override void OnServerStartUp()
        {
            _logger.Info("Checking for license");

            // check if primary license is valid
            if (LicenseActivationService.CheckForLicense())
            {
                _logger.Info("Valid license found");
                return;
            }
            _logger.Info("No valid license found");
            // primary license is not valid, look for any valid license
            if (!AreValidLicensesAvailable(out var existingContainers) && existingContainers.Any())
            {
                _logger.InfoFormat("CmContainers with valid firmcode found: {0}", string.Join(", ", existingContainers.Select(cmc => cmc.Serial)));
                UpdateLicenses(existingContainers);
            }
        }

        /// <summary>
        ///     This function gets called after the server was started
        /// </summary>
        public override void OnServerStarted()
        {
            if(!AutoUpdateLicenses())
            {
                _logger.InfoFormat("License containers are not regularly checked for updates. Updates can be done manually by using the ServiceManager or can be activated in the server configuration (.config).");
                return;
            }

            // Time left until the next local midnight, e.g. at 22:30 this is 1h30m.
            var midnightFirstInServer = DateTime.Now.Date.AddDays(+1) - DateTime.Now;

            var randomSpread = new Random();
            // Adds 1 to 299 whole minutes (the upper bound of Next is exclusive), so the first
            // check falls between 00:01 and 04:59. E.g. 1h30m plus 120 minutes gives 3h30m, firing
            // at 02:00.
            midnightFirstInServer = midnightFirstInServer.Add(TimeSpan.FromMinutes(randomSpread.Next(1, 300)));

            _logger.InfoFormat("License containers are checked daily for updates.");

            // Kept in a field so the timer stays referenced. It first fires after the computed
            // delay, then every 24 hours on a thread-pool thread; UpdateLicenses catches its own
            // exceptions.
            _checkLicenseTimer = new Timer(o =>
            {
                UpdateLicenses();
            },
            null,
            midnightFirstInServer,
            TimeSpan.FromDays(1));
        }

        /// <summary>
        /// True when the AutoUpdateLicenses app setting is true; otherwise true when the
        /// instance-data document downloads non-empty. Any exception, including a missing or
        /// non-boolean setting or a failed download, yields false.
        /// </summary>
        private bool AutoUpdateLicenses()
        {
          try
          {
              var reader = new AppSettingsReader();
              if ((bool) reader.GetValue("AutoUpdateLicenses", typeof(bool)))
              {
                  return true;
              }

              // the marketplace is running on aws so we automatically check the license server
              var client = new WebClient();
              var metaInstanceInfo = client.DownloadString("http://instance-data/latest/dynamic/instance-identity/document");
              return !string.IsNullOrEmpty(metaInstanceInfo);
          }
          catch (Exception )
          {
          }

          return false;
        }

        /// <summary>
        ///     This function gets called before the server is stopped - the root transaction is still open with a valid database conneciton! You can use this entry point to persist results, etc.
        /// </summary>
        public override void OnServerStop()
        {
           // Infinite due time and period stop further callbacks without disposing the timer; a
           // callback already running is not interrupted. The timer is null when auto-update was
           // off.
           _checkLicenseTimer?.Change(-1,-1);
        }

        /// <summary>
        /// Collects the installed license containers and checks whether a valid license is available.
        /// </summary>
        public static bool AreValidLicensesAvailable(out List<CmContainerInfo> existingContainers)
        {
            // All installed cm containers
            var cmContainerInfos = LicenseContainerService.GetBoxesWithEntryInfos(new[] { LicenseActivationService.FirmCode });
            // Assigned before any return, so callers always receive a list, possibly empty.
            existingContainers = cmContainerInfos.Values.ToList();
            if (!existingContainers.Any())
            {
                // With no containers for the firm code, the result is false without consulting the
                // license check.
                return false;
            }

            return LicenseActivationService.CheckForLicense();
        }

        /// <summary>
        /// Updates the licenses of all installed license containers.
        /// </summary>
        public static void UpdateLicenses()
        {
            try
            {
                _logger.Info("Updating Licenses...");
                var cmContainerInfos = LicenseContainerService.GetBoxesWithEntryInfos(new[] { LicenseActivationService.FirmCode });
                // Errors from reading containers or from updating are logged and never propagated,
                // which matters because the timer callback calls this.
                UpdateLicenses(cmContainerInfos.Values);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// Updates the licenses of all given containers that have an expiration time and no usage period.
        /// </summary>
        /// <param name="existingContainers"></param>
        public static void UpdateLicenses(IEnumerable<CmContainerInfo> existingContainers)
        {
            try
            {
                // Only containers with an expiration time and a UsagePeriod of 0 are updated. One
                // failing update ends the loop, skipping the remaining containers in this pass.
                foreach (var cmContainerInfo in existingContainers.Where(c => c.FirstExpirationTime != null && c.UsagePeriod == 0))
                {
                    LicenseActivationService.UpdateLicense(cmContainerInfo);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }
    }
}
