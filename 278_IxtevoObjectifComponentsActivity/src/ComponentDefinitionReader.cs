/*
 * Overrides the base reader's two members to supply a component definition parsed from XML
 * embedded in this assembly, and this assembly's version string.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewsComponentDefinition
{
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        #region Public Methods
        public override XDocument GetComponentDefinitionDocument()
        {
            // The name must match the embedded resource's full manifest name exactly, or the
            // stream comes back null and loading fails.
            using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewsComponentDefinition.ComponentDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        #endregion
    }
}
