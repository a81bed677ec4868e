/*
 * Represents one stored revision of a property value; it has no base class, so it carries its own
 * id, version, revision kind, session and context revision point. The value is spread over typed
 * fields (string, bool, long, double, date, named byte array, and references to an element or an
 * enum value), and links to the property type, the parent element and referencing rows are
 * resolved lazily through RevisionQueryService. NHibernate's classic ILifecycle hooks connect it
 * to the session: OnLoad stores the session and sets the context point to the row's own point,
 * which every link property then uses, while OnSave, OnUpdate and OnDelete look at the RiaSession
 * mode flags. Equality and hashing go by Id alone.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Classic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// Ties this revision class to the IProperty entity type.
  /// </summary>
  [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty))]
  public class IPropertyRevision : ILifecycle, IRevision
  {
    /// <summary>
    /// Id is the only key used by Equals, the == and != operators and GetHashCode.
    /// </summary>
    public virtual long Id { get { return _id; } } private long _id;
    /// <summary>
    /// Sets nothing, so every field keeps its default until the object is loaded.
    /// </summary>
    public IPropertyRevision() { }
    #region IRevision Members
    /// <summary>
    /// Like the other getter-only fields, no member of this class assigns these values; the getters
    /// only expose what was loaded.
    /// </summary>
    public virtual long Version { get { return _version; } } private long _version;
    public virtual long EntityVersion { get { return _entityVersion; } } private long _entityVersion;
    public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } } private EntityRevisionKind _revisionKind;
    public virtual long IPropertyId { get { return _iPropertyId; } } private long _iPropertyId;
    /// <summary>
    /// The only auto-property with a public setter; OnLoad overwrites it, and every link property
    /// without an explicit point reads it, so setting it after load moves all of those lookups to
    /// another revision point.
    /// </summary>
    public virtual long ContextRevisionPointId { get; set; }
    #endregion
    #region dh4ria IOriginalEntityIdProvider Members
    /// <summary>
    /// Returns IPropertyId, the entity id, not the revision row's own Id.
    /// </summary>
    public virtual long OriginalId { get { return IPropertyId; } }
    #endregion
    #region dh4ria IRevision Members
    /// <summary>
    /// Settable from outside, unlike most state here; no member in this class reads it.
    /// </summary>
    public virtual bool DeletedRevisionStub { get { return this._deletedRevisionStub; } set { _deletedRevisionStub = value; } } private bool _deletedRevisionStub;
    #endregion
    //-------------------------------------------------------------------------
    public virtual Guid Uuid { get { return _uuid; } } private Guid _uuid;
    //-------------------------------------------------------------------------
    public virtual Guid Cuid { get { return _cuid; } } private Guid _cuid;
    //-------------------------------------------------------------------------
    public virtual bool Stub { get { return _stub; } } private bool _stub;
    //-------------------------------------------------------------------------
    [LargeTextFormat("Undefined")]
    public virtual string ValueAsString { get { return _valueAsString; } } private string _valueAsString;
    //-------------------------------------------------------------------------
    public virtual Guid Ouid { get { return _ouid; } } private Guid _ouid;
    //-------------------------------------------------------------------------
    public virtual long IPropertyRevisionPointId { get { return _iPropertyRevisionPointId; } } private long _iPropertyRevisionPointId;
    //-------------------------------------------------------------------------
    public virtual System.Nullable<bool> ValueAsBool { get { return _valueAsBool; } } private System.Nullable<bool> _valueAsBool;
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> ValueAsLong { get { return _valueAsLong; } } private System.Nullable<long> _valueAsLong;
    //-------------------------------------------------------------------------
    public virtual long RevisionPointId
    {
      get
      {
        // Same value that OnLoad copies into ContextRevisionPointId, so right after load the two
        // agree until someone sets ContextRevisionPointId.
        return IPropertyRevisionPointId;
      }
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<DateTime> ValueAsDateTime { get { return _valueAsDateTime; } } private System.Nullable<DateTime> _valueAsDateTime;
    //-------------------------------------------------------------------------
    [ByteArrayFormat("Undefined")]
    public virtual byte[] ValueAsByteArray { get { return _valueAsByteArray; } } private byte[] _valueAsByteArray;
    #region Pseudo
    /// <summary>
    /// Name paired with ValueAsByteArray; like the other fields it has no setter here.
    /// </summary>
    public virtual string ValueAsByteArrayName { get { return _valueAsByteArrayName; } } private string _valueAsByteArrayName;
    #endregion
    //-------------------------------------------------------------------------
    public virtual IElementRevision ValueAsReference
    {
      get
      {
        // Resolves _valueAsReference as an IElementRevision at the current ContextRevisionPointId.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IElementRevision>(
            _session, "IElementRevision", "IElementRevision", "IElementId",
            "IElementRevisionPointId", _valueAsReference, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Nullable raw id behind ValueAsReference; GetValueAsReferenceId returns it without a lookup.
    /// </summary>
    protected System.Nullable<long> _valueAsReference;
    //-------------------------------------------------------------------------
    public virtual IEnumPropertyTypeValueRevision ValueAsEnumValue
    {
      get
      {
        // Unlike the element links, both type strings here name IEnumPropertyTypeValueRevision.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IEnumPropertyTypeValueRevision>(
            _session, "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueRevision",
            "IEnumPropertyTypeValueId", "IEnumPropertyTypeValueRevisionPointId",
            _valueAsEnumValue, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Nullable id of the enum value; GetValueAsEnumValueId returns it unchanged.
    /// </summary>
    protected System.Nullable<long> _valueAsEnumValue;
    //-------------------------------------------------------------------------
    public virtual IPropertyTypeRevision PropertyType
    {
      get
      {
        // Resolves the property type from _propertyType at the current context point.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IPropertyTypeRevision>(
            _session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId",
            "IPropertyTypeRevisionPointId", _propertyType, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// A plain long, so GetPropertyTypeId always returns a value, never null.
    /// </summary>
    protected long _propertyType;
    //-------------------------------------------------------------------------
    public virtual ReadOnlyCollection<ElementPropertyReferenceRevision> ElementPropertyReferences
    {
      get
      {
        // An owner-side collection: it matches ElementPropertyReferenceRevision rows whose
        // "Property" field equals IPropertyId, the entity id, and a new read-only collection is
        // fetched on each read.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetOwnerPersistenRelationshipRevisions<ElementPropertyReferenceRevision>(
            _session, "ElementPropertyReferenceRevision", "ElementPropertyReferenceRevision",
            "ElementPropertyReferenceId", "Property", "ElementPropertyReferenceRevisionPointId",
            IPropertyId, ContextRevisionPointId);
      }
    }
    //-------------------------------------------------------------------------
    public virtual IElementRevision Parent
    {
      get
      {
        // Resolves the owning element from _parent at the current context point.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IElementRevision>(
            _session, "IElementRevision", "IElementRevision", "IElementId",
            "IElementRevisionPointId", _parent, ContextRevisionPointId);
      }
    }
    protected System.Nullable<long> _parent;
    //-------------------------------------------------------------------------
    public virtual IPropertyTypeRevision PropertyTypeWhereIAmDefault
    {
      get
      {
        // Resolves _propertyTypeWhereIAmDefault the same way as PropertyType, but from its own
        // nullable id.
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
          .GetInverseRelationshipRevision<IPropertyTypeRevision>(
            _session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId",
            "IPropertyTypeRevisionPointId", _propertyTypeWhereIAmDefault, ContextRevisionPointId);
      }
    }
    protected System.Nullable<long> _propertyTypeWhereIAmDefault;
    //-------------------------------------------------------------------------
    public override bool Equals(object obj)
    {
      // The as-cast turns null and objects of any other type into a false result; an instance of a
      // derived type with the same Id still compares equal.
      var item = obj as IPropertyRevision;
      if (item == null) return false;
      // Only Id counts, so two instances that have not been loaded, both with Id 0, compare equal.
      return (this.Id == item.Id);
    }
    //-------------------------------------------------------------------------
    public static bool operator ==(IPropertyRevision item1, IPropertyRevision item2)
    {
      // The casts to Object compare references, so this null test does not call the operator
      // recursively.
      if ((Object)item1 == null)
      {
        // Both null gives true; only item1 null gives false.
        return ((Object)item2 == null);
      }
      // A null item2 reaches Equals, which returns false for it.
      return item1.Equals(item2);
    }
    //-------------------------------------------------------------------------
    public static bool operator !=(IPropertyRevision item1, IPropertyRevision item2)
    {
      // Defined through == so the two operators can never disagree.
      return !(item1 == item2);
    }
    //-------------------------------------------------------------------------
    public override int GetHashCode()
    {
      // Built from a fixed string plus Id, so equal Ids give equal hash codes, as Equals requires;
      // for Id 42 the hashed string ends in "|42".
      return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IPropertyRevision|" + this.Id.ToString()).GetHashCode();
    }
    //-------------------------------------------------------------------------
    void ILifecycle.OnLoad(NHibernate.ISession s, Object id)
    {
      // Keeps the session that loaded the row; every lazy link below queries through _session, so
      // links work only after this has run.
      if (!ReferenceEquals(_session, s))
      {
        _session = s;
      }
      // Points all link properties at the revision point of this very row, so a freshly loaded
      // revision resolves its links as of its own point.
      ContextRevisionPointId = _iPropertyRevisionPointId;
    }
    //-------------------------------------------------------------------------
    LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
    {
      RiaSession riaSession;
      // The || short-circuits, so riaSession.Mode is read only after TryGetRiaSession succeeded;
      // the mask test is zero when the mode lacks AllowRevisionAdd.
      if (!s.TryGetRiaSession(out riaSession) || ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0))
      {
        return LifecycleVeto.NoVeto;
      }
      else
      {
        return LifecycleVeto.Veto;
      }
    }
    //-------------------------------------------------------------------------
    LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
    {
      RiaSession riaSession;
      // Same pattern as OnSave, tested against the AllowRevisionUpdate flag.
      if (!s.TryGetRiaSession(out riaSession) || ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0))
      {
        return LifecycleVeto.NoVeto;
      }
      else
      {
        return LifecycleVeto.Veto;
      }
    }
    //-------------------------------------------------------------------------
    LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
    {
      RiaSession riaSession;
      // Same pattern as OnSave, tested against the AllowRevisionDelete flag.
      if (!s.TryGetRiaSession(out riaSession) || ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0))
      {
        return LifecycleVeto.NoVeto;
      }
      else
      {
        return LifecycleVeto.Veto;
      }
    }
    //-------------------------------------------------------------------------
    public virtual IElementRevision GetValueAsReference(long contextRevisionPointId)
    {
      // The explicit-point overloads use the given point for this call only and leave
      // ContextRevisionPointId untouched.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IElementRevision>(
          _session, "IElementRevision", "IElementRevision", "IElementId",
          "IElementRevisionPointId", _valueAsReference, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IEnumPropertyTypeValueRevision GetValueAsEnumValue(long contextRevisionPointId)
    {
      // Enum value lookup at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IEnumPropertyTypeValueRevision>(
          _session, "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueId",
          "IEnumPropertyTypeValueRevisionPointId", _valueAsEnumValue, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IPropertyTypeRevision GetPropertyType(long contextRevisionPointId)
    {
      // Property type lookup at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IPropertyTypeRevision>(
          _session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId",
          "IPropertyTypeRevisionPointId", _propertyType, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual ReadOnlyCollection<ElementPropertyReferenceRevision> GetElementPropertyReferences(long contextRevisionPointId)
    {
      // Referencing rows at the caller's revision point, still keyed by IPropertyId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetOwnerPersistenRelationshipRevisions<ElementPropertyReferenceRevision>(
          _session, "ElementPropertyReferenceRevision", "ElementPropertyReferenceRevision",
          "ElementPropertyReferenceId", "Property", "ElementPropertyReferenceRevisionPointId",
          IPropertyId, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IElementRevision GetParent(long contextRevisionPointId)
    {
      // Parent element lookup at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IElementRevision>(
          _session, "IElementRevision", "IElementRevision", "IElementId",
          "IElementRevisionPointId", _parent, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    public virtual IPropertyTypeRevision GetPropertyTypeWhereIAmDefault(long contextRevisionPointId)
    {
      // Lookup of the property type this value is default for, at the caller's revision point.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IPropertyTypeRevision>(
          _session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId",
          "IPropertyTypeRevisionPointId", _propertyTypeWhereIAmDefault, contextRevisionPointId);
    }
    //-------------------------------------------------------------------------
    protected NHibernate.ISession _session;
    //-------------------------------------------------------------------------
    public virtual System.Nullable<double> ValueAsDouble { get { return _valueAsDouble; } } private System.Nullable<double> _valueAsDouble;
    //-------------------------------------------------------------------------
    [LargeTextFormat("Undefined")]
    public virtual string OriginalValueAsString { get { return _originalValueAsString; } } private string _originalValueAsString;
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetValueAsReferenceId()
    {
      // The Get…Id methods return stored ids without touching _session, so they work before or
      // without a session.
      return _valueAsReference;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetValueAsEnumValueId()
    {
      return _valueAsEnumValue;
    }
    //-------------------------------------------------------------------------
    public virtual long ? GetPropertyTypeId()
    {
      // Widens the non-nullable _propertyType, so the result always has a value.
      return _propertyType;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetParentId()
    {
      return _parent;
    }
    //-------------------------------------------------------------------------
    public virtual System.Nullable<long> GetPropertyTypeWhereIAmDefaultId()
    {
      return _propertyTypeWhereIAmDefault;
    }
    //-------------------------------------------------------------------------
    public virtual IElementRevision GetValueAsReference(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // The cache overloads always use the current ContextRevisionPointId and pass the cache on to
      // the service.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IElementRevision>(
          _session, "IElementRevision", "IElementRevision", "IElementId",
          "IElementRevisionPointId", _valueAsReference, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IEnumPropertyTypeValueRevision GetValueAsEnumValue(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of ValueAsEnumValue.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IEnumPropertyTypeValueRevision>(
          _session, "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueRevision", "IEnumPropertyTypeValueId",
          "IEnumPropertyTypeValueRevisionPointId", _valueAsEnumValue, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IPropertyTypeRevision GetPropertyType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of PropertyType.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IPropertyTypeRevision>(
          _session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId",
          "IPropertyTypeRevisionPointId", _propertyType, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual ReadOnlyCollection<ElementPropertyReferenceRevision> GetElementPropertyReferences(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of ElementPropertyReferences, keyed by IPropertyId.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetOwnerPersistenRelationshipRevisions<ElementPropertyReferenceRevision>(
          _session, "ElementPropertyReferenceRevision", "ElementPropertyReferenceRevision",
          "ElementPropertyReferenceId", "Property", "ElementPropertyReferenceRevisionPointId",
          IPropertyId, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IElementRevision GetParent(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of Parent.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IElementRevision>(
          _session, "IElementRevision", "IElementRevision", "IElementId",
          "IElementRevisionPointId", _parent, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
    public virtual IPropertyTypeRevision GetPropertyTypeWhereIAmDefault(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      // Cache form of PropertyTypeWhereIAmDefault.
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService
        .GetInverseRelationshipRevision<IPropertyTypeRevision>(
          _session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId",
          "IPropertyTypeRevisionPointId", _propertyTypeWhereIAmDefault, ContextRevisionPointId, entityRevisionCache);
    }
    //-------------------------------------------------------------------------
  }
}
