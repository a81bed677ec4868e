
/*
 * Supplies context builders that put a related element onto a diagram as a new node: one for
 * requirements diagrams and one for class diagrams. Each builder answers which side a related node
 * goes on for a named direction. Each also creates the node, bound to the given semantic element
 * id and left without coordinates.
 */
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
	public class ClassDiagramNodeContextBuilder : DiagramNodeContextBuilder<RequirementClassDiagramNodeClassDiagramViewModel>
	{
		/// <summary>
		/// Ignores directionName, so every related node goes to the bottom, and unknown names never
		/// throw here, unlike ClassNodeContextBuilder.
		/// </summary>
		public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
		{
			return Direction.Bottom;
		}

		public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
		{
			// The node is initialised with the diagram's entity id and added to the diagram before
			// its temporary semantic element is set. CreationSemanticElementId then keeps the same
			// id.
			RequirementClassDiagramNodeViewModel creationNode = new RequirementClassDiagramNodeViewModel();
			creationNode.InitNew(diagram.EntityId);
			AddNodeToDiagram(diagram, creationNode);
			creationNode.InitTempSemanticElement(semanticElementId);
			creationNode.CreationSemanticElementId = semanticElementId;
			// NaN coordinates leave the position unset, in contrast to
			// RequirementClassDiagramElementNodeBuilder, which takes X and Y from its caller.
			creationNode.X = double.NaN;
			creationNode.Y = double.NaN;

			return creationNode;
		}
	}


   [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel")]
   public class ClassNodeContextBuilder : DiagramNodeContextBuilder<ClassNodeClassViewModel>
   {
      public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
      {
         // Opposite relation names land on opposite sides: "Clients" gives Left and "Servers"
         // gives Right, "SubTypes" gives Left and "SuperTypes" gives Right. Any other name throws
         // ContextBuilderException.
         switch (directionName)
         {
            case "SubTypes":
            case "ExtendingClasses":
            case "Clients":
            case "Parts":
            case "SecondClasses":
               return Direction.Left;
            case "Servers":
            case "SuperTypes":
            case "Containers":
            case "ExtendedClasses":
            case "FirstClasses":
               return Direction.Right;
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
      {
         // The cast throws InvalidCastException unless the diagram is a ClassDiagramWindowModel.
         // The diagram creates the node itself, and the new class view model is bound to the id
         // and marked query-only.
         ClassDiagramClassNodeViewModel contextClassNode = ((ClassDiagramWindowModel)diagram).CreateItemInClassNodes(true);
         contextClassNode.Class = new ClassNodeClassViewModel();
         contextClassNode.Class.Init(semanticElementId, null);
         contextClassNode.Class.IsQueryOnly = true;
         contextClassNode.X = double.NaN;
         contextClassNode.Y = double.NaN;

         return contextClassNode;
      }
   }

}
