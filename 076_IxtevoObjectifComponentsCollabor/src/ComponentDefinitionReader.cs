/*
 * Loads the component definition from an XML resource embedded in this assembly and reports the
 * assembly version.
 */
using System;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // A resource name that does not match yields a null stream, so Load throws.
            using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewsComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
