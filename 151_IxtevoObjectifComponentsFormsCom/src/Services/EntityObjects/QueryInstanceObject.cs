/*
 * Holds a query instance or its revision. It keeps the query type's context stereotype, the name
 * of its context element type, and the list of query properties. For a revision, the context
 * element type name is mapped to the matching revision type name. GetQueryInstanceObject loads
 * either the entity or the revision, following the service's IsRevisionQuery flag. The Get methods
 * then resolve the stored raw objects into wrappers through the providers.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
  /// <summary>
  /// Class to efficiently compute certain properties in a client.
  /// </summary>
  public class QueryInstanceObject : ElementObject
  {
    private object contextStereoType;
    private List<object> queryProperties;

    public QueryInstanceObject(RiaSession session, QueryInstance entity)
      : base(session, entity)
    {
      var queryType = entity.QueryType;
      // Without a query type, both the context stereotype and ContextElementFullName stay null.
      if (queryType != null)
      {
        contextStereoType = queryType.ContextStereoType;
        ContextElementFullName = queryType.ContextElementFullName;
      }
      // The properties are turned into a list at construction, so later calls to
      // GetQueryProperties work from this list.
      queryProperties = entity.QueryProperties.ToList<object>();
    }

    public QueryInstanceObject(RiaSession session, QueryInstanceRevision entityRevision)
      : base(session, entityRevision)
    {
      var queryType = entityRevision.QueryType;
      if (queryType != null)
      {
        contextStereoType = queryType.ContextStereoType;
        ContextElementFullName = GetRevisionTypeOfContextElementType(queryType.ContextElementFullName);
      }
      queryProperties = entityRevision.QueryProperties.ToList<object>();
    }

    private static string GetRevisionTypeOfContextElementType(string contextElementTypeFullName)
    {
      // Two lookups are tried in order. The first finds the wrapper type registered for the name
      // and then its related revision wrapper type. If that finds nothing, the second finds the
      // known entity or wrapper type and then its related revision type. The result is null when
      // neither lookup succeeds.
      System.Type revisionType = null;

      if (EntityServiceBase.TryGetEntityWrapperTypeInformation(contextElementTypeFullName,
        out EntityWrapperInformation wrapperInfo))
      {
        revisionType = EntityWrapperInformation.GetRelatedEntityWrapperRevisionType(wrapperInfo.WrapperType);
      }

      if (revisionType == null
        && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextElementTypeFullName,
        out System.Type entityType))
      {
        EntityService.TryGetRelatedRevisionTypeByEntityFullName(entityType.FullName, out revisionType);
      }
      return revisionType?.FullName;
    }

    public string ContextElementFullName { get; private set; }

    public static QueryInstanceObject GetQueryInstanceObject(QueryPropertiesService service, EntityId entityId)
    {
      if (service.IsRevisionQuery)
      {
        var queryInstanceRevision = EntityService.QueryEntity<QueryInstanceRevision>(service.Session, entityId);
        // The result is null when no revision is found for the id; the same holds for the live
        // entity below.
        return queryInstanceRevision != null ? new QueryInstanceObject(service.Session, queryInstanceRevision) : null;
      }

      var queryInstance = EntityService.QueryEntity<QueryInstance>(service.Session, entityId);
      return queryInstance != null ? new QueryInstanceObject(service.Session, queryInstance) : null;
    }

    public StereoTypeObject GetContextStereoType(QueryPropertiesService service)
    {
      return EntityObjectProvider.GetStereoType(service.Session, contextStereoType);
    }

    public IList<QueryPropertyObject> GetQueryProperties(QueryPropertiesService service)
    {
      // Properties the provider cannot resolve are dropped, and the rest are sorted by Position.
      // Properties without a position carry long.MaxValue, so they come last.
      return queryProperties
        .Select(i => ElementObjectProvider.GetQueryProperty(service, i))
        .Where(v => v != null)
        .OrderBy(q => q.Position)
        .ToList();
    }
  }
}
