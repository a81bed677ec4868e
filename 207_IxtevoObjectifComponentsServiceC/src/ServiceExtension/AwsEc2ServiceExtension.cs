/*
 * Server extension that acts at startup only on an AWS EC2 instance. It starts a background thread
 * that sends one delayed warm-up request to the local web server. If the instance's current AWS
 * account ID is known and differs from the original ID stored in appSettings, it runs the shared
 * licence check and certificate check from InitService. A missing or empty setting, or an unknown
 * current ID, skips both checks.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ServiceExtension
{
    using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
    using System;
    using System.Configuration;
    using System.Net;
    using System.Reflection;
    using System.Threading;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
    using log4net;

    /// <summary>
    /// Do necessary steps after a restart of an AWS (Amazon Web Services) EC2 (Elastic Compute Cloud) instance
    /// </summary>
    public sealed class AwsEc2ServiceExtension : ServiceExtensionBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AwsEc2ServiceExtension));

        /// <summary>
        /// Reports the largest possible int as this extension's priority.
        /// </summary>
        public override int Priority => int.MaxValue;

        public override void Initialize()
        {
            try
            {
                _logger.Info($"Initialize {MethodBase.GetCurrentMethod().DeclaringType.ToString()}");
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public override void OnServerStartUp()
        {
            // Every step below is skipped on hosts that the metadata service does not report as
            // EC2 instances.
            if (!AwsEc2InstanceMetaDataService.MachineIsAwsEc2Instance)
            {
                return;
            }

            // Starts the warm-up before the account checks; it runs on its own thread, so startup
            // is not delayed.
            this.InitWebService();

            string originalAccountId = this.GetOriginalAccountId();
            if (string.IsNullOrEmpty(originalAccountId))
            {
                return;
            }

            string currentAccountId;
            if (!AwsEc2InstanceMetaDataService.TryGetAwsAccountId(out currentAccountId) || string.IsNullOrEmpty(currentAccountId))
            {
                return;
            }

            // Same account means the stored licence and certificate are kept, and nothing more is
            // done.
            if (currentAccountId == originalAccountId)
            {
                return;
            }

            bool newLicensesImported;
            // Imports a temporary licence only if no valid licence is found.
            InitService.EnsureAnyValidLicenseExists(out newLicensesImported);

            this.EnsureCertificateExists();
        }

        /// <summary>
        /// A missing appSettings key makes GetValue throw, so the method returns an empty string
        /// and the account checks are skipped.
        /// </summary>
        private string GetOriginalAccountId()
        {
            try
            {
                AppSettingsReader settingsReader = new AppSettingsReader();
                return (string) settingsReader.GetValue("OriginalAwsEc2InstanceIdentityAccountId", typeof(string));
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same name fallback as InitService.UpdateServices, so the certificate subject
        /// matches what the endpoints look for.
        /// </summary>
        private void EnsureCertificateExists()
        {
            string fullyQualifiedDomainName;
            if (!CertService.TryGetFullyQualifiedDomainName(out fullyQualifiedDomainName))
            {
                fullyQualifiedDomainName = Environment.MachineName;
            }

            InitService.EnsureCertificateExists(fullyQualifiedDomainName);
        }

        /// <summary>
        /// Waits 30 seconds, then sends a single GET request to the local machine on port 80 and
        /// logs the outcome. As a below-normal-priority background thread it can't keep the process
        /// alive.
        /// </summary>
        private void InitWebService()
        {
            Thread initThread = new Thread(() =>
            {
                Thread.Sleep(TimeSpan.FromSeconds(30));
                _logger.Info("Initializing WebService");
                try
                {
                    new WebClient().DownloadString("http://localhost:80");
                    _logger.Info("Initializing WebService done");
                }
                catch (Exception exception)
                {
                    _logger.Error("Initializing WebService failed. " + exception.Message, exception);
                }
            })
            {
                IsBackground = true,
                Name = "InitWebService",
                Priority = ThreadPriority.BelowNormal
            };

            initThread.Start();
        }
    }
}
