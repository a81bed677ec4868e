/*
 * Supplies the base reader with a component definition, loaded as XML from a resource embedded in
 * this assembly, and with the version of this assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name has to match the embedded resource's full manifest name; if it doesn't, the
            // stream comes back null and loading fails.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "Ixtevo.Objectif.Components.BackstageComponent.BackstageComponentDefinition.ComponentDefinition.xml"))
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
