/*
 * Exposes a read-only snapshot of one association revision: per-end scalar columns (cardinality,
 * ordering, uniqueness, standard flag, role name) plus constraints and an RTF note, each kept in a
 * private field with only a getter. Links to the class, property and attribute at each of the two
 * ends are stored as raw ids and resolved on demand through RevisionQueryService, using the
 * inherited _session and a revision point. Each link comes in four forms: a property that resolves
 * at the inherited ContextRevisionPointId, a Get method taking an explicit revision point, a Get
 * method taking an IEntityRevisionCache, and a Get…Id method that returns the stored id without a
 * lookup. Nothing here keeps a resolved link, so every read of a link property calls the service
 * again.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// Ties this revision class to the IAssociation entity type for the framework that handles
  /// revisioned entities.
  /// </summary>
  [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation))]
  public class IAssociationRevision : IElementRevision
  {
    //-------------------------------------------------------------------------
    public virtual long IAssociationRevisionPointId { get { return _iAssociationRevisionPointId; } } private long _iAssociationRevisionPointId;
    public virtual long IAssociationId { get { return _iAssociationId; } } private long _iAssociationId;
    //-------------------------------------------------------------------------
    public virtual string FirstCardinality { get { return _firstCardinality; } } private string _firstCardinality;
    //-------------------------------------------------------------------------
    public virtual bool FirstIsOrdered { get { return _firstIsOrdered; } } private bool _firstIsOrdered;
    //-------------------------------------------------------------------------
    public virtual bool FirstIsUnique { get { return _firstIsUnique; } } private bool _firstIsUnique;
    //-------------------------------------------------------------------------
    public virtual bool FirstIsStandard { get { return _firstIsStandard; } } private bool _firstIsStandard;
    //-------------------------------------------------------------------------
    public virtual string SecondCardinality { get { return _secondCardinality; } } private string _secondCardinality;
    //-------------------------------------------------------------------------
    public virtual bool SecondIsOrdered { get { return _secondIsOrdered; } } private bool _secondIsOrdered;
    //-------------------------------------------------------------------------
    public virtual bool SecondIsUnique { get { return _secondIsUnique; } } private bool _secondIsUnique;
    //-------------------------------------------------------------------------
    public virtual bool SecondIsStandard { get { return _secondIsStandard; } } private bool _secondIsStandard;
    //-------------------------------------------------------------------------
    public virtual string FirstRoleName { get { return _firstRoleName; } } private string _firstRoleName;
    //-------------------------------------------------------------------------
    public virtual string SecondRoleName { get { return _secondRoleName; } } private string _secondRoleName;
    //-------------------------------------------------------------------------
    public virtual string Constraints { get { return _constraints; } } private string _constraints;
    //-------------------------------------------------------------------------
    [LargeTextFormat("RTF")]
    public virtual string Note { get { return _note; } }
    /// <summary>
    /// The LargeTextFormat attribute tags the note text as RTF for the framework; the getter itself
    /// returns the stored string unchanged, without converting it.
    /// </summary>
    private string _note;
    //-------------------------------------------------------------------------
    public virtual IClassPropertyRevision FirstProperty
    {
      get
      {
        // Passes the stored _firstProperty id and the inherited ContextRevisionPointId to the
        // service, with strings that select the IClassPropertyRevision type and its id fields; the
        // result follows whatever ContextRevisionPointId holds at the moment of the read, so one
        // instance can yield different revisions if that value changes between reads.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IClassPropertyRevision>(
            _session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId",
            "IClassPropertyRevisionPointId", _firstProperty, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Nullable, so the first end can hold no property id; GetFirstPropertyId returns this value as
    /// is, which lets callers test for null without a lookup.
    /// </summary>
    protected System.Nullable<long> _firstProperty;
    //-------------------------------------------------------------------------
    public virtual IClassPropertyRevision SecondProperty
    {
      get
      {
        // Same lookup as FirstProperty but with _secondProperty; the type and field strings of
        // both ends must stay the same for the two ends to resolve alike.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IClassPropertyRevision>(
            _session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId",
            "IClassPropertyRevisionPointId", _secondProperty, ContextRevisionPointId);
      }
    }
    protected System.Nullable<long> _secondProperty;
    //-------------------------------------------------------------------------
    public virtual IClassRevision FirstClass
    {
      get
      {
        // Resolves _firstClass as an IClassRevision at the current ContextRevisionPointId.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IClassRevision>(
            _session, "IElementRevision", "IClassRevision", "IClassId",
            "IClassRevisionPointId", _firstClass, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// A plain long, unlike the property and attribute ends, so the class ends always carry an id
    /// value; GetFirstClassId and GetSecondClassId widen it to long? and never return null.
    /// </summary>
    protected long _firstClass;
    //-------------------------------------------------------------------------
    public virtual IClassRevision SecondClass
    {
      get
      {
        // Mirror of FirstClass for the second end, reading _secondClass.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IClassRevision>(
            _session, "IElementRevision", "IClassRevision", "IClassId",
            "IClassRevisionPointId", _secondClass, ContextRevisionPointId);
      }
    }
    protected long _secondClass;
    //-------------------------------------------------------------------------
    public virtual IAttributeRevision FirstAttribute
    {
      get
      {
        // Resolves the optional first attribute from _firstAttribute with the IAttributeRevision
        // type and id field strings.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IAttributeRevision>(
            _session, "IElementRevision", "IAttributeRevision", "IAttributeId",
            "IAttributeRevisionPointId", _firstAttribute, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Nullable like the property ends; GetFirstAttributeId hands it back without a lookup.
    /// </summary>
    protected System.Nullable<long> _firstAttribute;
    //-------------------------------------------------------------------------
    public virtual IAttributeRevision SecondAttribute
    {
      get
      {
        // Mirror of FirstAttribute for the second end.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IAttributeRevision>(
            _session, "IElementRevision", "IAttributeRevision", "IAttributeId",
            "IAttributeRevisionPointId", _secondAttribute, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Nullable id of the attribute on the second end, read by SecondAttribute, GetSecondAttribute
    /// and GetSecondAttributeId.
    /// </summary>
    protected System.Nullable<long> _secondAttribute;
    //-------------------------------------------------------------------------
    [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner")]
    public virtual IClassRevision Parent
    {
      get
      {
        // Resolves the inherited _owner id as an IClassRevision through
        // GetInverseMappingRelationshipRevision, which takes no base type string, unlike the other
        // links; the Subsets attribute marks Parent as a narrower view of the Owner relationship
        // declared on IElementRevision.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseMappingRelationshipRevision<IClassRevision>(
            _session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, ContextRevisionPointId);
      }
    }
    //-------------------------------------------------------------------------
    public virtual IClassPropertyRevision GetFirstProperty(long contextRevisionPointId)
    {
      // The explicit-point overloads use the passed point for this one call and leave
      // ContextRevisionPointId untouched; with ContextRevisionPointId 7, GetFirstProperty(12)
      // looks up at point 12 while FirstProperty still looks up at 7.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassPropertyRevision>(
          _session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId",
          "IClassPropertyRevisionPointId", _firstProperty, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IClassPropertyRevision GetSecondProperty(long contextRevisionPointId)
    {
      // Same as SecondProperty but at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassPropertyRevision>(
          _session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId",
          "IClassPropertyRevisionPointId", _secondProperty, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IClassRevision GetFirstClass(long contextRevisionPointId)
    {
      // Same as FirstClass but at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassRevision>(
          _session, "IElementRevision", "IClassRevision", "IClassId",
          "IClassRevisionPointId", _firstClass, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IClassRevision GetSecondClass(long contextRevisionPointId)
    {
      // Same as SecondClass but at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassRevision>(
          _session, "IElementRevision", "IClassRevision", "IClassId",
          "IClassRevisionPointId", _secondClass, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IAttributeRevision GetFirstAttribute(long contextRevisionPointId)
    {
      // Same as FirstAttribute but at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IAttributeRevision>(
          _session, "IElementRevision", "IAttributeRevision", "IAttributeId",
          "IAttributeRevisionPointId", _firstAttribute, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IAttributeRevision GetSecondAttribute(long contextRevisionPointId)
    {
      // Same as SecondAttribute but at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IAttributeRevision>(
          _session, "IElementRevision", "IAttributeRevision", "IAttributeId",
          "IAttributeRevisionPointId", _secondAttribute, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IClassRevision GetParent(long contextRevisionPointId)
    {
      // Same as Parent but at the caller's revision point, still keyed by the inherited _owner id.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseMappingRelationshipRevision<IClassRevision>(
          _session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetFirstPropertyId()
    {
      // The Get…Id methods read only the stored field and never touch _session, so they answer
      // without any query.
      return _firstProperty;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetSecondPropertyId()
    {
      return _secondProperty;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetFirstClassId()
    {
      // Always has a value, since _firstClass is a non-nullable long.
      return _firstClass;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetSecondClassId()
    {
      // Always has a value, since _secondClass is a non-nullable long.
      return _secondClass;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetFirstAttributeId()
    {
      return _firstAttribute;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetSecondAttributeId()
    {
      return _secondAttribute;
    }
    //-------------------------------------------------------------------------
    public virtual IClassPropertyRevision GetFirstProperty(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // The cache overloads take no revision point: they always use the current
      // ContextRevisionPointId and pass the cache to the service as an extra argument.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassPropertyRevision>(
          _session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId",
          "IClassPropertyRevisionPointId", _firstProperty, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IClassPropertyRevision GetSecondProperty(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of SecondProperty, at ContextRevisionPointId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassPropertyRevision>(
          _session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId",
          "IClassPropertyRevisionPointId", _secondProperty, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IClassRevision GetFirstClass(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of FirstClass, at ContextRevisionPointId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassRevision>(
          _session, "IElementRevision", "IClassRevision", "IClassId",
          "IClassRevisionPointId", _firstClass, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IClassRevision GetSecondClass(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of SecondClass, at ContextRevisionPointId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IClassRevision>(
          _session, "IElementRevision", "IClassRevision", "IClassId",
          "IClassRevisionPointId", _secondClass, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IAttributeRevision GetFirstAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of FirstAttribute, at ContextRevisionPointId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IAttributeRevision>(
          _session, "IElementRevision", "IAttributeRevision", "IAttributeId",
          "IAttributeRevisionPointId", _firstAttribute, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IAttributeRevision GetSecondAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of SecondAttribute, at ContextRevisionPointId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IAttributeRevision>(
          _session, "IElementRevision", "IAttributeRevision", "IAttributeId",
          "IAttributeRevisionPointId", _secondAttribute, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
  }
}
