/*
 * Converts a link between a block diagram and a satisfies-requirement relationship to and from its
 * dialog view data. CopyFromEntity fills the dialog for an existing link, or prepares a blank one
 * under a parent when no link is given. CopyToEntity writes the edited dialog back, storing or
 * updating the nested relationship before it saves the link. CreateEntity builds a new link under
 * a block diagram wrapper, an element, or the instance behind a domain wrapper. The nested
 * relationship always goes through the view data factory.
 */
using System;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class BlockDiagramSatisfiesReqLinkDialogDataService : EntityViewDataServiceBase<BlockDiagramSatisfiesReqLinkDialogData, BlockDiagramSatisfiesReqLink>
    {
        #region Protected members

        protected override void CopyFromEntity(RiaSession session, BlockDiagramSatisfiesReqLinkDialogData resultViewData, object parentEntity, BlockDiagramSatisfiesReqLink sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested data is requested one level shallower but never below zero, so depth 2 gives
            // 1, and depth 1 or 0 gives 0.
            var childDepth = Math.Max(0, depth - 1);
            var result = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are gathered only at depth 1, where the nested relationship is
                // loaded at depth 0, and are passed to that query. At other depths null is passed.
                if (depth == 1)
                {
                    var entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId1);
                }

                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SatisfiesReqRshipDialogData>(session, sourceEntity.SatisfiesReqRship, childDepth, filter, grandChildCounts);
                }

                if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
            }
            else
            {
                // With no link yet, the owner comes from the parent and the relationship dialog is
                // initialised fresh against that same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<SatisfiesReqRshipDialogData>(session, result, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockDiagramSatisfiesReqLink targetEntity, BlockDiagramSatisfiesReqLinkDialogData sourceViewData)
        {
            // No relationship clears the link. A transient one is inserted first so the link can
            // point at the stored entity. An existing one is swapped in only when its id differs,
            // and then its own edits are saved.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.SatisfiesReqRship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, entityId);
            }
            else
            {
                if (targetEntity.SatisfiesReqRship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.SatisfiesReqRship))
                {
                    targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, sourceViewData.SemanticElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override BlockDiagramSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            BlockDiagramSatisfiesReqLink result = null;

            // This matches the exact runtime type name, so a subclass of the diagram wrapper skips
            // this branch. It is tested before the wrapper branch so the diagram wrapper becomes
            // the owner instead of being unwrapped.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                var parentDomain = (AbstractDomainEntityWrapper)parentEntity;
                result = new BlockDiagramSatisfiesReqLink(session);
                result.SetOwnerWrapper(parentDomain);
            }
            else if (parentEntity is IElement parentElement)
            {
                result = new BlockDiagramSatisfiesReqLink(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        #endregion
    }
}
