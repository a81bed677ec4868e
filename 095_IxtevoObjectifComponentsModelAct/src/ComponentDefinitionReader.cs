/*
 * Loads an XML component definition embedded as a manifest resource in the running assembly, and
 * reports that assembly's version number as the component version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityComponentDefinition
{
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		public override XDocument GetComponentDefinitionDocument()
		{
			XDocument result;
			// The name must match the embedded resource's full manifest name exactly; otherwise
			// the stream is null and XDocument.Load throws.
			using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityComponentDefinition.ComponentDefinition.xml"))
			{
				result = XDocument.Load(stream);
			}
			return result;
		}

		public override string GetComponentVersion()
		{
			return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
