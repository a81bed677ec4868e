/*
 * Profile predicate that rejects a property when its property type is in the forbidden list of the
 * session's profile. Invoke reads the list of ids from extended session data. On the first call in
 * a session it loads the list with a native SQL join from Profile over ProfilePropertyType to
 * IPropertyType, then stores it. Without a profile in the session info the list is empty and every
 * property passes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile
{
    public class PropertyInProfile : PredicateBase<IProperty>
    {
        /// <summary>
        /// The same key string is used by PropertyTypeInProfile, which loads the same id list, so
        /// whichever predicate runs first fills the entry both read.
        /// </summary>
        private const string FORBIDDEN_PROPERTYTYPES_KEY = "Forbidden_PropertyTypes";
        public override bool Invoke(RiaSession session, IProperty element, string propertyName, string? param)
        {
            // Check if the property type exists as forbidden in profile
            if (!session.TryGetExtendedSessionData(FORBIDDEN_PROPERTYTYPES_KEY,
                        out IEnumerable<long>? forbiddenIds))
            {
                // Get the forbidden property type ids
                forbiddenIds = GetForbiddenPropertyTypes(session);
                // Stored even when empty, so later calls in the same session skip the lookup.
                session.SetExtendedSessionData(FORBIDDEN_PROPERTYTYPES_KEY, forbiddenIds);
            }

            // If the property has a property type that is forbidden, then it is forbidden.
            return !forbiddenIds!.Contains(element.PropertyType.Id);
        }

        /// <summary>
        /// Returns the ids of property types that are linked to the session's profile.
        /// </summary>
        private IEnumerable<long> GetForbiddenPropertyTypes(RiaSession session)
        {
            // Direct cast: a session info that is not an ObjectifSessionInfo throws
            // InvalidCastException.
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;

            if (sessionInfo.ProfileEntityId != null)
            {
                var queryString =
                    $@"Select IPropertyType.IPropertyTypeID from Profile " +
                    $@"INNER JOIN ProfilePropertyType on Profile.ProfileID = ProfilePropertyType.ProfileID " +
                    $@"INNER JOIN IPropertyType on IPropertyType.IPropertyTypeID = ProfilePropertyType.PropertyTypeID " +
                    $@"WHERE Profile.ProfileID = {sessionInfo.ProfileEntityId.Id};";

                // Each row is one IPropertyType id joined through ProfilePropertyType to the
                // profile.
                return session.GetNHibernateSession().CreateSQLQuery(queryString).List<long>();
            }

            // No profile means nothing is forbidden.
            return new List<long>();
        }

    }
}
