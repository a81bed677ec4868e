/*
 * Reads the product name, version and edition once, in the static constructor, from the assembly's
 * file version info and a Client key under HKLM. The build number and edition come from the
 * registry when present, otherwise the version has two parts and the edition is empty.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
	internal static class ProductInfo
	{
		private static readonly string _productName;
		private static readonly Version _productVersion;
		private static readonly string _edition;

		static ProductInfo()
		{
			_productName = GetProductName();
			_productVersion = GetProductVersion();
			_edition = GetEdition();
		}

		public static string ProductName => _productName;
		public static Version ProductVersion => _productVersion;
		public static string Edition => _edition;

		private static string GetProductName()
		{
			var fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(ProductInfo).Assembly.Location);
			// The product name falls back to FileDescription when ProductName is null or empty.
			if (string.IsNullOrEmpty(fileVersionInfo.ProductName))
			{
				return fileVersionInfo.FileDescription;
			}
			return fileVersionInfo.ProductName;
		}

		private static Version GetProductVersion()
		{
			var fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(ProductInfo).Assembly.Location);
			// For product version 4.1: BuildVersion "512" gives 4.1.512, while a missing key or a
			// value such as "abc" gives 4.1.
			if (TryGetBuildVersion(fileVersionInfo, out var buildVersion) && Int32.TryParse(buildVersion, out var build))
			{
				return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart, build);
			}
			return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
		}

		private static string GetEdition()
		{
			var fileVersionInfo = FileVersionInfo.GetVersionInfo(typeof(ProductInfo).Assembly.Location);
			return TryGetEdition(fileVersionInfo, out var edition) ? edition : string.Empty;
		}

		private static bool TryGetBuildVersion(FileVersionInfo fileVersionInfo, out string buildVersion)
		{
			return TryGetRegistryValue(fileVersionInfo, "BuildVersion", out buildVersion);
		}

		private static bool TryGetEdition(FileVersionInfo fileVersionInfo, out string edition)
		{
			return TryGetRegistryValue(fileVersionInfo, "Edition", out edition);
		}

		private static bool TryGetRegistryValue(FileVersionInfo fileVersionInfo, string name, out string value)
		{
			var major = fileVersionInfo.ProductMajorPart;
			var minor = fileVersionInfo.ProductMinorPart;
			var companyName = fileVersionInfo.CompanyName;
			var productName = fileVersionInfo.ProductName;
			// The key uses the raw ProductName, not the FileDescription fallback, for example
			// Software\Company\Product\4.1\Client. The Wow6432Node path is tried only when that
			// key is absent.
			var key = string.Format(@"Software\{0}\{1}\{2}.{3}\Client", companyName, productName, major, minor);
			var key2 = string.Format(@"Software\Wow6432Node\{0}\{1}\{2}.{3}\Client", companyName, productName, major, minor);
			var registryKey = Registry.LocalMachine.OpenSubKey(key) ?? Registry.LocalMachine.OpenSubKey(key2);
			if (registryKey == null)
			{
				value = null;
				return false;
			}
			bool result;
			try
			{
				// GetValue returns null for a missing name, so ToString throws and the catch
				// reports false.
				value = registryKey.GetValue(name).ToString();
				result = true;
			}
			catch (Exception)
			{
				value = null;
				result = false;
			}
			return result;
		}
	}
}
