using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// This interface must be implemented by itself and by <see cref="DiagramNodeContextBuilder{NodeSemanticElementViewModelType}"/>
    /// for use within the UI.
    /// </summary>
    public interface IDiagramNodeContextBuilder : IViewModelExtension
    {
        /// <summary>
        /// The concrete subclass in the extension must provide a method to build a <see cref="Direction"/> instance ba matching a pre-defined
        /// Direction name which is supported by the extended element. Direction instances may depend on the Direction name.
        /// </summary>
        /// <param name="diagram">Diagram to get the direction setting from</param>
        /// <param name="directionName">Direction to build</param>
        /// <exception cref="ContextBuilderException">When directionName is not a supported by the <see cref="DiagramNodeContextBuilder{NodeSemanticElementViewModelType}"/>
        /// subclass that implements this method</exception>
        /// <returns>A Direction instance to create new <see cref="GraphNodeViewModel"/>s</returns>
        Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName);

        /// <summary>
        /// The concrete subclass in the extension must provide a method to return a concrete <see cref="GraphNodeViewModel"/> instance.
        /// The instance will be used to represent the <paramref name="semanticElementId"/> in the <paramref name="diagram"/>.
        /// The instance may depend on the <paramref name="semanticElementId"/>.
        /// </summary>
        /// <param name="diagram"><see cref="DiagramViewModel"/> that the <paramref name="semanticElementId"/> belongs to</param>
        /// <param name="semanticElementId">Contextual <see cref="SemanticElementViewData"/>'s <see cref="EntityId"/></param>
        /// <returns>A GraphNodeViewModel instance</returns>
        GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId);

        /// <summary>
        /// Returns the <see cref="Type.FullName"/> of the <see cref="ViewModelAttribute.ViewDataType"/> of the
        /// semantic element ViewModel type in a
        /// <see cref="DiagramNodeContextBuilder{NodeSemanticElementViewModelType}"/> subclass implementation.
        /// </summary>
        /// <returns>FullName of the diagram element's ViewDataType</returns>
        string GetNodeContextViewDataFullName();

        /// <summary>
        /// Returns true when <see cref="GetNodeContextViewDataFullName"/> supports a given
        /// <paramref name="contextElementViewDataFullName"/> in a
        /// <see cref="DiagramNodeContextBuilder{NodeSemanticElementViewModelType}"/> subclass implementation.
        /// </summary>
        /// <param name="contextElementViewDataFullName">FullName of a <see cref="SemanticElementViewData"/> implementation</param>
        /// <returns>true when the diagram element can be built in the context of the semantic element,
        /// false otherwise</returns>
        bool CanBuildContextNode(string contextElementViewDataFullName);
    }

    /// <summary>
    /// Base class for parameterized extension implementations of <see cref="IDiagramNodeContextBuilder" />.
    /// You must apply the <see cref="AddNodeDiagramContextAttribute"/> attribute to the class for each type
    /// of <see cref="DiagramViewModel"/> that you want to support.
    /// </summary>
    /// <typeparam name="NodeSemanticElementViewModelType">Type of <see cref="ViewModel"/>
    /// that represents the semantic part of a <see cref="GraphNodeViewModel"/></typeparam>
    public abstract class DiagramNodeContextBuilder<NodeSemanticElementViewModelType> : IDiagramNodeContextBuilder
        where NodeSemanticElementViewModelType : ViewModel
    {
        /// <inheritdoc />
        public abstract Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName);

        /// <inheritdoc />
        public abstract GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId);

        /// <inheritdoc />
        public virtual bool CanBuildContextNode(string contextElementViewDataFullName)
        {
            // A null name throws instead of being treated as unsupported.
            if (contextElementViewDataFullName == null)
            {
                throw new ArgumentNullException(nameof(contextElementViewDataFullName));
            }
            // Support is decided by exact equality with the ViewDataType full name taken from the
            // ViewModelAttribute of NodeSemanticElementViewModelType.
            return contextElementViewDataFullName ==
                   ViewModelAttribute.GetFromType(typeof(NodeSemanticElementViewModelType)).ViewDataType.FullName;
        }

        /// <inheritdoc />
        public virtual string GetNodeContextViewDataFullName()
        {
            // This returns the same name that CanBuildContextNode compares against, so the two
            // stay consistent unless one of them is overridden.
            return ViewModelAttribute.GetFromType(typeof(NodeSemanticElementViewModelType)).ViewDataType.FullName;
        }

        /// <summary>
        /// Adds a <paramref name="newNode"/> instance to the <paramref name="diagram"/>.
        /// The node will be appended to the collection that is specified by the <see cref="AddNodeDiagramContextAttribute.OwnerCollectionName"/>
        /// argument of the applied <see cref="AddNodeDiagramContextAttribute"/> for the extension class.
        /// </summary>
        /// <param name="diagram"><see cref="DiagramViewModel"/> to add the node to</param>
        /// <param name="newNode">Node to add</param>
        protected void AddNodeToDiagram(DiagramViewModel diagram, GraphNodeViewModel newNode)
        {
            // Both arguments are checked before the attribute is looked up.
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }
            if (newNode == null)
            {
                throw new ArgumentNullException(nameof(newNode));
            }
            // The lookup uses the runtime type of this builder and the diagram's exact type full
            // name. The first matching attribute supplies the collection name.
            var attribute =
                AddNodeDiagramContextAttribute.GetFromType(GetType()).FirstOrDefault(a => a.DiagramViewModelTypeFullName == diagram.GetType().FullName);
            // This value is null when the matching attribute was created with the single-argument
            // constructor.
            var ownerCollectionName = attribute.OwnerCollectionName;
            diagram.AddNode(newNode, ownerCollectionName);
        }
    }
}
