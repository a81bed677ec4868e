using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    public partial class AboutBox : Window
    {
        /// <summary>
        /// Static, so every instance shares it: whichever instance last raised Loaded or Unloaded
        /// decides its value.
        /// </summary>
        public static bool IsOpen { get; private set; }
        public AboutBox()
        {
            this.InitializeComponent();
            this.Loaded += this.OnAboutBoxLoaded;
            this.Unloaded += this.OnAboutBoxUnloaded;

            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

            int major = fileVersionInfo.ProductMajorPart;
            int minor = fileVersionInfo.ProductMinorPart;
            var companyName = fileVersionInfo.CompanyName;
            // Falls back to the file description when the product name is empty; this value
            // becomes part of the registry path below.
            var productName = !string.IsNullOrEmpty(fileVersionInfo.ProductName) ? fileVersionInfo.ProductName : fileVersionInfo.FileDescription;
            var legalCopyright = !string.IsNullOrEmpty(fileVersionInfo.LegalCopyright) ? fileVersionInfo.LegalCopyright : "Copyright © ixteVo GmbH";

            var localizedProductName = LocalizationManager.Instance.Localize("AboutDialog_AboutProduct_StringFormat", true, false, false) as string;
            // The localized text is a format whose {0} receives the assembly name; if the lookup
            // yields null or empty, the bare assembly name becomes the title.
            this.Title = !string.IsNullOrEmpty(localizedProductName) ? string.Format(localizedProductName, assemblyName.Name) : assemblyName.Name;

            var localizedCopyright = LocalizationManager.Instance.Localize("AboutDialog_Copyright_StringFormat", true, false, false) as string;
            if (string.IsNullOrEmpty(localizedCopyright))
            {
                localizedCopyright = "{0}, Berlin, Germany. All rights reserved.";
            }
            this.tbCopyright.Text = string.Format(localizedCopyright, legalCopyright);

            // For company C, product P and product version 3.2 this gives Software\C\P\3.2\Client.
            string pathWithoutWow = string.Format(@"Software\{0}\{1}\{2}.{3}\Client", companyName, productName, major, minor);
            string pathWithWow = string.Format(@"Software\Wow6432Node\{0}\{1}\{2}.{3}\Client", companyName, productName, major, minor);

            // The Wow6432Node path is tried only when the native key does not exist.
            var subKey = Registry.LocalMachine.OpenSubKey(pathWithoutWow) ?? Registry.LocalMachine.OpenSubKey(pathWithWow);

            if (subKey != null)
            {
                // For 3.2 with a stored BuildVersion of 417 this shows "3.2.417"; a missing value
                // formats as empty, giving "3.2.".
                this.tbVersion.Text = string.Format("{0}.{1}.{2}", major, minor, subKey.GetValue("BuildVersion"));
            }
            else
            {
                this.tbVersion.Text = string.Format("{0}.{1}.{2}.{3}", assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build, assemblyName.Version.Revision);
            }

            // Shows the assembly name, not the product name read from the version resource.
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
