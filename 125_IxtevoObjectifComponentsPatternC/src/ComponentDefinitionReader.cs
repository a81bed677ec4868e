/*
 * Supplies the component definition as XML loaded from a resource embedded in this assembly, plus
 * the component version read from the assembly's own version number.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewsComponentDefinition {
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase {
        public override XDocument GetComponentDefinitionDocument() {
            // The resource name must match the embedded file's full name exactly; if it doesn't,
            // the stream is null and Load throws.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.PatternComponent.PatternViewsComponentDefinition.ComponentDefinition.xml")) {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion() {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
