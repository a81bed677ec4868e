/*
 * Maps a PlannedSystemNode, which links a SystemContextDiagram to a PlannedSystem, to and from
 * PlannedSystemNodeDialogData, and creates new nodes. Reading copies the node's position, size and
 * z-order, and embeds the linked PlannedSystem's own dialog data, queried one level shallower and
 * given the grand-child counts fetched at depth 1. Writing first compares entity versions for
 * multi-user conflicts, then sets a fixed name and stereotype and resolves the owner from
 * OwnerEntityId. It then inserts, relinks or updates the embedded PlannedSystem and saves the
 * node.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {

    /// <summary> Implements the service for viewing data objects. </summary>
    public class PlannedSystemNodeDialogDataService : EntityViewDataServiceBase<PlannedSystemNodeDialogData, PlannedSystemNode> {

        #region EntityViewDataServiceBase<PlannedSystemNode>

        protected override void CopyFromEntity(RiaSession session, PlannedSystemNodeDialogData resultViewData, object parentEntity, PlannedSystemNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            int descendantDepth = Math.Max(0, depth - 1);
            // descendantParent starts as parentEntity but is replaced by the owning package or
            // pattern, and that is the parent a new embedded PlannedSystem is initialized under.
            object descendantParent = parentEntity;

            if (parentEntity != null) {
                // parentEntity must be an AbstractDomainEntityWrapper around an IElement whose
                // Owner is an IPackage or a Pattern, two of the parent kinds
                // PlannedSystemDialogDataService.CreateEntity accepts; any other owner throws
                // below.
                var ownerEntity = ((Entities.IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
                var packageEntity = ownerEntity as Entities.IPackage;
                var patternEntity = ownerEntity as Entities.Pattern;
                if (packageEntity != null) {
                    descendantParent = packageEntity;
                } else if (patternEntity != null) {
                    descendantParent = patternEntity;
                } else {
                    throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                }
            }

            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                // Outside depth 1, grandChildCounts stays null and is passed on as null.
                if (depth == 1) {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.PlannedSystem != null) {
                    // The embedded dialog is queried at descendantDepth; for example, depth 2
                    // gives 1 and depth 1 gives 0.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PlannedSystemDialogData>(session, sourceEntity.PlannedSystem, descendantDepth, filter, grandChildCounts);
                }
                // The owner id is the diagram's id; without a diagram, OwnerEntityId is left as it
                // was.
                if (sourceEntity.SystemContextDiagram != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else {
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // For a new node, an empty PlannedSystem dialog is initialized under the owning
                // package or pattern, so a later insert can create it there.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PlannedSystemDialogData>(session, descendantParent, descendantDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PlannedSystemNode targetEntity, PlannedSystemNodeDialogData sourceViewData) {
            // If the stored version differs from the version the view data was read at, the write
            // stops before any field is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // The name is always cleared and the stereotype is always set to the global one named
            // "PlannedSystemNode", whatever the view data holds.
            targetEntity.Instance.Name = string.Empty;
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("PlannedSystemNode");
            // OwnerEntityId is resolved to a wrapped entity, and that entity's inner IElement
            // becomes the node's owner.
            targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as AbstractDomainEntityWrapper).GetInstance() as Entities.IElement;
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // There are three cases: null unlinks the PlannedSystem; a transient one is inserted
            // through the factory and then linked by its new id; an existing one is relinked if
            // needed and then updated.
            if (sourceViewData.SemanticElement == null) {
                targetEntity.PlannedSystem = null;
            } else if (sourceViewData.SemanticElement.IsTransient){
                var descendantEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.PlannedSystem = EntityService.QueryEntity<PlannedSystem>(session, descendantEntityId);
            }else {
                // The entity is reloaded only when nothing is linked or the ids differ; for
                // example, view data id 42 against a linked id 42 skips straight to the update.
                if (targetEntity.PlannedSystem == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PlannedSystem)) {
                    targetEntity.PlannedSystem = EntityService.QueryEntity<PlannedSystem>(session, sourceViewData.SemanticElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The node is saved only after the link is settled, so it refers to the inserted or
            // relinked PlannedSystem.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A SystemContextDiagram parent is tested first, then IElement; a wrapper is unwrapped and
        /// the method recurses, and any other non-null type yields null.
        /// </summary>
        protected override PlannedSystemNode CreateEntity(RiaSession session, object parentEntity) {
            PlannedSystemNode ret = null;

            if (parentEntity is SystemContextDiagram) {
                var parentEntity2 = (SystemContextDiagram)parentEntity;
                ret = new PlannedSystemNode(session);
                ret.SystemContextDiagram = parentEntity2;
            }
            else if (parentEntity is Entities.IElement) {
                var parentEntity2 = (Entities.IElement)parentEntity;
                ret = new PlannedSystemNode(session);
                ret.Instance.Parent = parentEntity2;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                ret = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return ret;
        }

        #endregion
    }
}
