/*
 * Runs an HttpListener on a free loopback port and hands the test's call an ExtensionServiceApi
 * aimed at that port. The listener records the single request it receives as method, path with
 * query, and body. It answers with a fixed status and JSON body. One test checks the request that
 * a run sends and the handler result read from a 200 reply. The other checks how a 500 reply
 * carrying a message and a localization key becomes an exception.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Xunit;

namespace ExtensionServiceInterface.Tests
{
    /// <summary>
    /// Running an extension on the extension server, played here by a server on this machine that
    /// records the request and answers as the extension server does.
    /// </summary>
    public class ExtensionServiceTests
    {
        private static void Serve(int status, string answer, Action<ExtensionServiceApi> call, out string received)
        {
            // Binding to port 0 makes the system pick a free port, which is read and then released
            // for the HttpListener to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            try
            {
                string request = null;
                // One request is served on a background task while the call blocks the test thread
                // waiting for the reply.
                Task server = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        request = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + reader.ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
                try
                {
                    call(new ExtensionServiceApi($"http://127.0.0.1:{port}"));
                }
                finally
                {
                    // The server task gets up to ten seconds to finish before its record is
                    // copied, also when the call threw. If no request arrived, received stays
                    // null.
                    server.Wait(TimeSpan.FromSeconds(10));
                    received = request;
                }
            }
            finally
            {
                // The listener is closed, and the port freed, even if the call or the wait failed.
                listener.Close();
            }
        }

        [Fact]
        public void RunningAnExtensionSendsItsInputAsJsonAndReadsTheHandlerResult()
        {
            string result = null;
            Serve(200, "{\"tempDeploymentDirName\":\"tmp1\",\"handlerResult\":\"done\"}",
                api => result = api.Extension.RunExistingExtension("dist/main.js", "{\"a\":1}", "{}", 5000).HandlerResultAsString,
                out string request);

            Assert.Equal("done", result);
            // The execution source and params are embedded as raw JSON rather than as quoted
            // strings, and the request is a POST to the local run path.
            Assert.Equal("POST /api/v1/extensions/run/local {\"mainScriptPath\":\"dist/main.js\",\"executionSource\":{\"a\":1},\"executionParams\":{}}", request);
        }

        [Fact]
        public void AnErrorReplyBecomesARequestExceptionWithStatusAndLocalizationKey()
        {
            // The exception type is internal to 056: named as the assembly holds it.
            Type requestException = typeof(ExtensionServiceApi).Assembly.GetType("Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication.ExtensionServiceRequestException", true);
            Exception error = null;
            Serve(500, "{\"message\":\"Script failed\",\"localizationKey\":\"Extension_Failed\"}",
                api => error = Assert.Throws(requestException, () => api.Extension.RunExistingExtension("dist/main.js", "{}", "{}", 5000)),
                out _);

            // The outer message joins fixed fields with '|' and ends with the HTTP status name.
            // The reply's localizationKey appears in the inner exception's message.
            Assert.Equal("_MESSAGE_|ExtensionService_Exceptions_NodeJsReturnedError|InternalServerError", error.Message);
            Assert.Equal("_MESSAGE_|Extension_Failed", error.InnerException.Message);
        }
    }
}
