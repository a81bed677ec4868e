/*
 * Filters property type revisions by the current user's profile. A revision passes unless its
 * IPropertyTypeId is linked to that profile through ProfilePropertyType. The ids are queried once
 * per session and cached under "Forbidden_PropertyTypes". PropertyRevisionInProfile shares that
 * key and query, so the list filled by either predicate serves both.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Profile
{
    public class PropertyTypeRevisionInProfile : PredicateBase<IPropertyTypeRevision>
    {
        private const string FORBIDDEN_PROPERTYTYPES_KEY = "Forbidden_PropertyTypes";

        public override bool Invoke(Ixtevo.RiaFramework.RiaServices.RiaSession session, IPropertyTypeRevision element, string propertyName, string param)
        {
            // The helper runs only when the session has no list under the key. Otherwise the
            // cached one is used as is.
            if (session.TryGetExtendedSessionData(FORBIDDEN_PROPERTYTYPES_KEY, out IEnumerable<long> forbiddenProperyTypeIds) == false)
            {
                forbiddenProperyTypeIds = GetForbiddenPropertyTypes(session);
                session.SetExtendedSessionData(FORBIDDEN_PROPERTYTYPES_KEY, forbiddenProperyTypeIds);
            }

            // Compared directly on the revision's own IPropertyTypeId. For example, if id 7 is
            // listed, this returns false for that revision.
            return !forbiddenProperyTypeIds.Contains(element.IPropertyTypeId);
        }

        private IEnumerable<long> GetForbiddenPropertyTypes(RiaFramework.RiaServices.RiaSession session)
        {
            // SessionInfo must be an ObjectifSessionInfo, or the cast throws.
            var objectifSessionInfo = (ObjectifSessionInfo)session.SessionInfo;

            // No profile means nothing is forbidden. The empty list below is cached like any other
            // result.
            if (objectifSessionInfo.ProfileEntityId != null)
            {
                // The query reads only the profile selected in the session, with its id bound to
                // :profileId.
                var sql = $"Select IPropertyType.IPropertyTypeID" +
                              " from Profile " +
                              " INNER JOIN ProfilePropertyType on Profile.ProfileID = ProfilePropertyType.ProfileID " +
                              " INNER JOIN IPropertyType on IPropertyType.IPropertyTypeID = ProfilePropertyType.PropertyTypeID " +
                              " WHERE Profile.ProfileID = :profileId;";

                return session.GetNHibernateSession().CreateSQLQuery(sql)
                    .SetParameter("profileId", objectifSessionInfo.ProfileEntityId.Id)
                    .List<long>();
            }

            return new List<long>();
        }
    }
}
