/*
 * Shows the program's About window, with text taken from the version resource of the running
 * executable and its localized format strings. The constructor fills in all the text once. The
 * build number comes from the machine-wide registry if the server's product key is there;
 * otherwise the assembly's own version is shown. The Loaded and Unloaded handlers keep a static
 * flag that tells other code whether a box is currently on screen.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.Dialogs
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;

    using Microsoft.Win32;

    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        /// <summary>
        /// Process-wide flag shared by every instance: it turns true when any box loads and false
        /// when any box unloads, so it reflects the last event seen.
        /// </summary>
        public static bool IsOpen { get; private set; }

        public AboutBox()
        {
            InitializeComponent();
            // The handlers only flip IsOpen; the window's text is filled in below, before the
            // window is shown.
            Loaded += OnAboutBoxLoaded;
            Unloaded += OnAboutBoxUnloaded;

            // The entry assembly is the running executable, not this library, so name and version
            // describe the host program.
            AssemblyName assemblyName = Assembly.GetEntryAssembly().GetName();
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

            int productMajorPart = fileVersion.ProductMajorPart;
            int productMinorPart = fileVersion.ProductMinorPart;
            string productCompanyName = fileVersion.CompanyName;
            // An empty ProductName falls back to FileDescription so the registry path below still
            // gets a product segment.
            string productName = !string.IsNullOrEmpty(fileVersion.ProductName) ? fileVersion.ProductName : fileVersion.FileDescription;
            string copyRightText = !string.IsNullOrEmpty(fileVersion.LegalCopyright) ? fileVersion.LegalCopyright : "Copyright © ixteVo GmbH";


            string localizedTitle = LocalizationManager.Instance.Localize("AboutDialog_AboutProduct_StringFormat", true, false) as string;
            // The localized format takes the assembly name as {0}; when the resource is missing or
            // empty the bare name is the title.
            Title = !string.IsNullOrEmpty(localizedTitle) ? string.Format(localizedTitle, assemblyName.Name) : assemblyName.Name;

            string localizedCopyRight = LocalizationManager.Instance.Localize("AboutDialog_Copyright_StringFormat", true, false) as string;
            if (string.IsNullOrEmpty(localizedCopyRight))
            {
                localizedCopyRight = "{0}, Berlin, Germany. All rights reserved.";
            }
            this.tbCopyright.Text = string.Format(localizedCopyRight, copyRightText);
            
            // Both paths are built from company, product and product major.minor, e.g. product
            // version 5.2 gives a "...\5.2\Server" key.
            string registryBasePath = $@"Software\{productCompanyName}\{productName}\{productMajorPart}.{productMinorPart}\Server";
            // A 32-bit installer on 64-bit Windows writes under Wow6432Node, so that view is tried
            // when the native path is absent.
            string registryBasePath64 = $@"Software\Wow6432Node\{productCompanyName}\{productName}\{productMajorPart}.{productMinorPart}\Server";

            RegistryKey serverKey = Registry.LocalMachine.OpenSubKey(registryBasePath) ?? Registry.LocalMachine.OpenSubKey(registryBasePath64);

            if (serverKey != null)
            {
                // With product version 5.2 and a BuildVersion value of 1234 this shows "5.2.1234".
                this.tbVersion.Text = $"{productMajorPart}.{productMinorPart}.{serverKey.GetValue("BuildVersion")}";
            }
            else
            {
                this.tbVersion.Text = $"{assemblyName.Version.Major}.{assemblyName.Version.Minor}.{assemblyName.Version.Build}.{assemblyName.Version.Revision}";
            }

			this.tbProduct.Text = assemblyName.Name;
        }

        private void OnAboutBoxLoaded(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
        }

        private void OnAboutBoxUnloaded(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
