/*
 * Exposes a revision of an enum property type whose only addition to its base is the list of enum
 * values it owns. The list is fetched through RevisionQueryService on every access, matching
 * IEnumPropertyTypeValueRevision rows by their "Parent" field against this type's entity id, and
 * it comes back as a read-only collection. It is available at the inherited
 * ContextRevisionPointId, at an explicit revision point, or at ContextRevisionPointId together
 * with an IEntityRevisionCache.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Classic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// Ties this revision class to the IEnumPropertyType entity type.
  /// </summary>
  [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumPropertyType))]
  public class IEnumPropertyTypeRevision : IPropertyTypeRevision
  {
    //-------------------------------------------------------------------------
    public virtual long IEnumPropertyTypeRevisionPointId { get { return _iEnumPropertyTypeRevisionPointId; } } private long _iEnumPropertyTypeRevisionPointId;
    public virtual long IEnumPropertyTypeId { get { return _iEnumPropertyTypeId; } } private long _iEnumPropertyTypeId;
    //-------------------------------------------------------------------------
    public virtual ReadOnlyCollection<IEnumPropertyTypeValueRevision> Values
    {
      get
      {
        // The owner key passed is _iEnumPropertyTypeId, the entity id, not
        // IEnumPropertyTypeRevisionPointId; the revision point to read at is passed separately as
        // ContextRevisionPointId.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetOwnerPersistenRelationshipRevisions<IEnumPropertyTypeValueRevision>(
            _session, "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueRevision",
            "IEnumPropertyTypeValueId", "Parent", "IEnumPropertyTypeValueRevisionPointId",
            _iEnumPropertyTypeId, ContextRevisionPointId);
      }
    }
    //-------------------------------------------------------------------------
public virtual ReadOnlyCollection<IEnumPropertyTypeValueRevision> GetValues(long contextRevisionPointId)
{
  // Same query at the caller's revision point; ContextRevisionPointId is left unchanged.
  return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
    .GetOwnerPersistenRelationshipRevisions<IEnumPropertyTypeValueRevision>(
      _session, "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueRevision",
      "IEnumPropertyTypeValueId", "Parent", "IEnumPropertyTypeValueRevisionPointId",
      _iEnumPropertyTypeId, contextRevisionPointId);
}
//-------------------------------------------------------------------------
public virtual ReadOnlyCollection<IEnumPropertyTypeValueRevision> GetValues(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
{
  // Cache form: uses the current ContextRevisionPointId and hands the cache to the service.
  return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
    .GetOwnerPersistenRelationshipRevisions<IEnumPropertyTypeValueRevision>(
      _session, "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueRevision",
      "IEnumPropertyTypeValueId", "Parent", "IEnumPropertyTypeValueRevisionPointId",
      _iEnumPropertyTypeId, ContextRevisionPointId, entityRevisionCache);
}
    //-------------------------------------------------------------------------
  }
}
