/*
 * Sets up the process before any window is shown. The constructor installs a fatal-error message
 * box, assembly resolution, logging, optional revision handling and the default WPF language.
 * OnStartup then picks the UI culture, loads localized and theme resources into the application's
 * resources in that culture, and starts help initialization in the background.
 * _localStaticFeatures is filled by Init in the constructor and read by OnStartup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAssemblyService;
using static Ixtevo.RiaFramework.RiaResources.ResourceService;
using Ixtevo.RiaFramework.RiaRevisionControl;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp
{
    public partial class App
    {
        /// <summary>
        /// Maps a component DLL's path to the pack URI of its theme dictionary;
        /// ResourceLoader.LoadLocalResources loads these in OnStartup in the chosen UI culture.
        /// </summary>
        private readonly Dictionary<string, Uri> _localStaticFeatures =
            new Dictionary<string, Uri>();

        public App()
        {
            // Subscribed first so that a failure anywhere later in the constructor is shown in a
            // message box and ends the process with exit code -1.
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;

            try
            {
                // ResolveEventHandler is attached only around the next call, so the assembly
                // holding AssemblyLoader can be answered with a newer build of the same
                // major.minor version while it loads; the finally detaches it even if that load
                // fails, leaving only AssemblyLoader's own handler.
                AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;
                AppendAssemblyLoaderResolveEventHandler();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
            }

            InitAssemblyLoader();
            Init();
            try
            {
                InitRevisionHandling();
            }
            catch (Exception ex)
            {
                // A LicenseException wrapped in another exception is rethrown by itself, so the
                // unhandled-exception handler shows the licensing message rather than the
                // wrapper's; any other failure is rethrown unchanged.
                if (ex.InnerException is LicenseException)
                {
                    throw ex.InnerException;
                }
                throw;
            }
            // Runs in the constructor so the default language is in place before any element is
            // created.
            OverrideLanguageProperty();
        }

        /// <summary>
        /// Kept as its own method so that AssemblyLoader is first touched when this method is
        /// compiled and called, inside the try in the constructor.
        /// </summary>
        private static void AppendAssemblyLoaderResolveEventHandler()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
        }

        private static void InitAssemblyLoader()
        {
            // external assemblies
            AssemblyLoader.AppendAssemblyPaths(new[] { "3rdPartyAssemblyPaths" });

            // ixtevo assemblies
            AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
        }

        public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            AssemblyName requestedAssemblyName = new AssemblyName(args.Name);
            Assembly loadedAssemblyInAppDomain = Assembly.Load(requestedAssemblyName.Name);

            if (loadedAssemblyInAppDomain == null)
            {
                return null;
            }

            AssemblyName loadedAssemblyInAppDomainName
                = new AssemblyName(loadedAssemblyInAppDomain.FullName);

            byte[] requestedPublicKeyToken = requestedAssemblyName.GetPublicKeyToken();
            byte[] loadedPublicKeyToken = loadedAssemblyInAppDomainName.GetPublicKeyToken();

            if (loadedAssemblyInAppDomainName.Version.Major == requestedAssemblyName.Version.Major
                && loadedAssemblyInAppDomainName.Version.Minor == requestedAssemblyName.Version.Minor
                && (loadedAssemblyInAppDomainName.Version > requestedAssemblyName.Version)
                && loadedAssemblyInAppDomainName.CultureInfo.Equals(requestedAssemblyName.CultureInfo)
                && requestedPublicKeyToken.Length == loadedPublicKeyToken.Length)
            {
                return loadedAssemblyInAppDomain;
            }
            return null;
        }

        private static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception ex)
            {
                MessageBox.Show($"{ex.Message}\n\n{ex.StackTrace}\n\nInner exception: " +
                                $"{(ex.InnerException != null ? ex.InnerException.Message : "---")}",
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(-1);
            }
        }

        private void Init()
        {
            // log4net reads its settings from the application configuration file.
            log4net.Config.XmlConfigurator.Configure();
            _localStaticFeatures.Add(@"Objectif\Components\UserInterfaceComponent\Bin\" +
                                     "UiCore.dll",
                        new Uri("pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml",
                            UriKind.Absolute));
        }

        private void InitXamlResources()
        {
            try
            {
                //Setting the resource loading to the UI culture, for it to match the loaded UI language
                string ietfLanguageTag = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

                // An abort of this thread while loading, when the app closes before it has
                // finished starting, is caught here and not reported.
                ResourceLoader.LoadResources(ietfLanguageTag, Current.Resources);
            }
            catch (ThreadAbortException)
            {
                //We (most likely) come here when the app shuts down before being fully initialised.
            }
        }

        private static void InitRevisionHandling()
        {
            EnableRevisionControlAttribute ercAttribute =
                (EnableRevisionControlAttribute)Attribute.GetCustomAttribute(
                    Assembly.GetExecutingAssembly(), typeof(EnableRevisionControlAttribute));
            // Revision handling is switched on only when the executing assembly carries
            // EnableRevisionControlAttribute with RevisionsEnabled set.
            if (ercAttribute.RevisionsEnabled)
            {
                SqlSessionRevisionHandler.EnableRevisionHandling();
                CreateRevisionEventHandlers.EnableRevisionHandling();
            }
        }

        protected override void OnStartup(StartupEventArgs args)
        {
            base.OnStartup(args);

            // Every resource load below uses the IETF tag of this best-matching culture, so
            // localized text, the local theme dictionaries and the XAML resources all match the
            // chosen UI language.
            LocalizationManager.Instance = new LocalizationManager();
            LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();
            Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;
            ResourceLoader.LoadLocalizationResourcesFromCoreComponents(
                Thread.CurrentThread.CurrentUICulture.IetfLanguageTag,
                Current.Resources);

            ResourceLoader.LoadLocalResources(_localStaticFeatures, Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);

            InitXamlResources();

            // Help initializes on a background thread so startup doesn't wait for it and the
            // thread does not keep the process alive once the app ends.
            Thread helpProviderInitializer = new Thread(HelpProvider.ForceInitialize)
            {
                Name = "Initialize Help",
                IsBackground = true
            };
            helpProviderInitializer.Start();
        }

        private void OverrideLanguageProperty()
        {
            //Make sure WPF controls doesn't use en-US when building the language tag.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            // Run is a content element, not a FrameworkElement, so text runs need their own
            // override; both use CurrentCulture, not the UI culture that OnStartup sets later.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(System.Windows.Documents.Run),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
    }
}
