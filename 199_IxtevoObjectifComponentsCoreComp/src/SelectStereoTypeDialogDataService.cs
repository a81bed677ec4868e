/*
 * Fills a SelectStereoTypeDialogData view object from a Project entity. It reads the root
 * stereotypes from the session and passes them through GetItems with the filter under the name
 * "StereoTypes". It sets OwnerEntityId from the project's owner or, when no project is given, from
 * the parent entity. Finally it builds StereoTypes as SystemStereoTypeSimpleViewData items at the
 * caller's depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectStereoTypeDialogDataService : EntityViewDataServiceBase<SelectStereoTypeDialogData, Project>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, SelectStereoTypeDialogData resultViewData, Object parentEntity, Project sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            IEnumerable<IStereoType> stereoTypeCollection = new List<IStereoType>();
            stereoTypeCollection = GetItems<IStereoType>(session, session.GetRootStereoTypes(null), "StereoTypes", filter);
            if (sourceEntity != null)
            {
                // Only when depth is exactly 1; depth 0 or 2 skips GetGrandChildCounts.
                if (depth == 1)
                { 
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                // A project without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // When no project is given, the parent entity is taken as the owner; with both
                // null, OwnerEntityId stays unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            
            // Runs in every branch, even with a null project, so the stereotype list is filled
            // whatever the owner outcome.
            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<SystemStereoTypeSimpleViewData>(session, stereoTypeCollection, depth, filter);
        }
        #endregion

    }
}
