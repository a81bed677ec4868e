/*
 * Brings the extension Node.js service up to date and starts it. StartService compares the
 * installed version file with the product version. On a mismatch or a missing file it runs
 * TryInitExtensionService to extract the package and rewrite that file, and if this fails nothing
 * is started. Otherwise it clears the extension port of any listener not tracked in the shared
 * host dictionary and hands off to ObjectifStartNodeJsService.StartNodeJSService, which records
 * the started process in that dictionary by port. The parameterless overloads discard the out
 * values.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.ProcessHelper;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.NodeJs
{
    public static class ObjectifExtensionService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ObjectifExtensionService));
        /// <summary>
        /// Relative to ExtensionTargetPath; RunService joins the two when a Node.js install path is
        /// set, otherwise passes this path as the argument with the target path as working
        /// directory.
        /// </summary>
        public static readonly string FilePath = "dist\\index.js";
        /// <summary>
        /// Its /info/version text must equal ProductInfo.ProductVersion for the installed service
        /// to count as current.
        /// </summary>
        public static readonly string InfoFileName = "version_info.xml";

        public static void StartService(EndpointInformation endpointInformation,
            ConcurrentDictionary<int, Process> _runningExtensionHosts)
        {
            StartService(endpointInformation, _runningExtensionHosts, out _);
        }

        public static bool TryInitExtensionService()
        {
            return TryInitExtensionService(out _);
        }

        /// <summary>
        /// Init Extension service by extracting service package file and generating version_info.xml file for all users.
        /// </summary>
        /// <param name="exception">An exception occured during installation of the Extension service.</param>
        /// <returns>True if the initialization was successful, otherwise false.</returns>
        public static bool TryInitExtensionService(out Exception exception)
        {
            exception = null;

            try
            {
                _logger.Info("Try to init/reinit the Extension Node Js service");
                // extract service package file
                ObjectifNodeService.InitService("ObjectifExtensionService", ObjectifNodeService.ExtensionTargetPath);

                // generate info file for other users.
                ObjectifNodeService.GenerateInfoFile(ObjectifNodeService.ExtensionTargetPath, InfoFileName);

                _logger.Info("The init/reinit of the Extension Node JS service was performed successfully");
                return true;
            }
            catch (Exception ex)
            {
                // Only callers of this overload receive the caught exception; the parameterless
                // overload drops it.
                exception = ex;
                _logger.Error("The automatic init/reinit of the Extension Node Js service failed. Please initialize the Extension Node Js manually via the ServiceManager.");
                return false;
            }
        }

        public static void StartService(EndpointInformation endpointInformation,
            ConcurrentDictionary<int, Process> _runningExtensionHosts, out bool hasKilledProcess)
        {
            bool startService = true;
            hasKilledProcess = false;

            // check service installation version
            if (!ObjectifStartNodeJsService.HasNodeJSServiceCurrentVersion(ObjectifNodeService.ExtensionTargetPath,
                    InfoFileName,
                    out var currentReleaseVersion))
            {
                // Empty means the version file or its /info/version node was missing or
                // unreadable; non-empty means another version is installed.
                if (string.IsNullOrEmpty(currentReleaseVersion))
                {
                    _logger.Info($"No version info of Extension Node Js service could be found. Possibly the service is not initialized.");
                }
                else
                {
                    _logger.InfoFormat(
                        "The version of the Extension Node Js service already initialized is {0}. However, version {1} is required.",
                        currentReleaseVersion,
                        ProductInfo.ProductVersion.ToString());
                }

                // A failed init leaves startService false, so the method returns without killing
                // or starting anything.
                if (!TryInitExtensionService())
                {
                    _logger.Info("The initialize / reinitialize of the Extension Node JS service failed");
                    startService = false;
                }
            }

            if (startService)
            {
                try
                {
                    var runningProcessIdOnPort = ProcessHelper.GetProcessIdListeningOnPort(endpointInformation.ExtensionServerPort);
                    // A result of 0 means no listener was found. The kill runs when the port is
                    // free or held by a process outside _runningExtensionHosts, so a host this
                    // server already runs is left alone and can be reused by StartNodeJSService.
                    if (runningProcessIdOnPort == 0 || _runningExtensionHosts.Values.All(p => p.Id != runningProcessIdOnPort))
                    {
                        hasKilledProcess = ProcessHelper.KillProcessListeningOnPort(endpointInformation.ExtensionServerPort);
                    }
                    // With an empty certificate argument, CERT_PATH is set to an empty string for
                    // the child process; nothing starts unless the server is enabled, has a URL, a
                    // port above 0 and a local host address.
                    ObjectifStartNodeJsService.StartNodeJSService(endpointInformation,
                        endpointInformation.IsExtensionServerEnabled,
                        endpointInformation.ExtensionServerUrl,
                        endpointInformation.ExtensionServerPort,
                        _runningExtensionHosts,
                        ObjectifNodeService.ExtensionTargetPath,
                        FilePath,
                        string.Empty);
                }
                catch (Exception exception)
                {
                    // Errors from the port check, kill or start reach the caller; version and init
                    // failures above do not.
                    throw exception;
                }
            }
        }
    }
}
