/*
 * Maps an Organization to the dialog data for choosing dashboard charts or KPIs from projects, and
 * back. Reading copies the short name, name, stereotype and owner. The nested
 * SelectElementOrActivityFromProjectsOrgView is handed to the view data factory: it is queried
 * from the organization when one exists, and initialised from the parent when it does not. Writing
 * copies the names, resolves the stereotype by id, lets the factory update the nested view data,
 * and then saves. CreateEntity places a new organization under a parent organization or element,
 * unwrapping wrappers recursively.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogDataService : EntityViewDataServiceBase<SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int num = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level mapping, where depth
                // equals 1.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName are not assigned.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // The same organization, entity type, depth and filter are passed on, so the
                // nested view data is read from this organization rather than from a child.
                resultViewData.SelectElementOrActivityFromProjectsOrgView = ViewDataServiceFactory.QueryViewData<SelectElementOrActivityFromProjectsOrgViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // With no organization yet, the parent is reported as the owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no organization yet, the nested view data is initialised against the parent
                // instead of being queried from an entity.
                resultViewData.SelectElementOrActivityFromProjectsOrgView = ViewDataServiceFactory.InitViewData<SelectElementOrActivityFromProjectsOrgViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity, SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData sourceViewData)
        {
            targetEntity.ShortName = sourceViewData.ShortName;
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is always replaced by the entity looked up from StereoTypeId,
            // whatever it was before.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // A null nested view data skips the factory update, and the data it covers is left as
            // it was.
            if (sourceViewData.SelectElementOrActivityFromProjectsOrgView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.SelectElementOrActivityFromProjectsOrgView);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A parent organization becomes ParentOrganization, and an element parent receives the new
        /// organization among its owned elements. A wrapper is unwrapped and passed back into this
        /// method. Any other non-null parent yields null.
        /// </summary>
        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization organization = null;
            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                organization = new Organization();
                organization.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentECElement = (IElement)parentEntity;
                organization = new Organization();
                parentECElement.AddItemToOwnedElements(organization);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                organization = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return organization;
        }
    }
}
