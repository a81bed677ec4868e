/*
 * Loads the component definition from an XML file embedded in the assembly that holds this code,
 * and reports that assembly's version as a string.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The using block disposes the stream only after XDocument.Load has read the whole
            // resource.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                       "Ixtevo.Objectif.Components.CoreComponent.CoreComponentDefinition.ComponentDefinition.xml"))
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
