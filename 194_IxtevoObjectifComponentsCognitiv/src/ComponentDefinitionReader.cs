/*
 * Loads a component definition XML embedded in this assembly and reports the assembly's version,
 * supplying both through overrides of the base reader.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The resource name must match the embedded file's full logical name, or no stream is
            // found and loading fails.
            using (Stream resource = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesComponentDefinition.ComponentDefinition.xml"))            
            {
                return XDocument.Load(resource);
            }
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
