/*
 * Decides whether a view attribute passes the filter. It passes unless its AttributeUuid is linked
 * to the built-in profile that has no organization and no project. The forbidden list is loaded by
 * SQL on the first call in a session and kept in extended session data under its own key for every
 * later call.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile.ProductProfile
{
    public class ViewAttributeInProductProfile : StaticPredicateBase<ViewAttribute>
    {
        private const string FORBIDDEN_VIEW_ATTRIBUTES_KEY = "Forbidden_ViewAttributes";

        public override bool Invoke(Ixtevo.RiaFramework.RiaServices.RiaSession session, ViewAttribute element)
        {
            // Null elements are treated as not allowed.
            if (element == null)
                return false;
            // Membership is tested on AttributeUuid only. For example, a UUID present in the list
            // yields false.
            return !GetForbiddenViewAttributes(session).Contains(element.AttributeUuid);
        }

        private IEnumerable<Guid> GetForbiddenViewAttributes(RiaFramework.RiaServices.RiaSession session)
        {
            // The out variable is reused for the query result below when the key is absent.
            if (session.TryGetExtendedSessionData(FORBIDDEN_VIEW_ATTRIBUTES_KEY, out IEnumerable<Guid> forbiddenCommandTpyeUuids))
            {
                return forbiddenCommandTpyeUuids;
            }

            // Same join path as the other product-profile predicates, but through
            // ProfileViewAttribute. Only rows whose profile matches all three WHERE conditions
            // count.
            var command =
                "Select ProfileViewAttribute.AttributeUuid " +
                "From " +
                "ProfileViewAttribute " +
                "INNER JOIN ProfileComponent on ProfileViewAttribute.ProfileComponentID = ProfileComponent.ProfileComponentID " +
                "INNER JOIN [Profile] ON ProfileComponent.ProfileID = [Profile].ProfileID " +
                "Where [Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL";

            forbiddenCommandTpyeUuids = session.GetNHibernateSession().CreateSQLQuery(command).List<Guid>();
            // The result is cached even when empty, so a session with nothing forbidden does not
            // query again.
            session.SetExtendedSessionData(FORBIDDEN_VIEW_ATTRIBUTES_KEY, forbiddenCommandTpyeUuids);
            return forbiddenCommandTpyeUuids;
        }
    }
}
