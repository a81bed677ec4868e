/*
 * Computes each project's earliest activity start date as a calculated query property. The
 * requested ids first fill both result tables, with every value set to null. The ids are then used
 * up in passes of up to three chunks of 1000, and each pass runs one grouped SQL query over
 * activities joined to their owning elements. Projects with no dated activity keep null, and the
 * overload that takes a revision point returns empty tables.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NHAliasToEntityMapResultTransformer = NHibernate.Transform.AliasToEntityMapResultTransformer;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.QueryInstancePropertyExtension {
    public class ProjectStartDate : CalculatedQueryProperty<Project> {
        /// <summary>
        /// Groups activities by the OwnerID of their IElement row and takes the smallest STARTDATE.
        /// The {0} placeholder receives the OR-joined IN conditions built below.
        /// </summary>
        private const string QUERY = @"" +
@"SELECT 
  e.[OwnerID] AS [ProjectId], 
  MIN(a.[STARTDATE]) AS [Date] 
FROM [ACTIVITY] a 
JOIN [IElement] e ON e.[IElementID] = a.[ID] 
WHERE {0} 
GROUP BY e.[OwnerID];";

    /// <inheritdoc />
    public override Type PropertyType {
      get { return typeof(DateTime?); }
    }

    /// <inheritdoc />
    public override PropertyTypeKind PropertyTypeKind {
      get { return PropertyTypeKind.Date; }
    }

    /// <inheritdoc />
    public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> projectIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds) {
      additionalObservedEntityIds = new Hashtable();
      // Every requested id starts with a null value. A duplicate id makes ToDictionary throw.
      propertyValuesByKey = new Hashtable(projectIds.ToDictionary(id => id, id => (object)null));
      propertyIdsByKey = new Hashtable(projectIds.ToDictionary(id => id, id => id));
      // This loop empties the list that was passed in. Example: 2500 ids give one query with
      // chunks of 1000, 1000 and 500, while 3500 ids give a 3000-id query and then a 500-id one.
      while (projectIds.Count > 0) {
        var conditions = new List<string>();

        for (int i = 0; i < 3; i++) {
          if (projectIds.Count > 0) {
            var costs = Math.Min(1000, projectIds.Count);

            // Only ids that parse as a long are written into the SQL text. Any other id keeps its
            // null entry.
            var chunk = projectIds.GetRange(0, costs).Where(IsNumericId).ToList();
            if (chunk.Count > 0) {
              conditions.Add($"e.[OwnerID] in ({ string.Join(", ", chunk) })");
            }
            projectIds.RemoveRange(0, costs);
          }
        }

        if (conditions.Count == 0) {
          // Every id in this pass was non-numeric. Those ids were already removed, so the loop
          // still ends.
          continue;
        }

        var sql = string.Format(QUERY, string.Join(" OR ", conditions));

        foreach (var row in nhSession.CreateSQLQuery(sql).SetResultTransformer(new NHAliasToEntityMapResultTransformer()).List().Cast<Hashtable>()) {
          var projectId = row["ProjectId"].ToString();
          var date = row["Date"];

          // MIN returns NULL when no STARTDATE is set, and such rows leave the null in place.
          if (date != null && date != DBNull.Value && date is DateTime firstDate) {
            propertyValuesByKey[projectId] = firstDate;
          }
        }
      }
    }

    public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds) {
      additionalObservedEntityIds = new Hashtable();
      propertyIdsByKey = new Hashtable();
      propertyValuesByKey = new Hashtable();
    }

    /// <inheritdoc />
    public override bool IsUtcTime => false;
    
    public override bool IsAvailableInTreeQueries => false;

    private static bool IsNumericId(string id) {
      return long.TryParse(id, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _);
    }
  }
}
