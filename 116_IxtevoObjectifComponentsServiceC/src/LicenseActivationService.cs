/*
 * Activates, updates and deactivates local license containers against a SOAP service, with
 * LicenseContainerService handling local imports and context reads. Each exchange follows one
 * pattern: read a container's context (RaC) locally, send it, and turn a nonzero CustomErrorCode
 * into a logged Exception. It then imports the returned update (RaU) locally, confirms to the
 * server and opens an admin page for the container's mask and serial. ActivateOrUpdateLicense
 * chooses between updating and a first activation by matching container IDs the server knows
 * against those present locally. Local containers are found by a firm code read once from
 * application settings.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceModel;
    using log4net;
    using LicenseActivationServiceReference;
    using Ixtevo.RiaFramework.RiaServices;

    public static class LicenseActivationService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LicenseActivationService));

        private const string CONFIG_IXTEVO_FIRM_CODE = "ixteVoFirmCode";

        /// <summary>
        /// Set only in the static constructor. It keeps its default when the ixteVoFirmCode setting
        /// is missing or cannot be converted to uint, because that exception is swallowed.
        /// </summary>
        private static readonly uint _firmCode;

        /// <summary>
        /// Placeholder {0} takes the mask and {1} the serial, which reproduces the container's
        /// "mask-serial" ID in the query string.
        /// </summary>
        public const string WEB_ADMIN_URL = "http://localhost:22350/Licenses.html?BoxSerial={0}-{1}";

        static LicenseActivationService()
        {
            try
            {
                var appSettingsReader = new AppSettingsReader();

                // AppSettingsReader.GetValue throws when the key is absent or the value does not
                // convert to the requested type, and the empty catch keeps that from failing type
                // initialization.
                _firmCode = (uint)appSettingsReader.GetValue(CONFIG_IXTEVO_FIRM_CODE, typeof(uint));
            }
            catch
            {
            }
        }

        public static uint FirmCode
        {
            get
            {
                return _firmCode;
            }
        }

        /// <summary>
        /// Asks the server which container the activation key is bound to now, and returns the
        /// other container IDs the server lists for it through previousContainerIds.
        /// ActivateOrUpdateLicense treats a null list there as none.
        /// </summary>
        public static string GetCurrentCmContainerIdByActivationKey(AnonymousProxySoapClient client, string activationKey, out IEnumerable<string> previousContainerIds)
        {
            var request = new GetCmContainerIdByActivationKeyRequest();
            request.LicenseIdentifier = activationKey;
            var response = client.GetCmContainerIdByActivationKey(request);

            if (response.CustomErrorCode != 0)
            {
                _logger.Error(response.CustomErrorMessage);
                throw new Exception(response.CustomErrorMessage);
            }

            previousContainerIds = response.PreviousContainerIds;
            return response.CurrentCmContainerId;
        }

        /// <summary>
        /// First activation takes two round trips. The server first returns an empty container,
        /// which is imported locally. Its context is then sent to be filled with the license, and
        /// the resulting update is imported and confirmed.
        /// </summary>
        public static void Activate(AnonymousProxySoapClient client, string activationKey, IEnumerable<string> availableContainerIdsOnClient)
        {
            var pleaseMakeRaC = new GetEmptyLicenseContainerRequest();
            pleaseMakeRaC.LicenseIdentifier = activationKey;
            // The client's existing container IDs are sent with both requests, so the server sees
            // which containers are already present.
            pleaseMakeRaC.ExistingLicenseContainers = new ArrayOfString();
            pleaseMakeRaC.ExistingLicenseContainers.AddRange(availableContainerIdsOnClient);
            var getEmptyLicenseContainerResponse = client.GetEmptyLicenseContainer(pleaseMakeRaC);

            if (getEmptyLicenseContainerResponse.CustomErrorCode != 0)
            {
                _logger.Error(getEmptyLicenseContainerResponse.CustomErrorMessage);
                throw new Exception(getEmptyLicenseContainerResponse.CustomErrorMessage);
            }

            // The out value describes the newly imported container, and reading its context
            // produces the RaC for the activation request.
            LicenseContainerService.ImportLicenseInformation(getEmptyLicenseContainerResponse.EmptyLicenseContainer, out var newCmContainerInfo);
            var racContext = LicenseContainerService.GetContextInformation(newCmContainerInfo);
            var getActivationRequest = new ActivateLicenseContainerRequest();
            getActivationRequest.LicenseIdentifier = activationKey;
            getActivationRequest.RaC = racContext;
            getActivationRequest.ExistingLicenseContainers = new ArrayOfString();
            getActivationRequest.ExistingLicenseContainers.AddRange(availableContainerIdsOnClient);
            var activateLicenseContainerResponse = client.ActivateLicenseContainer(getActivationRequest);

            if (activateLicenseContainerResponse.CustomErrorCode != 0)
            {
                _logger.Error(activateLicenseContainerResponse.CustomErrorMessage);
                throw new Exception(activateLicenseContainerResponse.CustomErrorMessage);
            }

            // Importing the update yields the container's state after the license is written, and
            // the quittance is built from that state.
            LicenseContainerService.ImportLicenseUpdateFile(activateLicenseContainerResponse.RaU, out var updatedCmContainerInfo);
            SendQuittance(client, updatedCmContainerInfo);
            // Failing to open the admin page is discarded, so it never turns a completed
            // activation into an error.
            try
            {
                LaunchBrowser(string.Format(WEB_ADMIN_URL, updatedCmContainerInfo.Mask, updatedCmContainerInfo.Serial));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the container's current context and imports the returned update. The client is
        /// supplied by the caller, so several containers can share one connection.
        /// </summary>
        public static void UpdateLicense(AnonymousProxySoapClient client, CmContainerInfo cmContainerInfoToUpdate)
        {
            var racContext = LicenseContainerService.GetContextInformation(cmContainerInfoToUpdate);
            var request = new UpdateLicenseContainerRequest();
            request.RaC = racContext;
            var response = client.UpdateLicenseContainer(request);

            if (response.CustomErrorCode != 0)
            {
                _logger.Error(response.CustomErrorMessage);
                throw new Exception(response.CustomErrorMessage);
            }

            LicenseContainerService.ImportLicenseUpdateFile(response.RaU, out var updatedCmContainerInfo);
            SendQuittance(client, updatedCmContainerInfo);
            try
            {
                LaunchBrowser(string.Format(WEB_ADMIN_URL, updatedCmContainerInfo.Mask, updatedCmContainerInfo.Serial));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens its own client for a single deactivation. Both catch blocks log the error and
        /// rethrow it unchanged, and the client is disposed either way.
        /// </summary>
        public static void DeactivateLicense(CmContainerInfo cmContainerInfoToDeactivate)
        {
            using (var client = new AnonymousProxySoapClient())
            {
                try
                {
                    DeactivateLicense(client, cmContainerInfoToDeactivate);
                }
                catch (EndpointNotFoundException exception)
                {
                    _logger.Error(exception.Message, exception);
                    throw;
                }
                catch (Exception exception)
                {
                    _logger.Error(exception.Message, exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deactivation takes two round trips. The server prepares an update that empties the
        /// container, which is imported locally. The container's context after that import is then
        /// sent back as the quittance for DeactivateLicenseContainer.
        /// </summary>
        public static void DeactivateLicense(AnonymousProxySoapClient client, CmContainerInfo cmContainerInfoToDeactivate)
        {
            var racContext = LicenseContainerService.GetContextInformation(cmContainerInfoToDeactivate);
            var request = new PrepareCmContainerForDeactivationRequest();
            request.RacToDeactivate = racContext;
            var response = client.PrepareCmContainerForDeactivation(request);

            if (response.CustomErrorCode != 0)
            {
                _logger.Error(response.CustomErrorMessage);
                throw new Exception(response.CustomErrorMessage);
            }

            LicenseContainerService.ImportLicenseUpdateFile(response.DeactivatedRaU, out var deactivatedCmContainerInfo);
            // This must be read after the import, because the server expects the deactivated state
            // as proof, not the state it was sent earlier.
            var racContextQuittance = LicenseContainerService.GetContextInformation(deactivatedCmContainerInfo);
            var deactivateLicenseRequest = new DeactivateLicenseContainerRequest();
            deactivateLicenseRequest.RacQuittance = racContextQuittance;
            var deactivatedLicenseContainerResponse = client.DeactivateLicenseContainer(deactivateLicenseRequest);

            if (deactivatedLicenseContainerResponse.CustomErrorCode != 0)
            {
                _logger.Error(deactivatedLicenseContainerResponse.CustomErrorMessage);
                throw new Exception(deactivatedLicenseContainerResponse.CustomErrorMessage);
            }

            try
            {
                LaunchBrowser(string.Format(WEB_ADMIN_URL, deactivatedCmContainerInfo.Mask, deactivatedCmContainerInfo.Serial));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports the container's post-update context to the server. Any failure, whether reading
        /// the context or calling the service, is discarded, so an update already imported locally
        /// is never reported as failed.
        /// </summary>
        public static void SendQuittance(AnonymousProxySoapClient client, CmContainerInfo cmContainerInfo)
        {
            try
            {
                var racContext = LicenseContainerService.GetContextInformation(cmContainerInfo);
                var request = new SaveQuittanceForUpdateRequest();
                request.RacQuittance = racContext;
                client.SaveQuittanceForUpdate(request);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the URL through the shell's default handler. If that throws, it retries by
        /// starting iexplore with the URL in quotes, and a failure there is discarded too.
        /// Disposing the Process objects only releases their handles and does not close the started
        /// program.
        /// </summary>
        public static void LaunchBrowser(string url)
        {
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = url;
                    process.Start();
                }
            }
            catch (Exception)
            {
                try
                {
                    using (var process = new Process())
                    {
                        process.StartInfo = new ProcessStartInfo("iexplore");
                        process.StartInfo.Arguments = "\"" + url + "\"";
                        process.Start();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Delegates to RiaServiceState.CheckLicense and adds no logic of its own.
        /// </summary>
        public static bool CheckForLicense()
        {
            return RiaServiceState.CheckLicense();
        }

        /// <summary>
        /// Updates every local container found for FirmCode over one shared client. The first
        /// container that fails is logged and rethrown, which ends the loop, so later containers
        /// are not updated. The outer handlers then log it again before rethrowing.
        /// </summary>
        public static void UpdateLicenses()
        {
            try
            {
                var licenseContainers = LicenseContainerService.GetBoxes(new uint[] { FirmCode });
                using (var client = new AnonymousProxySoapClient())
                {
                    foreach (var boxInformation in licenseContainers)
                    {
                        try
                        {
                            // Keys are container IDs in "mask-serial" form, and a malformed key
                            // throws ArgumentException here.
                            var cmContainerInfo = new CmContainerInfo(boxInformation.Key);
                            UpdateLicense(client, cmContainerInfo);
                            _logger.InfoFormat("LicenseContainer '{0}' updated.", boxInformation.Key);
                        }
                        catch (Exception exception)
                        {
                            _logger.Error(exception.Message, exception);
                            throw;
                        }
                    }
                }
            }
            catch (EndpointNotFoundException exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }

        /// <summary>
        /// Parses the ID with the string constructor, so a malformed ID throws before any client is
        /// created.
        /// </summary>
        public static void UpdateLicense(string cmContainerId)
        {
            UpdateLicense(new CmContainerInfo(cmContainerId));
        }

        /// <summary>
        /// Wraps the client-taking overload with its own client and logs the container's mask and
        /// serial before and after the update.
        /// </summary>
        public static void UpdateLicense(CmContainerInfo cmContainerInfo)
        {
            try
            {
                using (var client = new AnonymousProxySoapClient())
                {
                    _logger.InfoFormat("Update license container '{0}-{1}'...", cmContainerInfo.Mask, cmContainerInfo.Serial);
                    UpdateLicense(client, cmContainerInfo);
                    _logger.InfoFormat("LicencseContainer '{0}-{1}' updated.", cmContainerInfo.Mask, cmContainerInfo.Serial);
                }
            }
            catch (EndpointNotFoundException exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }

        /// <summary>
        /// Gathers local containers for FirmCode and passes them on. Only their keys, the container
        /// IDs, are used.
        /// </summary>
        public static void ActivateOrUpdateLicense(string activationKey)
        {
            var licenseContainers = LicenseContainerService.GetBoxes(new uint[] { FirmCode });
            ActivateOrUpdateLicense(activationKey, licenseContainers);
        }

        /// <summary>
        /// Updates the container the server names as current if it exists locally. Otherwise it
        /// updates the first previous ID that exists locally, and failing both it activates a new
        /// container. Example: the server names "3-100" as current with previous IDs ["3-200",
        /// "3-300"], and local keys are {"3-300", "3-200"}. Then "3-100" is absent, and "3-200" is
        /// updated because it comes first in the server's list.
        /// </summary>
        public static void ActivateOrUpdateLicense(string activationKey, Dictionary<string, string> availableCmContainers)
        {
            try
            {
                using (var client = new AnonymousProxySoapClient())
                {
                    var currentCmContainerIdFromServer = GetCurrentCmContainerIdByActivationKey(client, activationKey, out var cmContainerIds);
                    if (availableCmContainers.Keys.Contains(currentCmContainerIdFromServer))
                    {
                        var cmContainerInfoToUpdate = new CmContainerInfo(currentCmContainerIdFromServer);
                        UpdateLicense(client, cmContainerInfoToUpdate);
                    }
                    else if (cmContainerIds != null && cmContainerIds.Any(id => availableCmContainers.Keys.Contains(id)))
                    {
                        var cmContainerInfoToUpdate = new CmContainerInfo(cmContainerIds.First(id => availableCmContainers.Keys.Contains(id)));
                        UpdateLicense(client, cmContainerInfoToUpdate);
                    }
                    else
                    {
                        // No local container matches anything the server knows for this key, so a
                        // new one is requested, and all local IDs are sent as existing containers.
                        Activate(client, activationKey, availableCmContainers.Keys);
                    }
                }
            }
            catch (EndpointNotFoundException exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }
    }
}
