/*
 * Copies one query property into the view data used for a query instance's property list, from
 * either the live QueryProperty or a QueryPropertyRevision. Each path records the full navigation
 * property and the display name. It also records the element position twice, as an id and as its
 * position value. Only the entity path records an owner id, falling back to parentEntity when
 * there is no source. FormReferenceViewDataService requests collections of this view data type
 * from the view-data factory.
 */
#region Using

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class QueryInstanceQueryPropertyViewDataService : EntityAndRevisionViewDataServiceBase<QueryInstanceQueryPropertyViewData, QueryProperty, QueryPropertyRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            QueryInstanceQueryPropertyViewData resultViewData,
            object parentEntity,
            QueryProperty sourceEntity,
            Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            resultViewData.FullNavigationProperty = sourceEntity.GetFullNavigationProperty();

            if (sourceEntity != null)
            {
                resultViewData.DisplayName = sourceEntity.DisplayName;

                // Id and position are set together from the same ElementPosition; without one,
                // both keep their defaults.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session,
                        sourceEntity.ElementPosition);

                    resultViewData.ElementPositionPosition =
                        sourceEntity.ElementPosition.Position;
                }

                // The entity's own owner is used; parentEntity fills OwnerEntityId only when no
                // source entity is given.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Same copy for a revision, except that OwnerEntityId is never set, not even from
        /// parentEntity.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            QueryInstanceQueryPropertyViewData resultViewData,
            object parentEntity,
            QueryPropertyRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            resultViewData.FullNavigationProperty = sourceEntity.GetFullNavigationProperty();

            if (sourceEntity != null)
            {
                resultViewData.DisplayName = sourceEntity.DisplayName;

                // As on the entity path, the id and the position value come from one
                // ElementPosition or are both left unset.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session,
                        sourceEntity.ElementPosition);

                    resultViewData.ElementPositionPosition =
                        sourceEntity.ElementPosition.Position;
                }
            }
        }
    }
}
