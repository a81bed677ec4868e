/*
 * Gives the base reader this component's XML definition, read from a resource embedded in the same
 * assembly, and that assembly's version as text.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            using (Stream stream = Assembly
                .GetExecutingAssembly()
                .GetManifestResourceStream("Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorComponentDefinition.ComponentDefinition.xml"))
            {
                // Load reads the whole stream before returning, so disposing it at the end of the
                // using block leaves the document intact.
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            // The assembly's four-part version becomes text such as 1.2.0.0.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
