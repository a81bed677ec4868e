/*
 * Exposes the project last access date as a calculated query column for Project entities, handing
 * the type information and the value lookup to LastAccessDateColumnHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    public class ProjectLastAccessDate : CalculatedQueryProperty<Project>
    {
        /// <summary>
        /// Type and kind come from the helper, so this column and the organization column have the
        /// same shape.
        /// </summary>
        public override Type PropertyType
        {
            get { return LastAccessDateColumnHelper.PropertyType; }
        }

        public override PropertyTypeKind PropertyTypeKind
        {
            get { return LastAccessDateColumnHelper.PropertyTypeKind; }
        }

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // Passing typeof(Project) makes the helper read project settings for each element
            // UUID; values are dates keyed by the given ids, or null.
            LastAccessDateColumnHelper.GetPropertyValuesByKey(typeof(Project), nhSession, mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, elementIds, out propertyIdsByKey, out propertyValuesByKey, out additionalObservedEntityIds);
        }

        /// <summary>
        /// With a revision point given, no lookup runs: three empty tables are returned, so no id
        /// gets a value.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, Int64 revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }
    }
}
