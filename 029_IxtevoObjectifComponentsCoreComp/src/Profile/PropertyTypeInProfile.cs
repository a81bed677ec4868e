/*
 * Profile predicate that rejects a property type whose id is in the forbidden list of the
 * session's profile. The list of ids is cached in extended session data. On the first call it is
 * loaded with a native SQL join from Profile over ProfilePropertyType to IPropertyType. Without a
 * profile in the session info the list is empty and every property type passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile
{
    public class PropertyTypeInProfile : PredicateBase<IPropertyType>
    {
        /// <summary>
        /// Shared with PropertyInProfile, which stores the same list of ids under this key, so
        /// either predicate may fill the entry first.
        /// </summary>
        private const string FORBIDDEN_PROPERTYTYPES_KEY = "Forbidden_PropertyTypes";
        public override bool Invoke(RiaSession session, IPropertyType element, string propertyName, string? param)
        {
            // Check if the property type exists as forbidden in profile
            if (!session.TryGetExtendedSessionData(FORBIDDEN_PROPERTYTYPES_KEY,
                        out IEnumerable<long>? forbiddenIds))
            {
                // Get the forbidden property type ids
                forbiddenIds = GetForbiddenPropertyTypes(session);
                // Cached even when empty, so the session does not query again.
                session.SetExtendedSessionData(FORBIDDEN_PROPERTYTYPES_KEY, forbiddenIds);
            }

            // If the property type is forbidden, then it is forbidden.
            return !forbiddenIds!.Contains(element.Id);
        }

        private IEnumerable<long> GetForbiddenPropertyTypes(RiaSession session)
        {
            // Direct cast: any other session info type throws InvalidCastException.
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;

            if (sessionInfo.ProfileEntityId != null)
            {
                var queryString =
                    $@"Select IPropertyType.IPropertyTypeID from Profile " +
                    $@"INNER JOIN ProfilePropertyType on Profile.ProfileID = ProfilePropertyType.ProfileID " +
                    $@"INNER JOIN IPropertyType on IPropertyType.IPropertyTypeID = ProfilePropertyType.PropertyTypeID " +
                    $@"WHERE Profile.ProfileID = {sessionInfo.ProfileEntityId.Id};";

                // Ids of property types linked to the profile through ProfilePropertyType.
                return session.GetNHibernateSession().CreateSQLQuery(queryString).List<long>();
            }

            // With no profile, nothing is forbidden.
            return new List<long>();
        }

    }
}
