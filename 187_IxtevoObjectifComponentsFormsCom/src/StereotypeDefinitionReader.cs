/*
 * Gives the base reader its stereotype definition by parsing an XML resource embedded in the
 * executing assembly.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers
{
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        public override XDocument GetStereotypeDefinitionDocument()
        {
            using (Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.StereotypeDefinition.xml"))
            {
                // The document is fully read before the using block disposes the stream.
                return XDocument.Load(xmlStream);
            }
        }
    }
}
