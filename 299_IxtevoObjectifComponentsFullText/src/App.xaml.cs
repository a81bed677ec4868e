/*
 * WPF startup for the full-text search manager. The constructor installs a crash handler that
 * shows the error and exits, attaches assembly resolvers, configures assembly search paths,
 * logging, revision handling and the default WPF language. OnStartup then chooses the UI culture,
 * loads resource dictionaries for it, and starts help initialization in the background.
 * _localStaticFeatures is filled by Init in the constructor and read in OnStartup, so that order
 * must hold.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAssemblyService;
using static Ixtevo.RiaFramework.RiaResources.ResourceService;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Maps a component assembly path to the pack URI of its theme dictionary, for
        /// ResourceLoader.LoadLocalResources.
        /// </summary>
        private readonly Dictionary<string, Uri> _localStaticFeatures = new Dictionary<string, Uri>();

        public App()
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;

            // The temporary version-tolerant resolver is attached only while
            // AppendAssemblyLoaderResolveEventHandler runs. The AssemblyLoader reference sits in
            // that separate method, so its assembly is resolved when that method is compiled,
            // while the temporary resolver is attached. The finally block removes it, leaving only
            // AssemblyLoader's resolver.
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;
                AppendAssemblyLoaderResolveEventHandler();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
            }

            InitAssemblyLoader();
            Init();
            InitRevisionHandling();
            OverrideLanguageProperty();
        }

        private static void AppendAssemblyLoaderResolveEventHandler()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
        }

        /// <summary>
        /// Must run after AssemblyLoader's resolver is attached, and before Init and later steps
        /// that load component assemblies.
        /// </summary>
        private static void InitAssemblyLoader()
        {
            AssemblyLoader.AppendAssemblyPaths(new[] { "3rdPartyAssemblyPaths" });
            AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
        }

        private void InitXamlResources()
        {
            try
            {
                // Loads the general XAML resources for the UI culture chosen earlier in OnStartup.
                ResourceLoader.LoadResources(Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Current.Resources);
            }
            catch (ThreadAbortException)
            {
            }
        }

        public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            var assemblyNameReference = new AssemblyName(args.Name);

            var referenceAssembly = Assembly.Load(assemblyNameReference.Name);
            if (referenceAssembly == null)
            {
                return null;
            }

            var referenceAssemblyName = new AssemblyName(referenceAssembly.FullName);

            var token = assemblyNameReference.GetPublicKeyToken();
            var referenceToken = referenceAssemblyName.GetPublicKeyToken();

            return (referenceAssemblyName.Version.Major == assemblyNameReference.Version.Major)
                && (referenceAssemblyName.Version.Minor == assemblyNameReference.Version.Minor)
                && (referenceAssemblyName.Version > assemblyNameReference.Version)
                && referenceAssemblyName.CultureInfo.Equals(assemblyNameReference.CultureInfo)
                && (token.Length == referenceToken.Length)
                   ? referenceAssembly
                   : null;
        }

        /// <summary>
        /// Only Exception objects are handled. The message, stack trace and inner message ("---"
        /// when absent) are shown, then the process ends with exit code -1.
        /// </summary>
        private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception ex)
            {
                MessageBox.Show(
                    $"{ex.Message}\n\n{ex.StackTrace}\n\nInner exception: {ex.InnerException?.Message ?? "---"}",
                    "Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                // Remove temp content and close the application.
                Environment.Exit(-1);
            }
        }

        private void Init()
        {
            // log4net reads its settings from the application configuration.
            log4net.Config.XmlConfigurator.Configure();
            _localStaticFeatures.Add(@"Objectif\Components\UserInterfaceComponent\Bin\UiCore.dll",
                new Uri("pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml", UriKind.Absolute));
        }

        private static void InitRevisionHandling()
        {
            var enableRevisions = (Ixtevo.RiaFramework.RiaRevisionControl.EnableRevisionControlAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(Ixtevo.RiaFramework.RiaRevisionControl.EnableRevisionControlAttribute));
            // Revision handling for SQL sessions is switched on only when this assembly's
            // EnableRevisionControl attribute says so.
            if (enableRevisions.RevisionsEnabled)
            {
                SqlSessionRevisionHandler.EnableRevisionHandling();
            }
        }

        protected override void OnStartup(StartupEventArgs args)
        {
            base.OnStartup(args);

            // The manager must exist before BestMatchingCulture is read. The UI culture must be
            // set before the loaders below, since they take its IETF tag.
            LocalizationManager.Instance = new LocalizationManager
            {
                LocalizationProvider = new XamlLocalizationProvider()
            };
            Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;

            ResourceLoader.LoadLocalizationResourcesFromCoreComponents(Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Current.Resources);
            ResourceLoader.LoadLocalResources(_localStaticFeatures, Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Current.Resources);

            InitXamlResources();

            // Runs on a background thread so startup is not blocked and the thread does not keep
            // the process alive.
            new Thread(HelpComponent.HelpProvider.HelpProvider.ForceInitialize) { Name = "Initialize Help", IsBackground = true }.Start();
        }

        private void OverrideLanguageProperty()
        {
            // WPF otherwise defaults Language to en-US, which governs binding formats. Run is a
            // content element, not a FrameworkElement, so it needs its own override. This uses
            // CurrentCulture, read in the constructor before OnStartup sets the UI culture.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.Documents.Run),
                new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
    }
}
