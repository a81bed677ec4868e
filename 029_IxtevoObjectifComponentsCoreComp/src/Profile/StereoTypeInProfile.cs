/*
 * Filters stereotypes against the union of the built-in profile's stereotypes and, when the
 * session has one, the user's own profile's. A stereotype is rejected when its hierarchical id
 * begins with any listed hierarchical id, so listing one stereotype also removes every stereotype
 * whose id extends it. The list is built once per session and cached under its own key.
 * GetForbiddenStereoTypes is internal static, so other code in the assembly can read the same list
 * without going through the cache.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile
{
    public class StereoTypeInProfile : StaticPredicateBase<IStereoType>
    {
        private const string FORBIDDEN_STEREOTYPES_KEY = "Forbidden_StereoTypes";


        public override bool Invoke(Ixtevo.RiaFramework.RiaServices.RiaSession session, IStereoType element)
        {
            // Stored after the first build, so later calls in the session reuse that list.
            if (session.TryGetExtendedSessionData(FORBIDDEN_STEREOTYPES_KEY, out IEnumerable<string> forbiddenStereoTypes) == false)
            {
                forbiddenStereoTypes = GetForbiddenStereoTypes(session);
                session.SetExtendedSessionData(FORBIDDEN_STEREOTYPES_KEY, forbiddenStereoTypes);
            }

            // This is a prefix test, not an equality test. For example, with forbidden id "A", an
            // element whose id is "A" or starts with "A" returns false.
            return !forbiddenStereoTypes.Any(hid => element.HierarchicalSuperStereotypeId.StartsWith(hid));
        }

        /// <summary>
        /// Builds the SQL in steps: the base built-in-profile filter, an optional OR for the user's
        /// profile, then the terminator.
        /// </summary>
        internal static IEnumerable<string> GetForbiddenStereoTypes(RiaFramework.RiaServices.RiaSession session)
        {
            var selectStatement =
                "SELECT IStereoType.HierarchicalSuperStereotypeId " +
                "FROM [Profile] " +
                "INNER JOIN ProfileStereoType ON [Profile].ProfileID = ProfileStereoType.ProfileID " +
                "INNER JOIN IStereoType ON IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID " +
                "WHERE ([Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL)";

            var objectifSessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            if (objectifSessionInfo.ProfileEntityId != null)
            {
                // The built-in condition is parenthesised, so this OR adds the user profile's rows
                // alongside it.
                selectStatement += " OR [Profile].ProfileID = :profileId";
            }
            selectStatement += ";";

            var nHib = session.GetNHibernateSession();

            var query = nHib.CreateSQLQuery(selectStatement);
            if (objectifSessionInfo.ProfileEntityId != null)
            {
                // The parameter is bound only when the clause above added :profileId, so the two
                // null checks must stay in step.
                query.SetParameter("profileId", objectifSessionInfo.ProfileEntityId.Id);
            }
            return query.List<string>();
        }
    }
}
