using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using log4net;
using log4net.Core;
using log4net.Util;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
	/// <summary>
	///     Converts **CompanyName** to the company name from the build settings.
	/// </summary>
	public class CompanyNameConverter : PatternConverter
	{
		/// <summary>
		/// A log4net pattern converter that writes the company name from the build settings.
		/// </summary>
		protected override void Convert(TextWriter writer, object state)
		{
			var productName = MSBuild.SETTINGS.COMPANY_NAME;
			writer.Write(productName);
		}
	}

	/// <summary>
	///     Converts **ProductName** to the value from the AssemblyInfo (not the actual file version).
	/// </summary>
	public class ProductNameConverter : PatternConverter
	{
		/// <summary>
		/// Reads the file version info of this assembly on every log event that uses the pattern.
		/// </summary>
		protected override void Convert(TextWriter writer, object state)
		{
			var productName =
				FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly()
					.Location)
					.ProductName;
			writer.Write(productName);
		}
	}

	/// <summary>
	///     Converts **ReleaseVersion** to the value from the AssemblyInfo (not the actual file version).
	/// </summary>
	public class ReleaseVersionConverter : PatternConverter
	{
		protected override void Convert(TextWriter writer, object state)
		{
			var executingAssembly =
				FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly()
					.Location);

			string releaseVersion = $"{executingAssembly.ProductMajorPart}.{executingAssembly.ProductMinorPart}";

			writer.Write(releaseVersion);
		}
	}
}
