/*
 * Starts the service manager application: it sets up assembly resolution and error reporting, then
 * either runs a command given on the command line or shows the main window modally. The
 * constructor attaches a resolve handler only while the assembly loader's own handler is being
 * attached, then registers search paths and logging. OnStartup sets the UI culture before loading
 * localized and local resources, and starts help initialization on a background thread. Each path
 * ends by shutting the application down.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaAssemblyService;
    using static Ixtevo.RiaFramework.RiaResources.ResourceService;

    /// <summary>
    /// Interaction logic for App.xaml.
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Maps a component assembly path to the pack URI of its theme dictionary; this map is
        /// passed to ResourceLoader.LoadLocalResources during startup.
        /// </summary>
        private readonly Dictionary<string, Uri> _localStaticFeatures = new Dictionary<string, Uri>();

        public App()
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
            try
            {
                // Referencing AssemblyLoader inside a separate method means its assembly is needed
                // only when that method is compiled and run. At that point this handler is
                // attached, so it can resolve that assembly.
                AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;
                AppendAssemblyLoaderResolveEventHandler();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
            }

            InitAssemblyLoader();

            Init();
        }

        private static void AppendAssemblyLoaderResolveEventHandler()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
        }

        private static void InitAssemblyLoader()
        {
            AssemblyLoader.AppendAssemblyPaths(new[] { "3rdPartyAssemblyPaths" });
            AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
        }

        public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            AssemblyName requestedAssemblyName = new AssemblyName(args.Name);
            var loadedAssembly = Assembly.Load(requestedAssemblyName.Name);
            if (loadedAssembly == null)
            {
                return null;
            }

            AssemblyName loadedAssemblyName = new AssemblyName(loadedAssembly.FullName);

            byte[] lib = requestedAssemblyName.GetPublicKeyToken();
            byte[] ex = loadedAssemblyName.GetPublicKeyToken();
            if (loadedAssemblyName.Version.Major == requestedAssemblyName.Version.Major
                && loadedAssemblyName.Version.Minor == requestedAssemblyName.Version.Minor
                && loadedAssemblyName.Version > requestedAssemblyName.Version
                && loadedAssemblyName.CultureInfo.Equals(requestedAssemblyName.CultureInfo)
                && lib.Length == ex.Length)
            {
                return loadedAssembly;
            }

            return null;
        }

        /// <summary>
        /// Only Exception objects are reported: the message, stack trace and inner message (or
        /// "---") are shown, then the process exits with code -1.
        /// </summary>
        private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = e.ExceptionObject as Exception;

            if (ex != null)
            {
                MessageBox.Show(string.Format("{0}\n\n{1}\n\nInner exception: {2}", ex.Message, ex.StackTrace, ex.InnerException != null ? ex.InnerException.Message : "---"), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Environment.Exit(-1);
            }
        }

        private void Init()
        {
            // Configures log4net from the application configuration.
            log4net.Config.XmlConfigurator.Configure();

            _localStaticFeatures.Add(
                @"Objectif\Components\UserInterfaceComponent\Bin\UiCore.dll",
                new Uri("pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml"));
        }

        protected override void OnStartup(StartupEventArgs args)
        {
            base.OnStartup(args);

            LocalizationManager.Instance = new LocalizationManager();
            LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();

            // The culture is set first because both resource loads below use its IETF language
            // tag.
            Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;

            ResourceLoader.LoadLocalizationResourcesFromCoreComponents(
                Thread.CurrentThread.CurrentUICulture.IetfLanguageTag,
                Current.Resources);

            ResourceLoader.LoadLocalResources(
                this._localStaticFeatures,
                Thread.CurrentThread.CurrentUICulture.IetfLanguageTag,
                Current.Resources);

            // The thread is a background thread, so it does not keep the process alive after
            // shutdown.
            var helpInitializeThread = new Thread(
                () => HelpProvider.ForceInitialize())
            {
                Name = "Initialize Help",
                IsBackground = true
            };
            helpInitializeThread.Start();

            // With arguments, the command runs and the application shuts down without showing a
            // window. Any exception is shown in a message box.
            if (args != null && args.Args.Length > 0)
            {
                try
                {
                    CommandlineService.RunCommandLineCommand(args.Args);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    Shutdown();
                }
            }
            else
            {
                // ShowDialog blocks until the window closes, and then the Shutdown call below
                // runs.
                new ServiceManagerWindow().ShowDialog();
            }

            Shutdown();
        }
    }
}
