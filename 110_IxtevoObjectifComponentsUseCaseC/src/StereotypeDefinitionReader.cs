/*
 * Supplies the stereotype definitions by loading an XML resource embedded in this assembly into an
 * XDocument, and disposes the stream once loading finishes. If no resource has that name, the
 * stream is null and loading throws.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        public override XDocument GetStereotypeDefinitionDocument()
        {
            using (Stream manifestResourceStream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.StereotypeDefinition.xml"))
            {
                return XDocument.Load(manifestResourceStream);
            }
        }
    }
}
