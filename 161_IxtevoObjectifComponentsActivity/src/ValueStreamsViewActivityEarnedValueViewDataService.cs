/*
 * Connects ValueStream entities with ValueStreamsViewActivityEarnedValueViewData through overrides
 * that the base view data service calls. The view data carries only the owner id, so reading just
 * resolves the owner, writing only saves the entity, and creating attaches a new value stream to a
 * project, an element or a wrapped parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ValueStreamsViewActivityEarnedValueViewDataService : EntityViewDataServiceBase<ValueStreamsViewActivityEarnedValueViewData, ValueStream>
    {
        protected override void CopyFromEntity(RiaSession session, ValueStreamsViewActivityEarnedValueViewData resultViewData, object parentEntity,
            ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // No value stream fields besides the owner are copied into the view data.
            if (sourceEntity != null)
            {
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }


        /// <summary>
        /// No view data fields are copied back, so this only saves the entity through the session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ValueStream targetEntity, ValueStreamsViewActivityEarnedValueViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        protected override ValueStream CreateEntity(RiaSession session, object parentEntity)
        {
            ValueStream newEntity = null;
            // A project becomes the value stream's Container, while other elements add it to their
            // owned elements. A null parentEntity throws at GetType() below.
            if (parentEntity is Project)
            {
                var project = (Project) parentEntity;
                newEntity = new ValueStream();
                newEntity.Container = project;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement) parentEntity;
                newEntity = new ValueStream();
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses on the wrapped instance, and an unmatched non-wrapper parent returns
                // null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
