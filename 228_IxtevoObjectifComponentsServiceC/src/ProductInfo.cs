/*
 * Computes the product name, version and edition once, in the static constructor, from this
 * assembly's file version resource and from values in the HKLM registry. All three lookups read
 * the same version resource, and the two registry lookups share TryGetRegistryValue. When a
 * registry value is missing, the results fall back to a two-part version and an empty edition.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    /// <summary>
    /// Utility class that exposes the product name and version through static properties.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The product name is derived from the file version information of the assembly 
    /// in which this class is defined.
    /// </para>
    /// <para>
    /// The build version and edition information is read from the registry.
    /// </para>
    /// </remarks>
    public static class ProductInfo
    {
        private static readonly string _productName;
        private static readonly Version _productVersion;
        private static readonly string _edition;

        /// <summary>
        /// Runs once per AppDomain; later registry changes are not seen until the process restarts.
        /// </summary>
        static ProductInfo()
        {
            _productName = GetProductName();
            _productVersion = GetProductVersion();
            _edition = GetEdition();
        }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public static string ProductName
        {
            get { return _productName; }
        }

        /// <summary>
        /// Gets the version number of the build.
        /// </summary>
        public static Version ProductVersion
        {
            get { return _productVersion; }
        }

        /// <summary>
        /// Gets the name of the edition of the build.
        /// </summary>
        public static string Edition
        {
            get { return _edition; }
        }

        private static string GetProductName()
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof (ProductInfo).Assembly.Location);

            // Falls back to FileDescription when the ProductName resource is empty.
            if (string.IsNullOrEmpty(fileVersionInfo.ProductName))
            {
                return fileVersionInfo.FileDescription;
            }
            else
            {
                return fileVersionInfo.ProductName;
            }
        }

        private static Version GetProductVersion()
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof (ProductInfo).Assembly.Location);

            string buildVersion;
            int buildMinorVersion;

            // With file version 5.2 and registry BuildVersion "1234", the result is 5.2.1234. If
            // the value is missing or not an integer, such as "12a", the result is 5.2 and
            // Version.Build is -1.
            if (TryGetBuildVersion(fileVersionInfo, out buildVersion) &&
                int.TryParse(buildVersion, out buildMinorVersion))
            {
                return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart,
                                   buildMinorVersion);
            }
            else
            {
                return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
            }
        }

        private static string GetEdition()
        {
            // A missing edition becomes an empty string, never null.
            return TryGetEdition(FileVersionInfo.GetVersionInfo(typeof (ProductInfo).Assembly.Location), out var edition)
                       ? edition
                       : string.Empty;
        }

        private static bool TryGetBuildVersion(FileVersionInfo fileVersionInfo, out string buildVersion)
        {
            return TryGetRegistryValue(fileVersionInfo, "BuildVersion", out buildVersion);
        }

        private static bool TryGetEdition(FileVersionInfo fileVersionInfo, out string edition)
        {
            return TryGetRegistryValue(fileVersionInfo, "Edition", out edition);
        }

        /// <summary>
        /// Reads the HKLM key named after the version resource's company name, product name and
        /// major.minor, under a Server subkey.
        /// </summary>
        private static bool TryGetRegistryValue(FileVersionInfo fileVersionInfo, string name, out string value)
        {
            var majorVersion = fileVersionInfo.ProductMajorPart;
            var minorVersion = fileVersionInfo.ProductMinorPart;

            var companyName = fileVersionInfo.CompanyName;
            var productName = fileVersionInfo.ProductName;

            // Company "C", product "P" and version 5.2 give the key Software\C\P\5.2\Server.
            var uninstallSubKey = string.Format("Software\\{0}\\{1}\\{2}.{3}\\Server", companyName, productName,
                                                 majorVersion, minorVersion);
            var x64UninstallSubKey = string.Format("Software\\Wow6432Node\\{0}\\{1}\\{2}.{3}\\Server", companyName, productName,
                                                    majorVersion, minorVersion);
            // Tries the native path first and the Wow6432Node path only when the first key does
            // not exist.
            var registry =
                Registry.LocalMachine.OpenSubKey(uninstallSubKey) ??
                Registry.LocalMachine.OpenSubKey(x64UninstallSubKey);

            if (registry != null)
            {
                try
                {
                    // GetValue returns null for an absent name; the ToString call then throws, and
                    // the catch turns that into false.
                    value = registry.GetValue(name).ToString();
                    return true;
                }
                catch (Exception)
                {
                    value = null;
                    return false;
                }
            }
            else
            {
                value = null;
                return false;
            }
        }
    }
}
