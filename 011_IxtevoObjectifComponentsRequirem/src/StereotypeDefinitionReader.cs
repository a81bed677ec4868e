/*
 * Supplies this component's stereotype definitions by loading an XML document embedded in the
 * assembly under a fixed manifest resource name.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using System.IO;
    using System.Reflection;
    using System.Xml.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase {
        
        public override XDocument GetStereotypeDefinitionDocument() {
            // XDocument.Load reads the whole stream, so the returned document still works after
            // the stream is disposed at the end of the using block.
            using (Stream assemblyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.StereotypeDefinition.xml")) {
                return XDocument.Load(assemblyStream);
            }
        }
    }
}
