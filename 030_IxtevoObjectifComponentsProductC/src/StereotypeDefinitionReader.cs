/*
 * Supplies the stereotype definition by loading an XML resource embedded in the executing assembly
 * into an XDocument.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Reflection;
using System.Xml.Linq;
using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
	public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
	{
		public override XDocument GetStereotypeDefinitionDocument()
		{
			// If no resource has this exact name, the stream is null and XDocument.Load throws;
			// the stream is closed once loading ends.
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.StereotypeDefinition.xml"))
				return XDocument.Load(stream);
		}
	}
}
