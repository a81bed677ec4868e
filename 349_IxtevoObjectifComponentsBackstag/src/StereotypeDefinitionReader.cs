/*
 * Loads the stereotype definition by parsing an XML resource embedded in the executing assembly.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        public override XDocument GetStereotypeDefinitionDocument()
        {
            // The resource name must match the embedded file exactly; if no resource has that
            // name, the stream is null and loading throws.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.StereotypeDefinition.xml"))
            {
                // The document is fully parsed before the stream is disposed.
                return XDocument.Load(stream);
            }
        }
    }
}
