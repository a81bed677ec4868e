/*
 * Sums ADDITIONALACTUALCUMULATEDCOSTS over the activities owned by each requested project and
 * exposes the result as a double-valued calculated query property. Only the live overload queries
 * the database. The revision-point overload returns empty tables. The project id list is drained
 * in batches, and each batch becomes one grouped SQL query whose rows overwrite a 0.0 default per
 * project.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension
{
    public class AdditionalActualProjectCosts : CalculatedQueryProperty<Project>
    {
        public override Type PropertyType => typeof(double);
        public override PropertyTypeKind PropertyTypeKind => PropertyTypeKind.Double;

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> projectIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();   // not in use
            // Every requested project starts at 0.0, so a project with no activity rows, or with a
            // null sum, still gets a value; result rows only overwrite entries.
            propertyValuesByKey = new Hashtable(projectIds.ToDictionary(id => id, id => 0.0));
            // Each key maps to itself as its id, so one project id identifies the value.
            propertyIdsByKey = new Hashtable(projectIds.ToDictionary(id => id, id => id));

            // RemoveRange drains the caller's list, so it is empty when the method returns. Each
            // pass builds up to three IN clauses of at most 1000 ids, joined by OR. For example,
            // 2500 ids give clauses of 1000, 1000 and 500 in one query, while 3500 ids need two
            // passes (3000, then 500).
            while (projectIds.Count > 0)
            {
                var idRestrictions = new List<string>();
                for (int i = 0; i < 3; i++)
                {
                    if (projectIds.Count > 0)
                    {
                        int count = Math.Min(1000, projectIds.Count);
                        idRestrictions.Add($"e.[OwnerID] in ({string.Join(", ", projectIds.GetRange(0, count))})");
                        projectIds.RemoveRange(0, count);
                    }
                }

                var getNames = "SELECT e.[OwnerID] AS [ProjectId], SUM(a.[ADDITIONALACTUALCUMULATEDCOSTS]) as SumCosts" +
                    " FROM [ACTIVITY] a JOIN [IElement] e ON e.[IElementID] = a.[ID]" +
                    $" WHERE {string.Join(" OR ", idRestrictions)}" +
                    " GROUP BY e.[OwnerID];";

                var query = nhSession.CreateSQLQuery(getNames);
                var tupleList = query.SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
                foreach (var row in tupleList)
                {
                    string projectId = row["ProjectId"].ToString();
                    var cost = row["SumCosts"];
                    // A sum is stored only when it arrives as a double; anything else leaves the
                    // 0.0 default in place.
                    if (cost != null && cost != DBNull.Value && cost is double val)
                    {
                        propertyValuesByKey[projectId] = val;
                    }
                }
            }
        }

        /// <summary>
        /// In a revision context no values or ids are produced for any project.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias,
            string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey,
            out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();   // not in use
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }

        public override bool IsAvailableInTreeQueries => false;
    }
}
