/*
 * Maps an element to editable view data holding its name, generated assistant id, stereotype id
 * and name, and owner id, and writes the name, assistant id and stereotype back. CopyFromEntity
 * fills a Properties collection through the view data factory. AfterCopyFromEntity then flags that
 * collection as a subset when it came back empty, so it relies on CopyFromEntity having assigned
 * Properties first. New elements are created under an owning element, with wrapper parents
 * unwrapped recursively.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class AiAssistantItemElementViewDataService : EntityViewDataServiceBase<AiAssistantItemElementViewData, IElement>
    {
        protected override void CopyFromEntity(RiaSession session, AiAssistantItemElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            // This list is what the Properties query at the end receives; nothing in this method
            // adds to it.
            IEnumerable<object> contributorEntities = new List<object>();
            if (sourceEntity != null)
            {
                // Grandchild counts are looked up for the element's own id only when depth is
                // exactly 1.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    var counts = base.GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.GeneratedAiAssistantId = sourceEntity.GeneratedAiAssistantId;
                // The stereotype id and name are set only when the element has a stereotype;
                // otherwise they keep the view data's defaults.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source element, only the owner id is set, taken from the parent entity
                // the new element would be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            // The Properties query is given the incoming depth unchanged, not the decremented
            // value.
            resultViewData.Properties = ViewDataServiceFactory.QueryViewDataCollection<AiAssistantItemElementPropertyViewData>(session, contributorEntities, depth, filter);

        }
        protected override void AfterCopyFromEntity(RiaSession session, AiAssistantItemElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // An empty Properties collection is marked as a subset.
            if (!resultViewData.Properties.Items.Any())
            {
                resultViewData.Properties.IsSubset = true;
            }
        }
        protected override void CopyToEntity(RiaSession session, IElement targetEntity, AiAssistantItemElementViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.GeneratedAiAssistantId = sourceViewData.GeneratedAiAssistantId;
            // The stereotype is resolved from the session by the id held in the view data rather
            // than taken as an object from the client.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement item = null;
            // The same creation rule as the other element services applies. An element parent owns
            // the new item, a wrapper is unwrapped and retried, and anything else returns null.
            if (parentEntity is IElement owner)
            {
                item = new IElement();
                owner.AddItemToOwnedElements(item);

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                item = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); ;
            }
            return item;
        }
    }
}
