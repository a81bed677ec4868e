/*
 * Supplies this component's XML definition, loaded from a resource embedded in the executing
 * assembly, and reports that assembly's version as the component version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        #region IComponentDefinitionReader Members


        public override XDocument GetComponentDefinitionDocument()
        {
            // load the definition from the embedded resource
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineComponentDefinition.ComponentDefinition.xml"))
            {
                // XDocument.Load reads the whole stream before the using block disposes it, so the
                // returned document does not depend on the stream.
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            // The version is read from the same assembly that embeds the definition, so both
            // describe one build.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        #endregion
    }
}
