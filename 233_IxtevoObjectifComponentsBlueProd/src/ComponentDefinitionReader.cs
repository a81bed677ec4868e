using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportComponentDefinition
{
	/// <summary>
	/// Class that provide component definitions to the component host.
	/// </summary>
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		/// <summary>
		/// Reads the component description from a file located in the assembly. 
		/// OBJECTIF client can get the component description from any location - there is no general rule but embedding seems to be sufficient.
		/// </summary>
		/// <returns> An xml document containing the component definition.</returns>
		public override XDocument GetComponentDefinitionDocument()
		{
			// The resource name must match the assembly's default namespace plus folder plus file
			// name exactly; otherwise GetManifestResourceStream returns null and XDocument.Load
			// throws. The stream is disposed once the whole document has been loaded.
			using (Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportComponentDefinition.ComponentDefinition.xml"))
				return XDocument.Load(xmlStream);
		}

		/// <summary>
		/// Gets the version of the component.
		/// </summary>
		/// <returns>The version of the component</returns>
		public override string GetComponentVersion()
		{
			// Reports the assembly's four-part version, so the value changes only when the
			// assembly version attribute changes.
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
