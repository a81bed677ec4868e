using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaDiagram
{
    /// <summary>
    /// This interface must be implemented by itself and by <see cref="DiagramElementNodeBuilder{TargetNodeViewModelType}" />
    /// for use within the UI.
    /// </summary>
    public interface IDiagramElementNodeBuilder : IViewModelExtension
    {
        /// <summary>
        /// The <see cref="GraphNodeViewModel"/> type that the extension produces.
        /// </summary>
        Type TargetNodeViewModelType { get; }

        /// <summary>
        /// The concrete subclass in the extension must provide a method to determine whether a <see cref="ViewModel"/> may be added onto
        /// the <paramref name="targetDiagramViewModel"/>.
        /// </summary>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> to add the <see cref="ViewModel"/> onto</param>
        /// <param name="elementViewModel"><see cref="ViewModel"/> to add into the diagram</param>
        /// <returns><c>true</c> if and only if the drop is accepted</returns>
        bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel);

        /// <summary>
        /// The concrete subclass in the extension must provide a method to create a concrete <see cref="GraphNodeViewModel" /> instance when the
        /// data has been added to the diagram. The instance may depend on the added data.
        /// </summary>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> containing the element</param>
        /// <param name="elementViewModel"><see cref="ViewModel"/> instance added to the diagram</param>
        /// <param name="nodePositionX">Position for newly created Node</param>
        /// <param name="nodePositionY">Position for newly created Node</param>
        /// <returns>Newly created diagram</returns>
        GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX,
                                     double nodePositionY);

        /// <summary>
        /// For this extension all semantic elements filter criteria must be defined.
        /// Only matched Semantic elements may be handled when adding to diagram.
        /// </summary>
        IEnumerable<string> SemanticStereotypeNames { get; }

        /// <summary>
        /// For this extension all semantic entity filter criteria must be defined.
        /// This filter criteria is optional. When null or empty this criteria is ignored.
        /// </summary>
        IEnumerable<string> VisibleSemanticEntityTypeNames { get; }
    }

    /// <summary>
    /// Base class for parameterized extension implementations of <see cref="IDiagramElementNodeBuilder"/>.
    /// You must apply the <see cref="AddNodeDiagramContextAttribute"/> attribute to the class for each type
    /// of <see cref="DiagramViewModel"/> that you want to support.
    /// </summary>
    /// <typeparam name="TargetNodeViewModelType">TargetNodeViewModelType.ViewDataType should be the same as
    /// (<typeparamref name="TargetNodeViewModelType"/>.EntityId.EntityTypeName
    /// <typeparamref name="TargetNodeViewModelType"/>.VisualSource.EntityId.EntityTypeName</typeparam>
    public abstract class DiagramElementNodeBuilder<TargetNodeViewModelType> : IDiagramElementNodeBuilder
        where TargetNodeViewModelType : GraphNodeViewModel
    {
        /// <inheritdoc />
        Type IDiagramElementNodeBuilder.TargetNodeViewModelType => typeof(TargetNodeViewModelType);

        /// <summary>
        /// The interface call is forwarded to the public abstract method with the same argument
        /// order.
        /// </summary>
        bool IDiagramElementNodeBuilder.CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
            => CanAddElementToDiagram(targetDiagramViewModel, elementViewModel);

        /// <summary>
        /// The interface parameters x and y are passed through as nodePositionX and nodePositionY.
        /// </summary>
        GraphNodeViewModel IDiagramElementNodeBuilder.BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double x,
                                                                double y)
            => BuildNode(targetDiagramViewModel, elementViewModel, x, y);


        /// <summary>
        /// Adds a <paramref name="newNode"/> instance to the <paramref name="diagram"/>.
        /// </summary>
        /// <param name="diagram"><see cref="DiagramViewModel"/> to add the node to</param>
        /// <param name="newNode">Node to add</param>
        protected void AddNodeToDiagram(DiagramViewModel diagram, TargetNodeViewModelType newNode)
        {
            // Both arguments are checked before the attribute lookup.
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }
            if (newNode == null)
            {
                throw new ArgumentNullException(nameof(newNode));
            }
            // The owner collection comes from the first AddNodeDiagramContextAttribute on this
            // builder's runtime type that names the diagram's exact type full name.
            var attribute =
                AddNodeDiagramContextAttribute.GetFromType(GetType()).FirstOrDefault(a => a.DiagramViewModelTypeFullName == diagram.GetType().FullName);

            // This value is null when the matching attribute came from the single-argument
            // constructor.
            var ownerCollectionName = attribute.OwnerCollectionName;
            diagram.AddNode(newNode, ownerCollectionName);
        }

        /// <summary>
        /// For this extension all semantic elements filter criteria must be defined.
        /// Only matched Semantic elements may be handled when adding to diagram.
        /// </summary>
        public abstract IEnumerable<string> SemanticStereotypeNames { get; }

        /// <summary>
        /// For this extension all semantic entity filter criteria must be defined.
        /// This filter criteria is optional. When null or empty this criteria is ignored.
        /// </summary>
        public abstract IEnumerable<string> VisibleSemanticEntityTypeNames { get; }

        /// <summary>
        /// This method is called whenever a new Node is about to be created by the <see cref="BuildNode" />
        /// method to overwrite Node base properties, like
        /// <see cref="GraphNodeViewModel.IsExpanded"/>, <see cref="GraphNodeViewModel.X"/>, <see cref="GraphNodeViewModel.Y"/>,
        /// <see cref="GraphNodeViewModel.Width"/> <see cref="GraphNodeViewModel.Height"/> or <see cref="GraphNodeViewModel.Resizable"/>.
        /// For complete controll, subclasses may override this method. This method does not handle <see cref="ViewModel.EntityId"/> nor
        /// <see cref="ViewModel.SemanticSource"/>!. Subclasses should handle these scenarios.
        /// </summary>
        /// <param name="newNode">New Node that is about to get
        /// some values overwritten</param>
        protected virtual void SetNodeBaseProperties(GraphNodeViewModel newNode)
        {
            // Nodes built here start collapsed unless an override changes this.
            newNode.IsExpanded = false;
        }

        /// <summary>
        /// The concrete subclass in the extension must provide a method to determine whether a <see cref="ViewModel"/> may be added onto
        /// the <paramref name="targetDiagramViewModel"/>.
        /// </summary>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> to add the <see cref="ViewModel"/> onto</param>
        /// <param name="elementViewModel"><see cref="ViewModel"/> to add into the diagram</param>
        /// <returns><c>true</c> if and only if the element may be added</returns>
        public abstract bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel);

        /// <summary>
        /// The concrete subclass in the extension must provide a method to create a concrete <see cref="GraphNodeViewModel" /> instance when the
        /// data has been added to the diagram. The instance may depend on the added data.
        /// </summary>
        /// <param name="targetDiagramViewModel"><see cref="DiagramViewModel"/> containing the element</param>
        /// <param name="elementViewModel"><see cref="ViewModel"/> instance added to the diagram</param>
        /// <param name="nodePositionX">Position for newly created Node</param>
        /// <param name="nodePositionY">Position for newly created Node</param>
        /// <returns>Newly created diagram</returns>
        public abstract GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX,
                                                     double nodePositionY);
    }

    /// <summary>
    /// A central service to obtain the information that is required to create Diagram elements when elements are dropped into a
    /// <see cref="DiagramViewModel"/>.
    /// </summary>
    public static class DiagramElementService
    {
        /// <summary>
        /// Retrieves a sequence of the <see cref="IDiagramElementNodeBuilder"/> extensions that are configured for a given
        /// <see cref="DiagramViewModel"/> subclass.
        /// </summary>
        /// <param name="diagramViewModel">Defines the <see cref="DiagramViewModel"/> subclass to search for</param>
        /// <returns>An enumeration of extensions</returns>
        public static IEnumerable<IDiagramElementNodeBuilder> GetDiagramElementNodeBuilders(DiagramViewModel diagramViewModel)
        {
            // Only extensions that implement IDiagramElementNodeBuilder are considered, and they
            // are filtered by the same node attribute used for droppables.
            var nodeDroppables = ExtensionService.GetViewModelExtensions().OfType<IDiagramElementNodeBuilder>();
            return nodeDroppables.Where(droppable =>
                                        {
                                            // The filter is lazy, so the attributes are re-read
                                            // each time the result is enumerated.
                                            var nodeAttributes = AddNodeDiagramContextAttribute.GetFromType(droppable.GetType());
                                            // The diagram is matched by exact runtime type full
                                            // name, and a builder without attributes is never
                                            // returned.
                                            return nodeAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModel.GetType().FullName);
                                        });
        }
    }
}
