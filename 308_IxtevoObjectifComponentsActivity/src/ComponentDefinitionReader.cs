/*
 * Reads the executing assembly to supply the component's version number and its definition XML,
 * which is loaded from an embedded manifest resource.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded file's full manifest name;
            // GetManifestResourceStream returns null when it doesn't, so Load then throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewsComponentDefinition.ComponentDefinition.xml"))
            {
                // Load reads the whole stream before the using block disposes it.
                return XDocument.Load(stream);
            }
        }
    }
}
