/*
 * Supplies the base reader with a component definition parsed from an XML resource embedded in
 * this assembly, and reports this assembly's version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewsComponentDefinition
{
    public class ComponentDefinitionReader: ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            using (Stream stream =
                Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(
                        "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewsComponentDefinition.ComponentDefinition.xml"))
            {
                // Load reads the whole document before the using block disposes the stream.
                return XDocument.Load(stream);
            }
        }
        
        public override string GetComponentVersion()
        {
            // Reports the version of the assembly containing this class, not the caller's.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
