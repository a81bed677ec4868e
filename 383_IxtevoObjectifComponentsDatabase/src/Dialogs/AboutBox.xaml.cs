using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml.
    /// </summary>
    public partial class AboutBox : Window
    {
        public static bool IsOpen { get; private set; }

        public AboutBox()
        {
            InitializeComponent();

            // IsOpen is true only between Loaded and Unloaded, which lets the menu handler refuse
            // to open a second About window.
            Loaded += OnAboutBoxLoaded;
            Unloaded += OnAboutBoxUnloaded;

            var assemblyName = Assembly.GetEntryAssembly()?.GetName();

            string location = Assembly.GetEntryAssembly()?.Location;
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(location);
            int productMajor = versionInfo.ProductMajorPart;
            int productMinor = versionInfo.ProductMinorPart;
            string companyName = versionInfo.CompanyName;
            // An empty ProductName falls back to the file description, and that value becomes part
            // of the registry path below.
            string productName = !string.IsNullOrEmpty(versionInfo.ProductName) ? 
                versionInfo.ProductName : 
                versionInfo.FileDescription;
            string legalCopyright = !string.IsNullOrEmpty(versionInfo.LegalCopyright) ?
                versionInfo.LegalCopyright :
                "Copyright © ixteVo GmbH";

            string productFormat = LocalizationManager.Instance.Localize("AboutDialog_AboutProduct_StringFormat") as string;
            // The format string receives the assembly name as {0}, and without a localized format
            // the bare name is the title.
            this.Title = !string.IsNullOrEmpty(productFormat) ?
                string.Format(productFormat, assemblyName?.Name) :
                assemblyName?.Name;

            string copyrightFormat = LocalizationManager.Instance.Localize("AboutDialog_Copyright_StringFormat") as string;
            if (string.IsNullOrEmpty(copyrightFormat))
            {
                copyrightFormat = "{0}, Berlin, Germany. All rights reserved.";
            }

            tbCopyright.Text = string.Format(copyrightFormat, legalCopyright);

            // With major 3 and minor 2 this gives Software\{company}\{product}\3.2\Server under
            // HKEY_LOCAL_MACHINE.
            var versionRegistryPath = $@"Software\{companyName}\{productName}\{productMajor}.{productMinor}\Server";
            var wow6432VersionRegistryPath = $@"Software\Wow6432Node\{companyName}\{productName}\{productMajor}.{productMinor}\Server";
            // The Wow6432Node path, where 32-bit registrations live on 64-bit Windows, is tried
            // only when the first key is missing.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(versionRegistryPath) ??
                              Registry.LocalMachine.OpenSubKey(wow6432VersionRegistryPath);

            if (key != null)
            {
                var keyValue = key.GetValue("BuildVersion");
                // For BuildVersion 1234 and product version 3.2 this shows "3.2.1234".
                tbVersion.Text = $"{productMajor}.{productMinor}.{keyValue}";
            }
            else
            {
                // Fallback, falls der Key noch nicht existiert - das ist kein Fehlerzustand.
                tbVersion.Text = $"{assemblyName?.Version.Major}.{assemblyName?.Version.Minor}.{assemblyName?.Version.Build}.{assemblyName?.Version.Revision}";
            }

            tbProduct.Text = assemblyName?.Name;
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
