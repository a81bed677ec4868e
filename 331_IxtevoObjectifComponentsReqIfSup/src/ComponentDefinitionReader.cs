/*
 * Loads the component definition from an XML file embedded in this assembly, and reports the
 * assembly version as the component version.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The resource name must match the embedded file's full manifest name; if it doesn't,
            // the stream is null and loading fails.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewsComponentDefinition.ComponentDefinition.xml"))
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
