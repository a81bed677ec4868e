/*
 * Loads a component definition from an XML file embedded in the executing assembly and reports
 * that assembly's version as the component version.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        public override XDocument GetComponentDefinitionDocument()
        {
            // The resource name must exactly match the embedded file's full namespace-qualified
            // name, or no stream is found.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ReportingComponent.ReportingViewsComponentDefinition.ComponentDefinition.xml"))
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
