/*
 * Serves a component definition read from an XML resource embedded in this assembly, and reports
 * this assembly's version as the component version.
 */
namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserComponentDefinition
{
    using System.Reflection;
    using System.Xml.Linq;

    /// <inheritdoc />
    public class ComponentDefinitionReader : Ixtevo.RiaFramework.RiaServices.ComponentDefinitionReaderBase
    {
        /// <inheritdoc />
        public override XDocument GetComponentDefinitionDocument()
        {
            // The full manifest name, including namespace prefix, must match the embedded resource
            // exactly, or no stream is found.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserComponentDefinition.ComponentDefinition.xml"))
            {
                // The document is fully parsed before the stream is disposed.
                return XDocument.Load(stream);
            }
        }

        /// <inheritdoc />
        public override string GetComponentVersion()
        {
            // The version comes from the executing assembly itself.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
