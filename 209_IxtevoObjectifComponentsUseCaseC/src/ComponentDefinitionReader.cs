/*
 * Reads the component's definition XML from a resource embedded in the executing assembly, and
 * reports that assembly's version.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseComponentDefinition
{
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		public override XDocument GetComponentDefinitionDocument()
		{
			// The name must match the embedded resource exactly; otherwise the stream is null and
			// loading throws.
			using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseComponentDefinition.ComponentDefinition.xml"))
			{
				// Load reads the whole document before the using block disposes the stream.
				return XDocument.Load(manifestResourceStream);
			}
		}

		public override string GetComponentVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
