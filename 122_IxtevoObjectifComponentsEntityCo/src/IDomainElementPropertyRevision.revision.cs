/*
 * Holds a read-only revision of a domain element property. Each row carries a property name,
 * several typed value slots (string, bool, long, double, bytes, date, RTF, a reference key and a
 * SQL Server filestream) and the key of its owning domain element revision. NHibernate lifecycle
 * callbacks attach the loading session and set ContextRevisionPointId to this row's own revision
 * point, which the DomainElement and ValueAsReference lookups then use by default. The same
 * callbacks veto save, update and delete unless the current RiaSession's mode carries the matching
 * permission flag. Equality and hashing depend only on Id.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;
using System.IO;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
  /// <summary>
  /// RevisionedEntityType pairs this class with the IDomainElementProperty entity. Unlike
  /// IAttributeRevision it has no base class and declares its own _session and
  /// ContextRevisionPointId.
  /// </summary>
  [global::Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityType(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty))]
  public class IDomainElementPropertyRevision : ILifecycle, IRevision, ILargeDataTransfer {

    #region Internals

    long _id;
    long _version;
    long _entityVersion;
    EntityRevisionKind _revisionKind;
    long _iDomainElementPropertyId;
    Guid _uuid;
    bool _deletedRevisionStub;
    Guid _cuid;
    string _propertyName;
    Guid _ouid;
    long _iDomainElementPropertyRevisionPointId;
    string _valueAsString;
    bool _stub;
    bool? _valueAsBool;
    long? _valueAsLong;
    double? _valueAsDouble;
    byte[] _valueAsByteArray;
    DateTime? _valueAsDateTime;
    /// <summary>
    /// A non-nullable key, so GetDomainElementId never returns null; an unassigned value reads as
    /// 0.
    /// </summary>
    protected long _domainElement;
    /// <summary>
    /// Assigned in ILifecycle.OnLoad and used by every RevisionQueryService and
    /// SqlServerFileStreamService call. It stays null until OnLoad or a subclass sets it.
    /// </summary>
    protected ISession _session;
    string _valueAsRtf;
    /// <summary>
    /// The only filestream identifier this class accepts. ExistFileStream and GetFileStream compare
    /// against it with case-sensitive string equality and throw for anything else.
    /// </summary>
    const string ValueAsFileStreamId = "ValueAsFileStream";
    /// <summary>
    /// Filled through the ref parameter of the private GetFileStream, so whatever path the service
    /// writes back is passed to it again on the next request.
    /// </summary>
    string _valueAsFileStreamFilePath;
    /// <summary>
    /// Nullable key of the referenced element revision. It is passed as-is to the service and
    /// returned unchanged by GetValueAsReferenceId.
    /// </summary>
    protected long? _valueAsReference;

    #endregion

    #region Properties

    #region Reference  properties

    public virtual Int64 Id {
      get { return _id; }
    }

    #endregion

    #region Value properties

    public virtual Int64 Version {
      get { return _version; }
    }
    /// <summary>
    /// Version of the logical Entity
    /// </summary>
    public virtual Int64 EntityVersion {
      get { return _entityVersion; }
    }
    public virtual EntityRevisionKind RevisionKind {
      get { return _revisionKind; }
    }
    /// <summary>
    /// Id of the entity.
    /// </summary>
    public virtual Int64 IDomainElementPropertyId {
      get { return _iDomainElementPropertyId; }
    }
    /// <summary>
    /// Revision Context Id of the Element.
    /// </summary>
    public virtual long ContextRevisionPointId { get; set; }
    /// <summary>
    /// OriginalId and RevisionPointId, below, are aliases returning IDomainElementPropertyId and
    /// IDomainElementPropertyRevisionPointId.
    /// </summary>
    public virtual long OriginalId {
      get { return this.IDomainElementPropertyId; }
    }

    public virtual Guid Cuid {
      get { return _cuid; }
    }
    /// <summary>
    /// The only field-backed value property in this class with a setter.
    /// </summary>
    public virtual Boolean DeletedRevisionStub {
      get { return _deletedRevisionStub; }
      set { _deletedRevisionStub = value; }
    }
    public virtual Guid Uuid {
      get { return _uuid; }
    }
    public virtual String PropertyName {
      get { return _propertyName; }
    }
    public virtual Guid Ouid {
      get { return _ouid; }
    }
    public virtual Int64 IDomainElementPropertyRevisionPointId {
      get { return _iDomainElementPropertyRevisionPointId; }
    }
    public virtual bool Stub {
      get { return _stub; }
    }



    [LargeTextFormat("Undefined")]
    public virtual String ValueAsString {
      get { return _valueAsString; }
    }
    public virtual Int64 RevisionPointId {
      get { return IDomainElementPropertyRevisionPointId; }
    }
    public virtual Boolean? ValueAsBool {
      get { return _valueAsBool; }
    }
    public virtual Int64? ValueAsLong {
      get { return _valueAsLong; }
    }
    public virtual Double? ValueAsDouble {
      get { return _valueAsDouble; }
    }

    [ByteArrayFormat("Undefined")]
    public virtual byte[] ValueAsByteArray {
      get { return _valueAsByteArray; }
    }
    public virtual DateTime? ValueAsDateTime {
      get { return _valueAsDateTime; }
    }
    #endregion

    #region Related Properties

    #endregion

    #region Navigational Properties

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision DomainElement {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(_session, "IElementRevision", "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId", _domainElement, ContextRevisionPointId); }
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision GetDomainElement(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(_session, "IElementRevision", "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId", _domainElement, contextRevisionPointId); }

    #endregion
    #endregion

    #region Methods

    /// <summary>
    /// Equality uses Id alone. Two instances with Id 5 are equal whatever their other values, and
    /// two instances whose Id is still 0 are equal too; null or another type gives false.
    /// </summary>
    public override bool Equals(object obj) {
      IDomainElementPropertyRevision compareItem = obj as IDomainElementPropertyRevision;

      if (compareItem == null) {
        return false;
      }
      return this.Id == compareItem.Id;
    }

    /// <summary>
    /// The casts to object keep the null checks from re-entering this operator. null == null is
    /// true, null == x is false, and otherwise Equals decides.
    /// </summary>
    public static bool operator ==(IDomainElementPropertyRevision item1, IDomainElementPropertyRevision item2) {
      if ((object)item1 != null) {
        return item1.Equals(item2);
      }
      return ((object)item2 == null);
    }

    public static bool operator !=(IDomainElementPropertyRevision item1, IDomainElementPropertyRevision item2) {
      return !(item1 == item2);
    }

    /// <summary>
    /// Hashes a fixed prefix plus Id, so equal Ids give equal hashes, in line with Equals; for Id 5
    /// the hashed string ends in "|5".
    /// </summary>
    public override int GetHashCode() {
      return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IDomainElementPropertyRevision|" + this.Id.ToString()).GetHashCode();
    }

    /// <summary>
    /// Runs when NHibernate loads the row. It stores the loading session and resets
    /// ContextRevisionPointId to this row's revision point, so the navigation lookups resolve at
    /// that point until a caller sets another value.
    /// </summary>
    void ILifecycle.OnLoad(ISession s, object id) {
      if (_session != s) {
        _session = s;
      }
      ContextRevisionPointId = _iDomainElementPropertyRevisionPointId;
    }

    /// <summary>
    /// A save is allowed only when the session yields a RiaSession whose Mode contains every bit of
    /// AllowRevisionAdd. With no RiaSession, or with the flag missing, it returns Veto, and
    /// NHibernate then skips the save silently.
    /// </summary>
    LifecycleVeto ILifecycle.OnSave(ISession s) {
      RiaSession riaSession = null;
      if (s.TryGetRiaSession(out riaSession)) {
        if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd) {
          return LifecycleVeto.NoVeto;
        }
      }
      return LifecycleVeto.Veto;
    }

    /// <summary>
    /// Same check as OnSave, but against the AllowRevisionUpdate flag.
    /// </summary>
    LifecycleVeto ILifecycle.OnUpdate(ISession s) {
      RiaSession riaSession = null;
      if (s.TryGetRiaSession(out riaSession)) {
        if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate) {
          return LifecycleVeto.NoVeto;
        }
      }
      return LifecycleVeto.Veto;
    }

    /// <summary>
    /// Same check as OnSave, but against the AllowRevisionDelete flag.
    /// </summary>
    LifecycleVeto ILifecycle.OnDelete(ISession s) {
      RiaSession riaSession = null;
      if (s.TryGetRiaSession(out riaSession)) {
        if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete) {
          return LifecycleVeto.NoVeto;
        }
      }
      return LifecycleVeto.Veto;
    }

    [LargeTextFormat("RTF")]
    public virtual String ValueAsRtf {
      get { return _valueAsRtf; }
    }

    public virtual String ValueAsFileStreamIdentifier {
      get { return ValueAsFileStreamId; }
    }

    /// <summary>
    /// Wrappers around the generic ILargeDataTransfer methods, each fixed to ValueAsFileStreamId.
    /// </summary>
    public virtual Boolean ExistValueAsFileStreamFileStream() {
      return ExistFileStream(ValueAsFileStreamId);
    }

    public virtual Stream GetValueAsFileStreamFileStream(FileAccess fileAccess) {
      return GetFileStream(ValueAsFileStreamId, fileAccess);
    }

    /// <summary>
    /// Always throws, because DeleteFileStream rejects every identifier.
    /// </summary>
    public virtual void DeleteValueAsFileStreamFileStream() {
      DeleteFileStream(ValueAsFileStreamId);
    }

    /// <summary>
    /// Asks SqlServerFileStreamService about the ValueAsFileStream column of this row. Any other
    /// identifier throws a plain Exception that names it.
    /// </summary>
    public virtual Boolean ExistFileStream(String fileStreamIdentifier) {
      if (fileStreamIdentifier == ValueAsFileStreamId) {
        return SqlServerFileStreamService.ExistDocumentFileStream(this._session, this, ValueAsFileStreamId);
      }
      else {
        throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
      }
    }

    public virtual Stream GetFileStream(String fileStreamIdentifier, FileAccess fileAccess) {
      if (fileStreamIdentifier == ValueAsFileStreamId) {
        return GetFileStream(ValueAsFileStreamId, ref _valueAsFileStreamFilePath, fileAccess);
      }
      else {
        throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
      }
    }

    /// <summary>
    /// Passes _valueAsFileStreamFilePath by ref, so the service can record a resolved path in the
    /// field for later calls.
    /// </summary>
    Stream GetFileStream(String fileStreamColumnName, ref string filePath, FileAccess fileAccess) {
      return SqlServerFileStreamService.RequestDocumentFileStream(this._session, this, fileStreamColumnName, ref filePath, fileAccess);
    }

    /// <summary>
    /// Throws NotSupportedException for every identifier, including ValueAsFileStream.
    /// </summary>
    public virtual void DeleteFileStream(String fileStreamIdentifier) {
      throw new NotSupportedException("Removing of FileStreams on EntityRevision is not allowed.");
    }

    /// <summary>
    /// Resolves _valueAsReference with the IElementRevision names at ContextRevisionPointId, so the
    /// result is typed only as the base IElementRevision.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision ValueAsReference {
      get { return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _valueAsReference, ContextRevisionPointId); }
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetValueAsReference(long contextRevisionPointId) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _valueAsReference, contextRevisionPointId); }

    public virtual Int64? GetValueAsReferenceId() {
      return _valueAsReference;
    }

    public virtual Int64? GetDomainElementId() {
      return this._domainElement;
    }

    /// <summary>
    /// The cache overloads still use ContextRevisionPointId. Use the long overloads to resolve
    /// against a different revision point.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetValueAsReference(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _valueAsReference, ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision GetDomainElement(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(_session, "IElementRevision", "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId", _domainElement, ContextRevisionPointId, entityRevisionCache);
    }

    #endregion
  }
}
