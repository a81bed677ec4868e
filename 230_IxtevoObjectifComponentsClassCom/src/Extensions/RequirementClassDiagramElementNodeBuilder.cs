/*
 * Lets a class diagram be dropped onto many kinds of diagram as a node. CanAddElementToDiagram
 * accepts only class diagram view models. BuildNode then creates a requirement class diagram node
 * at the drop position, bound to the dropped element's entity id. The two properties each name the
 * single entity type and stereotype this builder handles.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
	/// <summary>
	/// The class diagram window model is listed with "ChildReqClassDiagramNodes", while the other
	/// eight diagram models use "AdditionalNodes".
	/// </summary>
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ChildReqClassDiagramNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
	public class RequirementClassDiagramElementNodeBuilder : DiagramElementNodeBuilder<RequirementClassDiagramNodeViewModel>
	{
		public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
		{
			bool result = false;

         // Any other view model, including null, is rejected because the is test fails.
         if (elementViewModel is ClassDiagramViewModel)
			{
				result = true;
			}

			return result;
		}

		public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
		{
			// Repeats the type test, so a view model that CanAddElementToDiagram would reject
			// yields null instead of throwing.
			if (elementViewModel is ClassDiagramViewModel)
			{
				GraphNodeViewModel node = BuildRequirementClassDiagramNode(targetDiagramViewModel, elementViewModel);

				// Unlike the context builders, which leave NaN coordinates, this node takes the
				// caller's drop position, and its base properties are set after it.
				node.X = nodePositionX;
				node.Y = nodePositionY;
				SetNodeBaseProperties(node);

				return node;
			}
			return null;
		}

		private RequirementClassDiagramNodeViewModel BuildRequirementClassDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
		{
			RequirementClassDiagramNodeViewModel classDiagramNodeElement = new RequirementClassDiagramNodeViewModel();
			// Uses the same order as ClassDiagramNodeContextBuilder: initialise with the target
			// diagram's id, add the node to the diagram, then bind the temporary semantic element
			// and record the creation id, both taken from the dragged view model's EntityId.
			classDiagramNodeElement.InitNew(diagramViewModel.EntityId);
			AddNodeToDiagram(diagramViewModel, classDiagramNodeElement);
			classDiagramNodeElement.InitTempSemanticElement(dragViewModel.EntityId);
			classDiagramNodeElement.CreationSemanticElementId = dragViewModel.EntityId;

			return classDiagramNodeElement;
		}

		public override IEnumerable<string> VisibleSemanticEntityTypeNames
		{
			get
			{
				// Yields exactly one name, so the builder reports a single visible semantic entity
				// type, just as it reports a single stereotype below.
				yield return "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram";
			}
		}

		public override IEnumerable<string> SemanticStereotypeNames
		{
			get
			{
				yield return "ClassDiagram";
			}
		}
	}
}
