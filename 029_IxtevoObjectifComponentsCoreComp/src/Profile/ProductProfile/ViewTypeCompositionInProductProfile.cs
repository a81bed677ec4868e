/*
 * Filters view type compositions: one passes unless its CompositionUuid is linked to the built-in
 * profile with no organization and no project. The UUID list comes from one SQL query per session
 * and is cached in extended session data. Each later Invoke in the same session therefore checks
 * against that first snapshot.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile.ProductProfile
{
    public class ViewTypeCompositionInProductProfile : StaticPredicateBase<ViewTypeComposition>
    {
        private const string FORBIDDEN_VIEW_TYPE_COMPOSITIONS_KEY = "Forbidden_ViewTypeCompositions";

        public override bool Invoke(Ixtevo.RiaFramework.RiaServices.RiaSession session, ViewTypeComposition element)
        {
            // Returning false for null means a missing composition is filtered out, not allowed
            // through.
            if (element == null)
                return false;
            // Contains on the cached sequence decides the result. A UUID on the list gives false,
            // any other gives true.
            return !GetForbiddenViewTypeCompositions(session).Contains(element.CompositionUuid);
        }

        private IEnumerable<Guid> GetForbiddenViewTypeCompositions(RiaFramework.RiaServices.RiaSession session)
        {
            // The key is specific to compositions, so this cache does not collide with the other
            // product-profile lists.
            if (session.TryGetExtendedSessionData(FORBIDDEN_VIEW_TYPE_COMPOSITIONS_KEY, out IEnumerable<Guid> forbiddenCommandTpyeUuids))
            {
                return forbiddenCommandTpyeUuids;
            }

            // Selects CompositionUuid via ProfileViewTypeComposition and ProfileComponent. All
            // three profile conditions must hold for a row to be included.
            var command =
                "Select ProfileViewTypeComposition.CompositionUuid " +
                "From " +
                "ProfileViewTypeComposition " +
                "INNER JOIN ProfileComponent on ProfileViewTypeComposition.ProfileComponentID = ProfileComponent.ProfileComponentID " +
                "INNER JOIN [Profile] ON ProfileComponent.ProfileID = [Profile].ProfileID " +
                "Where [Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL";

            forbiddenCommandTpyeUuids = session.GetNHibernateSession().CreateSQLQuery(command).List<Guid>();
            // Written once per session. Changing this key would leave existing sessions unaffected
            // only until they end.
            session.SetExtendedSessionData(FORBIDDEN_VIEW_TYPE_COMPOSITIONS_KEY, forbiddenCommandTpyeUuids);
            return forbiddenCommandTpyeUuids;
        }
    }
}
