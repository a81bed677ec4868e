/*
 * Exposes one stored revision of a query instance reference and resolves its related revisions at
 * a revision point. The owner and client element keys both resolve as package revisions, and the
 * server element key resolves as a query instance revision. Each lookup goes through
 * RevisionQueryService.GetInverseMappingRelationshipRevision with the shared _session. The
 * properties use ContextRevisionPointId, while the Get methods take the point from the caller.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// Links this class to the QueryInstanceReference entity. The Subsets attributes map
  /// ParentAsPackage to Owner, ContextPackage to ClientElement and QueryInstance to ServerElement.
  /// </summary>
  [RevisionedEntityType(typeof(QueryInstanceReference))]
  public class QueryInstanceReferenceRevision : IDependsRelationshipRevision
  {
    private Int64 _queryInstanceReferenceRevisionPointId;
    /// <summary>
    /// This property has only a getter, as does QueryInstanceReferenceId, so each value is present
    /// only if its backing field was written when the object was filled.
    /// </summary>
    public virtual Int64 QueryInstanceReferenceRevisionPointId
    {
      get { return _queryInstanceReferenceRevisionPointId; }
    }

    private Int64 _queryInstanceReferenceId;
    public virtual Int64 QueryInstanceReferenceId
    {
      get { return _queryInstanceReferenceId; }
    }

    [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner))]
    public virtual IPackageRevision ParentAsPackage
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
          _session, nameof(IPackageRevision), nameof(IPackageRevision.IPackageId),
          nameof(IPackageRevision.IPackageRevisionPointId), _owner, this.ContextRevisionPointId);
      }
    }

    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
    public virtual QueryInstanceRevision QueryInstance
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(
          _session, nameof(QueryInstanceRevision), nameof(QueryInstanceRevision.QueryInstanceId),
          nameof(QueryInstanceRevision.QueryInstanceRevisionPointId), _serverElement, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// Performs the same lookup as ParentAsPackage at an explicit point, so one object can be read
    /// at several points in history.
    /// </summary>
    public virtual IPackageRevision GetParentAsPackage(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
            _session,
            nameof(IPackageRevision),
            nameof(IPackageRevision.IPackageId),
            nameof(IPackageRevision.IPackageRevisionPointId),
            _owner,
            contextRevisionPointId
        );
    }

    /// <summary>
    /// ContextPackage and ParentAsPackage share type and property names and differ only in the key:
    /// _clientElement here and _owner there.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement))]
    public virtual IPackageRevision ContextPackage
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
          _session, nameof(IPackageRevision), nameof(IPackageRevision.IPackageId),
          nameof(IPackageRevision.IPackageRevisionPointId), _clientElement, this.ContextRevisionPointId);
      }
    }

    public virtual QueryInstanceRevision GetQueryInstance(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(
            _session,
            nameof(QueryInstanceRevision),
            nameof(QueryInstanceRevision.QueryInstanceId),
            nameof(QueryInstanceRevision.QueryInstanceRevisionPointId),
            _serverElement,
            contextRevisionPointId
        );
    }

    /// <summary>
    /// This is the point-specific twin of ContextPackage, so keep both in step.
    /// </summary>
    public virtual IPackageRevision GetContextPackage(Int64 contextRevisionPointId)
    {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
            _session,
            nameof(IPackageRevision),
            nameof(IPackageRevision.IPackageId),
            nameof(IPackageRevision.IPackageRevisionPointId),
            _clientElement,
            contextRevisionPointId
        );
    }
  }
}
