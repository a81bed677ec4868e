/*
 * Loads the component definition XML embedded in the executing assembly and reports that
 * assembly's version as the component version.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The resource name must match exactly; if it doesn't, the stream is null and
            // XDocument.Load throws.
            using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(resourceStream);
            }
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
