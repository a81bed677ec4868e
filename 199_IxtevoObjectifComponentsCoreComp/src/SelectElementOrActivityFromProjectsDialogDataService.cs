/*
 * Builds the dialog view data for choosing an element or activity from projects, rooted at an
 * organization. Reading copies the organization's names and stereotype, then asks the view data
 * factory for the nested organization view at the same depth and filter. With no organization, it
 * only initializes that nested view for the parent. Writing pushes the nested view back through
 * the factory before saving the organization, and creation attaches a new organization to an
 * organization or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectElementOrActivityFromProjectsDialogDataService : EntityViewDataServiceBase<SelectElementOrActivityFromProjectsDialogData, Organization>
    {
        #region Methods
        /// <summary>
        /// Fill View Data by Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectElementOrActivityFromProjectsDialogData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            // retrieve the high-level properties
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }


                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;
                // The stereotype id and name are filled only when a stereotype is set, so both
                // stay unset otherwise.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }


                // load childs as viewdata
                resultViewData.SelectElementOrActivityFromProjectsOrgView = ViewDataServiceFactory.
                    QueryViewData<SelectElementOrActivityFromProjectsOrgViewData>(session, sourceEntity, entityType, depth, filter);


                // set OwnerId
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // With no source organization, the owner id can only come from the parent, and it
                // stays unset when the parent is null too.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Without a source organization, the nested view is initialized from the parent
                // instead of queried, so the dialog still gets an organization view.
                resultViewData.SelectElementOrActivityFromProjectsOrgView = ViewDataServiceFactory.
                    InitViewData<SelectElementOrActivityFromProjectsOrgViewData>(session, parentEntity, entityType, depth, filter);
            }


        }
        /// <summary>
        /// Fill Entity by View Data
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Organization targetEntity, SelectElementOrActivityFromProjectsDialogData sourceViewData)
        {
            // import childs from viewdata 
            if (sourceViewData.SelectElementOrActivityFromProjectsOrgView != null)
            {
                // Nested view changes are applied to the organization before it is saved; when the
                // nested view is null, only the save happens.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.SelectElementOrActivityFromProjectsOrgView);
            }
            session.SaveOrUpdate(targetEntity);
        }

        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization entity = null;
            // The Organization test comes first, so an Organization parent gets ParentOrganization
            // set even if it would also match the IElement test.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                entity = new Organization();
                entity.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Organization();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call repeats on the inner instance; a parent that
                // matches none of the three tests yields null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
        #endregion
    }
}
