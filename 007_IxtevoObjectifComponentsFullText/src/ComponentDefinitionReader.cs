/*
 * Supplies the base reader with this component's definition, parsed from an XML resource embedded
 * in the executing assembly, and with its version, taken from that assembly's version number.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewsComponentDefinition
{
    using System;
    using System.Reflection;
    using System.Xml.Linq;
    using Ixtevo.RiaFramework.RiaServices;

    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // XDocument.Load reads the whole stream before returning, so disposing the stream
            // afterwards leaves the returned document intact.
            using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewsComponentDefinition.ComponentDefinition.xml"))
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
