using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// A central service to obtain the extensions that know how to build diagram elements from context.
    /// </summary>
    public static class DiagramContextService
    {
        /// <summary>
        /// Retrieves a sequence of the <see cref="IDiagramNodeContextBuilder"/> extensions that are configured for a given
        /// <see cref="DiagramViewModel"/> subclass.
        /// </summary>
        /// <param name="diagramViewModel">Defines the <see cref="DiagramViewModel"/> subclass to search for</param>
        /// <returns>An enumeration of extensions</returns>
        public static IEnumerable<IDiagramNodeContextBuilder> GetDiagramNodeContextBuilders(DiagramViewModel diagramViewModel)
        {
            // Where is lazy, so the extensions are read and filtered each time the result is
            // enumerated, not when this method returns.
            var builders = ExtensionService.GetViewModelExtensions().OfType<IDiagramNodeContextBuilder>().Where(d =>
            {
                // The attributes are read from the builder's runtime type without inheritance, so
                // every concrete builder needs its own AddNodeDiagramContextAttribute.
                var nodeAttributes = AddNodeDiagramContextAttribute.GetFromType(d.GetType());
                // The diagram must match a configured type full name exactly. Subclasses of a
                // configured diagram type do not match.
                return nodeAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModel.GetType().FullName);
            });
            // The result is returned unmaterialized, and the lambda captures diagramViewModel.
            return builders;
        }

        /// <summary>
        /// Retrieves a sequence of the <see cref="IDiagramEdgeContextBuilder"/> extensions that are configured for a given
        /// <see cref="DiagramViewModel"/> subclass.
        /// </summary>
        /// <param name="diagramViewModel">Defines the <see cref="DiagramViewModel"/> subclass to search for</param>
        /// <returns>An enumeration of extensions</returns>
        public static IEnumerable<IDiagramEdgeContextBuilder> GetDiagramEdgeBuilders(DiagramViewModel diagramViewModel)
        {
            // Edge builders are filtered by AddEdgeDiagramContextAttribute, not by the node
            // attribute.
            return ExtensionService.GetViewModelExtensions().OfType<IDiagramEdgeContextBuilder>().Where(d =>
            {
                // Attributes are read without inheritance from the builder's runtime type.
                var edgesAttributes = AddEdgeDiagramContextAttribute.GetFromType(d.GetType());
                // A builder with no matching attribute is excluded, and the diagram type is
                // compared by exact full name.
                return edgesAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModel.GetType().FullName);
            });
        }
    }

    /// <summary>
    /// Exception that is thrown for configuration problems of <see cref="IDiagramNodeContextBuilder"/> and
    /// <see cref="IDiagramEdgeContextBuilder"/> implementations.
    /// </summary>
    public class ContextBuilderException : System.Exception
    {
        /// <summary>
        /// Instantiates with an error <paramref name="message"/>.
        /// </summary>
        /// <param name="message">Description of the configuration problem</param>
        public ContextBuilderException(string message) : base(message)
        {
        }
    }
}
