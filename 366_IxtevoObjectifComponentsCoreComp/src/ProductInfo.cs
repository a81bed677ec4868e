/*
 * Gathers the product name, version and edition once, when the class is first used, and exposes
 * them as read-only static properties. Name and version come from the file version info of the
 * assembly that holds this class. The build part of the version and the edition are read from a
 * machine-wide registry key built from that same info.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public static class ProductInfo
    {
        /// <summary>
        /// Runs once before the first use of any member, so every later read returns the same
        /// cached values without touching the file or the registry again.
        /// </summary>
        static ProductInfo()
        {
            _productName = GetProductName();
            _productVersion = GetProductVersion();
            _edition = GetEdition();
        }
        #region Properties

        private static readonly string _productName;
        public static string ProductName
        {
            get { return _productName; }
        }
        
        private static readonly Version _productVersion;
        public static Version ProductVersion
        {
            get { return _productVersion; }
        }

        private static readonly string _edition;
        public static string Edition
        {
            get { return _edition; }
        }

        #endregion

        #region Helpers

        private static string GetProductName()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(ProductInfo).Assembly.Location);
            // An empty or missing product name falls back to the file description.
            if (string.IsNullOrEmpty(fileVersionInfo.ProductName))
            {
                return fileVersionInfo.FileDescription;
            }
            return fileVersionInfo.ProductName;
        }

        private static Version GetProductVersion()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(ProductInfo).Assembly.Location);
            // The build number is added only if the registry holds a BuildVersion that parses as
            // an integer. For example, product 5.2 with BuildVersion "1234" gives 5.2.1234, while
            // a missing or non-numeric value gives 5.2.
            if (TryGetBuildVersion(fileVersionInfo, out var buildVersion))
            {
                if (int.TryParse(buildVersion, out var build))
                {
                    return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart, build);
                }
            }

            return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
        }

        private static string GetEdition()
        {
            if (!TryGetEdition(FileVersionInfo.GetVersionInfo(typeof(ProductInfo).Assembly.Location), out var edition))
            {
                // No readable Edition value yields an empty string rather than null.
                return string.Empty;
            }
            return edition;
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
        /// Looks the value up under HKLM at Software\{company}\{product}\{major}.{minor}\Client.
        /// The major, minor, company and product parts come from the file version info, so a
        /// version 5.2 file reads from a key ending in 5.2\Client.
        /// </summary>
        private static bool TryGetRegistryValue(FileVersionInfo fileVersionInfo, string name, out string value)
        {
            var major = fileVersionInfo.ProductMajorPart;
            var minor = fileVersionInfo.ProductMinorPart;
            var company = fileVersionInfo.CompanyName;
            var product = fileVersionInfo.ProductName;

            var subKey64 = $"Software\\{company}\\{product}\\{major}.{minor}\\Client";
            var subKey32 = $"Software\\Wow6432Node\\{company}\\{product}\\{major}.{minor}\\Client";

            var keyRoot = Registry.LocalMachine;
            // The 64-bit path is tried first. The Wow6432Node path is tried only when that key
            // does not exist.
            using (var subKey = keyRoot.OpenSubKey(subKey64) ?? keyRoot.OpenSubKey(subKey32))
            {
                if (subKey != null)
                {
                    try
                    {
                        // If the named value is absent, GetValue returns null and ToString throws.
                        // The catch then falls through to return false with a null value.
                        value = subKey.GetValue(name).ToString();
                        return true;
                    }
                    catch(Exception )
                    {
                    }
                }
            }
            value = null;
            return false;
        }

        #endregion
    }
}
