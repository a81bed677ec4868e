/*
 * Decides whether a view data type is forbidden for the session's profile. The forbidden type
 * names come from a SQL query that joins the profile's components to their view types. They are
 * loaded once per session, stored in extended session data and reused by later calls.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreFilters
{
    /// <summary>
    /// Filter class for filtering viewdata types by profile
    /// </summary>
    public class ProfileTypeFilter : ITypeFilter
    {
        const string FORBIDDEN_VIEWDATATYPES_KEY = "Forbidden_ViewDataTyes";

        public bool IsTypeForbidden(RiaSession session, string typeFullName)
        {
            IEnumerable<string> forbiddenViewDataTypes;
            // Later calls in the same session read the stored list, so the query runs only when
            // nothing is stored yet.
            if (!session.TryGetExtendedSessionData(FORBIDDEN_VIEWDATATYPES_KEY, out forbiddenViewDataTypes))
            {
                // Nicht im Cache, also neu ermitteln und wieder in den Cache ablegen
                forbiddenViewDataTypes = GetForbiddenViewDataTypes(session);
                session.SetExtendedSessionData(FORBIDDEN_VIEWDATATYPES_KEY, forbiddenViewDataTypes);
            }

            // Requires an exact, case-sensitive match against the stored fully qualified names; a
            // name that differs only in case is not forbidden.
            var result = forbiddenViewDataTypes.Contains(typeFullName);
            return result;
        }

        /// <summary>
        /// Abfrage der nicht zugelässigen Typen
        /// </summary>
        /// <param name="session">Riasession</param>
        /// <returns>IEnumerable of string based list of typenames</returns>
        IEnumerable<string> GetForbiddenViewDataTypes(RiaSession session)
        {
            // Direct cast: unlike the SQL filters, this requires the session info to be
            // ObjectifSessionInfo, or the cast throws.
            var siObjectif = (ObjectifSessionInfo)session.SessionInfo;
            if (siObjectif.ProfileEntityId != null)
            {
                // The profile id is bound as a named NHibernate parameter rather than interpolated
                // into the text.
                var sqlQuery = "select vt.fullyqualifiedname from ProfileComponent pc inner join ProfileViewType pvt on pc.ProfileComponentID = pvt.ProfileComponentID inner join ViewType vt on pvt.ViewUuid = vt.ViewUuid where pc.ProfileID = :profileId";
                var query = session.GetNHibernateSession().CreateSQLQuery(sqlQuery);
                query.SetParameter("profileId", siObjectif.ProfileEntityId.Id);
                return query.List<string>();
            }

            // With no profile the list is empty, so no type is forbidden.
            return new List<string>();
        }
    }
}
