/*
 * Filters view type extensions: an extension passes unless its ExtensionUuid is linked to the
 * built-in profile that has no organization and no project. The forbidden UUIDs are queried on the
 * first Invoke of a session and stored in extended session data. Later calls in that session reuse
 * them without touching the database.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile.ProductProfile
{
    public class ViewTypeExtensionInProductProfile : StaticPredicateBase<ViewTypeExtension>
    {
        private const string FORBIDDEN_VIEW_TYPE_EXTENSIONS_KEY = "Forbidden_ViewTypeExtensions";

        public override bool Invoke(Ixtevo.RiaFramework.RiaServices.RiaSession session, ViewTypeExtension element)
        {
            // A null extension is rejected.
            if (element == null)
                return false;
            // The result is the negation of membership. For example, an ExtensionUuid found in the
            // list returns false.
            return !GetForbiddenViewTypeExtensions(session).Contains(element.ExtensionUuid);
        }

        private IEnumerable<Guid> GetForbiddenViewTypeExtensions(RiaFramework.RiaServices.RiaSession session)
        {
            // A list cached under this key by an earlier call short-circuits the query.
            if (session.TryGetExtendedSessionData(FORBIDDEN_VIEW_TYPE_EXTENSIONS_KEY, out IEnumerable<Guid> forbiddenCommandTpyeUuids))
            {
                return forbiddenCommandTpyeUuids;
            }

            // The query goes through ProfileViewTypeExtension, then ProfileComponent, then
            // Profile. An empty result leaves every extension allowed.
            var command =
                "Select ProfileViewTypeExtension.ExtensionUuid " +
                "From " +
                "ProfileViewTypeExtension " +
                "INNER JOIN ProfileComponent on ProfileViewTypeExtension.ProfileComponentID = ProfileComponent.ProfileComponentID " +
                "INNER JOIN [Profile] ON ProfileComponent.ProfileID = [Profile].ProfileID " +
                "Where [Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL";

            forbiddenCommandTpyeUuids = session.GetNHibernateSession().CreateSQLQuery(command).List<Guid>();
            // Cached as returned by NHibernate, before being handed back to Invoke.
            session.SetExtendedSessionData(FORBIDDEN_VIEW_TYPE_EXTENSIONS_KEY, forbiddenCommandTpyeUuids);
            return forbiddenCommandTpyeUuids;
        }
    }
}
