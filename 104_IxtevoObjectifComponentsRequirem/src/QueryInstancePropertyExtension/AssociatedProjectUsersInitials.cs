/*
 * Provides the initials form of the associated project users property for requirements. Both
 * overloads forward to the internal static workers of AssociatedProjectUsers with isInitials set
 * to true, so each user becomes an InitialsGridProperty holding a full name and an initial instead
 * of a plain name. The caller's id list is consumed in the same way.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.QueryInstancePropertyExtension
{
    public class AssociatedProjectUsersInitials : CalculatedQueryProperty<Requirement>
    {
        /// <inheritdoc />
        public override Type PropertyType => typeof(AssignedResourcesInitialsProperty);

        /// <summary>
        /// Marks the values as initials of assigned resources, matching the
        /// AssignedResourcesInitialsProperty type above.
        /// </summary>
        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.AssignedResourceInitials;

        public override void GetPropertyValuesByKey(
            NHibernate.ISession nhSession,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> ids,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            // Current-state lookup; requirements without users still get entries, and a null or
            // empty stored initial falls back to one derived from the name.
            AssociatedProjectUsers.GetPropertyValuesByKey(nhSession, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, ids, true, out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        public override void GetPropertyValuesByKey(
            NHibernate.ISession nhSession,
            long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias,
            List<string> ids,
            out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            // Lookup as of revisionPointId; only requirements with users get entries, and only a
            // null stored initial falls back to a derived one.
            AssociatedProjectUsers.GetPropertyValuesByKey(nhSession, revisionPointId, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, ids, true, out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }
    }
}
