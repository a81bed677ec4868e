/*
 * Loads the component definition XML from a resource embedded in this assembly, and reports this
 * assembly's version as the component version.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseComponentDefinition
{
    using Ixtevo.RiaFramework.RiaServices;
    using System.IO;
    using System.Reflection;
    using System.Xml.Linq;

    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded resource exactly; otherwise the stream is null and
            // XDocument.Load throws. The stream is disposed after Load has read it.
            using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseComponentDefinition.ComponentDefinition.xml"))
                return XDocument.Load(resource);
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
