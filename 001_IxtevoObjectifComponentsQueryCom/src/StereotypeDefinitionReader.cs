/*
 * Supplies the stereotype definitions as an XML document loaded from a resource embedded in this
 * assembly, overriding the base reader's document source.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    /// <summary>
    /// Stereotype definition reader.
    /// </summary>
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
	    public override XDocument GetStereotypeDefinitionDocument()
        {
            // The stream is disposed only after XDocument.Load has read it fully.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.StereotypeDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }
    }
}
