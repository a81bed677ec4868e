/*
 * Totals INTERNALPERSONALPLANNEDCOSTS over the ACTIVITY rows owned via IElement by each requested
 * project, giving one double per project. All projects begin at 0.0. Ids are then taken from the
 * list in batches, and each batch runs one grouped SQL query whose sums replace the defaults. The
 * revision-point overload performs no query and returns three empty tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension
{
    public class InternalPersonalPlannedProjectCosts : CalculatedQueryProperty<Project>
    {
        public override Type PropertyType => typeof(double);

        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.Double;

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult,
            string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> projectIds,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            // A project with no activities keeps this 0.0. ToDictionary throws when an id is
            // listed twice.
            propertyValuesByKey = new Hashtable(projectIds.ToDictionary(id => id, id => 0.0));
            propertyIdsByKey = new Hashtable(projectIds.ToDictionary(id => id, id => id));

            // RemoveRange empties the caller's projectIds list by the time the loop ends.
            while (projectIds.Count > 0)
            {
                const int maxCount = 1000;

                var parts = new List<string>();
                // A query holds at most three IN lists of 1000 ids each, ORed. For example, 5000
                // ids need two queries: 3000, then 2000 in two parts.
                for (var i = 0; i < 3; i++)
                {
                    if (projectIds.Count > 0)
                    {
                        var count = Math.Min(maxCount, projectIds.Count);
                        // Only ids that parse as a long enter the SQL; any others stay at 0.0.
                        parts.Add(string.Format("e.[OwnerID] in ({0})", string.Join(", ", projectIds.GetRange(0, count).Where(id => long.TryParse(id, out _)))));
                        projectIds.RemoveRange(0, count);
                    }
                }

                var sqlQuery = string.Format("SELECT e.[OwnerID] AS [ProjectId], SUM(a.[INTERNALPERSONALPLANNEDCOSTS]) as SumCosts " +
                                             "FROM [ACTIVITY] a JOIN [IElement] e ON e.[IElementID] = a.[ID] WHERE {0} GROUP BY e.[OwnerID];", string.Join(" OR ", parts));

                var temp = nhSession.CreateSQLQuery(sqlQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
                foreach (var reader in temp)
                {
                    // The ProjectId and SumCosts keys come from the aliases in the SELECT.
                    var projectId = reader["ProjectId"].ToString();
                    var sumCosts = reader["SumCosts"];
                    // A NULL sum, or one of a type other than double, is skipped and the project
                    // keeps 0.0.
                    if (!(sumCosts == null || sumCosts == DBNull.Value) && sumCosts is double columnCosts)
                    {
                        propertyValuesByKey[projectId] = columnCosts;
                    }
                }
            }
        }

        /// <summary>
        /// No values are computed for a revision point; the tables are empty.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId,
            IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }

        public override bool IsAvailableInTreeQueries => false;
    }
}
