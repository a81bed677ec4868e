/*
 * Builds the select-relationships dialog data for a project. Its packages, read through GetItems
 * with the filter, become SelectRelationshipDialogPackageViewData entries. The owner id comes from
 * the project's owner or, when there is no project, from the parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SelectRelationshipsDialogDataService : EntityViewDataServiceBase<SelectRelationshipsDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRelationshipsDialogData resultViewData, Object parentEntity, Project sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Empty by default, so a null project yields no packages.
            IEnumerable<IPackage> packages = new List<IPackage>();
            if (sourceEntity != null)
            {
                packages = GetItems<IPackage>(session, sourceEntity.Packages, nameof(sourceEntity.Packages), filter);
            }
            if (sourceEntity != null)
            {
                // This is null unless depth is 1. At depth 1 the project's id is resolved and its
                // grand-child counts are passed along with the package query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<SelectRelationshipDialogPackageViewData>(session, packages, depth, filter, grandChildCounts);
                // A project with no owner leaves OwnerEntityId unwritten.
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
    }
}
