/*
 * Supplies the component's definition and version to the base reader: the definition is parsed
 * from an XML file embedded in this assembly, and the version comes from the assembly's metadata.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.VariationComponent.VariationComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {  
                using (Stream schemaStream = Assembly.GetExecutingAssembly()
                             .GetManifestResourceStream("Ixtevo.Objectif.Components.VariationComponent.VariationComponentDefinition.ComponentDefinition.xml"))
                {
                    // The document is fully parsed inside the using block, before the resource
                    // stream is disposed; if the resource name does not match, the stream is null
                    // and loading throws.
                    XDocument document = XDocument.Load(schemaStream);
                    return document;
                }
            }
        
        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

    }
}
