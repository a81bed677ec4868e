/*
 * Supplies the component definition as XML read from a resource embedded in this assembly, and
 * reports this assembly's version as the component version.
 */
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewsComponentDefinition
{
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		public override XDocument GetComponentDefinitionDocument()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			// The name must match the full manifest name of the embedded resource; if none
			// matches, the stream is null and loading fails.
			using (var manifestResourceStream = executingAssembly.GetManifestResourceStream("Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewsComponentDefinition.ComponentDefinition.xml"))
				return XDocument.Load(manifestResourceStream);
		}

		public override string GetComponentVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
