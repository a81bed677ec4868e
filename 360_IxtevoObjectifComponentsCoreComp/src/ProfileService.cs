/*
 * Returns the built-in product profile as a view data: ExecuteCommand accepts only
 * GetProductProfile, which runs an NHibernate criteria query directly against the session and
 * converts the single match.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;
using System.Collections.Generic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class ProfileService : IModelService
    {
        public ViewData GetProductProfile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Selects the profile with no owner, organization or project and IsBuildIn set;
            // UniqueResult returns null when nothing matches and throws when more than one row
            // does, so at most one such profile may exist.
            var profile = session.GetNHibernateSession().CreateCriteria(typeof(Profile))
                .Add(Restrictions.IsNull("Owner"))
                .Add(Restrictions.IsNull("Organization"))
                .Add(Restrictions.IsNull("Project"))
                .Add(Restrictions.Eq("IsBuildIn", true))
                .UniqueResult<Profile>();

            if (profile == null)
            {
                return null;
            }
            // The context entity and input views play no part; only the filter is passed on with
            // the profile.
            return ViewDataServiceFactory.QueryViewData<ProfileViewData>(session, profile, 32767, filter);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session,object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "GetProductProfile")
            {
                result = GetProductProfile(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }
    }
}
