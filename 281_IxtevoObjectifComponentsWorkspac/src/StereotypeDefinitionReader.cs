namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    using System.IO;
    using System.Reflection;
    using System.Xml.Linq;
    
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Provides reading of the stereotype definition file embedded in the assemblies containing generated entity wrappers.
    /// </summary>
    public class StereotypeDefinitionReader : Ixtevo.RiaFramework.RiaServices.StereotypeDefinitionReaderBase
    {
        /// <summary>
        /// Gets the stereotype definition document. The document must have the embedded definition resource coded as an XML Document by the name 'StereotypeDefinition.xml'.
        /// </summary>
        public override XDocument GetStereotypeDefinitionDocument()
        {
            // The executing assembly is the one containing this reader, so the resource has to be
            // embedded in this wrapper assembly.
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            // The name is the default namespace plus the file name; if the resource is missing,
            // the stream is null and Load throws.
            using (Stream stm = executingAssembly.GetManifestResourceStream("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.StereotypeDefinition.xml"))
            {
                return XDocument.Load(stm);               
            }
        }
    }
}
