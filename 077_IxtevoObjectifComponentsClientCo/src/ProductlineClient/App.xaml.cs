/*
 * Starts the WPF client and tears it down again. The constructor registers assembly resolution,
 * hooks the handler for crashes, fixes WPF language and frame-rate defaults, and fills two
 * dictionaries of XAML resource packs. OnStartup shows a splash on its own STA thread and waits
 * for it, sets up localization and static services in two parallel rounds, and loads resources
 * either synchronously or on worker threads. It then reads an optional command-line argument and
 * starts the Office and link-connector hosts. Exceptions that escape are either recovered (lost
 * connection, missing speech library) or logged before the process exits. OnExit stops the hosts
 * and sessions, each step guarded on its own.
 */
namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClient
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.ServiceModel;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using BackstageComponent.BackstageViewModels;
    using CoreComponent.CoreViewModels.Services;
    using CoreComponent.CoreViewServices;
    using log4net;
    using Microsoft.Win32;
    using LinkConnectorComponent.LinkConnectorBase;
    using LinkConnectorComponent.LinkConnectorServices;
    using OfficeCoreComponent.OfficeHost;
    using RiaFramework.RiaAssemblyService;
    using RiaFramework.RiaDiagram;
    using static RiaFramework.RiaResources.ResourceService;
    using RiaFramework.RiaViewData;
    using RiaFramework.RiaViewModel;

    using BackstageServiceConfigurationManager = BackstageComponent.BackstageViewModels.Configuration.ServiceConfigurationManager;
    using BackstageXamlServiceConfigurationReader = BackstageComponent.BackstageXaml.Configuration.ServiceConfigurationReader;
    using BackstageXamlServiceConfigurationWriter = BackstageComponent.BackstageXaml.Configuration.ServiceConfigurationWriter;
    using CorePatternService = CoreComponent.CoreViewModels.Services.ApplyPatternService;
    using HelpProviderService = HelpComponent.HelpProvider.HelpProvider;
    using LocalizationManager = UserInterfaceComponent.UiLocalization.LocalizationManager;
    using UiConfigurationContextMenuConfigurationProvider = UserInterfaceComponent.UiConfiguration.ContextMenuConfigurationProvider;
    using UiConfigurationDiagramHandlerConfigurationProvider = UserInterfaceComponent.UiConfiguration.DiagramHandlerConfigurationProvider;
    using XamlLocalizationProvider = UserInterfaceComponent.UiLocalization.XamlLocalizationProvider;
    using XmlConfigurationManager = UserInterfaceComponent.UiConfiguration.XmlConfigurationManager;

    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        #region (Member variables)

        /// <summary>
        /// Prefix matched against FileNotFoundException.FileName to spot a failed load of the
        /// speech library; assembly load failures usually report the full display name, so a prefix
        /// match is used.
        /// </summary>
        private const string CognitiveServicesLibFileName = "Microsoft.CognitiveServices.Speech.csharp";
        /// <summary>
        /// Created near the end of OnStartup from ViewModelService.Id and stopped in OnExit; null
        /// if OnStartup returned early.
        /// </summary>
        private OfficeServiceHost        _officeHost;
        /// <summary>
        /// Static and written on the splash thread in ShowSplash before _resetSplashCreated is set,
        /// so the main thread can use it once WaitOne returns.
        /// </summary>
        public static ISplashScreen      SplashScreen;
        /// <summary>
        /// Set from the first command-line argument, either from an http address or by reading a
        /// link file; stays null when no such argument is given.
        /// </summary>
        public static ProductlineLink    ProductlineLink;
        /// <summary>
        /// Signalled by the splash thread once the splash window exists; ShowSplashScreen blocks on
        /// it.
        /// </summary>
        private ManualResetEvent         _resetSplashCreated;
        private Thread                   _splashThread;
        public LinkConnectorServiceHost  _linkConnectorHost;

        /// <summary>
        /// Resource packs loaded synchronously on the UI thread during OnStartup, keyed by the
        /// component DLL's relative path.
        /// </summary>
        private readonly Dictionary<string, Uri> _localStaticBackstageFeatures   = new Dictionary<string, Uri>();
        /// <summary>
        /// Resource packs loaded on a separate thread so startup does not wait for them.
        /// </summary>
        private readonly Dictionary<string, Uri> _localStaticFeaturesToLoadAsync = new Dictionary<string, Uri>();

        /// <summary>
        /// Static so the speech-library error is logged once per process, not on every failed load;
        /// reset to false if logging itself fails.
        /// </summary>
        private static bool hasCognitiveServicesExceptionBeenLogged;

        #endregion

        #region (Constructors)

        /// <summary>
        /// Order matters: assembly resolution is set up first so component assemblies can be found
        /// by the later steps, and the resource dictionaries are filled here before OnStartup reads
        /// them.
        /// </summary>
        public App()
        {
            InitAssemblyLoader();
            AppendDefaultAssemblyPaths();

            // Only exceptions that reach the AppDomain end up here; dispatcher exceptions go first
            // to Application_DispatcherUnhandledException.
            AppDomain.CurrentDomain.UnhandledException += LogErrorAndShowMessage;
            SetMandatoryXamlResources();
            OverrideLanguageProperty();
            SetDefaultWpfFrameRate();

            System.Windows.Forms.Application.EnableVisualStyles();
        }

        #endregion

        #region (Methods)
        
        #region (Initializers)

        /// <summary>
        /// Changes the default DesiredFrameRate for every Timeline to 30 fps; any timeline that
        /// sets its own rate keeps it.
        /// </summary>
        private static void SetDefaultWpfFrameRate()
        {
            // WPF does not force a render pass when a Storyboard ends.
            // The OS provides DWM: synchronize with monitor refresh rate.
            //
            // WPF default framerate(DesiredFrameRateProperty) is 60fps:
            // Tailored animations should be explicitly set to 60
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
                typeof(Timeline), new FrameworkPropertyMetadata
                {
                    DefaultValue = 30 
                });
        }

        /// <summary>
        /// ResolveEventHandler is attached only while AppendAssemblyLoaderResolveEventHandler runs
        /// and is removed in finally even if that call throws; after this only AssemblyLoader's
        /// handler stays registered.
        /// </summary>
        private void InitAssemblyLoader()
        {
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;
                AppendAssemblyLoaderResolveEventHandler();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
            }
        }

        private static void AppendAssemblyLoaderResolveEventHandler()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
        }

        /// <summary>
        /// Adds the third-party path group and the bin paths of the installed components to
        /// AssemblyLoader's search list before other startup code needs them.
        /// </summary>
        private static void AppendDefaultAssemblyPaths()
        {
            AssemblyLoader.AppendAssemblyPaths(new[] { "3rdPartyAssemblyPaths" });
            AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
        }

        public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            var unboundAssemblyName    = new AssemblyName(args.Name);
            var boundAssembly          = Assembly.Load(unboundAssemblyName.Name);
            if (boundAssembly == null)
            {
                return null;
            }

            var boundAssemblyName = new AssemblyName(boundAssembly.FullName);

            // Only the lengths of the two public key tokens are compared below, so a signed
            // request is never matched to an unsigned assembly or the reverse.
            var publicKeyOfUnbndAasem = unboundAssemblyName.GetPublicKeyToken();
            var publicKeyOfBndAasem   = boundAssemblyName.GetPublicKeyToken();
            if (boundAssemblyName.Version.Major == unboundAssemblyName.Version.Major &&
                boundAssemblyName.Version.Minor == unboundAssemblyName.Version.Minor &&
                boundAssemblyName.Version > unboundAssemblyName.Version &&
                boundAssemblyName.CultureInfo.Equals(unboundAssemblyName.CultureInfo) &&
                publicKeyOfUnbndAasem.Length == publicKeyOfBndAasem.Length)
            {
                return boundAssembly;
            }

            return null;
        }

        private void InitializeViewModels()
        {
            ViewModelService.ForceInitialize();
        }

        private void InitializeViewModelCommandsHandlersAndExtensions()
        {
            CommandsAndHandlersAndExtensionsService.ForceInitialize();
        }

        private void InitializeApplyPatternService()
        {
            CorePatternService.ForceInitialize();
        }

        private void InitializeViewDatas()
        {
            ViewData.ForceInitialize();
        }

        private void InitializeSessionInfo()
        {
            SessionInfo.ForceInitialize();
        }

        /// <summary>
        /// The RiaViewModelService must be initialized and registered before
        /// UseAutomaticAsyncRefresh is set, since that line goes through ViewModelService.Instance;
        /// the view, drag/drop, cursor and scroll services are supplied by the XAML layer.
        /// </summary>
        private void InitializeClientServices()
        {
            var riaViewModelService = new RiaViewModelService();
            riaViewModelService.Init();
            ViewModelService.SetViewModelServiceInstance(riaViewModelService);
            ViewModelService.SetViewService(new RiaFramework.RiaXamlView.ViewService());
            ViewModelService.SetDragDropService(new RiaFramework.RiaXamlView.DragDropService());
            ViewModelService.SetCursorService(new RiaFramework.RiaXamlView.CursorService());
            ViewModelService.SetScrollService(new RiaFramework.RiaXamlView.ScrollService());
            ViewModelService.SetLocalizationManager(LocalizationManager.Instance);
            ViewModelService.Instance.UseAutomaticAsyncRefresh = true;

            // TryHandleFileNotFoundException later logs through this ErrorProvider instance.
            ErrorProvider.Instance = new CoreErrorProvider();
        }

        private void InitializeDiagramHandlers()
        {
            DiagramHandlerService.ForceInitialize();
        }

        private void InitializeCommandService()
        {
            CommandService.ForceInitialize();
        }

        /// <summary>
        /// WPF's default Language is not taken from the OS culture, so bindings and formatting
        /// would ignore regional settings; the current culture captured at construction becomes the
        /// default instead.
        /// </summary>
        private void OverrideLanguageProperty()
        {
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Run is a content element rather than a FrameworkElement, so it needs its own
            // override to pick up the same language.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(System.Windows.Documents.Run),
                new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
        }

        /// <summary>
        /// Keys are DLL paths relative to the install folder and values are pack URIs of each
        /// assembly's resource dictionary; DiagramXaml goes into the async dictionary.
        /// </summary>
        private void SetMandatoryXamlResources()
        {
            var exeFileLocation = Assembly.GetEntryAssembly()?.Location;
            var exeVersionInfo  = FileVersionInfo.GetVersionInfo(exeFileLocation);
            _localStaticBackstageFeatures.Add(@"Objectif\Components\UserInterfaceComponent\Bin\UiCore.dll",        new Uri(@"pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml",        UriKind.Absolute));
            _localStaticBackstageFeatures.Add(@"Objectif\Components\CoreComponent\Bin\CoreXaml.dll",                new Uri(@"pack://application:,,,/CoreXaml;Component/Resources.xaml",              UriKind.Absolute));
            _localStaticBackstageFeatures.Add(@"Objectif\Components\BackstageComponent\Bin\BackstageXaml.dll",      new Uri(@"pack://application:,,,/BackstageXaml;Component/Resources.xaml",          UriKind.Absolute));
            // CoreXaml resources must be loaded before loading Workspace ressources due to dependency on some resources in CoreXaml
            _localStaticBackstageFeatures.Add(@"Objectif\Components\WorkspaceComponent\Bin\WorkspaceXaml.dll",    new Uri(@"pack://application:,,,/WorkspaceXaml;Component/Resources.xaml",          UriKind.Absolute));
            _localStaticFeaturesToLoadAsync.Add(@"Objectif\Components\DiagramComponent\Bin\DiagramXaml.dll",      new Uri(@"pack://application:,,,/DiagramXaml;Component/Resources.xaml",           UriKind.Absolute));
        }
        #endregion

        #region (Exception Hadling)

        /// <summary>
        /// Nothing happens when ExceptionObject is not an Exception; otherwise the error is logged
        /// as fatal, a message box blocks until it is dismissed, log4net is shut down to flush the
        /// log, and the process exits with code -1.
        /// </summary>
        static void LogErrorAndShowMessage(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;

            if (exception != null)
            {
                var loger = LogManager.GetLogger(typeof(App));
                loger.Fatal("Client error:", exception);

                // A lost service endpoint gets a short message; every other crash points the user
                // to the per-product, per-version client log under local app data.
                if (exception is EndpointNotFoundException)
                {
                    MessageBox.Show("Connection Lost. Client will be closed", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    var text = $"The client has crashed. See the log file for details.{Environment.NewLine}{Environment.NewLine}%LOCALAPPDATA%\\ixteVo\\{ProductInfo.ProductName}\\{ProductInfo.ProductVersion}\\Logs\\Client\\ClientLog.txt";
                    MessageBox.Show(text, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                LogManager.Shutdown();
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// A lost endpoint resets the client to the endpoint-selection backstage and marks the
        /// exception handled; other exceptions are left as they are unless the speech-library check
        /// below handles them.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception is EndpointNotFoundException)
            {
                WorkspaceService.CloseWorkspace();
                ViewModelFactory.ClearViewModelFactory();
                // The disconnect is attempted for cleanup even though the connection is already
                // gone.
                try
                {
                    RiaServiceConnection.Disconnect();
                }
                catch (Exception)
                {
                    // Expected exception: In case of connection loss it definitly should be thrown when the client wants to disconnect.
                }
                // A fresh endpoint-selection view replaces the backstage content so the user can
                // connect again, and the flags below hide the workspace and drop the stored
                // endpoint.
                var backstageContent = new EndpointSelectionViewModel();
                backstageContent.InitNew();
                ApplicationService.ConnectedToServer = false;
                ApplicationService.ConnectedEndpointBaseAddress = null;
                ApplicationService.Backstage.BackstageContent = backstageContent;
                ApplicationService.WorkspaceIsVisible = false;
                if (ApplicationService.Messenger != null)
                {
                    ApplicationService.Messenger.Disconnect();
                    ApplicationService.Messenger = null;
                }
                e.Handled = true;
                var message = "Connection Lost.";
                MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Runs for every dispatcher exception, including the endpoint case just handled; its
            // return value is not used.
            TryHandleFileNotFoundException(e);
        }

        /// <summary>
        /// Returns true and marks the exception handled only when it is a FileNotFoundException
        /// whose FileName starts with the speech library name. A null FileName or any other file
        /// yields false and leaves Handled unchanged.
        /// </summary>
        private bool TryHandleFileNotFoundException(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var fileNotFoundException = e.Exception as FileNotFoundException;
            if (fileNotFoundException == null || fileNotFoundException.FileName == null)
            {
                return false;
            }

            if (!fileNotFoundException.FileName.StartsWith(CognitiveServicesLibFileName))
            {
                return false;
            }

            // On the first match the explanation and exception are logged through ErrorProvider;
            // later matches are handled silently.
            if (!hasCognitiveServicesExceptionBeenLogged)
            {
                try
                {
                    var logMessages = new StringBuilder();
                    logMessages.AppendLine("Microsoft.CognitiveServices.Speech.csharp library could not be loaded.");
                    logMessages.AppendLine("Speech recognition service is not available.");
                    logMessages.AppendLine("Please verify if 'Microsoft Visual C++ Redistributable for Visual Studio' is installed on client machine.");
                    logMessages.AppendLine("Download is available under: https://visualstudio.microsoft.com/downloads/");
                    logMessages.AppendLine("in 'Other Tools, Frameworks, and Redistributables'.");
                    ErrorProvider.Instance.LogError(logMessages.ToString(), fileNotFoundException);
                    hasCognitiveServicesExceptionBeenLogged = true;
                }
                catch
                {
                    hasCognitiveServicesExceptionBeenLogged = false; //try again later when component got loaded
                }
            }

            // Set even when logging failed, so a missing speech library never crashes the client.
            e.Handled = true;
            
            return true;
        }

        #endregion

        /// <summary>
        /// Runs on the STA splash thread. Dispatcher.Run starts a message loop on that thread so
        /// the splash stays responsive while the main thread is busy, and it does not return while
        /// that dispatcher is running.
        /// </summary>
        private void ShowSplash()
        {
            var splashWindow = new Splash();
            SplashScreen = splashWindow;
            GetApplicationInformation(out var appname, out var appversion, out var appcopyright);
            splashWindow.AddApplicationInfo(appname, appversion, appcopyright);
            splashWindow.Show();
            _resetSplashCreated.Set();

            System.Windows.Threading.Dispatcher.Run();
        }

        private void GetApplicationInformation(out string appname, out string appversion, out string appcopyright)
        {
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var exeFileLocation = Assembly.GetEntryAssembly().Location;
            var exeVersionInfo  = FileVersionInfo.GetVersionInfo(exeFileLocation);
            int productMajorVersion = exeVersionInfo.ProductMajorPart;
            int productMinorVersion = exeVersionInfo.ProductMinorPart;
            string exeProductCompany = exeVersionInfo.CompanyName;
            string exeProductName = String.IsNullOrEmpty(exeVersionInfo.ProductName) ? exeVersionInfo.FileDescription : exeVersionInfo.ProductName;
            string exeLegalCopyright = String.IsNullOrEmpty(exeVersionInfo.LegalCopyright)
                                          ? "Copyright © ixteVo GmbH"
                                          : exeVersionInfo.LegalCopyright;
            appname = assemblyName.Name;
            appcopyright = exeLegalCopyright;
            string subKeyName = $@"Software\{exeProductCompany}\{exeProductName}\{productMajorVersion}.{productMinorVersion}\Client";
            string subKeyNameX86 = $@"Software\Wow6432Node\{exeProductCompany}\{exeProductName}\{productMajorVersion}.{productMinorVersion}\Client";

            // The native key is tried first, then the 32-bit view under Wow6432Node.
            RegistryKey productKey = Registry.LocalMachine.OpenSubKey(subKeyName) ?? Registry.LocalMachine.OpenSubKey(subKeyNameX86);

            appversion = productKey != null
                             ? $"{productMajorVersion}.{productMinorVersion}.{productKey.GetValue("BuildVersion")}"
                             : $"{assemblyName.Version.Major}.{assemblyName.Version.Minor}.{assemblyName.Version.Build}.{assemblyName.Version.Revision}";
        }

        #region (Startup/Shutdown)

        /// <summary>
        /// The splash is shown and waited for first because the following steps report progress
        /// through SplashScreen.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            ShowSplashScreen();
            base.OnStartup(e);
            
            // The localization manager must exist before the UI culture is chosen from it; the
            // threads started later copy or inherit this culture setup.
            LocalizationManager.Instance = new LocalizationManager {LocalizationProvider = new XamlLocalizationProvider()};
            Thread.CurrentThread.CurrentUICulture = LocalizationManager.Instance.BestMatchingCulture;

            SplashScreen.AddMessage("Initializing …");
            // Initialize Singeltons
            Parallel.Invoke(
                new Action(InitializeViewDatas),
                new Action(InitializeSessionInfo));

 
            // Parallel.Invoke returns only after all its actions finish, so ViewData and
            // SessionInfo are fully initialized before this second group starts.
            Parallel.Invoke(
                new Action(InitializeViewModels),
                new Action(InitializeViewModelCommandsHandlersAndExtensions),
                new Action(InitializeClientServices),
                new Action(InitializeDiagramHandlers),
                new Action(InitializeCommandService),
                new Action(InitializeApplyPatternService));
            // end Singleton init.

            
            BackstageServiceConfigurationManager.ServiceConfigurationReader = new BackstageXamlServiceConfigurationReader();
            BackstageServiceConfigurationManager.ServiceConfigurationWriter = new BackstageXamlServiceConfigurationWriter();

            XmlConfigurationManager.Instance.XmlContextMenuConfigurationProvider = new UiConfigurationContextMenuConfigurationProvider();
            XmlConfigurationManager.Instance.XmlDiagramHandlerConfigurationProvider = new UiConfigurationDiagramHandlerConfigurationProvider();

            // Reads the localization files found in the ClientComponent bin folder; like the loads
            // below, they go into the application resources.
            LoadLocalizationResourcesFromCoreComponents();

            // Загрузка совместного стиля,  workspace и других ресурсов
            LoadLocalStaticBackstageFeatures();

            // Загрузка диаграммы
            new Thread(LoadLocalStaticFeaturesToLoadAsync) { Name = "LoadLocalStaticFeaturesToLoadAsync", CurrentUICulture = Thread.CurrentThread.CurrentUICulture }.Start();

            // Resources for the current UI culture are loaded synchronously; the diagram thread
            // started above may still be running.
            SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_InitializingResources"));
            InitXamlResources();

            SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_InitializingHelp"));
            // Help is initialized on a background thread, so it does not keep the process alive on
            // exit.
            new Thread(HelpProviderService.ForceInitialize) { Name = "Initialize Help", IsBackground = true }.Start();

            SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_InitializingViewModelFactory"));
            // The factory, dialog cache and view-model cache are set here; the endpoint-loss
            // handler clears this factory again.
            ViewModelFactory.SetViewModelFactoyInstance(new RiaViewModelFactory());

            DialogContextCache.SetDialogCacheInstance(new RiaDialogContextCache());

            ViewModelCache.SetViewModelCacheInstance(new ViewModelCacheDummy());


            // Only the first argument is read. A GUID becomes the client id, a value starting with
            // "http" in any case becomes the service endpoint, and anything else is treated as a
            // link file path.
            if (e.Args != null && e.Args.Length > 0)
            {
                Guid id;

                string argument = e.Args[0] ?? "";

                if (Guid.TryParse(argument, out id))
                {
                    ViewModelService.Id = id;
                }
                else
                {
                    SplashScreen.AddMessage("Loading Link …");

                    if (argument.ToLower().StartsWith("http"))
                    {
                        Uri uri;
                        if (Uri.TryCreate(argument, UriKind.RelativeOrAbsolute, out uri))
                        {
                            ProductlineLink = new ProductlineLink {ServiceEndpointAddress = uri.ToString()};
                        }
                    }
                    else
                    {
                        try
                        {
                            var file = new FileInfo(argument);
                            
                            // Returning here, or after a failed read below, ends OnStartup before
                            // the Office and link-connector hosts are started.
                            if(!file.Exists)
                            {
                                return;
                            }
                            
                            if (!LinkFileReader.TryReadProductlineLinkFile(file, out ProductlineLink))
                            {
                                return;
                            }
                        }
                        catch (Exception )
                        {}
                    }
                }
            }

            // The Office host is named after the client id, which is either the GUID from the
            // argument or the value ViewModelService already had.
            _officeHost = new OfficeServiceHost(ViewModelService.Id.ToString());
            _officeHost.Start();

            _linkConnectorHost = new LinkConnectorServiceHost();
            _linkConnectorHost.Start();
        }

        /// <summary>
        /// Splash creation is moved to its own thread because WPF windows need an STA thread with a
        /// dispatcher; IsBackground stops that thread from keeping the process alive after exit.
        /// </summary>
        private void ShowSplashScreen()
        {
            _resetSplashCreated = new ManualResetEvent(false);
            _splashThread = new Thread(ShowSplash);
            _splashThread.SetApartmentState(ApartmentState.STA);
            _splashThread.IsBackground = true;
            _splashThread.Name = "Splash Screen";
            _splashThread.Start();

            // Blocks the main thread until ShowSplash has assigned SplashScreen, so later
            // AddMessage calls see a window.
            _resetSplashCreated.WaitOne();
        }

        /// <summary>
        /// Loads the culture-specific XAML resources into the application-wide dictionary.
        /// </summary>
        private void InitXamlResources()
        {
            try
            {
                ResourceLoader.LoadResources(
                    Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);
            }
            catch (ThreadAbortException)
            {
                // just return, because thread shut down.
            }
        }

        private static void LoadLocalizationResourcesFromCoreComponents()
        {
            var culture = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            // The folder is resolved from the AppDomain base directory, not from the working
            // directory.
            var objectifComponenDir = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"Objectif\Components\ClientComponent\Bin"));
            ResourceLoader.LoadLocalizationResourcesFromDir(objectifComponenDir, culture, Application.Current.Resources);
        }

        private void LoadLocalStaticBackstageFeatures()
        {
            ResourceLoader.LoadLocalResources(_localStaticBackstageFeatures, Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);
        }

        /// <summary>
        /// Runs on the thread started in OnStartup; it reads that thread's UI culture, which was
        /// copied from the main thread when the thread was created.
        /// </summary>
        private void LoadLocalStaticFeaturesToLoadAsync()
        {
            try
            {
                ResourceLoader.LoadLocalResources(_localStaticFeaturesToLoadAsync, Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);
            }
            catch (ThreadAbortException)
            {
                // just return, because thread shut down.
            }
        }

        /// <summary>
        /// Async refresh is turned off first so view models do not update while the services below
        /// are shut down. Each following step has its own try with an empty catch, so one failure
        /// does not skip the later steps.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // Disabling async refresh so no ViewModel update occurs anymore.
            ViewModelService.Instance.UseAutomaticAsyncRefresh = false;

            try
            {
                _officeHost?.Stop();
            }
            catch { }

            try
            {
                _linkConnectorHost?.Stop();
            }
            catch { }

            try
            {
                if (ApplicationService.Messenger != null)
                {
                    ApplicationService.Messenger.Disconnect();
                }
                // Cleared even when no messenger was present, leaving no stale reference.
                ApplicationService.Messenger = null;
            }
            catch { }

            try
            {
                if (WpfViewService.PaneService != null)
                {
                    // Save Backstage and Pane settings when closing client
                    WpfViewService.PaneService.SaveSettings();
                }

                // Asks the server to release all element locks this client still holds, except on
                // files, before exit.
                ViewModelService.ExecuteLogOffClientOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService", "UnlockAllElementsButFiles");
            }
            catch { }

            // Shutdown is called after the base OnExit has run.
            base.OnExit(e);
            Current.Shutdown();
        }
        #endregion

        #endregion
    }
}
