/*
 * Picks the link file extension from the product name in the version resource of the entry
 * assembly, or of the executing assembly if there is no entry assembly. The name is read once in
 * the static constructor and reused by every later call.
 */
using System.Diagnostics;
using System.Reflection;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	public class LinkFileInfo
	{
		private static readonly string ProductName;
		public const string TMP_LINK_FILE_EXTENSION = ".tmp";

		static LinkFileInfo()
		{
			ProductName = GetProductFileVersionInfo().ProductName;
		}

		public static FileVersionInfo GetProductFileVersionInfo()
		{
			Assembly localAssembly = Assembly.GetEntryAssembly();
			if (localAssembly == null)
			{
				localAssembly = Assembly.GetExecutingAssembly();
			}
			return FileVersionInfo.GetVersionInfo(localAssembly.Location);
		}

		public static string GetFileExtension()
		{
			switch (ProductName)
			{
				case "in-STEP RED":
					return ".irl";
				case "objectiF RM":
					return ".rml";
				case "objectiF RPM":
					return ".rpml";
				case "objectiF BA":
					return ".obal";
				case "mTool":
					return ".mtLink";
				case "Productline":
					return ".PlLink";
				// Unknown products get the same extension as Productline.
				default:
					return ".PlLink";
			}
		}
	}
}
