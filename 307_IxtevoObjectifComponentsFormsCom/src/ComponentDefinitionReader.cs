/*
 * Loads a component definition XML document from a resource embedded in the executing assembly,
 * and reports that assembly's version as the component version.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The stream is disposed once loading ends; if no resource has exactly this name, the
            // stream is null and loading throws.
            using (Stream manifestResourceStream =
                Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream(
                        "Ixtevo.Objectif.Components.FormsComponent.FormsComponentDefinition.ComponentDefinition.xml"))
                return XDocument.Load(manifestResourceStream);
        }

        public override string GetComponentVersion()
        {
            // Yields a dotted string such as 1.2.0.0.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
