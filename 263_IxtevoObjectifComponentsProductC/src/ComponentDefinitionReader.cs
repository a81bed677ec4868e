/*
 * Parses the component definition from an XML file embedded in this assembly and reports the
 * assembly's version as the component version.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewsComponentDefinition
{
    public class ComponentDefinitionReader : Ixtevo.RiaFramework.RiaServices.ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            string resourceName = "Ixtevo.Objectif.Components.ProductComponent.ProductViewsComponentDefinition.ComponentDefinition.xml";
            // Load the resource as a stream
            var assembly = Assembly.GetExecutingAssembly();
            // XDocument.Load reads the whole document before the stream is disposed; a name
            // matching no embedded resource gives a null stream and loading throws.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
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
