/*
 * Finds variation asset dependency rows for a set of context IDs and turns them into entity IDs.
 * GetVariationAssets binds the parsed IDs as a list parameter in a native SQL query and returns
 * one Hashtable per row, keyed by column alias. GetVariationAssetIds takes those rows and maps
 * their ClientElementID and ServerElementID columns through ToEntityIds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices.Utils
{
  public class BacklogSqlQueries
  {
    internal const string AssetSqlQueryString = "SELECT ClientElementID, ServerElementID FROM VariationAsset INNER JOIN IDependsRelationship ON VariationAssetID = IDependsRelationshipID WHERE ClientElementID in ({0});";

    public static IList<Hashtable> GetVariationAssets(RiaSession session, string joinedContextIdIds)
    {
      // Example: "'a', 'b',,''" yields ["a","b"], because each entry has its spaces and single
      // quotes trimmed and entries left empty are dropped.
      var contextIds = joinedContextIdIds
        .Split(',')
        .Select(id => id.Trim().Trim('\'').Trim())
        .Where(id => id.Length > 0)
        .ToArray();
      // The {0} placeholder becomes a named parameter, so SetParameterList binds the IDs instead
      // of splicing them into the SQL text.
      var queryString = string.Format(AssetSqlQueryString, ":contextIds");
      return session
        .GetNHibernateSession()
        .CreateSQLQuery(queryString)
        .SetParameterList("contextIds", contextIds)
        .SetResultTransformer(new AliasToEntityMapResultTransformer())
        .List()
        .Cast<Hashtable>()
        .ToList();
    }

    public static List<EntityId> GetVariationAssetIds<TTargetType>(RiaSession session, string contextId, IList<Hashtable> relationshipIds)
    {
      var result = new List<EntityId>();
      // A null context or no rows gives an empty list; relationshipIds itself must not be null.
      if (contextId == null || !relationshipIds.Any())
      {
        return result;
      }

      result.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(contextId, relationshipIds,
        "ClientElementID", "ServerElementID", typeof(TTargetType)));
      return result;
    }
  }
}
