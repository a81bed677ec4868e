/*
 * After a system merge, semantic elements touched by inserted or updated lanes, lane node
 * references or selected semantic types are gathered and handed to BlockDiagramService, which
 * removes block diagram nodes lying inside invalid lanes. CanExecutePostSystemMergeOperation gates
 * the run on merge context and import type. ExecutePostSystemMergeOperation combines the changed
 * ids, and GetElementsToRemoveInvalidLaneNodes resolves each id by its type name. For lanes and
 * lane node references it defers to AddSemanticNodeElementIfAffectedByMoveToLanePackage, which
 * adds an element only when the diagram service reports the lane node as affected.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.PostImportServices
{
    public class DiagramElementsPostImportService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // The service never runs before the system merge, whatever the import type.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.BeforeSystemMerge)
            {
                return false;
            }
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.None:
                    // Not executed when user prepares the export file or when importing
                    // client files which are part of file the export in the root xmi.
                    return false;
                case ImportType.Project:
                    // Project imports run only when the project holds a variant.
                    return importContextBase.Configuration.IsVariantInProject;
                case ImportType.Model:
                    // Model imports run unless they are copies.
                    return !importContextBase.Configuration.IsCopyOperation;
                default:
                    // Any other import type, such as Package, always runs.
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Deleted ids are not considered; inserted and updated ids form one list.
            List<EntityId> changedEntityIds = new List<EntityId>();
            changedEntityIds.AddRange(insertedEntities);
            changedEntityIds.AddRange(updatedEntities);
            var elementsToRemoveInvalidLaneNodes = GetElementsToRemoveInvalidLaneNodes(session, changedEntityIds);
            BlockDiagramService.RemoveBlockDiagramNodesInsideInvalidLanes(session, elementsToRemoveInvalidLaneNodes);
        }

        private List<EntityComponent.Entities.IElement> GetElementsToRemoveInvalidLaneNodes(RiaSession session, IEnumerable<EntityId> insertedOrUpdatedEntityIds)
        {
            List<EntityComponent.Entities.IElement> updatedElements = new List<EntityComponent.Entities.IElement>();
            foreach (EntityId entityId in insertedOrUpdatedEntityIds)
            {
                // Entity kinds are recognised by comparing EntityTypeId with the wrapper type's
                // full name.
                if (entityId.EntityTypeId == typeof(BlockDiagramLane).FullName)
                {
                    BlockDiagramLane laneDiagramNode = EntityService.QueryEntity<BlockDiagramLane>(session, entityId);
                    // Lanes without a package are skipped; otherwise every node reference of the
                    // lane is checked.
                    if (laneDiagramNode != null && laneDiagramNode.Package != null)
                    {
                        foreach (BlockDiagramLaneNodeReference laneNodeReference in laneDiagramNode.LaneNodeReferences)
                        {
                            AddSemanticNodeElementIfAffectedByMoveToLanePackage(laneNodeReference, updatedElements);
                        }
                    }
                }
                else if (entityId.EntityTypeId == typeof(BlockDiagramLaneNodeReference).FullName)
                {
                    BlockDiagramLaneNodeReference laneNodeReference = EntityService.QueryEntity<BlockDiagramLaneNodeReference>(session, entityId);
                    // The same package requirement is applied through the reference's own lane.
                    if (laneNodeReference != null && laneNodeReference.BlockDiagramLane != null && laneNodeReference.BlockDiagramLane.Package != null)
                    {
                        AddSemanticNodeElementIfAffectedByMoveToLanePackage(laneNodeReference, updatedElements);
                    }
                }
                else if (BlockViewDatas.Constants.BlockDiagramConstants.SemanticTypeFullNamesToSynchronizeBlockLanePackage.Contains(entityId.EntityTypeId))
                {
                    var semanticElement = EntityService.QueryEntity<EntityComponent.Entities.IElement>(session, entityId);
                    if (semanticElement != null)
                    {
                        updatedElements.Add(semanticElement);
                    }
                }
            }
            // The same element can be reached through several ids, for example a lane and one of
            // its node references, so duplicates are dropped under the elements' default equality.
            return updatedElements.Distinct().ToList();
        }

        private void AddSemanticNodeElementIfAffectedByMoveToLanePackage(BlockDiagramLaneNodeReference laneNodeReference, List<EntityComponent.Entities.IElement> updatedElements)
        {
            // A null result means the node is unaffected, and nothing is added.
            var laneNode = BlockDiagramService.GetLaneNodeIfAffectedByMoveToLanePackage(laneNodeReference);
            if (laneNode != null && laneNode.SemanticElement != null)
            {
                updatedElements.Add(laneNode.SemanticElement);
            }
        }
    }
}
