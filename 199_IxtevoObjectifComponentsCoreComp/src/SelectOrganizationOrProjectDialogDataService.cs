/*
 * Finds the root of the organization tree with an NHibernate criteria query for the Organization
 * whose Owner is null. It places that root into the dialog data as a
 * SelectOrganizationOrProjectOrganizationViewData, one depth level lower. The source and parent
 * entities are not read.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectOrganizationOrProjectDialogDataService : EntityViewDataServiceBase<SelectOrganizationOrProjectDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationOrProjectDialogData resultViewData,
                                               object parentEntity, object sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            // Example: depth 3 gives 2 for the root's view data, and depth 0 stays 0 instead of
            // dropping to -1.
            int depth2 = Math.Max(0, depth - 1);

            Organization topmostOrganization = null;

            // UniqueResult returns null when no row matches and throws when more than one
            // organization has no owner, so a single ownerless organization is expected.
            topmostOrganization = session.GetNHibernateSession().CreateCriteria(typeof(Organization))
                                            .Add(Restrictions.IsNull("Owner"))
                                            .UniqueResult<Organization>();
    
            // When no root is found, TopmostOrganization is left unset.
            if (topmostOrganization != null)
            {
                resultViewData.TopmostOrganization = ViewDataServiceFactory.QueryViewData<SelectOrganizationOrProjectOrganizationViewData>(session, topmostOrganization, depth2, filter);

            }
        }
    }
}
