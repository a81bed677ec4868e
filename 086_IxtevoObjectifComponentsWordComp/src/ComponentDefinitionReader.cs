/*
 * Supplies this component's definition XML from a resource embedded in the executing assembly, and
 * reports that assembly's version as the component version.
 */
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.WordComponent.WordComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded file's full manifest resource name, and the stream
            // is disposed once the document has been read.
            using (var resource = Assembly
                .GetExecutingAssembly()
                .GetManifestResourceStream(
                    "Ixtevo.Objectif.Components.WordComponent.WordComponentDefinition.ComponentDefinition.xml"))
                return XDocument.Load(resource);
        }

        public override string GetComponentVersion()
        {
            return Assembly
                .GetExecutingAssembly()
                .GetName()
                .Version.ToString();
        }
    }
}
