/*
 * Provides NHibernate session helpers that query revisions and foreign-key references by lists of
 * ids. Id lists are split into batches of at most InClauseElementLength items, so no single IN
 * clause grows past that size. Criteria queries use CreateCriteria with Restrictions.In. The raw
 * SQL helpers either build the statement text, joining the ids into it and deriving table and
 * column names from the given entity name, or run one of two fixed statements prepared once in the
 * static constructor. Results from all batches are concatenated, and some helpers remove
 * duplicates across batches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
  internal static class NHibernateCriteriaExtensions
  {
    /// <summary>
    /// Largest number of items placed in one IN list; the batching helpers, SplitList callers and
    /// the private guard all use it.
    /// </summary>
    private const int InClauseElementLength = 2000;

    private static string DomainElementIdQueryForUuidReferenceDomainElementPropertyQuery;
    private static string DeletedDomainElementIdFilterQuery;

    /// <summary>
    /// Runs once for the type. The first query uses named parameters, with the Uuid list bound as a
    /// parameter list; the second query has a {0} placeholder that string.Format later fills with a
    /// comma-joined id batch.
    /// </summary>
    static NHibernateCriteriaExtensions()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("SELECT DISTINCT de.[IDomainElementID]");
      sb.AppendLine("FROM [IDomainElementRevision] de");
      sb.AppendLine("JOIN [IDomainElementPropertyRevision] dep ON dep.[DomainElementID] = de.[IDomainElementID]");
      sb.AppendLine("WHERE de.[SubtypeName] = :subTypeName");
      sb.Append(" AND dep.[PropertyName] = :propertyName");
      sb.Append(" AND dep.[ValueAsString] IN (:entityUuids)");

      DomainElementIdQueryForUuidReferenceDomainElementPropertyQuery = sb.ToString();

      sb.Clear();

      sb.AppendLine("SELECT DISTINCT der.[IDomainElementID]");
      sb.AppendLine("FROM [IDomainElementRevision] der");
      sb.AppendLine("JOIN [IElementRevision] er ON er.[IElementID] = der.[IDomainElementID]");
      sb.AppendLine("WHERE der.[IDomainElementID] IN ({0})");
      sb.AppendLine("  AND er.[RevisionKind] = -1");

      DeletedDomainElementIdFilterQuery = sb.ToString();
    }

    public static IList<TEntityRevisionType> QueryRevisions<TEntityRevisionType>(this ISession session, long id, string keyName = "Id") where TEntityRevisionType : class, IRevision
    {
      // An id of 0 returns an empty list without querying.
      if (id == 0)
      {
        return new List<TEntityRevisionType>();
      }

      return QueryRevisions<TEntityRevisionType>(session, new List<long> { id }, keyName);
    }

    public static IList<TEntityRevisionType> QueryRevisions<TEntityRevisionType>(this ISession session, List<long> revisionIds, string keyName = "Id") where TEntityRevisionType : class, IRevision
    {
      // Small lists run as one query; larger ones are split, e.g. 4500 ids run as batches of 2000,
      // 2000 and 500, and the results are appended in that order.
      if (revisionIds.Count <= InClauseElementLength)
      {
        return session.CreateCriteria<TEntityRevisionType>()
        .Add(Restrictions.In(keyName, revisionIds.ToArray()))
        .List<TEntityRevisionType>();
      }

      var revisions = new List<TEntityRevisionType>();

      foreach (var revisionIdBatch in revisionIds.SplitList(InClauseElementLength))
      {
        var modeledRevisions = session.CreateCriteria<TEntityRevisionType>()
          .Add(Restrictions.In(keyName, revisionIdBatch.ToArray()))
          .List<TEntityRevisionType>();

        revisions.AddRange(modeledRevisions);
      }

      return revisions;
    }

    /// <summary>
    /// Loads every row whose navigation property equals the referenced id and groups the rows by
    /// entity OriginalId. For each entity it keeps the last row, in returned order, whose
    /// RevisionPointId is at most the given point; entities with no such row are dropped. E.g. rows
    /// at points 3, 5 and 8 with point 6 yield the row at 5 when they come back in that order.
    /// </summary>
    public static IList<TEntityType> ExecuteForeignKeyCriteria<TEntityType>(this ISession session, long referencedEntityId, string navigationProperty, long referenceRevisionPointId)
      where TEntityType : class, IRevision
    {
      var result = new List<TEntityType>();

      var matchingReferences = session.CreateCriteria(typeof(TEntityType))
        .Add(Restrictions.Eq(navigationProperty, referencedEntityId))
        .List<TEntityType>();

      var referencesByUniqueIdOfEntity = matchingReferences.GroupBy(r => r.OriginalId);

      foreach (var referenceGroup in referencesByUniqueIdOfEntity)
      {
        // Pick the last reference before or within referenceRevisionPoint
        var reference = referenceGroup.LastOrDefault(r => r.RevisionPointId <= referenceRevisionPointId);

        if (reference != null)
        {
          result.Add(reference);
        }
      }

      return result;
    }

    public static IList<TEntityType> ExecuteForeignKeyCriteria<TEntityType>(this ISession session, string navigationProperty, List<long> referencedEntityIds)
      where TEntityType : class, IRevision
    {
      // Larger lists go batch by batch through the private overload below; SplitList never yields
      // an empty batch or one above the limit, so its guards hold for each batch.
      if (referencedEntityIds.Count <= InClauseElementLength)
      {
        return session.CreateCriteria(typeof(TEntityType))
          .Add(Restrictions.In(navigationProperty, referencedEntityIds.ToArray()))
          .List<TEntityType>();
      }

      var foundEntities = new List<TEntityType>();

      foreach (var idBatches in referencedEntityIds.SplitList(InClauseElementLength))
      {
        var batchOfRevisions = ExecuteForeignKeyCriteria<TEntityType>(session, navigationProperty, idBatches.ToArray());
        foundEntities.AddRange(batchOfRevisions);
      }

      return foundEntities;
    }

    /// <summary>
    /// Checks one batch: a null array, an empty array or one longer than InClauseElementLength
    /// throws before any query runs.
    /// </summary>
    private static IList<TEntityType> ExecuteForeignKeyCriteria<TEntityType>(this ISession session, string navigationProperty, long[] referencedEntityIds)
    {
      if (referencedEntityIds == null)
      {
        throw new System.ArgumentNullException(nameof(referencedEntityIds));
      }

      if (referencedEntityIds.Length == 0)
      {
        throw new System.ArgumentException($"Collection '{referencedEntityIds} must have at least one item.", nameof(referencedEntityIds));
      }

      if (referencedEntityIds.Length > InClauseElementLength)
      {
        throw new System.ArgumentException($"Collection '{referencedEntityIds} can have maximum {InClauseElementLength} entries.", nameof(referencedEntityIds));
      }

      return session.CreateCriteria(typeof(TEntityType))
        .Add(Restrictions.In(navigationProperty, referencedEntityIds.ToArray()))
        .List<TEntityType>();
    }

    /// <summary>
    /// Returns the revision Id, the entity OriginalId and the referenced id for each matching row;
    /// names come from entityName, e.g. "Task" selects [TaskRevisionID] and [TaskID] from
    /// [TaskRevision]. The ids are written into the SQL text rather than bound as parameters.
    /// </summary>
    public static IList<ForeignKeyReference> ExecuteForeignKeyQuery(this ISession session, string entityName, string foreignKeyProperty, List<long> referencedEntityIds)
    {
      if (referencedEntityIds.Count <= InClauseElementLength)
      {
        string queryStr = $"SELECT [{entityName}RevisionID], [{entityName}ID], [{foreignKeyProperty}] FROM [{entityName}Revision] WHERE [{foreignKeyProperty}] IN ({string.Join(",", referencedEntityIds)})";
        // GetReferenceInfo casts each of the three columns straight to long, so the columns must
        // come back as 64-bit integers or the cast throws.
        return session.CreateSQLQuery(queryStr).List().OfType<object[]>().Select(GetReferenceInfo).ToList();
      }

      var result = new List<ForeignKeyReference>();

      foreach (var referencedEntityIdBatch in referencedEntityIds.SplitList(InClauseElementLength))
      {
        var queryString = $"SELECT [{entityName}RevisionID], [{entityName}ID], [{foreignKeyProperty}] FROM [{entityName}Revision] WHERE [{foreignKeyProperty}] IN ({string.Join(",", referencedEntityIdBatch)})";
        var list = session.CreateSQLQuery(queryString).List().OfType<object[]>();
        result.AddRange(list.Select(GetReferenceInfo));
      }

      return result;
    }

    /// <summary>
    /// Batches even small lists and returns each matching id once through a HashSet, without
    /// keeping the input order; an empty input runs no query and returns an empty list.
    /// </summary>
    public static List<long> GetDeletedDomainElementRevisionEntityOriginalIds(this ISession session, List<long> domainElementEntityIds)
    {
      var foundEntities = new HashSet<long>();

      foreach (var idBatches in domainElementEntityIds.SplitList(InClauseElementLength))
      {
        // string.Format puts the comma-joined batch into the {0} of the prepared statement.
        string queryString = string.Format(DeletedDomainElementIdFilterQuery, string.Join(",", idBatches));

        var foundEntityRevisionIds = session.CreateSQLQuery(queryString).List<long>();

        foreach (var id in foundEntityRevisionIds)
        {
          foundEntities.Add(id);
        }
      }

      return foundEntities.ToList();
    }

    /// <summary>
    /// Finds domain elements of subTypeName whose property propertyName holds one of the given Uuid
    /// strings, merging the batches in first-seen order without duplicates.
    /// </summary>
    public static List<long> QueryDomainElementsOriginalIdsByReferencedElementUniqueIdentifierProperty(this ISession session, List<string> entityUuids, string subTypeName, string propertyName)
    {
      var foundEntities = new List<long>();

      foreach (var uuidBatches in entityUuids.SplitList(InClauseElementLength))
      {
        foreach (var entityId in session.GetDomainElementsUniqueIdsOfEntitiesByReferencedElementUuidProperty(uuidBatches, subTypeName, propertyName))
        {
          if (!foundEntities.Contains(entityId))
          {
            foundEntities.Add(entityId);
          }
        }
      }

      return foundEntities;
    }

    private static IList<long> GetDomainElementsUniqueIdsOfEntitiesByReferencedElementUuidProperty(this ISession session, IList<string> entityUuids, string subTypeName, string propertyName)
    {
      var query = session.CreateSQLQuery(DomainElementIdQueryForUuidReferenceDomainElementPropertyQuery);
      query.SetString("subTypeName", subTypeName);
      query.SetString("propertyName", propertyName);
      // The batch is bound as a parameter list, so NHibernate expands :entityUuids into one
      // placeholder per item.
      query.SetParameterList("entityUuids", entityUuids.ToArray());

      return query.List<long>();
    }

    private static ForeignKeyReference GetReferenceInfo(object[] arg)
    {
      return new ForeignKeyReference { EntityRevisionId = (long)arg[0], EntityOriginalId = (long)arg[1], ReferenceOriginalId = (long)arg[2] };
    }

    /// <summary>
    /// Splits the list into consecutive GetRange copies of chunkSize, the last one possibly
    /// shorter; e.g. 5 items with size 2 give chunks of 2, 2 and 1. An empty source returns no
    /// chunks before chunkSize is checked.
    /// </summary>
    private static IList<IList<TItemType>> SplitList<TItemType>(this List<TItemType> sourceCollection, int chunkSize)
    {
      var result = new List<IList<TItemType>>();

      if (sourceCollection.Count == 0)
      {
        return result;
      }

      if (chunkSize <= 0)
      {
        throw new System.ArgumentException("Length of the list must be > 0.", nameof(chunkSize));
      }

      for (var i = 0; i < sourceCollection.Count; i += chunkSize)
      {
        result.Add(sourceCollection.GetRange(i, System.Math.Min(chunkSize, sourceCollection.Count - i)));
      }

      return result;
    }
  }

  /// <summary>
  /// Row shape returned by ExecuteForeignKeyQuery: the referencing revision's Id, its entity
  /// OriginalId and the referenced OriginalId.
  /// </summary>
  internal class ForeignKeyReference
  {
    public long EntityRevisionId { get; set; }
    public long EntityOriginalId { get; set; }
    public long ReferenceOriginalId { get; set; }
  }
}
