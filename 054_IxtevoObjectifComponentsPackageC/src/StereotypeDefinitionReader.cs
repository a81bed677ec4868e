/*
 * Supplies this component's stereotype definitions as an XDocument, parsed from an XML file
 * embedded in the executing assembly.
 */
using System.IO;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        public override XDocument GetStereotypeDefinitionDocument()
        {
            // The resource name must match the embedded file's manifest name; the using block
            // closes the stream once XDocument.Load has read it.
            using (Stream stereotypeDefinitionStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.StereotypeDefinition.xml"))
            {
                return XDocument.Load(stereotypeDefinitionStream);
            }
        }
    }
}
