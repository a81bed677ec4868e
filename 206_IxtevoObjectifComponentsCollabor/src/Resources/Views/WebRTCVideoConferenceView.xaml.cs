/*
 * Hosts a WebRTC video conference page in a WebView2 control inside a closable pane. The
 * constructor installs a dispatcher exception handler and starts the asynchronous WebView2 setup,
 * which uses a configurable runtime path and a per-version user data folder. It also navigates to
 * the ConferenceViewModel's ConnectionString whenever the DataContext changes. Navigation is held
 * back until _isCoreWebView2Requested is set, after which InitializeWebView2 retries it itself. On
 * Loaded the view hooks the conference pane's Closing event. That event sends the close invite,
 * clears the running conference, blanks the page and removes the dispatcher handler.
 */
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using Microsoft.Web.WebView2.Core;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Resources.Views
{
    public partial class WebRTCVideoConferenceView : ClosableContentControl
    {
        /// <summary>
        /// Fallback runtime folder, used when reading WebView2BrowserExecutablePath from the
        /// application settings throws.
        /// </summary>
        private const string thirdPartiesRuntimePath = "ThirdParties\\WebView2\\RT_88.0.705.68.x64";

        /// <summary>
        /// Conference last read from the DataContext. setClosingEvent needs it to find the pane and
        /// does nothing while it is null.
        /// </summary>
        private ConferenceViewModel _conferenceViewModel;

        /// <summary>
        /// Set once InitializeWebView2 has asked for the core with its environment. A Source set
        /// before would start the core with the default environment and make that request fail.
        /// </summary>
        private bool _isCoreWebView2Requested;

        public WebRTCVideoConferenceView()
        {
            try
            {
                // Installed before the remaining setup, so exceptions that reach the dispatcher
                // from the later steps are logged and marked handled.
                SetupExceptionHandling();
                InitializeComponent();
                InitializeWebView2();
                // Before the core has been requested, this handler only records the conference and
                // returns.
                this.DataContextChanged += NavigateToCollaborationServer;
                // The pane hook runs on Loaded, after the view has joined the visual tree.
                this.Loaded += (s, e) => setClosingEvent();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        private void SetupExceptionHandling()
        {
            // handle non-UI thread exceptions
            Dispatcher.UnhandledException += HandleUnhandledException;
        }

        /// <summary>
        /// Marking the exception handled keeps the dispatcher running. While subscribed, this
        /// applies to every unhandled exception on this dispatcher, not just to those from this
        /// view.
        /// </summary>
        private void HandleUnhandledException(object s, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorProvider.Instance.LogError(e.Exception.Message, e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// async void, so the constructor does not wait for it. Exceptions inside the try go to
        /// ErrorProvider.
        /// </summary>
        private async void InitializeWebView2()
        {
            try
            {
                string browserExecutablePath = GetBrowserExecutablePath();
                // The profile is per product and major.minor version. For example, version 5.3
                // stores under LocalApplicationData\ixteVo\<ProductName>\5.3, so patch releases
                // share one profile.
                string userDataFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "ixteVo",
                        ProductInfo.ProductName,
                        $"{ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}");

                OutputProvider.Instance.LogInfo("WebView2 runtime path: {0}", browserExecutablePath);
                OutputProvider.Instance.LogInfo("WebView2 userDataFolder: {0}", userDataFolder);

                // Waits for the environment without blocking the UI thread.
                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(browserExecutablePath, userDataFolder);

                // EnsureCoreWebView2Async is not awaited, and its continuation runs through
                // OnCompleted. The flag below can therefore be set before the core is ready, which
                // is allowed because the core has already been requested with env.
                var awaiter = webView.EnsureCoreWebView2Async(env).GetAwaiter();
                awaiter.OnCompleted(() =>
                {
                    // The null checks skip attaching the permission handler when core creation did
                    // not produce a core.
                    if (webView.CoreWebView2 != null && webView.CoreWebView2.Settings != null)
                    {
                        webView.CoreWebView2.PermissionRequested += CoreWebView2_PermissionRequested;
                        webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false; //context menu does not work if this is enabled
                    }
                });
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }

            // The DataContext may have been set while the environment was created.
            _isCoreWebView2Requested = true;
            // Runs even after a failed setup, because the flag is set after the catch. Passing
            // empty event args is harmless, since the handler only reads DataContext.
            NavigateToCollaborationServer(this, new DependencyPropertyChangedEventArgs());
        }

        private void CoreWebView2_PermissionRequested(object sender, CoreWebView2PermissionRequestedEventArgs e)
        {
            // Only microphone and camera requests are granted automatically. Other kinds keep
            // their default state.
            if (e.PermissionKind == CoreWebView2PermissionKind.Microphone || e.PermissionKind == CoreWebView2PermissionKind.Camera)
            {
                e.State = CoreWebView2PermissionState.Allow;
            } 
        }

        private string GetBrowserExecutablePath()
        {
            AppSettingsReader settingsReader = new AppSettingsReader();
            try
            {
                // AppSettingsReader.GetValue throws when the key is missing, so the catch selects
                // the bundled runtime instead.
                return (string)settingsReader.GetValue("WebView2BrowserExecutablePath", typeof(string));
            }
            catch
            {
                return thirdPartiesRuntimePath;
            }
        }

        /// <summary>
        /// Closes WebView2 before actual WebView2.Dispose()
        /// </summary>
        private void CloseWebView2(object sender, RoutedEventArgs e)
        {
            try
            {
                // close the pane --> sometimes wv2 will crash when window call close method of wv2 wv2 wont dispose not closed
                MessengerViewModel messenger = ApplicationService.Messenger as MessengerViewModel;
                if (messenger != null)
                {
                    // The close invite is sent while RunningConference still points to this
                    // conference, and only then is the reference dropped.
                    messenger.SendCloseInviteForRunningConference();
                    messenger.RunningConference = null;
                }

                // Navigating to an empty document unloads the conference page before the pane
                // finishes closing.
                webView.CoreWebView2.NavigateToString(string.Empty);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
            finally
            {
                // stop handling dispatcher exceptions once WebView2 is closed, otherwise reopening it may deadlock
                Dispatcher.UnhandledException -= HandleUnhandledException;
            }
        }

        private void NavigateToCollaborationServer(object sender, DependencyPropertyChangedEventArgs e)
        {
            _conferenceViewModel = this.DataContext as ConferenceViewModel;
            // Two conditions must both hold: a conference DataContext and a requested core. Either
            // a DataContext change or the end of setup can be the event that meets them last.
            if (_conferenceViewModel == null || !_isCoreWebView2Requested)
            {
                return;
            }

            try
            {
                OutputProvider.Instance.LogInfo("NavigateToCollaborationServer: {0}", _conferenceViewModel.ConnectionString);
                // An invalid or null ConnectionString makes the Uri constructor throw. The catch
                // then reports the error and removes the WebView from its panel.
                webView.Source = new Uri(_conferenceViewModel.ConnectionString);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                ClosePane();
            }
        }

        private void setClosingEvent()
        {
            try
            {
                if (_conferenceViewModel == null)
                    return;

                // The key "ConferenceViewModel" matches the one the invite window uses to close a
                // running conference's pane.
                ContentPane conferencePane = WpfViewService.PaneService.GetContextIndependetPane(_conferenceViewModel, "ConferenceViewModel") as ContentPane;
                if (conferencePane != null)
                {
                    conferencePane.Closing += CloseWebView2;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }
        private void ClosePane()
        { 
            try
            {
                // Removing the WebView from the panel is how a failed navigation takes the browser
                // out of the view.
                dPanel.Children.Remove(webView);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }
    }
}
