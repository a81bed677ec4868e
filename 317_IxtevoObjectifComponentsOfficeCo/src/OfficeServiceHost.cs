/*
 * Hosts a WCF office service on a named pipe and clears leftover temp document folders when it
 * starts. Start builds a ServiceHost for the OfficeService type and opens it at an address ending
 * in the client id. It then launches a background thread that deletes the temp folder's
 * subdirectories. Stop and Dispose close that host.
 */
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaViewModel;
using log4net;
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeHost
{
    public class OfficeServiceHost : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OfficeServiceHost));

        private ServiceHost _officeHost;
        private OfficeService _officeService;
        private string _pipeName;

        /// <summary>
        /// The client id becomes the last segment of the pipe address, so each id gets its own
        /// endpoint.
        /// </summary>
        public OfficeServiceHost(string objectifClientId)
        {
            _pipeName = objectifClientId;
        }

        public bool Start()
        {
            try
            {
                _officeService = new OfficeService();
                _officeHost = new ServiceHost(typeof(OfficeService));
                // For a client id "abc" the endpoint address is OfficeService.URI followed by
                // "/abc".
                _officeHost.AddServiceEndpoint(typeof(IOfficeService),
                    new NetNamedPipeBinding(), $"{OfficeService.URI}/{_pipeName}");

                _officeHost.Open();

                // The cleanup runs on a background thread, so Start returns without waiting for
                // it, and the thread does not keep the process alive at exit.
                var clearTempDirectoryThreadThread = new Thread(ClearTempDirectory)
                {
                    Name = "ClearTempDirectoryThread",
                    IsBackground = true
                };
                clearTempDirectoryThreadThread.Start();

                return true;
            }
            catch (Exception exception)
            {
                string message = "_MESSAGE_|OfficeCoreComponent_Exceptions_CouldNotStartServiceHost";
                message = string.Format(message);
                // Any failure while creating or opening the host or starting the thread ends here:
                // it is reported to ErrorProvider and the caller gets false instead of an
                // exception.
                ErrorProvider.Instance.AddError(exception);
                return false;
            }
        }

        private void ClearTempDirectory()
        {
            try
            {
                if (!Directory.Exists(PATH.TMP_DOC_DIRECTORY))
                {
                    return;
                }

                // Only subdirectories are removed; files lying directly in the temp folder stay.
                var tempDirs = Directory.GetDirectories(PATH.TMP_DOC_DIRECTORY);

                foreach (var dir in tempDirs)
                {
                    var dirInfo = new DirectoryInfo(dir);
                    // A failure on one directory, such as a locked file, is swallowed so the
                    // remaining directories are still deleted.
                    try
                    {
                        dirInfo.Delete(true);
                    }
                    catch
                    {
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Logger.Error("Error clearing temp directory: ", ex);
            }
        }

        public void Stop()
        {
            // After the first call the host is null, so later calls, including the one from
            // Dispose, do nothing.
            if (_officeHost != null && _officeHost.State != CommunicationState.Closed)
            {
                try
                {
                    _officeHost.Close();
                }
                catch (Exception ex)
                {
                    Logger.Error("Error closing office host: ", ex);
                }
                // The reference is dropped even when Close threw.
                _officeHost = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
