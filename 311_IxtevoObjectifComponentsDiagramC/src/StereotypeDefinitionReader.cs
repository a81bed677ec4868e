/*
 * Loads the stereotype definition XML embedded in this assembly and hands it to the base reader as
 * a parsed XDocument.
 */
using Ixtevo.RiaFramework.RiaServices;
using System.Xml.Linq;
using System.IO;
using System.Reflection;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers
{
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        public override XDocument GetStereotypeDefinitionDocument()
        {
            // An unmatched resource name yields a null stream, so Load then throws.
            using (Stream stream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.StereotypeDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }
    }
}
