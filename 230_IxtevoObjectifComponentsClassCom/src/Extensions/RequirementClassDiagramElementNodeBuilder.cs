using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
	[AddNodeDiagramContext(typeof(ClassDiagramWindowModel), "ChildReqClassDiagramNodes")]
	[AddNodeDiagramContext(typeof(PackageDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(RequirementsDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(BlockDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(UseCaseDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(ActivityDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(InternalBlockDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(SystemContextDiagramWindowModel), "AdditionalNodes")]
	[AddNodeDiagramContext(typeof(GoalDiagramWindowModel), "AdditionalNodes")]
	public class RequirementClassDiagramElementNodeBuilder : DiagramElementNodeBuilder<RequirementClassDiagramNodeViewModel>
	{
		public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
		{
			bool result = false;

         if (elementViewModel is ClassDiagramViewModel)
			{
				result = true;
			}

			return result;
		}

		public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
		{
			if (elementViewModel is ClassDiagramViewModel)
			{
				GraphNodeViewModel node = BuildRequirementClassDiagramNode(targetDiagramViewModel, elementViewModel);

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
