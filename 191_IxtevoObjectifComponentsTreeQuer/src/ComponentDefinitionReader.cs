/*
 * Reports this component's version and definition, both taken from the executing assembly: the
 * version from its assembly name, the definition from an embedded XML resource.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Reflection;

using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public override XDocument GetComponentDefinitionDocument()
        {
            // GetManifestResourceStream returns null when no resource has this exact name, so
            // XDocument.Load then fails.
            using (Stream stream1 = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewsComponentDefinition.ComponentDefinition.xml"))
            {
                // Load reads the whole stream before the using block disposes it, so the returned
                // document does not depend on the stream.
                return XDocument.Load(stream1);
            }
        }

    }
}
