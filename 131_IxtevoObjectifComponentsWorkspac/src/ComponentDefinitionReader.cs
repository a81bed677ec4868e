/*
 * Loads the component definition as XML from a resource embedded in the executing assembly, and
 * reports that assembly's version as the component version.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceComponentDefinition
{
    using System.IO;
    using System.Reflection;
    using System.Xml.Linq;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// A component-definition-reader used to read the component-definition-document for WorkspaceComponent-definitions.
    /// </summary>
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        /// <inheritdoc />
        public override XDocument GetComponentDefinitionDocument()
        {
            // GetManifestResourceStream returns null when no resource has this exact manifest
            // name.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceComponentDefinition.ComponentDefinition.xml"))
            {
                // Load reads the whole stream before the using block disposes it.
                return XDocument.Load(stream);
            }
        }

        /// <inheritdoc />
        public override string GetComponentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
