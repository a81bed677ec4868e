using System.Reflection;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using MsIO = System.IO;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	/// <summary>
	/// Implementation of the StereotypeDefinitionReaderBase.
	/// </summary>
	public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
	{
		/// <summary>
		/// Get the XDocument which contains all Stereotype related information.
		/// </summary>
		/// <returns>Stereotype specific XDocument.</returns>
		public override XDocument GetStereotypeDefinitionDocument()
		{
			// The resource name must match the embedded resource's namespace and file name; if it
			// is not found the stream is null and loading fails.
			using (MsIO::Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.StereotypeDefinition.xml"))
			{
				return XDocument.Load(stream);
			}
		}
	}
}
