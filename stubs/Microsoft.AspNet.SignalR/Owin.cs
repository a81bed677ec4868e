// Stand-in for OWIN (Owin, Microsoft.Owin.Hosting, Microsoft.Owin.Cors) and the SignalR mapping into
// it: the application builder that a startup class configures, the CORS options and the
// self-host entry WebApp.Start. The web host is not rebuilt: Start runs the startup class on a
// builder that keeps the middleware it is given, and opens no port.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;

namespace Owin
{
    /// <summary>Builds an OWIN application from middleware.</summary>
    public interface IAppBuilder
    {
        /// <summary>Adds middleware with its arguments to the pipeline.</summary>
        IAppBuilder Use(object middleware, params object[] args);
    }

    /// <summary>Maps the SignalR hubs into an application.</summary>
    public static class OwinExtensions
    {
        public static IAppBuilder MapSignalR(this IAppBuilder builder, HubConfiguration configuration)
        {
            return builder.Use(configuration);
        }
    }

    /// <summary>Adds cross-origin request handling to an application.</summary>
    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return app.Use(options);
        }
    }
}

namespace Microsoft.Owin.Cors
{
    /// <summary>Which cross-origin requests are allowed.</summary>
    public class CorsOptions
    {
        /// <summary>Allows requests from any origin, with any header and method.</summary>
        public static CorsOptions AllowAll => new CorsOptions { AllowAnyOrigin = true };

        public bool AllowAnyOrigin { get; private set; }
    }
}

namespace Microsoft.Owin.Hosting
{
    using global::Owin;

    /// <summary>Starts an OWIN application at an address.</summary>
    public static class WebApp
    {
        /// <summary>Runs TStartup's Configuration on a new application builder. The returned
        /// object stops the application.</summary>
        public static IDisposable Start<TStartup>(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException(nameof(url));
            var app = new AppBuilder(url);
            object startup = Activator.CreateInstance(typeof(TStartup), true);
            MethodInfo configuration = typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) });
            if (configuration == null)
                throw new EntryPointNotFoundException("No Configuration(IAppBuilder) method on " + typeof(TStartup).FullName);
            configuration.Invoke(startup, new object[] { app });
            return app;
        }

        private sealed class AppBuilder : IAppBuilder, IDisposable
        {
            private readonly List<object> _middleware = new List<object>();

            public AppBuilder(string url)
            {
                Url = url;
            }

            public string Url { get; }

            public IAppBuilder Use(object middleware, params object[] args)
            {
                _middleware.Add(middleware);
                return this;
            }

            public void Dispose()
            {
                _middleware.Clear();
            }
        }
    }
}
