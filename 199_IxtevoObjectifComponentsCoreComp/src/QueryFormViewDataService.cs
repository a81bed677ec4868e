/*
 * Converts between Form entities and query form view data, which carries only the context stereo
 * type id and the owner id, and creates Forms under a parent. Without a source entity the parent's
 * id becomes the owner; creation attaches the Form to a package or owning element, unwrapping
 * domain entity wrappers.
 */
#region imports

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class QueryFormViewDataService : EntityViewDataServiceBase<QueryFormViewData, Form>
    {
        protected override void CopyFromEntity(RiaSession session, QueryFormViewData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.ContextStereoType != null)
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                // If both the entity and the parent are null, the view data is returned with
                // neither id set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Form targetEntity, QueryFormViewData sourceViewData)
        {
            // Only the stereo type is written back; the owner is not changed by an update.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }      

        protected override Form CreateEntity(RiaSession session, object parentEntity)
        {
            Form result = null;
            
            // A null parent throws at the GetType call in the third test, and a parent that is
            // both package and element takes this first branch.
            if (parentEntity is IPackage)
            {
                IPackage parentElement = (IPackage)(parentEntity);

                result = new Form();

                result.Package = parentElement;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement) (parentEntity);

                result = new Form();

                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A parent of any other kind leaves the result null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }
    }
}
