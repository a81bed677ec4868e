/*
 * Computes a calculated query property for projects: the sum of the Workload column of every
 * ACTIVITY row whose IElement owner is the project. The value is a long, and its unit type is
 * WorkloadUnit. For normal queries, project ids are taken off the list in batches and sent as raw
 * SQL through the NHibernate session. The resulting rows then fill the output hashtables keyed by
 * project id. Revision-point queries return empty tables, and the property is excluded from tree
 * queries.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension
{
    public class ProjectWorkload : CalculatedQueryProperty<Project>
    {
        public override Type PropertyType
        {
            get { return typeof(long); }
        }

        public override PropertyTypeKind PropertyTypeKind
        {
            get { return PropertyTypeKind.NumberWithUnit; }
        }

        public override Type RelatedUnitType
        {
            get { return typeof (WorkloadUnit); }
        }

        /// <summary>
        /// Both hashtables start by mapping each id to itself. A value entry is replaced only when
        /// the query returns a long sum for that id, so ids without matching rows keep their id
        /// string as the value.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias,
            string hierarchicalOwnerIdResultAlias, List<string> projectIds, out Hashtable propertyIdsByKey,
            out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();

            propertyValuesByKey = new Hashtable(projectIds.ToDictionary(id => id, id => id));
            propertyIdsByKey = new Hashtable(projectIds.ToDictionary(id => id, id => id));

            // projectIds is consumed by RemoveRange, so the caller's list is empty when this
            // returns.
            while (projectIds.Count > 0)
            {
                var conditions = new List<string>();

                // Each statement covers up to three chunks of at most 1000 ids, joined with OR.
                // Example: 2500 ids give one query with chunks of 1000, 1000 and 500. 3500 ids
                // give a 3000-id query and then a 500-id query.
                for (var i = 0; i < 3; i++)
                {
                    if (projectIds.Count > 0)
                    {
                        var rangeCount = Math.Min(1000, projectIds.Count);

                        // Only ids made purely of digits are put into the SQL text. Other ids are
                        // still removed from the list but never queried.
                        var numericIds = projectIds.GetRange(0, rangeCount).Where(IsNumericId).ToList();
                        if (numericIds.Count > 0)
                        {
                            conditions.Add(String.Format("e.[OwnerID] in ({0})",
                                string.Join(", ", numericIds)));
                        }

                        projectIds.RemoveRange(0, rangeCount);
                    }
                }

                // Skipping is safe because the ids were already removed, so the while loop still
                // moves toward an empty list.
                if (conditions.Count == 0)
                {
                    continue;
                }

                var sql =
                    String.Format(
                        "SELECT e.[OwnerID] AS [ProjectId], SUM(a.[Workload]) AS [SumWorkload] FROM [ACTIVITY] a JOIN [IElement] e ON e.[IElementID] = a.[ID] WHERE {0} GROUP BY e.[OwnerID];",
                        String.Join(" OR ", conditions));
                var result =
                    nhSession.CreateSQLQuery(sql).SetResultTransformer(
                        new NHibernate.Transform.AliasToEntityMapResultTransformer())
                        .List()
                        .Cast<Hashtable>();

                foreach (var item in result)
                {
                    // Result rows are matched back by the OwnerID's string form, which must equal
                    // the original id string for the value to overwrite the seeded entry.
                    var projectId = item["ProjectId"].ToString();
                    var value = item["SumWorkload"];

                    // Only a boxed long is taken. A null, DBNull or other numeric type leaves the
                    // seeded value in place.
                    if (value != null && value != DBNull.Value && value is long)
                    {
                        propertyValuesByKey[projectId] = (long) value;
                    }
                }
            }
        }

        /// <summary>
        /// NumberStyles.None allows no sign, whitespace or separators, so an id passes only if it
        /// is all digits and fits in a long.
        /// </summary>
        private static bool IsNumericId(string id)
        {
            long parsed;
            return long.TryParse(id, NumberStyles.None, CultureInfo.InvariantCulture, out parsed);
        }

        /// <summary>
        /// The revision point and all query inputs are ignored, and unlike the other overload the
        /// ids list is not modified.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult, string idResultAlias,
            string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();

            //this property is not available for revision point queries
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }

        /// <summary>
        /// Returning false keeps the property out of tree queries.
        /// </summary>
        public override bool IsAvailableInTreeQueries
        {
            get { return false; }
        }
    }
}
