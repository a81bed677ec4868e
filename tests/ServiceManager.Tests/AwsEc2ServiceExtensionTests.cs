/*
 * Runs the EC2 server extension's start-up in a separate application domain. That domain's
 * configuration points the instance-metadata address at a local HTTP listener. The test then
 * checks that a new valid certificate for this machine's host name exists. Certificate thumbprints
 * taken before the run decide what counts as new. Cleanup removes only those new certificates from
 * the local machine's personal and root stores.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ServiceExtension;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Xunit;

namespace ServiceManager.Tests
{
    /// <summary>
    /// The ServiceInitializer's server extension, as the server calls it at start-up, on an AWS EC2
    /// instance whose metadata (served here, where the test's settings point) names another account
    /// than the one the image was set up under.
    /// </summary>
    public class AwsEc2ServiceExtensionTests
    {
        [Fact]
        public void AnInstanceRelaunchedUnderAnotherAccountGetsACertificateForItsHost()
        {
            // Certificates are looked up by the fully qualified domain name when the certificate
            // service finds one, otherwise by the machine name.
            if (!CertService.TryGetFullyQualifiedDomainName(out string host))
                host = Environment.MachineName;
            // Thumbprints present before the run, so the later check and the cleanup touch only
            // what the extension added.
            var before = Thumbprints(host);
            string configuration = ConfigurationWithMetaDataAt(out string address);
            // The new domain gets the copied configuration file, so the extension reads the
            // metadata address from its settings.
            AppDomain server = AppDomain.CreateDomain("AwsEc2ServiceExtensionTest", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configuration });

            using (var metaData = new HttpListener())
            {
                metaData.Prefixes.Add(address);
                metaData.Start();
                // Serving starts before the extension runs; each callback accepts one request and
                // re-arms the listener.
                metaData.BeginGetContext(Serve, metaData);
                try
                {
                    // DoCallBack runs StartUp synchronously inside the server domain, so the
                    // assertions below see its finished work.
                    server.DoCallBack(StartUp);

                    Assert.True(CertService.DoesValidCertExist(host));
                    Assert.NotEmpty(Thumbprints(host).Except(before));
                }
                finally
                {
                    // Unloading the domain, deleting the temporary configuration and stopping the
                    // listener run even when an assertion fails; stopping makes the pending
                    // callback fail and end.
                    AppDomain.Unload(server);
                    File.Delete(configuration);
                    metaData.Stop();
                    foreach (var store in new[] { new X509Store(StoreLocation.LocalMachine), new X509Store(StoreName.Root, StoreLocation.LocalMachine) })
                    {
                        store.Open(OpenFlags.ReadWrite);
                        // Removes certificates whose subject matches the host and whose thumbprint
                        // was not there before.
                        foreach (var certificate in store.Certificates.Find(X509FindType.FindBySubjectName, host, false).Cast<X509Certificate2>().Where(c => !before.Contains(c.Thumbprint)))
                            store.Remove(certificate);
                        store.Close();
                    }
                }
            }
        }

        /// <summary>
        /// The test's settings with the metadata address at a port free on this machine, for the
        /// server's domain.
        /// </summary>
        private static string ConfigurationWithMetaDataAt(out string address)
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the HTTP listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            XDocument configuration = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The address goes into appSettings of a copy of the test's own configuration, which
            // is saved under a unique temporary name.
            configuration.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "AwsEc2InstanceMetaDataAddress"), new XAttribute("value", address)));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            configuration.Save(file);
            return file;
        }

        /// <summary>
        /// Static and capturing nothing, so it can serve as the cross-domain callback.
        /// </summary>
        private static void StartUp()
        {
            new AwsEc2ServiceExtension().OnServerStartUp();
        }

        private static string[] Thumbprints(string host)
        {
            return CertService.GetCerts("CN=" + host).Select(c => c.Thumbprint).ToArray();
        }

        private static void Serve(IAsyncResult result)
        {
            var listener = (HttpListener)result.AsyncState;
            HttpListenerContext context;
            try
            {
                // EndGetContext throws once the listener is stopped; returning then ends the
                // serving chain.
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                return;
            }
            // Re-armed before answering, so a further request can be accepted while this one is
            // served.
            listener.BeginGetContext(Serve, listener);

            string path = context.Request.Url.AbsolutePath;
            // Only these two metadata paths get a body; any other path gets 404 with no body.
            string body = path == "/latest/meta-data/instance-id" ? "i-0123456789abcdef0"
                : path == "/latest/dynamic/instance-identity/document" ? "{\"accountId\":\"222222222222\",\"instanceId\":\"i-0123456789abcdef0\"}"
                : null;
            if (body == null)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            // Closing the response sends it to the extension.
            context.Response.Close();
        }
    }
}
