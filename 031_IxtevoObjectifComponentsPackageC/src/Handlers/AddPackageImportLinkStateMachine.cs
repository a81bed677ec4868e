/*
 * Adds package-import links to a package diagram as a drag-to-connect state machine, and fills in
 * the package-specific steps of the edge-creation workflow that the base class drives. When the
 * user goes from one package to another, a plain edge is built and saved. When the user starts or
 * ends on an existing edge, that edge is turned into a shared part with unique branches. Every
 * path that persists something sets a wait cursor first, and in a finally block it clears the
 * temporary view models and restores the cursor.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "PackageImportLinks")]
	public class AddPackageImportLinkStateMachine : AddEdgeStateMachine<PackageImportLinkViewModel>
	{
		/// <summary>
		/// Builds a new import from the source package to the target package. It stores it on the
		/// temporary edge with all three labels shown, lets the routing strategy place those
		/// labels, and then saves.
		/// </summary>
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			var packageImport = new PackageImportLinkSingleSemanticViewModel();
			packageImport.InitNew(SourceNode.SemanticElementId);

			packageImport.PackageImportingPackageId = SourceNode.SemanticElementId;
			packageImport.ExportedPackageId = targetNode.SemanticElementId;
			packageImport.Kind = ImportKind.PACKAGE_IMPORT;
			packageImport.Name = "";

			TmpEdgeViewModel.SemanticElement = packageImport;
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;
			// Labels are laid out before Save so that the persisted edge already carries their
			// positions.
			ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			try
			{
                // The wait cursor is reset in finally, so a failing Save still restores the cursor
                // and drops the temporary edge.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (PackageImportLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Adds a branch that runs from the source node into an existing shared edge. The new
		/// import points at that edge's common node, so the source package imports the package the
		/// shared edge converges on.
		/// </summary>
		protected override void HandleSharedPartTowardsSourceNode()
		{
			var clickedSharedPart = ClickedEdgePart.Edge as PackageImportLinkViewModel;
			var tmpUniquePart = TmpUniquePartForNewRelationship as PackageImportLinkUniquePartViewModel;

			// commonNode is the package the shared edge is joined to, and it becomes the exported
			// side of the new branch.
			var commonNode = clickedSharedPart.GetCommonNode();
			tmpUniquePart.IsUniqueLabelVisible = true;
			tmpUniquePart.UniqueNodeId = SourceNode.EntityId;
			tmpUniquePart.PackageImport = new PackageImportLinkUniqueSemanticViewModel
			{
				PackageImportingPackageId = SourceNode.SemanticElementId,
				ExportedPackageId = commonNode.SemanticElementId,
				Kind = ImportKind.PACKAGE_IMPORT,
				StereoTypeId = ((PackageImportLinkUniquePartViewModel)clickedSharedPart.FirstEndPart).PackageImport.StereoTypeId
			};

			tmpUniquePart.PackageImport.InitNew(tmpUniquePart.PackageImport.PackageImportingPackageId);

			IList<ViewModel> filters; string methodName; GraphEdgePartViewModel tmpUniquePartForServiceCall;
			PrepareServiceCall(tmpUniquePart, clickedSharedPart, out filters, out methodName, out tmpUniquePartForServiceCall);

			try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (PackageImportLinkViewModel));
				// If the clicked edge is still a simple edge being split, the new unique part is
				// inserted at index 0 of UniqueImportParts and the method returns early. The
				// finally block still runs on that return. In every other case the edge model
				// service operation chosen by PrepareServiceCall is executed.
				if (Scenario == ScenarioKind.SplitSimpleEdge)
				{
					ViewModelService.InsertViewModelAndQueryResult<PackageImportLinkUniquePartViewModel>(ClickedEdgePart, tmpUniquePart, "UniqueImportParts", 0);
					return;
				}

				ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService", methodName, ClickedEdgePart, filters, new[] { tmpUniquePartForServiceCall });
			}
			finally
			{
				ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
			}
		}


		/// <summary>
		/// Mirrors HandleSharedPartTowardsSourceNode, but the branch ends at targetNode. The new
		/// import therefore exports the package the user released on, not the common node.
		/// </summary>
		protected override void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode)
		{
			var clickedSharedPart = ClickedEdgePart.Edge as PackageImportLinkViewModel;
			var tmpUniquePart = TmpUniquePartForNewRelationship as PackageImportLinkUniquePartViewModel;

			tmpUniquePart.IsUniqueLabelVisible = true;
			tmpUniquePart.UniqueNodeId = targetNode.EntityId;
			tmpUniquePart.PackageImport = new PackageImportLinkUniqueSemanticViewModel
			{
				PackageImportingPackageId = SourceNode.SemanticElementId,
				ExportedPackageId = targetNode.SemanticElementId,
				Kind = ImportKind.PACKAGE_IMPORT,
				StereoTypeId = ((PackageImportLinkUniquePartViewModel)clickedSharedPart.FirstEndPart).PackageImport.StereoTypeId
			};

			tmpUniquePart.PackageImport.InitNew(tmpUniquePart.PackageImport.PackageImportingPackageId);

			IList<ViewModel> filters; string methodName; GraphEdgePartViewModel tmpUniquePartForServiceCall;
			PrepareServiceCall(tmpUniquePart, clickedSharedPart, out filters, out methodName, out tmpUniquePartForServiceCall);

			try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (PackageImportLinkViewModel));
				if (Scenario == ScenarioKind.SplitSimpleEdge)
				{
					ViewModelService.InsertViewModelAndQueryResult<PackageImportLinkUniquePartViewModel>(ClickedEdgePart, tmpUniquePart, "UniqueImportParts", 0);
					return;
				}

				ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService", methodName, ClickedEdgePart, filters, new[] { tmpUniquePartForServiceCall });
			}
			finally
			{
				ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Splits a simple edge when a second import is drawn from the same source to a new target.
		/// The original import moves into an "old" unique part that keeps its entity identity, and
		/// the new import becomes a second unique part. The original edge then stops being a simple
		/// edge and becomes a shared part joined at the source node.
		/// </summary>
		protected override void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode)
		{
			var originalEdge = ClickedEdgePart.Edge as PackageImportLinkViewModel;
			var tmpUniquePartNew = TmpUniquePartForNewRelationship as PackageImportLinkUniquePartViewModel;
			var tmpUniquePartOld = TmpUniquePartForOldRelationship as PackageImportLinkUniquePartViewModel;

			tmpUniquePartNew.IsUniqueLabelVisible = true;
			tmpUniquePartNew.UniqueNodeId = targetNode.EntityId;
			tmpUniquePartNew.PackageImport = new PackageImportLinkUniqueSemanticViewModel
			{
				PackageImportingPackageId = SourceNode.SemanticElementId,
				ExportedPackageId = targetNode.SemanticElementId,
				Name = "",
				Kind =  ImportKind.PACKAGE_IMPORT,
				StereoTypeId = originalEdge.PackageImport.StereoTypeId
			};
			tmpUniquePartNew.PackageImport.InitNew(tmpUniquePartNew.PackageImport.PackageImportingPackageId);

			// The old import is rebuilt from the original edge's values, and Init reuses its
			// EntityId and OwnerEntityId. This keeps the existing relationship when the edge is
			// restructured instead of creating a new one.
			tmpUniquePartOld.PackageImport = new PackageImportLinkUniqueSemanticViewModel
			{
				Name = originalEdge.PackageImport.Name,
				ExportedPackageId = originalEdge.PackageImport.ExportedPackageId,
				PackageImportingPackageId = originalEdge.PackageImport.PackageImportingPackageId,
				StereoTypeId = originalEdge.PackageImport.StereoTypeId
			};
			tmpUniquePartOld.PackageImport.Init(originalEdge.PackageImport.EntityId, originalEdge.PackageImport.OwnerEntityId);
			tmpUniquePartOld.UniqueNodeId = originalEdge.TargetNodeId;
			tmpUniquePartOld.IsUniqueLabelVisible = originalEdge.IsTargetLabelVisible;
			// Label placement is carried over only when the target label was visible. Otherwise
			// the old part keeps its default label values.
			if (tmpUniquePartOld.IsUniqueLabelVisible)
			{
				tmpUniquePartOld.UniqueLabelAnchor = originalEdge.TargetLabelAnchor;
				tmpUniquePartOld.UniqueLabelX = originalEdge.TargetLabelX;
				tmpUniquePartOld.UniqueLabelY = originalEdge.TargetLabelY;
			}

			// The import is detached from the original edge because it now lives on
			// tmpUniquePartOld, and the edge is about to become a shared part.
			originalEdge.PackageImport = null;
			tmpUniquePartOld.UniqueNodeId = originalEdge.TargetNodeId;

			tmpUniquePartOld.UpdateLabelInfo(LabelType.Unique, originalEdge, LabelType.Target);

			// Both end node ids are cleared and only CommonNodeId is kept. For example, an edge
			// from package A to package B becomes a shared part with common node A, and its
			// branches reach B and the new target.
			originalEdge.CurrentEdgeJoinKind = EdgeJoinKind.TARGET_NODE_TO_EDGE_JOIN;
			originalEdge.CommonNodeId = SourceNode.EntityId;
			originalEdge.SourceNodeId = null;
			originalEdge.TargetNodeId = null;

			// The new branch's unique label is forced, and the shared part's edge label is not.
			ParentDiagram.RoutingStrategy.ForceLabelConstraints(tmpUniquePartNew, LabelType.Unique, true);
			ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Edge, false);

			try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (PackageImportLinkViewModel));
				ViewModelService.UpdateViewModelAndQueryResult(ClickedEdgePart, ClickedEdgePart);
			}
			finally
			{
				ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Does the same restructuring as SplitSimpleEdgeTowardsTargetNode, but for a new import
		/// that starts at another source and flows into the entered edge. The new import exports
		/// the same package as the original edge. The original edge's source-side label moves to
		/// the old part, and the original target becomes the common node.
		/// </summary>
		protected override void SplitSimpleEdgeTowardsSourceNode()
		{
			var originalEdge = EnteredEdgePart as PackageImportLinkViewModel;
			var tmpUniquePartNew = TmpUniquePartForNewRelationship as PackageImportLinkUniquePartViewModel;
			var tmpUniquePartOld = TmpUniquePartForOldRelationship as PackageImportLinkUniquePartViewModel;

			tmpUniquePartNew.IsUniqueLabelVisible = true;
			tmpUniquePartNew.UniqueNodeId = SourceNode.EntityId;
			tmpUniquePartNew.PackageImport = new PackageImportLinkUniqueSemanticViewModel
			{
				PackageImportingPackageId = SourceNode.SemanticElementId,
				ExportedPackageId = originalEdge.PackageImport.ExportedPackageId,
				Kind = ImportKind.PACKAGE_IMPORT,
				StereoTypeId = originalEdge.PackageImport.StereoTypeId
			};
			tmpUniquePartNew.PackageImport.InitNew(tmpUniquePartNew.PackageImport.PackageImportingPackageId);

			tmpUniquePartOld.PackageImport = new PackageImportLinkUniqueSemanticViewModel
			{
				Name = originalEdge.PackageImport.Name,
				ExportedPackageId = originalEdge.PackageImport.ExportedPackageId,
				PackageImportingPackageId = originalEdge.PackageImport.PackageImportingPackageId,
				StereoTypeId = originalEdge.PackageImport.StereoTypeId
			};
			tmpUniquePartOld.PackageImport.Init(originalEdge.PackageImport.EntityId, originalEdge.PackageImport.OwnerEntityId);
			tmpUniquePartOld.UniqueNodeId = originalEdge.SourceNodeId;
			tmpUniquePartOld.IsUniqueLabelVisible = originalEdge.IsSourceLabelVisible;
			if (tmpUniquePartOld.IsUniqueLabelVisible)
			{
				tmpUniquePartOld.UniqueLabelAnchor = originalEdge.SourceLabelAnchor;
				tmpUniquePartOld.UniqueLabelX = originalEdge.SourceLabelX;
				tmpUniquePartOld.UniqueLabelY = originalEdge.SourceLabelY;
			}

			originalEdge.PackageImport = null;
			tmpUniquePartOld.UniqueNodeId = originalEdge.SourceNodeId;
			tmpUniquePartOld.UpdateLabelInfo(LabelType.Unique, originalEdge, LabelType.Source);

			originalEdge.CurrentEdgeJoinKind = EdgeJoinKind.SOURCE_NODE_TO_EDGE_JOIN;
			// CommonNodeId is read from TargetNodeId before the next two lines null both end ids.
			originalEdge.CommonNodeId = originalEdge.TargetNodeId;
			originalEdge.SourceNodeId = null;
			originalEdge.TargetNodeId = null;

			ParentDiagram.RoutingStrategy.ForceLabelConstraints(tmpUniquePartNew, LabelType.Unique, true);
			ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Edge, false);

			try
			{
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (PackageImportLinkViewModel));
				ViewModelService.UpdateViewModelAndQueryResult(originalEdge, originalEdge);
			}
			finally
			{
				ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Accepts only nodes whose runtime type name is exactly PackageNodeViewModel. Because the
		/// type names are compared, a subclass instance returns false.
		/// </summary>
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			var sourceStateMachineType = sourceNode.GetType().FullName;

			var retVal = false;
			if (sourceStateMachineType == typeof(PackageNodeViewModel).FullName)
			{
				retVal = true;
			}

			return retVal;
		}

		/// <summary>
		/// The target must also be exactly a PackageNodeViewModel and must not represent the
		/// source's semantic element. For example, two diagram nodes showing the same package are
		/// rejected, so a package cannot import itself.
		/// </summary>
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			var targetStateMachineType = targetNode.GetType().FullName;

            var retVal = false;
			if (targetStateMachineType == typeof(PackageNodeViewModel).FullName)
			{
				retVal = true;
			}

			if (sourceNode.SemanticElementId == targetNode.SemanticElementId)
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Returns null when edgePart is not a PackageImportLinkSharedPartViewModel, so only import
		/// shared parts get a following shared part.
		/// </summary>
		protected override MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart)
		{
			MultiEdgeSharedPartViewModel retVal = null;
			var packageImportLinkSharedPart = edgePart as PackageImportLinkSharedPartViewModel;
			if (packageImportLinkSharedPart != null)
			{
				retVal = packageImportLinkSharedPart.CreateItemInFollowingImportSharedParts(true);
			}

			return retVal;
		}

		/// <summary>
		/// Returns null for any other shared-part type. Otherwise it appends a new unique import
		/// part to the shared part.
		/// </summary>
		protected override MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart)
		{
			MultiEdgeUniquePartViewModel retVal = null;
			var packageImportLinkSharedPart = edgePart as PackageImportLinkSharedPartViewModel;
			if (packageImportLinkSharedPart != null)
			{
				retVal = packageImportLinkSharedPart.CreateItemInUniqueImportParts(true);
			}
			return retVal;
		}

		/// <summary>
		/// The topmost shared part is created as temporary and attached to the edge before it is
		/// returned, so the caller and the edge refer to the same instance.
		/// </summary>
		protected override MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge)
		{
			var retVal = new PackageImportLinkSharedPartViewModel
			{
				IsTemporary = true
			};
			retVal.InitNew(edge.EntityId, edge);
			edge.TopmostSharedPart = retVal;
			return retVal;
		}

		/// <summary>
		/// Unique parts are removed from the unique list and shared parts from the following-shared
		/// list. Any other parent or child type is ignored without error.
		/// </summary>
		protected override void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove)
		{
			var packageImportLinkSharedPart = parentEdgePart as PackageImportLinkSharedPartViewModel;
			if (packageImportLinkSharedPart != null)
			{
				var uniquePart = partToRemove as PackageImportLinkUniquePartViewModel;
				if (uniquePart != null)
				{
					packageImportLinkSharedPart.RemoveItemFromUniqueImportParts(uniquePart);
				}
				else
				{
					var sharedPart = partToRemove as PackageImportLinkSharedPartViewModel;
					if (sharedPart != null)
					{
						packageImportLinkSharedPart.RemoveItemFromFollowingImportSharedParts(sharedPart);
					}
				}
			}
		}

		protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.ALL;

		/// <summary>
		/// Permission depends on access to create elements of the "Import" context stereotype in
		/// the workspace menu.
		/// </summary>
		public override bool HasRightToCreateSemanticElement()
		{
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("Import");
		}
    }
}
