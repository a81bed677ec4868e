/*
 * Fills an entity context collection's view data with a list of named entity contexts built by the
 * view data factory.
 */
#region imports

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class EntityContextCollectionViewDataService : EntityViewDataServiceBase<EntityContextCollectionViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, EntityContextCollectionViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The sequence is typed as IElement but starts empty and is never filled, and the
            // source entity is not read; depth and filter pass through unchanged.
            IEnumerable<IElement> entitys = new List<IElement>();
            resultViewData.EntityContexts = ViewDataServiceFactory.QueryViewDataCollection<EntityContextWithNameViewData>(session, entitys, depth, filter);
        }
    }
}
