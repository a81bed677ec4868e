/*
 * Decides whether a command type passes the filter. It passes unless its CommandUuid is among the
 * command types linked to the built-in profile that has no organization and no project. That list
 * is queried once per session and then read back from the session's extended data.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile.ProductProfile
{
    public class CommandTypeInProductProfile : StaticPredicateBase<ViewCommandType>
    {
        private const string FORBIDDEN_COMMAND_TYPES_KEY = "Forbidden_CommandTypes";

        public override bool Invoke(Ixtevo.RiaFramework.RiaServices.RiaSession session, ViewCommandType element)
        {
            // A null element is rejected, not passed.
            if (element == null)
                return false;
            // True means allowed: a CommandUuid missing from the list returns true, one on the
            // list returns false.
            return !GetForbiddenCommandTypes(session).Contains(element.CommandUuid);
        }

        private IEnumerable<Guid> GetForbiddenCommandTypes(RiaFramework.RiaServices.RiaSession session)
        {
            // On a hit, the list stored by an earlier call in this session is reused, so profile
            // edits made later in the session are not seen.
            if (session.TryGetExtendedSessionData(FORBIDDEN_COMMAND_TYPES_KEY, out IEnumerable<Guid> forbiddenCommandTpyeUuids))
            {
                return forbiddenCommandTpyeUuids;
            }

            // Reaches command UUIDs through ProfileComponent to the profile row. An empty result
            // forbids nothing.
            var command =
                "Select ProfileCommandType.CommandUuid " +
                "From " +
                "ProfileCommandType " +
                "INNER JOIN ProfileComponent on ProfileCommandType.ProfileComponentID = ProfileComponent.ProfileComponentID " +
                "INNER JOIN [Profile] ON ProfileComponent.ProfileID = [Profile].ProfileID " +
                "Where [Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL";

            forbiddenCommandTpyeUuids = session.GetNHibernateSession().CreateSQLQuery(command).List<Guid>();
            // Storing before returning lets every later Invoke in this session skip the query.
            session.SetExtendedSessionData(FORBIDDEN_COMMAND_TYPES_KEY, forbiddenCommandTpyeUuids);
            return forbiddenCommandTpyeUuids;
        }
    }
}
