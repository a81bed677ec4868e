/*
 * Brings the collaboration (WebRTC) Node.js service up to date and starts it with a certificate
 * from a certificate store. A missing or mismatched version file triggers TryInitWebRTCService. If
 * that fails, IsWebRTCServerEnabled is cleared and nothing is started. Otherwise the certificate
 * found from the endpoint's store settings is exported to cert.pfx under TargetPath, and any
 * listener on the WebRTC port is killed. StartNodeJSService then launches server.js with that file
 * path as CERT_PATH and records the process in the shared host dictionary.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.ProcessHelper;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.NodeJs
{
    public static class ObjectifWebRTCService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ObjectifWebRTCService));

        public const string SERVICE_FOLDER = "ObjectifWebRTCService";
        /// <summary>
        /// Resolved once when the type is first used; both the package extraction and the cert.pfx
        /// output go under this folder.
        /// </summary>
        public static readonly string TargetPath = ObjectifServiceHelper.GetServiceTargetPath(SERVICE_FOLDER);
        /// <summary>
        /// Relative to TargetPath, which RunService either combines with it or uses as the working
        /// directory.
        /// </summary>
        public static readonly string FilePath = @"server\server.js";
        public static readonly string InfoFileName = "version_info.xml";

        /// <summary>
        /// Starts the webRTC service, one for each unique port.
        /// </summary>
        public static void StartService(EndpointInformation endpointInformation,
            ConcurrentDictionary<int, Process> _runningWebRTCHosts)
        {
            StartService(endpointInformation, _runningWebRTCHosts, out _);
        }

        public static bool TryInitWebRTCService()
        {
            return TryInitWebRTCService(out _);
        }

        /// <summary>
        /// Init webRTC service by extracting service package file and generating version_info.xml file for all users.
        /// </summary>
        /// <param name="exception">An exception occured during installation of the webRTC services.</param>
        /// <returns>True if the initialization was successful, otherwise false.</returns>
        public static bool TryInitWebRTCService(out Exception exception)
        {
            exception = null;

            try
            {
                _logger.Info("Try to init/reinit the Collaboration Node Js service");
                // extract service package file
                ObjectifNodeService.InitService(SERVICE_FOLDER, TargetPath);

                // generate info file for other users.
                ObjectifNodeService.GenerateInfoFile(TargetPath, InfoFileName);

                _logger.Info("The init/reinit of the Collaboration Node JS service was performed successfully");
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                _logger.Error("The automatic init/reinit of the Collaboration Node Js service failed. Please initialize the Collaboration Node Js manually via the ServiceManager.");
                return false;
            }
        }

        /// <summary>
        /// Starts the webRTC service, one for each unique port.
        /// </summary>
        public static void StartService(EndpointInformation endpointInformation,
            ConcurrentDictionary<int, Process> _runningWebRTCHosts, out bool hasKilledProcess)
        {
            // Stays true when the installed version is current, so no init runs in that case.
            bool startService = true;
            hasKilledProcess = false;

            // check service installation version
            if (!ObjectifStartNodeJsService.HasNodeJSServiceCurrentVersion(TargetPath, InfoFileName, out var currentReleaseVersion))
            {
                if (string.IsNullOrEmpty(currentReleaseVersion))
                {
                    _logger.Info($"No version info of Collaboration Node Js service could be found. Possibly the service is not initialized.");
                }
                else
                {
                    _logger.InfoFormat("The version of the Collaboration Node Js service already initialized is {0}. However, version {1} is required.",
                        currentReleaseVersion,
                        ProductInfo.ProductVersion.ToString());
                }

                if (!TryInitWebRTCService())
                {
                    // The flag lives on the endpoint object passed in, so the caller sees the
                    // service as disabled after this returns.
                    endpointInformation.IsWebRTCServerEnabled = false;
                    _logger.Info("The video conferencing features are disabled because the attempt to initialize / reinitialize the Collaboration Node JS service failed");
                    // Skipping the start also skips the certificate lookup and the port kill
                    // below.
                    startService = false;
                }
            }

            if (startService)
            {
                try
                {
                    // Store location, store name, find value and find type all come from the
                    // endpoint settings; a null result means no certificate matched.
                    var cert = SystemUtils.CertService.FindCertificate(endpointInformation.WebRTCStoreLocation,
                        endpointInformation.WebRTCStoreName,
                        endpointInformation.WebRTCFindValue,
                        endpointInformation.WebRTCX509FindType);

                    if (cert != null)
                    {
                        // The additional service package path where the extracted service package is placed.
                        var path = TargetPath + "\\cert.pfx";
                        // The file is overwritten on every start, so a certificate changed in the
                        // store is picked up the next time the service starts.
                        byte[] certBytes = cert.Export(X509ContentType.Pfx);
                        File.WriteAllBytes(path, certBytes);
                        // Unlike the extension service, any listener on the WebRTC port is killed,
                        // including one already held in _runningWebRTCHosts.
                        hasKilledProcess = ProcessHelper.KillProcessListeningOnPort(endpointInformation.WebRTCServerPort);
                        ObjectifStartNodeJsService.StartNodeJSService(endpointInformation,
                            endpointInformation.IsWebRTCServerEnabled,
                            endpointInformation.WebRTCServerUrl,
                            endpointInformation.WebRTCServerPort,
                            _runningWebRTCHosts, TargetPath,
                            FilePath,
                            path);
                    }
                    else
                    {
                        // Cleared before throwing so the flag is already false when the catch
                        // below logs and rethrows.
                        endpointInformation.IsWebRTCServerEnabled = false;
                        throw new Exception("The video conferencing features are disabled because no certificate is configured or the certificate cannot be found.");
                    }
                }
                catch (Exception exception)
                {
                    // Every failure in this block, including the missing certificate, is logged
                    // here and then passed on to the caller.
                    _logger.Error(exception);
                    throw exception;
                }
            }
        }
    }
}
