/*
 * Supplies the component definition as an XML document loaded from a resource embedded in the
 * executing assembly, and reports that assembly's version.
 */
using System;
using System.IO;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassComponentDefinition
{
    /// <summary>
    /// Reads component definition information (embedded into the assembly file)
    /// </summary>
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded file's full manifest resource name, or the stream
            // is null; Load reads it fully before disposal.
            using (Stream componentDefinition = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ClassComponent.ClassComponentDefinition.ComponentDefinition.xml"))
            {
                XDocument doc = XDocument.Load(componentDefinition);
                return doc;
            }
        }
        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
