using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.ProcessHelper;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net;
using System.Threading;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.NodeJs
{
    /// <summary>
    /// Shared start, restart and version logic for local Node.js helper services, keyed by port.
    /// </summary>
    public static class ObjectifStartNodeJsService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ObjectifStartNodeJsService));

        /// <summary>
        /// Start a server specific NodeJs service.
        /// </summary>
        public static void StartNodeJSService(EndpointInformation endpointInformation,
            bool isServerEnabled,
            string serverUrl,
            int serverPort,
            ConcurrentDictionary<int, Process> hosts,
            string targetPath,
            string filePath,
            string certificateData)
        {
            // start local NodeJS server
            if (isServerEnabled && !string.IsNullOrEmpty(serverUrl) && serverPort > 0)
            {
                try
                {
                    var uri = new Uri(serverUrl);
                    // Only a URL that resolves to this machine is hosted here. A remote URL is
                    // assumed to be served elsewhere.
                    endpointInformation.IsLocalServer = IsLocalIpAddress(uri.Host);
                    if (endpointInformation.IsLocalServer)
                    {
                        Process host;
                        // A host is started only when no process is recorded for the port or the
                        // recorded one has exited. This prevents duplicates on repeated calls.
                        if (!hosts.TryGetValue(serverPort, out host) || host.HasExited)
                        {
                            var process = RunService(serverPort, targetPath, filePath, certificateData);
                            //save started process id in application context
                            if (process != null)
                            {
                                // The process is recorded before the exit handler is attached,
                                // because the handler returns early when the port key is absent.
                                hosts[serverPort] = process;
                                ObserveProcessTermination(process, hosts, serverPort, targetPath, filePath, certificateData);
                            }
                        }
                        else
                        {
                            _logger.Info($"NodeJs is already running on port {serverPort}, hosted by current server instance and has not been exited.");
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e.Message, e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Runs a instance of the NodeJS. The method is not blocking, the instance runs in current thread.
        /// </summary>
        /// <param name="port">The port which the NodeJS instance should be started on.</param>
        /// <param name="targetPath">The folder where the NodeJS instance is located.</param>
        /// <param name="filePath">The path to the main .js file that should be started.</param>
        /// <param name="certificatePath">The path to the certificate used by the webrtc server.</param>
        /// <returns></returns>
        public static Process RunService(int port, string targetPath, string filePath, string certificatePath)
        {
            // On any failure this returns null, not an exception. Callers then skip recording and
            // watching the process.
            try
            {
                var process = new Process();
                // With an install path, node.exe is run from there and the script path is
                // absolute. Without one, "node" must be on PATH and the script is relative to
                // targetPath.
                if (!string.IsNullOrEmpty(ObjectifNodeService.NodeJsInstallPath))
                {
                    process.StartInfo.WorkingDirectory = ObjectifNodeService.NodeJsInstallPath;
                    process.StartInfo.Arguments = $"\"{Path.Combine(targetPath, filePath)}\"";
                }
                else
                {
                    process.StartInfo.WorkingDirectory = targetPath;
                    process.StartInfo.Arguments = filePath;
                }
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                // The port and certificate path reach the Node.js process only through these
                // environment variables.
                process.StartInfo.EnvironmentVariables["PORT"] = port.ToString();
                process.StartInfo.EnvironmentVariables["CERT_PATH"] = certificatePath;
                process.StartInfo.EnvironmentVariables["NODE_ENV"] = "production";
                // The install path is joined to node.exe by plain concatenation, so it must end
                // with a path separator.
                var fileName = string.IsNullOrEmpty(ObjectifNodeService.NodeJsInstallPath) ? "node" : $"\"{ObjectifNodeService.NodeJsInstallPath}node.exe\"";
                process.StartInfo.FileName = fileName;
                _logger.Info($"starting '{fileName} {process.StartInfo.Arguments}' on port {port} (CertificatePath={certificatePath})");
                process.Start();
                return process;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);

                return null;
            }
        }

        /// <summary>
        /// Indicates whether the webRTC service is currently up to date.
        /// Availability of the version_info.xml, installation version
        /// of the service and installation version of the server build are checked.
        /// </summary>
        /// <returns>True for successful installation, false if the services are not installed or up to date.</returns>
        public static bool HasNodeJSServiceCurrentVersion(string targetPath, string infoFileName, out string serviceVersion)
        {
            serviceVersion = string.Empty;
            try
            {
                var pathVersionInfo = Path.Combine(targetPath, infoFileName);

                if (!File.Exists(pathVersionInfo))
                {
                    return false;
                }

                var currentVersion = ProductInfo.ProductVersion.ToString();

                var doc = new XmlDocument();
                doc.Load(pathVersionInfo);
                // The version is expected at /info/version. The comparison to ProductVersion is an
                // exact string match, so any format difference forces a reinstall.
                var node = doc.DocumentElement.SelectSingleNode("/info/version");
                if (node == null)
                {
                    return false;
                }
                serviceVersion = node.InnerText;

                return serviceVersion == currentVersion;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true if the given host is located on the local machine.
        /// </summary>
        public static bool IsLocalIpAddress(string host)
        {
            // A DNS failure counts as not local, so the service is then not started.
            try
            {
                // get host IP addresses
                IPAddress[] hostIPs = Dns.GetHostAddresses(host);
                // get local IP addresses
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

                // test if any host IP equals to any local IP or to localhost
                foreach (IPAddress hostIP in hostIPs)
                {
                    // is localhost
                    if (IPAddress.IsLoopback(hostIP)) return true;
                    // is local address
                    if (localIPs.Contains(hostIP)) return true;
                }
            }
            catch { }
            return false;
        }


        /// <summary>
        /// Restarts the host when it exits, after 10 seconds, unless the port key was removed or
        /// another process already listens on the port. Each new process gets its own handler.
        /// </summary>
        public static void ObserveProcessTermination(Process process,
            ConcurrentDictionary<int, Process> hosts,
            int serverPort,
            string targetPath,
            string filePath,
            string certificateData)
        {
            try
            {
                // Exited fires only when EnableRaisingEvents is true.
                process.EnableRaisingEvents = true;
                EventHandler processExitEventHandler = (sender, args) =>
                {
                    try
                    {
                        var exitedProcess = sender as Process;
                        if (exitedProcess == null)
                        {
                            return;
                        }
                        // Removing the port key from hosts, or recording another process for it,
                        // is what stops the restart loop.
                        Process tracked;
                        if (!hosts.TryGetValue(serverPort, out tracked) || tracked != exitedProcess)
                        {
                            return;
                        }

                        if (ProcessHelper.GetProcessIdListeningOnPort(serverPort) > 0)
                        {
                            _logger.Info($"Process {exitedProcess.Id} (Port {serverPort}) has exited. Another Process is listening on that port. Process will not be restartet.");
                            return;
                        }

                        _logger.Warn($"Process {exitedProcess.Id} (Port {serverPort}) has exited. Restarting in {10}");
                        // This blocks the thread that raised the Exited event for 10 seconds. The
                        // key is checked again afterwards in case the service was stopped during
                        // the wait.
                        Thread.Sleep(TimeSpan.FromSeconds(10));

                        if (!hosts.TryGetValue(serverPort, out tracked) || tracked != exitedProcess)
                        {
                            return;
                        }
                        var newProcess = RunService(serverPort, targetPath, filePath, certificateData);

                        if (newProcess != null)
                        {
                            hosts[serverPort] = newProcess;
                            ObserveProcessTermination(newProcess, hosts, serverPort, targetPath, filePath, certificateData);
                        }

                    }
                    catch (Exception ex)
                    {
                        _logger.Warn(ex.Message, ex);
                    }
                };
                process.Exited += processExitEventHandler;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex.Message, ex);
            }
        }
    }
}
