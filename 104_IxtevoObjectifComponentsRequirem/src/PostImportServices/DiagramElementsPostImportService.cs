/*
 * Cleans up requirement diagram nodes that sit inside lanes they no longer belong to once an
 * import has been merged into the system. A gate method decides, from the merge context and import
 * type, whether the cleanup runs at all. When it does, the inserted and updated entity ids are
 * combined and sorted by entity type, then turned into a de-duplicated list of semantic elements.
 * That list goes to RequirementsDiagramService, which removes the nodes found in invalid lanes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.Constants;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.PostImportServices
{
    /// <summary>
    /// Ensures that semantically correct diagram layout objects are created for diagram semantic elements after an import.
    /// </summary>
    public class DiagramElementsPostImportService : PostImportServiceBase
    {
        /// <inheritdoc/>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // An import merged as a new variant never triggers the lane cleanup, whatever the
            // import type.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.AsNewVariant)
            {
                return false;
            }
            switch (importContextBase.Configuration.ImportType)
            {
                // Full project imports are excluded outright.
                case ImportType.FullProject:
                    return false;
                // Variation group imports qualify only when the variant is in the project.
                case ImportType.VariationGroup:
                    return importContextBase.Configuration.IsVariantInProject;
                // Selected-element imports qualify unless they are a copy operation.
                case ImportType.SelectedElements:
                    return !importContextBase.Configuration.IsCopyOperation;
                case ImportType.Variant:
                // Variant, NewProject and any import type not listed above fall through to true.
                case ImportType.NewProject:
                default:
                    return true;
            }
        }

        /// <inheritdoc/>
        public override void ExecutePostSystemMergeOperation(RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Inserted and updated ids are handled alike, while deleted ids are ignored, since
            // deleted entities have no lane placement left to check.
            List<EntityId> insertedOrUpdatedEntityIds = new List<EntityId>();
            insertedOrUpdatedEntityIds.AddRange(insertedEntities);
            insertedOrUpdatedEntityIds.AddRange(updatedEntities);
            // Collecting first and removing second keeps the removal call to a single pass over
            // the affected elements.
            List<IElement> elementsToRemoveInvalidLaneNodes = GetElementsToRemoveInvalidLaneNodes(session, insertedOrUpdatedEntityIds);
            RequirementsDiagramService.RemoveRequirementDiagramNodesInsideInvalidLanes(session, elementsToRemoveInvalidLaneNodes);
        }

        /// <summary>
        /// Gets the elements to remove invalid lane nodes based on the insertedOrUpdatedEntityIds.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="insertedOrUpdatedEntityIds">The list of inserted or updated entity IDs.</param>
        /// <returns>A list of elements to remove invalid lane nodes.</returns>
        private List<IElement> GetElementsToRemoveInvalidLaneNodes(RiaSession session, IEnumerable<EntityId> insertedOrUpdatedEntityIds)
        {
            // Entity ids are matched by comparing EntityTypeId with a CLR full type name, so each
            // id lands in at most one of the three branches below.
            List<IElement> updatedElements = new List<IElement>();
            foreach (EntityId updatedEntityId in insertedOrUpdatedEntityIds)
            {
                if (updatedEntityId.EntityTypeId == typeof(RequirementsDiagramLane).FullName)
                {
                    RequirementsDiagramLane requirementsDiagramLane = session.QueryEntity<RequirementsDiagramLane>(updatedEntityId);
                    // A lane without a package is skipped because the package-based checks cannot
                    // apply to it.
                    if (requirementsDiagramLane != null && requirementsDiagramLane.Package != null)
                    {
                        // A changed lane can affect every node referenced in it, so each of its
                        // node references is checked.
                        foreach (RequirementsDiagramLaneNodeReference requirementsDiagramLaneNodeReference in requirementsDiagramLane.LaneNodeReferences)
                        {
                            AddSemanticNodeElementIfAffectedByMoveToLanePackage(requirementsDiagramLaneNodeReference, updatedElements);
                        }
                    }
                }
                else if (updatedEntityId.EntityTypeId == typeof(RequirementsDiagramLaneNodeReference).FullName)
                {
                    RequirementsDiagramLaneNodeReference requirementsDiagramLaneNodeReference = session.QueryEntity<RequirementsDiagramLaneNodeReference>(updatedEntityId);
                    // A single changed node reference is checked only when it resolves to a lane
                    // that has a package.
                    if (requirementsDiagramLaneNodeReference != null && requirementsDiagramLaneNodeReference.RequirementsDiagramLane != null && requirementsDiagramLaneNodeReference.RequirementsDiagramLane.Package != null)
                    {
                        AddSemanticNodeElementIfAffectedByMoveToLanePackage(requirementsDiagramLaneNodeReference, updatedElements);
                    }
                }
                else if (RequirementsDiagramConstants.SemanticTypeFullNamesToSynchronizeRequirementLanePackage.Contains(updatedEntityId.EntityTypeId))
                {
                    IElement semanticNode = session.QueryEntity<IElement>(updatedEntityId);
                    if (semanticNode != null)
                    {
                        updatedElements.Add(semanticNode);
                    }
                }
            }

            // The same element can be reached more than once, for example through an updated lane
            // and through one of its updated references, so duplicates are dropped with the
            // default equality.
            return updatedElements.Distinct().ToList();
        }

        /// <summary>
        /// Adds the semantic node element to the list of updated elements if the semantic node is affected by the move to lane package.
        /// </summary>
        /// <param name="laneNodeReference">The lane node reference.</param>
        /// <param name="updatedElements">The list of updated elements.</param>
        private void AddSemanticNodeElementIfAffectedByMoveToLanePackage(RequirementsDiagramLaneNodeReference laneNodeReference, List<IElement> updatedElements)
        {
            // The service returns null when the referenced node is not affected by the move to the
            // lane package, so nothing is added in that case.
            IAbstractDiagramNode laneNode = RequirementsDiagramService.GetLaneNodeIfAffectedByMoveToLanePackage(laneNodeReference);
            if (laneNode != null && laneNode.SemanticElement != null)
            {
                updatedElements.Add(laneNode.SemanticElement);
            }
        }
    }
}
