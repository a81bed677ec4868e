/*
 * Lists every User stored in the database as ExistingOrganizationUserViewData items, with no
 * filtering by organization. The parent and source entities are not used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ExistingOrganizationUsersViewDataService : EntityViewDataServiceBase<ExistingOrganizationUsersViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ExistingOrganizationUsersViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var grandChildDepth = Math.Max(0, depth - 1);
            IEnumerable<User> users = new List<User>();

            // The criteria has no restrictions, so all User rows are loaded into memory. The cast
            // throws InvalidCastException unless the platform session is an NHibernateSession.
            users = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.CreateCriteria(typeof(User)).List<User>();

            // Each user is converted at the same depth, with the caller's filter passed along.
            resultViewData.ExistingOrganizationUsers = ViewDataServiceFactory.QueryViewDataCollection<ExistingOrganizationUserViewData>(session, users, depth, filter);
        }
    }
}
