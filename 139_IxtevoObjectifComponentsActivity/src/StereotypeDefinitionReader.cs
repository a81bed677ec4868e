/*
 * Reads the stereotype definitions from an XML resource embedded in the executing assembly and
 * returns them as an XDocument.
 */
using System.Reflection;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	public class StereotypeDefinitionReader : Ixtevo.RiaFramework.RiaServices.StereotypeDefinitionReaderBase
	{
		public override System.Xml.Linq.XDocument GetStereotypeDefinitionDocument()
		{
			// The resource name must match the embedded file exactly, because a missing resource
			// yields a null stream that XDocument.Load rejects.
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.StereotypeDefinition.xml"))
			{
				return System.Xml.Linq.XDocument.Load(stream);
			}
		}
	}
}
