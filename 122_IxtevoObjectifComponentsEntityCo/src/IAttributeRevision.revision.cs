/*
 * Holds a read-only revision of an attribute. It extends IElementRevision with the attribute's
 * stored column values and with lookups of the revisions it points to or is pointed from. Scalar
 * values sit in private fields that getters return unchanged, and no setters are declared. Each
 * related or navigational member calls RevisionQueryService on every access, passing the inherited
 * _session, type and column names, a key and a revision point; this class keeps no result between
 * calls. A lookup comes in up to three forms: a property using the inherited
 * ContextRevisionPointId, a Get method taking an explicit revision point, and a Get method taking
 * an IEntityRevisionCache that still uses ContextRevisionPointId.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
  /// <summary>
  /// RevisionedEntityType pairs this revision class with the IAttribute entity type. _session,
  /// _owner and ContextRevisionPointId, used below, are not declared here and come from the
  /// IElementRevision base class.
  /// </summary>
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityType(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAttribute))]
  public class IAttributeRevision : IElementRevision {

    #region Internals

    /// <summary>
    /// Revision-point key of this attribute revision, exposed only through the
    /// IAttributeRevisionPointId getter.
    /// </summary>
    long _iAttributeRevisionPointId;
    /// <summary>
    /// Id of the attribute entity. All four Implemented* lookups, in every overload, pass this
    /// value as the key matched against a column of the aggregation or association revisions.
    /// </summary>
    long _iAttributeId;
    /// <summary>
    /// Scalar column values returned as stored. Strings are null and value types hold zero, false
    /// or the enum's zero value when never assigned.
    /// </summary>
    string _technicalName;
    bool _isReadOnly;
    string _note;
    long _classAttribute;
    string _cardinality;
    bool _isOrdered;
    bool _isUnique;
    ConnectionKind _connectionType;
    Guid _mddId;
    AccessRight _accessType;
    long _specifiers;
    ByteArrayFormat _byteArrayFormat;
    LargeTextFormat _largeTextFormat;
    /// <summary>
    /// The only nullable keys in the class, and protected so subclasses can read them. Whatever
    /// they hold, including null, is passed unchanged to RevisionQueryService and returned
    /// unchanged by GetTypeId and GetClassPropertyId.
    /// </summary>
    protected long? _type;
    protected long? _classProperty;

    #endregion

    #region Properties

    #region Reference  properties
    #endregion

    #region Value properties

    public virtual Int64 IAttributeRevisionPointId {
      get { return _iAttributeRevisionPointId; }
    }

    public virtual Int64 IAttributeId {
      get { return _iAttributeId; }
    }

    public virtual String TechnicalName {
      get { return _technicalName; }
    }

    public virtual Boolean IsReadOnly {
      get { return _isReadOnly; }
    }

    /// <summary>
    /// The attribute marks Note's text as RTF. This is separate from the per-row LargeTextFormat
    /// value property further down, which carries a stored format value of its own.
    /// </summary>
    [LargeTextFormat("RTF")]
    public virtual String Note {
      get { return _note; }
    }

    /// <summary>
    /// ClassAttribute is a plain Int64 value and is not resolved to a revision here, unlike Type
    /// and ClassProperty, which go through RevisionQueryService.
    /// </summary>
    public virtual Int64 ClassAttribute {
      get { return _classAttribute; }
    }

    public virtual String Cardinality {
      get { return _cardinality; }
    }

    public virtual Boolean IsOrdered {
      get { return _isOrdered; }
    }

    public virtual Boolean IsUnique {
      get { return _isUnique; }
    }

    public virtual ConnectionKind ConnectionType {
      get { return _connectionType; }
    }

    public virtual Guid MddId {
      get { return _mddId; }
    }

    public virtual AccessRight AccessType {
      get { return _accessType; }
    }

    public virtual Int64 Specifiers {
      get { return _specifiers; }
    }

    public virtual ByteArrayFormat ByteArrayFormat {
      get { return _byteArrayFormat; }
    }

    public virtual LargeTextFormat LargeTextFormat {
      get { return _largeTextFormat; }
    }
    #endregion

    #region Related Properties

    /// <summary>
    /// Passes _type together with the ITypeId and ITypeRevisionPointId column names at
    /// ContextRevisionPointId. Every read issues a new service call, so keep the result in a local
    /// when reading it more than once.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITypeRevision Type {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _type, ContextRevisionPointId); }
    }

    /// <summary>
    /// Same pattern as Type, but keyed by _classProperty with the IClassPropertyRevision names.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision ClassProperty {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", _classProperty, ContextRevisionPointId); }
    }

    #endregion

    #region Navigational Properties

    /// <summary>
    /// Uses GetInverseMappingRelationshipRevision with the inherited _owner key, so the owner comes
    /// back typed as IClassRevision. [Subsets] relates this member to the Owner member of
    /// IElementRevision.
    /// </summary>
    [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision Parent {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, ContextRevisionPointId);}
    }

    /// <summary>
    /// Passes _iAttributeId against the ContainerAttribute column name.
    /// ImplementedContainerAggregation passes PartAttribute instead, so member and column names are
    /// crossed, and every overload of each keeps that same pairing.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision ImplementedPartAggregation {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "ContainerAttribute", "IAggregationRevisionPointId", _iAttributeId, ContextRevisionPointId); }
    }

    /// <summary>
    /// Same query as ImplementedPartAggregation but at the caller's revision point rather than
    /// ContextRevisionPointId.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision GetImplementedPartAggregation(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "ContainerAttribute", "IAggregationRevisionPointId", _iAttributeId, contextRevisionPointId); }

    /// <summary>
    /// This is an overload with a parameter, so it does not hide object.GetType(); GetType() called
    /// without arguments still returns the runtime System.Type.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITypeRevision GetType(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _type, contextRevisionPointId); }

    /// <summary>
    /// Passes _iAttributeId against the PartAttribute column name, the mirror of
    /// ImplementedPartAggregation.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision ImplementedContainerAggregation {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "PartAttribute", "IAggregationRevisionPointId", _iAttributeId, ContextRevisionPointId); }
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision GetClassProperty(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", _classProperty, contextRevisionPointId); }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision GetImplementedContainerAggregation(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "PartAttribute", "IAggregationRevisionPointId", _iAttributeId, contextRevisionPointId); }

    /// <summary>
    /// Passes _iAttributeId against the FirstAttribute column name. ImplementedFirstAssociation
    /// uses SecondAttribute, the same crossing as the aggregation pair.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision ImplementedSecondAssociation {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstAttribute", "IAssociationRevisionPointId", _iAttributeId, ContextRevisionPointId); }
    }

    /// <summary>
    /// Same owner lookup as Parent at an explicit revision point.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision GetParent(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, contextRevisionPointId); }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision GetImplementedSecondAssociation(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstAttribute", "IAssociationRevisionPointId", _iAttributeId, contextRevisionPointId); }

    /// <summary>
    /// Passes _iAttributeId against the SecondAttribute column name at ContextRevisionPointId.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision ImplementedFirstAssociation {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondAttribute", "IAssociationRevisionPointId", _iAttributeId, ContextRevisionPointId); }
    }

    /// <summary>
    /// Returns the raw key without a query and never touches _session. The result is null exactly
    /// when _type is null.
    /// </summary>
    public virtual Int64? GetTypeId() {
      return _type;
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision GetImplementedFirstAssociation(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondAttribute", "IAssociationRevisionPointId", _iAttributeId, contextRevisionPointId); }

    /// <summary>
    /// Returns the raw _classProperty key without a query. The result is null exactly when the
    /// field is null.
    /// </summary>
    public virtual Int64? GetClassPropertyId() {
      return _classProperty;
    }

    /// <summary>
    /// Overloads that take a cache have no revision-point parameter and always use
    /// ContextRevisionPointId, adding the cache as a last argument to the service call. To query
    /// another point, use the long overloads, which take no cache.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision GetImplementedPartAggregation(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "ContainerAttribute", "IAggregationRevisionPointId", _iAttributeId, ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision GetImplementedContainerAggregation(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "PartAttribute", "IAggregationRevisionPointId", _iAttributeId, ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision GetImplementedSecondAssociation(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstAttribute", "IAssociationRevisionPointId", _iAttributeId, ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision GetImplementedFirstAssociation(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondAttribute", "IAssociationRevisionPointId", _iAttributeId, ContextRevisionPointId, entityRevisionCache);
    }

    /// <summary>
    /// Another parameterised GetType overload, distinct from object.GetType(). It resolves _type at
    /// ContextRevisionPointId through the given cache.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITypeRevision GetType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _type, ContextRevisionPointId, entityRevisionCache); }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision GetClassProperty(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", _classProperty, ContextRevisionPointId, entityRevisionCache); }

    #endregion
    #endregion

    #region Methods

    #endregion
  }
}
