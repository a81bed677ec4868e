/*
 * WPF main window of the desktop client: its constructor builds the application view model with
 * its backstage and backstage menu, and registers the service implementations the rest of the
 * client reaches through static service classes. When the content first renders, the window
 * connects to a server in one of two ways. If the app was started with a productline link, it uses
 * the link's endpoint; otherwise it auto-connects to a preselected endpoint or shows the endpoint
 * selection in the backstage. A successful logon loads settings, user, context, messenger, culture
 * and newsfeed. Afterwards the window keeps the taskbar jump list and overlay in step with view
 * model changes, and routes output messages to an error box or the output pane.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Markup;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels;
using log4net.Config;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClient
{
    /// <summary>
    /// Interaction logic for ApplicationView.xaml
    /// </summary>
    public partial class ApplicationView: Window
    {
        public ApplicationView()
        {
            // The splash message is posted before InitializeComponent so the status shows while
            // the XAML is still loading.
            App.SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_ApplicationView"));

            this.InitializeComponent();
            // Loads log4net settings from the application configuration, before any service below
            // is created that might log.
            XmlConfigurator.Configure();

            // The connection instance and client kind are set before any view model is created,
            // because the later login and service code reads RiaServiceConnection.Instance.
            RiaServiceConnection.Instance = new RiaServiceConnection();
            RiaServiceConnection.ClientKind = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ClientKind.Client;
            ViewModelService.SetConnectedApplicationClientInfo(new ConnectedApplicationClientInfo
            {
                MachineName = Environment.MachineName,
                ConnectedApplicationClientType = ConnectedApplicationClientType.DesktopClient
            });

            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel applicationViewModel =
                new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel();
            // InitNew must run before the event is hooked and before Backstage and BackstageMenu
            // are assigned, so these assignments act on an initialised model.
            applicationViewModel.InitNew();
            applicationViewModel.PropertyChanged += this.ApplicationViewModel_PropertyChanged;
            
            var backstageViewModel = new BackstageViewModel();
            backstageViewModel.InitNew();
            applicationViewModel.Backstage = backstageViewModel;

            var backstageMenuViewModel = new BackstageMenuViewModel();
            // The menu receives the application view model as its third argument, so the menu is
            // built after the application model exists.
            backstageMenuViewModel.Init(null, null, applicationViewModel);
            applicationViewModel.BackstageMenu = backstageMenuViewModel;

            // ApplicationServiceImpl wraps this exact view model, so ApplicationService calls
            // later in this class (ConnectedToServer, Backstage, WorkspaceIsVisible) read and
            // write the same instance that becomes the DataContext.
            ApplicationService.SetApplicationServiceInstance(new ApplicationServiceImpl(applicationViewModel));
            BackstageService.SetBackstageServiceInstance(new BackstageServiceImpl());
            WorkspaceService.SetWorkspaceServiceInstance(new WorkspaceServiceImpl());
            PaneViewModelService.SetPaneViewModelServiceInstance(new WpfPaneViewModelService());
            // The pane service is given the names "WorkspaceControl" and "MainDockingManager",
            // which it uses to look up the docking hosts.
            WpfViewService.PaneService = new WpfPaneService(new[] {"WorkspaceControl", "MainDockingManager"});
            WpfViewService.ApplicationService = new WpfApplicationService();

            // Control initialisation is queued on the view service dispatcher instead of being run
            // inline, so it happens after the constructor returns.
            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                UiCoreControlInitializationService.ForceInitialize();
            }), null);

            LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());
            ElementAccessHistoryService.Init();
            DiagramService.Export = new DiagramExportService();

            // Wraps the culture list in its default collection view, so bindings on the view model
            // share its current item with other users of that list.
            applicationViewModel.AvailableCultures = System.Windows.Data.CollectionViewSource.GetDefaultView(LocalizationManager.Instance.AvailableCultures);

            OutputProvider.Instance.MaxItems = -1;
            // Each change to the shared output collection triggers OnOutputCollectionChanged,
            // which decides between an error box and the output pane.
            OutputProvider.Instance.CollectionChanged += this.OnOutputCollectionChanged;

            // Overriding the metadata with Inherits for FrameworkElement makes tooltip delays and
            // durations set on a container flow down to every descendant; the default values
            // themselves stay the same.
            ToolTipService.InitialShowDelayProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(ToolTipService.InitialShowDelayProperty.DefaultMetadata.DefaultValue,
                    FrameworkPropertyMetadataOptions.Inherits));
            
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(ToolTipService.ShowDurationProperty.DefaultMetadata.DefaultValue,
                    FrameworkPropertyMetadataOptions.Inherits));

            // DataContext is assigned last, so bindings evaluate once, against a fully wired view
            // model.
            this.DataContext = applicationViewModel;

            App.SplashScreen.AddMessage("…");
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The HwndSource exists only once the native window has been created, so the hook is
            // attached here rather than in the constructor.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            source.AddHook(HookProc);
        }

        /// <summary>
        /// Filters WM_NCHITTEST: when lParam does not fit in 32 bits, ToInt32 throws and the
        /// message is marked handled. WPF then returns IntPtr.Zero for it instead of running its
        /// own hit-test handling. All other messages pass through unhandled.
        /// </summary>
        private IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            const int WM_NCHITTEST = 0x0084;
            if (msg == WM_NCHITTEST)
            {
                try
                {
                    lParam.ToInt32();
                }
                catch (OverflowException)
                {
                    handled = true;
                }
            }

            return IntPtr.Zero;
        }

        private void ApplicationViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The jump list is refreshed only when the property changes and the service reports a
            // live connection; a change to disconnected does nothing here.
            if (e.PropertyName == "ConnectedToServer" && ApplicationService.ConnectedToServer)
            {
                this.UpdateJumpList();
            }

            if (e.PropertyName == "MessengerHasUnreadMessages" || e.PropertyName == "MessengerHasRunningConferences")
            {
                // Both messenger flags feed a single overlay, so a change to either recomputes it
                // from the current values of both.
                this.UpdateTaskBarOverlay((Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel)sender);
            }
        }
        
        private void OnOutputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A fresh output view model is created for every collection change and handed to the
            // pane service.
            var outputViewModel = new OutputViewModel();
            outputViewModel.InitNew();

            var lastMessage = OutputProvider.Instance.Messages.LastOrDefault();
            // The flag is true when there is no message or the last one is not an error. An error
            // box is shown only when the last message is an error and the workspace is hidden; in
            // every other case the output pane opens, and the flag is passed along.
            bool isCriticalMessage = lastMessage == null || lastMessage.Type != MessageType.Error;
            if (!ApplicationService.WorkspaceIsVisible && !isCriticalMessage)
            {
                ViewModelService.ViewService.ShowErrorMessageBox(MessageToLocalizedMessageConverter.ConvertMessageToLocalizedString(lastMessage?.Content), this.Title, this);
            }
            else
            {
                WpfViewService.PaneService.OpenOutputPane(outputViewModel, isCriticalMessage);
            }
        }
        
        protected override void OnContentRendered(EventArgs e)
        {
            // Connection runs on first render, so the window is already visible behind the splash
            // while the server is contacted.
            App.SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_ConnectingToServer"));

            base.OnContentRendered(e);
            this.Activate();

            // The welcome dialog is shown before any connection attempt, on both the link and the
            // no-link path.
            if (StartupConfigurationReader.GetOpenWelcomeDialogOnStartup())
            {
                ShowWelcomeDialog();
            }
            if (App.ProductlineLink == null)
            {
                ServiceConfigurationSection preselectedServiceConfiguration = null;

                try
                {
                    var appSettingsReader = new AppSettingsReader();

                    bool useLastEndpoint;
                    try
                    {
                        App.SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_ConnectingToEndpoint"));
                        // AppSettingsReader throws when the key is missing or cannot be converted
                        // to bool; the catch then treats auto-connect as enabled.
                        useLastEndpoint = (bool)appSettingsReader.GetValue("AutoConnectToLastEndpoint", typeof(bool));
                    }
                    catch
                    {
                        useLastEndpoint = true;
                    }

                    // Endpoint selection is shown when auto-connect is off, when no preselected
                    // configuration exists, or when the preselected one carries a user name. Only
                    // a preselected configuration with no user name is connected to directly. The
                    // short-circuit order ensures preselectedServiceConfiguration is set before
                    // its UserName is read.
                    if (!useLastEndpoint || !ServiceConfigurationManager.ServiceConfigurationReader.TryGetPreselectedServiceConfiguration(out preselectedServiceConfiguration) || !string.IsNullOrEmpty(preselectedServiceConfiguration.UserName))
                    {
                        ShowEndpointSelection();
                    }
                    else
                    {
                        TryConnectToEndpointAndLogin(preselectedServiceConfiguration.EndpointBaseAddress);
                    }
                }
                catch (Exception)
                {
                    // Any failure in the automatic path tears the connection down and falls back
                    // to manual endpoint selection.
                    CancelConnection();
                    ShowEndpointSelection();
                }
                finally
                {
                    // LoadComplete runs whether the connection succeeded, failed or threw, so the
                    // splash is always closed.
                    App.SplashScreen.LoadComplete();
                }

                return;
            }

            // Try to connect to the endpoint accessed by link.
            try
            {
                var appSettingsReader = new AppSettingsReader();
                App.SplashScreen.AddMessage(LocalizationManager.Instance.LocalizeString("SplashStatusMessage_ConnectingToEndpoint"));
                var backstageContent = new EndpointSelectionViewModel();
                backstageContent.InitNew();
                EndpointEntryViewModel endpointEntryViewModel = backstageContent.EndpointEntries.FirstOrDefault(endpoint => string.Equals(endpoint.Address, App.ProductlineLink.ServiceEndpointAddress, StringComparison.InvariantCultureIgnoreCase));
                if (endpointEntryViewModel != null)
                {
                    backstageContent.SelectedEndpoint = endpointEntryViewModel;
                    // A known endpoint becomes the selected backstage content at once. An unknown
                    // address only gets a new pinned entry, which is not shown here.
                    ApplicationService.Backstage.BackstageContent = backstageContent;
                }
                else
                {
                    endpointEntryViewModel = backstageContent.CreateEndpointEntry();
                    endpointEntryViewModel.Address = App.ProductlineLink.ServiceEndpointAddress;
                    endpointEntryViewModel.IsPinned = true;
                }

                // An entry that needs custom credentials skips the automatic login. In that case,
                // or when the login fails, a link with a context and an element is parked in
                // LinkConnectorService so it can be opened later, and the method returns. The
                // finally block still closes the splash on that return.
                if (endpointEntryViewModel.UseCustomCredentials || !TryConnectToEndpointAndLogin(App.ProductlineLink.ServiceEndpointAddress))
                {
                    if (App.ProductlineLink.Context != null && App.ProductlineLink.ReferencedElement != null)
                    {
                        LinkConnectorService.ProductlineLinkToOpen = App.ProductlineLink;
                    }
                    return;
                }
            }
            catch (Exception)
            {
                // After a thrown exception, execution goes on below the try, so the link handling
                // that follows still runs.
                CancelConnection();
                ShowEndpointSelection();
            }
            finally
            {
                App.SplashScreen.LoadComplete();
            }

            // A link with both a context and an element is opened directly. Otherwise a connection
            // is attempted only if none exists yet; for example, after an exception above was
            // caught.
            if (App.ProductlineLink.Context != null && App.ProductlineLink.ReferencedElement != null)
            {
                LinkConnectorReaderService.OpenProductlineLink(App.ProductlineLink.Context, App.ProductlineLink.ReferencedElement);
            }
            else if (!ApplicationService.ConnectedToServer)
            {
                TryConnectToEndpointAndLogin(App.ProductlineLink.ServiceEndpointAddress);
            }

            // The parked link is cleared once it has been handled on this path.
            LinkConnectorService.ProductlineLinkToOpen = null;
        }

        /// <summary>
        /// Returns true only when the connection, the endpoint check and the logon all succeed. On
        /// a version conflict, the endpoint selection is shown with a specific message for that
        /// address. On any other logon exception, only plain endpoint selection is shown.
        /// </summary>
        private static bool TryConnectToEndpointAndLogin(string serviceEndpointAddress)
        {
            string errorMessage;
            if (!RiaServiceConnection.Instance.TryConnect(serviceEndpointAddress, out errorMessage))
            {
                ShowEndpointSelectionWithErrorMessage(serviceEndpointAddress, errorMessage);
                ApplicationService.ConnectedToServer = false;
                return false;
            }
            
            // TryConnect can succeed without a base address being known; in that case the client
            // counts as not connected and returns false without logging on.
            ApplicationService.ConnectedToServer = ApplicationService.ConnectedEndpointBaseAddress != null;
            if (!ApplicationService.ConnectedToServer)
            {
                return false;
            }

            var storeLoadSucceeded = false;
            try
            {
                ApplicationService.ExecuteLogon();

                storeLoadSucceeded = true;
            }
            catch (ClientVersionConflictException ex)
            {
                // Disconnecting before the message is shown leaves ConnectedToServer false while
                // the user picks an endpoint again.
                CancelConnection();

                errorMessage = string.Format(LocalizationService.Localize("Server_Exceptions_ClientVersionConflict"), ex.ServerProductVersion);
                ShowEndpointSelectionWithErrorMessage(serviceEndpointAddress, errorMessage);

                return false;
            }
            catch (DatabaseVersionConflictException)
            {
                CancelConnection();

                errorMessage = string.Format(LocalizationService.Localize("Server_Exceptions_DatabaseVersionConflict"));
                ShowEndpointSelectionWithErrorMessage(serviceEndpointAddress, errorMessage);

                return false;
            }
            catch (Exception)
            {
                // Other logon errors are swallowed here; storeLoadSucceeded stays false, so the
                // else branch below shows endpoint selection and returns false.
                CancelConnection();
            }

            if (storeLoadSucceeded)
            {
                IApplicationSettings applicationSettings = ApplicationService.LoadApplicationSettings();
                ApplicationService.LoadProductProfile();
                // The workspace is marked hidden before the user and context are loaded, so the
                // check below can tell whether loading the context made it visible.
                ApplicationService.WorkspaceIsVisible = false;
                ApplicationService.LoadActiveDatabaseUser();
                ApplicationService.LoadActiveUser();

                // When the start link carries its own context, that context is opened from the
                // link instead of the last or selected one.
                if (App.ProductlineLink?.Context == null)
                {
                    BackstageService.LoadLastOrSelectedContext();
                }

                if (!ApplicationService.WorkspaceIsVisible)
                {
                    // The user board is loaded only if the workspace is still hidden after the
                    // context load.
                    BackstageService.LoadUserBoard();
                }

                try
                {
                    // The collaboration flag is fetched first, and the SignalR check and messenger
                    // connection happen only when collaboration is enabled. Any failure here
                    // leaves the logon successful.
                    ApplicationService.GetAreCollaborationFeaturesDisabled();
                    if (!ApplicationService.AreCollaborationFeaturesDisabled)
                    {
                        ApplicationService.GetIsSignalRServerEnabled();
                        var messenger = ApplicationService.LoadMessenger();
                        messenger.Connect();
                    }
                }
                catch (Exception)
                {
                    // Fault tolerant.
                }

                // Set culture only after a connection has been established (i.e. not on backstage setting change before connect).
                if (!string.IsNullOrEmpty(applicationSettings.CultureName))
                {
                    // The stored culture name is applied only if it matches an available culture
                    // exactly by Name; an unknown name keeps the current culture.
                    var availableCulture = LocalizationManager.Instance.AvailableCultures.FirstOrDefault(cur => cur.Name == applicationSettings.CultureName);
                    if (availableCulture != null)
                    {
                        LocalizationManager.Instance.CurrentCulture = availableCulture;
                    }
                }

                try
                {
                    // Voice assistant and quality assessment output are optional: errors are
                    // logged and do not fail the logon.
                    ApplicationService.LoadVoiceAssistant();

                    ApplicationService.ActivateQualityAssessmentOutput();
                }
                catch (Exception exception)
                {
                    // Fault tolerant.
                    ErrorProvider.Instance.LogError(exception.Message, exception);
                }


                ApplicationService.LoadNewsfeed();
                if (ApplicationService.Newsfeed != null && ApplicationService.Newsfeed.GetIsShowLatestUnseenEntryOnStartUp())
                {
                    // The newsfeed entry is shown through an async dispatcher call, so it opens
                    // after this logon sequence has finished.
                    Application.Current.Dispatcher.InvokeAsync(() => NewsfeedHelper.ShowLatestUnseenNewsfeedEntry());
                }
            }
            else
            {
                ShowEndpointSelection();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disconnect errors are ignored; ConnectedToServer is set to false in every case, even
        /// when disconnecting throws.
        /// </summary>
        private static void CancelConnection()
        {
            try
            {
                RiaServiceConnection.Disconnect();
            }
            catch (Exception)
            {
                // Fault tolerant
            }

            ApplicationService.ConnectedToServer = false;
        }

        /// <summary>
        /// Replaces the backstage content with a freshly initialised registration view model.
        /// </summary>
        private static void ShowRegistration()
        {
            var viewModel = new CustomerRegistrationViewModel();
            viewModel.InitNew();

            ApplicationService.Backstage.BackstageContent = viewModel;
        }

        /// <summary>
        /// Public so other code can return the user to a fresh endpoint list with no entry selected
        /// and no error shown.
        /// </summary>
        public static void ShowEndpointSelection()
        {
            var viewModel = new EndpointSelectionViewModel();
            viewModel.InitNew();

            ApplicationService.Backstage.BackstageContent = viewModel;
        }

        /// <summary>
        /// Uses the same case-insensitive lookup as the link path, creating a pinned entry for an
        /// unknown address. It then attaches the error and selects the entry, so the message is
        /// shown next to the endpoint that failed.
        /// </summary>
        private static void ShowEndpointSelectionWithErrorMessage(string endpointAddress, string errorMessage)
        {
            var backstageContent = new EndpointSelectionViewModel();
            backstageContent.InitNew();
            EndpointEntryViewModel endpointEntryViewModel = backstageContent.EndpointEntries.FirstOrDefault(e => string.Equals(e.Address, endpointAddress, StringComparison.InvariantCultureIgnoreCase));
            if (endpointEntryViewModel == null)
            {
                endpointEntryViewModel = backstageContent.CreateEndpointEntry();
                endpointEntryViewModel.Address = endpointAddress;
                endpointEntryViewModel.IsPinned = true;
            }

            endpointEntryViewModel.ErrorMessage = errorMessage;
            backstageContent.SelectedEndpoint = endpointEntryViewModel;

            ApplicationService.Backstage.BackstageContent = backstageContent;
        }

        private static void ShowWelcomeDialog()
        {
            // The welcome dialog is shown through the view service, not as backstage content.
            var welcomeDialog = new WelcomeDialogViewModel();
            welcomeDialog.InitNew();

            ViewModelService.ViewService.Show(welcomeDialog);
        }

        /// <summary>
        /// Builds a jump list with recent items and adds the connected endpoint as a recent task
        /// that restarts the executable with the quoted address. Every exception is swallowed, so a
        /// failure leaves the jump list unchanged.
        /// </summary>
        private void UpdateJumpList()
        {
            try
            {
                var jumplist = new JumpList();
                jumplist.ShowRecentCategory = true;

                var exePath = System.Windows.Forms.Application.ExecutablePath;
                var endpointUri = ApplicationService.ConnectedEndpointBaseAddress;
                var endpointTitle = endpointUri.Split('/').Last();

                if (ApplicationService.Backstage.BackstageContent is EndpointSelectionViewModel endpointSelectionVM)
                {
                    // While the endpoint selection is the backstage content, the title comes from
                    // the entry whose address matches exactly, case-sensitively, replacing the
                    // segment-based default.
                    endpointTitle = endpointSelectionVM.EndpointEntries.Where(epe => epe.Address == endpointUri).FirstOrDefault().Name;
                }

                // The values are captured before dispatch, and the jump list itself is applied on
                // the dispatcher, with its own catch.
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    try
                    {
                        JumpList.SetJumpList(Application.Current, jumplist);
                        JumpList.AddToRecentCategory(new JumpTask()
                        {
                            ApplicationPath = exePath,
                            Arguments = "\"" + endpointUri + "\"",
                            Description = endpointUri,
                            Title = endpointTitle
                        });
                    }
                    catch (Exception)
                    {
                        // Fault tollerant
                    }
                }));
            }
            catch (Exception)
            {
                // Fault tollerant
            }
        }

        /// <summary>
        /// Shows a camera overlay when a conference is running, or else a new-message overlay for
        /// unread messages, or else no overlay. Running conferences take precedence over unread
        /// messages.
        /// </summary>
        private void UpdateTaskBarOverlay(Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel application)
        {
            // The visual overlay can currently not be set in the xaml markup.
            // See: https://stackoverflow.com/questions/6288592/wpf-binding-to-the-taskbaritemoverlayiconvisibility-and-or-error-notificatio

            try
            {
                // TaskbarItemInfo is created on first use, so the window needs none until an
                // overlay is first computed.
                if (this.TaskbarItemInfo == null)
                {
                    this.TaskbarItemInfo = new System.Windows.Shell.TaskbarItemInfo();
                }

                if (application.MessengerHasRunningConferences)
                {
                    this.TaskbarItemInfo.Overlay = (ImageSource)this.FindResource("TaskBarOverlay_Camera");

                }
                else if (application.MessengerHasUnreadMessages)
                {
                    this.TaskbarItemInfo.Overlay = (ImageSource)this.FindResource("TaskBarOverlay_NewMessage");
                }
                else
                {
                    // Setting the overlay to null removes any earlier icon once both messenger
                    // flags are false.
                    this.TaskbarItemInfo.Overlay = null;
                }
            }
            catch {} // Fault tolerant
        }
    }
}
