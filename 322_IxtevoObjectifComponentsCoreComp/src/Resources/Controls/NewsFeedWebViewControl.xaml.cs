/*
 * Hosts a WebView2 browser for a news feed and prepares its runtime as soon as the control is
 * constructed. The browser folder comes from the WebView2BrowserExecutablePath app setting or, if
 * reading that setting fails, from a bundled relative path; the user data folder is built per
 * product name and major.minor version. Initialization is started asynchronously, and a
 * continuation then turns off the default context menus or reports the failure to the shared error
 * provider.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.Wpf;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Configuration;

    public partial class NewsFeedWebViewControl : System.Windows.Controls.UserControl
    {
        private const string thirdPartiesRuntimePath = @"ThirdParties\WebView2\RT_88.0.705.68.x64";

        public NewsFeedWebViewControl()
        {
            InitializeComponent();
            // Runs in the constructor, so each new control starts building its environment before
            // it is shown.
            InitializeWebView2();
        }

        /// <summary>
        /// Exposes the inner browser so hosting code can navigate it or handle its events.
        /// </summary>
        public Microsoft.Web.WebView2.Wpf.WebView2 WebView
        {
            get { return (this.NewsfeedWebView); }
        }

        private void InitializeWebView2()
        {
            try
            {
                string browserPath = GetBrowserExecutablePath();
                // For example, product version 4.2.7 gives a folder ending in the product name and
                // then 4.2, so builds that differ only in later version parts share one browser
                // profile.
                string userDataFolder = System.IO.Path.Combine(
                   Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "ixteVo",
                    ProductInfo.ProductName,
                   $"{ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}");

                OutputProvider.Instance.LogInfo("WebView2 runtime path: {0}", browserPath);
                OutputProvider.Instance.LogInfo("WebView2 userDataFolder: {0}", userDataFolder);

                // The environment is built from these creation properties without blocking the UI
                // thread, and also when a view sets Source before the core exists.
                NewsfeedWebView.CreationProperties = new CoreWebView2CreationProperties
                {
                    BrowserExecutableFolder = browserPath,
                    UserDataFolder = userDataFolder
                };

                var initialization = NewsfeedWebView.EnsureCoreWebView2Async();
                // TaskAwaiter.OnCompleted resumes on the captured synchronization context, so when
                // started on the UI thread the settings below are changed on that thread.
                initialization.GetAwaiter().OnCompleted(() =>
                {
                    // A failed environment creation is reported as the catch below does.
                    if (initialization.IsFaulted)
                    {
                        // GetBaseException unwraps the AggregateException so the underlying error
                        // is the one reported.
                        ErrorProvider.Instance.AddError(initialization.Exception.GetBaseException());
                        return;
                    }

                    if (NewsfeedWebView.CoreWebView2 != null &&
                        NewsfeedWebView.CoreWebView2.Settings != null)
                    {
                        NewsfeedWebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                    }
                });
            }
            catch (Exception exception)
            {
                // Catches errors thrown while starting setup, before any task exists; the control
                // is still constructed, without a browser environment.
                ErrorProvider.Instance.AddError(exception);
            }
        }

        private string GetBrowserExecutablePath()
        {
            AppSettingsReader reader = new AppSettingsReader();
            try
            {
                // AppSettingsReader throws when the key is missing, and the catch below turns that
                // into the bundled fallback path.
                return (string)reader.GetValue("WebView2BrowserExecutablePath", typeof(string));
            }
            catch
            {
                return thirdPartiesRuntimePath;
            }
        }
    }
}
