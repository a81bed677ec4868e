/*
 * Maps an IElement to a TestSetExecutionSourceViewData and back. Reading copies the name, the
 * stereotype's id, name and hierarchy, and the owner's id. With no element, only the parent's id
 * is recorded as the owner. Writing sets the name and a stereotype looked up from its id, then
 * saves. CreateEntity adds a new element to an IElement parent's owned elements, unwrapping
 * IDomainEntityWrapper parents first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestSetExecutionSourceViewDataService : EntityViewDataServiceBase<TestSetExecutionSourceViewData,IElement>
    {

        protected override void CopyFromEntity(RiaSession session, TestSetExecutionSourceViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The hierarchy is worked out with the session through an extension on the
                // stereotype, and only when both the element and its stereotype exist.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }


            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // An element without an owner leaves OwnerEntityId at its default.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // No element yet, which is the create case: the parent's id, when given, becomes
                // the owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }                
            }
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity, TestSetExecutionSourceViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is replaced on every write with the entity found for StereoTypeId, so
            // the view data must carry the id of the stereotype that should remain.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An IElement parent receives the new element in its owned elements, and a wrapper is
        /// unwrapped and passed back in. Other parent types return null, and a null parent throws
        /// at GetType.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement createdEntity = null;

            if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;

                createdEntity = new IElement();
                element.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return createdEntity;
        }


    }
}
