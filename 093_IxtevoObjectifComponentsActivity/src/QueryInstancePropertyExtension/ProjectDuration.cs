/*
 * Gives each requested project a duration as a long, paired with TimeUnit as its unit type. The
 * live overload loads the matching Project entities in a single QueryOver call. It then asks
 * DurationHelper for each project's duration, using the RiaSession obtained from the same
 * NHibernate session. The revision-point overload returns empty tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension
{
    public class ProjectDuration : CalculatedQueryProperty<Project>
    {
        public override Type PropertyType => typeof(long);

        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.NumberWithUnit;

        public override Type RelatedUnitType => typeof(TimeUnit);

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> projectIds,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyValuesByKey = new Hashtable(projectIds.ToDictionary(id => id));
            propertyIdsByKey = new Hashtable(projectIds.ToDictionary(id => id, id => id));

            // A single IN restriction loads all projects at once without batching, and the
            // projectIds list is left unchanged.
            IList<Project> projects = nhSession.QueryOver<Project>().Where(Restrictions.On<Project>(p => p.Id).IsIn(projectIds)).List();
            // The RiaSession is fetched once, before the loop, and shared by every duration call.
            RiaSession riaSession = nhSession.GetRiaSession();
            foreach (var project in projects)
            {
                long duration = DurationHelper.GetProjectDuration(riaSession, project);
                // Values are keyed by project.Id.ToString(), which has to equal the requested id
                // strings to replace the seeded entries.
                propertyValuesByKey[project.Id.ToString()] = duration;
            }
        }

        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // Durations are not computed for a revision point; all three tables are empty.
            additionalObservedEntityIds = new Hashtable();
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }

        public override bool IsAvailableInTreeQueries => false;

        /// <summary>
        /// The type has no fields, so every result depends only on the method arguments.
        /// </summary>
        public ProjectDuration()
        {
        }
    }
}
