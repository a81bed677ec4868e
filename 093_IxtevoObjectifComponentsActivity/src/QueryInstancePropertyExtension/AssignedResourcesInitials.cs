/*
 * Supplies the assigned-resources column in initials form for activities. Both overloads forward
 * to the static AssignedResources workers with isInitials true. Each resource therefore becomes an
 * InitialsGridProperty, and values are built by the initials helper instead of from plain names.
 * Unlike AssignedResources, it reports IsRevisionContext true and leaves IsAvailableInTreeQueries
 * at its inherited value.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension
{
    public class AssignedResourcesInitials : CalculatedQueryProperty<Activity>
    {
        public override Type PropertyType => typeof(AssignedResourcesInitialsProperty);
        public override bool IsRevisionContext => true;
        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.AssignedResourceInitials;

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // Live tables: batches of up to three 1000-id IN clauses. The ids list is emptied by
            // the callee.
            AssignedResources.GetPropertyValuesByKey(nhSession, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias,
                ids, true,
                out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // Revision tables as of revisionPointId: one 1000-id IN list per query. The ids list
            // is emptied by the callee.
            AssignedResources.GetPropertyValuesByKey(nhSession, revisionPointId, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias,
                ids, true,
                out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }
    }
}
