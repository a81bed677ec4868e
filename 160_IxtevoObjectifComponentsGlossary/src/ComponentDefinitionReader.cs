/*
 * Loads the glossary views component definition as XML from a resource embedded in this assembly,
 * and reports the assembly's own version as the component version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewsComponentDefinition
{
	public class ComponentDefinitionReader : ComponentDefinitionReaderBase
	{
		/// <summary>
		/// The stream is disposed once XDocument.Load has read it in full; a resource name that
		/// matches nothing gives a null stream.
		/// </summary>
		public override XDocument GetComponentDefinitionDocument()
		{
			//Open stream from xml-resource of this project
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewsComponentDefinition.ComponentDefinition.xml"))
			//Read XDocument from xml-stream.
			{ return XDocument.Load(stream); }
		}

		public override string GetComponentVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}
}
