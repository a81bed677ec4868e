/*
 * Loads the XML document embedded as a manifest resource in the executing assembly and returns it
 * parsed, disposing the resource stream afterwards.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	public class IndexDefinitionReader
	{
		public XDocument GetIndexDefinitionDocument()
		{
			using (Stream indexDefinitions = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.EntityComponent.Entities.IndexDefinition.xml"))
			{
				return XDocument.Load(indexDefinitions);
			}
		}
	}
}
