/*
 * Loads the goal component's definition XML from a resource embedded in this assembly and reports
 * this assembly's version, overriding the reader base class.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalComponentDefinition
{

    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must exactly match the embedded resource's qualified name; otherwise the
            // stream is null and loading throws.
            using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.GoalComponent.GoalComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(resourceStream);
            }
        }

        public override string GetComponentVersion()
        {
            // Taken from assembly metadata, so it changes only with an assembly rebuild.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
