/*
 * Supplies the base reader with stereotype definitions parsed from an XML resource embedded in
 * this assembly.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
	public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase {
		public override XDocument GetStereotypeDefinitionDocument() {
			// The stream is closed as soon as parsing ends.
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StereotypeDefinition.xml")) {
				return XDocument.Load(stream);
			}
		}
	}
}
