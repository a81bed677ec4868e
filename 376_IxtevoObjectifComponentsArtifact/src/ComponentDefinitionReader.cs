/*
 * Parses an XML component definition embedded in this assembly and reports the assembly's own
 * version as the component version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactComponentDefinition
{
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		public override XDocument GetComponentDefinitionDocument()
		{
			// The name must match the full manifest resource name exactly; otherwise the stream is
			// null and loading fails.
			using(Stream componentDefinitionStream = typeof(ComponentDefinitionReader).Assembly.GetManifestResourceStream(
				"Ixtevo.Objectif.Components.ArtifactComponent.ArtifactComponentDefinition.ComponentDefinition.xml"))
			{
				return XDocument.Load(componentDefinitionStream);
			}
		}

		public override string GetComponentVersion()
		{
			// The executing assembly is the one holding the embedded definition, so the reported
			// version matches that XML.
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
