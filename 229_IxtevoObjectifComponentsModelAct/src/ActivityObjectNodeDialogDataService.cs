/*
 * Maps an ActivityObjectNode, which exposes an Instance together with an ActivityElement and an
 * ActivityDiagram, to ActivityObjectNodeDialogData. That view data combines base node dialog data
 * with nested ActivityObjectElementDialogData. Reading delegates each part to its own service and,
 * at top level, passes the grandchild counts to the nested element read. Writing sets the owner
 * diagram and updates the base node. It then clears, inserts, relinks or updates the nested
 * element before saving. New nodes get an empty name and the object-node stereotype.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ActivityObjectNodeDialogDataService : EntityViewDataServiceBase<ActivityObjectNodeDialogData, ActivityObjectNode>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityObjectNodeDialogData resultViewData, object parentEntity, ActivityObjectNode sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            var currentDepth = Math.Max(0, depth - 1); // prevent underflow for very deep hierarchies (not so reliable bytype association count), which may cause extreme memory allocation and a crash

            var parentElement = parentEntity;
            // When the parent is a diagram, a new nested element is initialized under the
            // diagram's activity rather than under the diagram.
            if(parentEntity is ActivityDiagram)
            {
                parentElement = ((ActivityDiagram)parentEntity).Activity;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Counts are computed only at depth 1 and handed to the nested element query;
                // deeper reads pass null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }

                // The base node part reads the node's Instance at the full depth, while the nested
                // element uses currentDepth; for example, depth 2 gives 2 for the base node and 1
                // for the element.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.QueryViewData<BaseNodeDialogData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.ActivityElement != null)
                {
                    resultViewData.ActivityElement = ViewDataServiceFactory.QueryViewData<ActivityObjectElementDialogData>(session, sourceEntity.ActivityElement, currentDepth, filter, counts);
                }

                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Both parts are initialized: the base node from the original parent, the element
                // from the activity-adjusted parent.
                resultViewData.BaseNodeDialog = ViewDataServiceFactory.InitViewData<BaseNodeDialogData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ActivityElement = ViewDataServiceFactory.InitViewData<ActivityObjectElementDialogData>(session, parentElement, currentDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityObjectNode targetEntity, ActivityObjectNodeDialogData sourceViewData)
        {
            // The owner is set only when the owner id points to an ActivityDiagram.
            var ownerDiagram = EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as ActivityDiagram;
            if (ownerDiagram != null)
            {
                targetEntity.Instance.Owner = ownerDiagram.Instance;
            }

            if (sourceViewData.BaseNodeDialog != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.BaseNodeDialog);
            }

            // A null nested element clears the node's link to its element.
            if (sourceViewData.ActivityElement == null)
            {
                targetEntity.ActivityElement = null;
            }
            else
            {
                // A transient element is inserted first to obtain an id, and the node is then
                // linked to the entity loaded by that id.
                if (sourceViewData.ActivityElement.IsTransient)
                {
                    // transient new entry
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityElement);
                    targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, entityId);                    
                }
                else
                {
                    // Relinks only when the node has no element or points to a different id; the
                    // element's own fields are then updated through its service.
                    if (targetEntity.ActivityElement==null || sourceViewData.ActivityElement.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityElement))
                    {
                        targetEntity.ActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ActivityElement.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityElement);
                }
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityObjectNode CreateEntity(RiaSession session, object parentEntity, ActivityObjectNodeDialogData sourceViewData)
        {
            var targetEntity = CreateEntity(session, parentEntity);
            // The name starts as an empty string, not null.
            targetEntity.Name = String.Empty;
            // The global object-node stereotype is looked up by name from the session.
            targetEntity.StereoType = session.GetGlobalStereoTypeByName(ModelActivityCommon.STEREOTYPE.ACTIVITY_OBJECT_NODE);
            return targetEntity;
        }

        protected override ActivityObjectNode CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityObjectNode targetEntity = null;
            // The first matching branch wins; a parent of any other non-wrapper type yields null.
            if (parentEntity is ActivityDiagram)
            {
                var diagram = (ActivityDiagram)parentEntity;
                targetEntity = new ActivityObjectNode(session);
                targetEntity.ActivityDiagram = diagram;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                targetEntity = new ActivityObjectNode(session);
                // An element parent is set on the underlying Instance, not on the wrapper.
                targetEntity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed through the same type checks.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }
    }
}
