/*
 * Supplies the component definition as XML parsed from a resource embedded in this assembly, and
 * reports this assembly's version as the component version.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded file's full manifest name; an unmatched name yields
            // a null stream, which XDocument.Load rejects.
            using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationComponentDefinition.ComponentDefinition.xml"))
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
