using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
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
            if (!CertService.TryGetFullyQualifiedDomainName(out string host))
                host = Environment.MachineName;
            var before = Thumbprints(host);

            using (var metaData = new HttpListener())
            {
                metaData.Prefixes.Add("http://localhost:18411/");
                metaData.Start();
                metaData.BeginGetContext(Serve, metaData);
                try
                {
                    new AwsEc2ServiceExtension().OnServerStartUp();

                    Assert.True(CertService.DoesValidCertExist(host));
                    Assert.NotEmpty(Thumbprints(host).Except(before));
                }
                finally
                {
                    metaData.Stop();
                    foreach (var store in new[] { new X509Store(StoreLocation.LocalMachine), new X509Store(StoreName.Root, StoreLocation.LocalMachine) })
                    {
                        store.Open(OpenFlags.ReadWrite);
                        foreach (var certificate in store.Certificates.Find(X509FindType.FindBySubjectName, host, false).Cast<X509Certificate2>().Where(c => !before.Contains(c.Thumbprint)))
                            store.Remove(certificate);
                        store.Close();
                    }
                }
            }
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
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                return;
            }
            listener.BeginGetContext(Serve, listener);

            string path = context.Request.Url.AbsolutePath;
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
            context.Response.Close();
        }
    }
}
