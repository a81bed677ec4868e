using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs
{
    /// <summary>
    /// AboutBox.xaml 的交互逻辑
    /// </summary>
    public partial class AboutBox : Window
    {
        public static bool IsOpen { get; private set; }

        public AboutBox()
        {
            InitializeComponent();

            Loaded += OnAboutBoxLoaded;
            Unloaded += OnAboutBoxUnloaded;

            // The entry assembly is the running executable, so names and versions come from it
            // rather than from this library.
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

            int productMajor = version.ProductMajorPart;
            int productMinor = version.ProductMinorPart;
            string companyName =  version.CompanyName;
            string productName = !string.IsNullOrEmpty(version.ProductName) ?
                version.ProductName : version.FileDescription;
            string copyright = !string.IsNullOrEmpty(version.LegalCopyright) ?
                version.LegalCopyright : "Copyright © ixteVo GmbH";

            var productAboutToken = LocalizationManager.Instance.Localize("AboutDialog_AboutProduct_StringFormat", true, false, false) as string;
            Title = !string.IsNullOrEmpty(productAboutToken) ?
                string.Format(productAboutToken, assemblyName.Name) : assemblyName.Name;
            var copyrightToken = LocalizationManager.Instance.Localize("AboutDialog_Copyright_StringFormat", true, false, false) as string;
            if (string.IsNullOrEmpty(copyrightToken))
            {
                copyrightToken = "{0}, Berlin, Germany. All rights reserved.";
            }
            tbCopyright.Text = string.Format(copyrightToken, copyright);

            var path1 = string.Format(@"Software\{0}\{1}\{2}.{3}\Server", companyName, productName, productMajor, productMinor);
            // The second path covers the 32-bit registry view on 64-bit Windows; the native path
            // is tried first.
            var path2 = string.Format(@"Software\Wow6432Node\{0}\{1}\{2}.{3}\Server", companyName, productName, productMajor, productMinor);

            RegistryKey serverKey = Registry.LocalMachine.OpenSubKey(path1) ?? Registry.LocalMachine.OpenSubKey(path2);
            if (serverKey != null)
            {
                // Example: product version 5.2 and BuildVersion 1234 give 5.2.1234; a missing
                // BuildVersion value leaves the third part empty, as in 5.2.
                tbVersion.Text = string.Format("{0}.{1}.{2}", productMajor, productMinor, serverKey.GetValue("BuildVersion"));
            }
            else
            {
                tbVersion.Text = string.Format("{0}.{1}.{2}.{3}", assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build, assemblyName.Version.Revision);
            }

            tbProduct.Text = assemblyName.Name;
        }

        void OnAboutBoxLoaded(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
        }

        void OnAboutBoxUnloaded(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }

        void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
