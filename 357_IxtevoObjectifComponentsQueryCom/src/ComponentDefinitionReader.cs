/*
 * Supplies the query component's definition and version from the executing assembly: the
 * definition is parsed from an embedded XML resource, and the version is taken from the assembly
 * name.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryComponentDefinition
{
    using System;
    using System.Reflection;
    using System.Xml.Linq;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    ///     A reader for the QueryComponentDefinition
    /// </summary>
    public class ComponentDefinitionReader : ComponentDefinitionReaderBase
    {
        /// <summary>
        ///     Returns the embedded component definition
        /// </summary>
        /// <returns>The embedded component definition</returns>
        public override XDocument GetComponentDefinitionDocument()
        {
            // The manifest resource name must match exactly, or no stream is returned.
            const string resource =
                "Ixtevo.Objectif.Components.QueryComponent.QueryComponentDefinition.ComponentDefinition.xml";
            // The stream is disposed after XDocument.Load has read it fully, so the returned
            // document does not depend on it.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
            {
                return XDocument.Load(stream);
            }
        }

        public override string GetComponentVersion()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return version.ToString();
        }
    }
}
