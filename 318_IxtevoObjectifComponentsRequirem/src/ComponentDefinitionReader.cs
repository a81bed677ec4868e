/*
 * Supplies the requirement component's definition by loading an XML document embedded in the
 * running assembly, and reports that assembly's version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Reflection;
using System.Xml.Linq;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        private const string componentDefinitionKey = @"Ixtevo.Objectif.Components.RequirementComponent.RequirementComponentDefinition.ComponentDefinition.xml";

        public override XDocument GetComponentDefinitionDocument()
        {
            // The stream is disposed only after XDocument.Load has read it fully; if no resource
            // matches the key, the stream is null and Load throws.
            using (var componentDefinitionStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(componentDefinitionKey))
            {
                return XDocument.Load(componentDefinitionStream);
            }
        }

        public override string GetComponentVersion()
        {
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
