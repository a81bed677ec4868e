/*
 * Supplies the component's definition XML and version string by reading an embedded resource and
 * the executing assembly's metadata.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiComponentDefinition
{
using System.IO;
using System.Reflection;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaServices;

    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded resource exactly; otherwise the stream is null and
            // Load throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.RestApiComponent.RestApiComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
