/*
 * Overrides a base reader to supply a component's definition XML, read from a resource embedded in
 * this assembly, and a component version taken from this assembly's version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // A name that matches no embedded resource gives a null stream, so the load below
            // fails.
            using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(manifestResourceStream);
            }
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
