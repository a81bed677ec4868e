/*
 * Read-only view of one stored revision of the link between a stereotype and an extension, holding
 * the two foreign ids and the revision bookkeeping values. Each end of the link resolves through
 * RevisionQueryService in three ways: at ContextRevisionPointId, at an explicit revision point, or
 * at ContextRevisionPointId with an IEntityRevisionCache passed through. OnLoad must run before
 * any lookup, because it stores the NHibernate session and sets ContextRevisionPointId to this
 * revision's own point. Equality and hashing use only the revision Id, and the write hooks veto
 * every save, update or delete unless the RiaSession mode carries the matching stub flag.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// The attribute ties this revision type to the StereotypeExtensionRship entity type whose
  /// history it records.
  /// </summary>
  [Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship))]
  public class StereotypeExtensionRshipRevision: NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
  {
    /// <summary>
    /// Bookkeeping fields are read through getters; only _deletedRevisionStub also has a setter.
    /// </summary>
    private long _id;
    private long _stereotypeExtensionRshipId;
    private long _version;
    private long _entityVersion;
    private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
    private bool _deletedRevisionStub;
    private System.Guid _uuid;
    private System.Guid _cuid;
    private bool _stub;
    private long _stereotypeExtensionRshipRevisionPointId;
    private System.Guid _ouid;
    /// <summary>
    /// Foreign ids of the two linked ends and the session stored by OnLoad; they are protected, so
    /// derived types can reach them directly.
    /// </summary>
    protected long _stereoType;
    protected long _extension;
    protected NHibernate.ISession _session;
    
    public virtual long Id
    {
      get
      {
        return this._id;
      }
    }
    
    public virtual long StereotypeExtensionRshipId
    {
      get
      {
        return this._stereotypeExtensionRshipId;
      }
    }
    
    public virtual long Version
    {
      get
      {
        return this._version;
      }
    }
    
    /// <summary>
    /// Parameterless and empty, leaving every field at its default.
    /// </summary>
    public StereotypeExtensionRshipRevision()
    {
      return;
    }
    
    public virtual long EntityVersion
    {
      get
      {
        return this._entityVersion;
      }
    }
    
    public virtual Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind
    {
      get
      {
        return this._revisionKind;
      }
    }
    
    /// <summary>
    /// Revision point the parameterless link properties and the cache overloads resolve against;
    /// OnLoad resets it, and callers may move it to view both ends at another point.
    /// </summary>
    public virtual System.Int64 ContextRevisionPointId { get; set; }
    
    /// <summary>
    /// Satisfies IRevision by returning the id of the link entity rather than of this revision row.
    /// </summary>
    public virtual long OriginalId
    {
      get
      {
        return this.StereotypeExtensionRshipId;
      }
    }
    
    public virtual System.Guid Cuid
    {
      get
      {
        return this._cuid;
      }
    }
    
    public virtual bool DeletedRevisionStub
    {
      get
      {
        return this._deletedRevisionStub;
      }
      set
      {
        this._deletedRevisionStub = value;
      }
    }
    
    public virtual System.Guid Uuid
    {
      get
      {
        return this._uuid;
      }
    }
    
    public virtual bool Stub
    {
      get
      {
        return this._stub;
      }
    }
    
    public virtual long StereotypeExtensionRshipRevisionPointId
    {
      get
      {
        return this._stereotypeExtensionRshipRevisionPointId;
      }
    }
    
    public virtual System.Guid Ouid
    {
      get
      {
        return this._ouid;
      }
    }
    
    /// <summary>
    /// Satisfies IRevision by forwarding to StereotypeExtensionRshipRevisionPointId.
    /// </summary>
    public virtual long RevisionPointId
    {
      get
      {
        return this.StereotypeExtensionRshipRevisionPointId;
      }
    }
    
    /// <summary>
    /// Looks up the stereotype revision for _stereoType at ContextRevisionPointId, passing the
    /// stereotype revision name as both the table and the type argument.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._stereoType, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// Same lookup at an explicit revision point, so one end can be inspected at another point
    /// without moving the context.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._stereoType, contextRevisionPointId);
    }
    
    /// <summary>
    /// Looks up the extension revision for _extension under the IElementRevision name, at
    /// ContextRevisionPointId.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision Extension
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// Extension end at a caller-chosen revision point.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetExtension(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, contextRevisionPointId);
    }

    /// <summary>
    /// Equal only to another StereotypeExtensionRshipRevision with the same Id; null or any other
    /// type gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
      StereotypeExtensionRshipRevision item = obj as StereotypeExtensionRshipRevision;
      bool result;
      
      if ((object)item == null)
      {
        result = false;
        return result;
      }

      return (this.Id == item.Id);
    }
    
    /// <summary>
    /// Handles null on either side: two nulls compare equal, and one null against an instance
    /// compares unequal.
    /// </summary>
    public static bool operator ==(StereotypeExtensionRshipRevision item1, StereotypeExtensionRshipRevision item2)
    {
      bool result;
      
      if ((object)item1 != null)
      {
        result = item1.Equals(item2);
      }
      else
      {
        result = (object)item2 == null;
      }
      
      return result;
    }

    public static bool operator !=(StereotypeExtensionRshipRevision item1, StereotypeExtensionRshipRevision item2)
    {
      return !(item1 == item2);
    }

    /// <summary>
    /// Prefixes the type name to the Id, so Id 7 hashes a string ending in
    /// "StereotypeExtensionRshipRevision|7"; equal Ids give equal hashes, as Equals requires.
    /// </summary>
    public override int GetHashCode()
    {
      return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision|" + this.Id.ToString()).GetHashCode();
    }
    
    /// <summary>
    /// Runs when NHibernate loads the row: the session is kept for the link lookups, and the
    /// context revision point is set to the point this revision was recorded at.
    /// </summary>
    void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
    {
      if (! (this._session == s)) 
      {
        this._session = s;
      }
 
      this.ContextRevisionPointId = this._stereotypeExtensionRshipRevisionPointId;
    }
    
    /// <summary>
    /// Vetoes the insert unless a RiaSession is attached and its mode carries StubSave.
    /// </summary>
    NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
    {
      Ixtevo.RiaFramework.RiaServices.RiaSession riaSession;
      NHibernate.Classic.LifecycleVeto result;
    
      if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out riaSession))
      {
        result = NHibernate.Classic.LifecycleVeto.Veto;
      }
      else
      {
        // The flag counts as set when the masked mode differs from Standard.
        System.Boolean stubSaveMode = (riaSession.Mode & Ixtevo.RiaFramework.RiaServices.RiaSessionMode.StubSave) != Ixtevo.RiaFramework.RiaServices.RiaSessionMode.Standard;
        if (! stubSaveMode) 
        {
          result = NHibernate.Classic.LifecycleVeto.Veto;
        }
        else
        {
          result = NHibernate.Classic.LifecycleVeto.NoVeto;
        }
      }
      
      return result;
    }
    
    /// <summary>
    /// Same pattern as OnSave, keyed on StubDissolve.
    /// </summary>
    NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
    {
      Ixtevo.RiaFramework.RiaServices.RiaSession riaSession;
      NHibernate.Classic.LifecycleVeto result;
    
      if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out riaSession))
      {
        result = NHibernate.Classic.LifecycleVeto.Veto;
      }
      else
      {
        System.Boolean stubDissolveMode = (riaSession.Mode & Ixtevo.RiaFramework.RiaServices.RiaSessionMode.StubDissolve) != Ixtevo.RiaFramework.RiaServices.RiaSessionMode.Standard;
        if (! stubDissolveMode) 
        {
          result = NHibernate.Classic.LifecycleVeto.Veto;
        }
        else
        {
          result = NHibernate.Classic.LifecycleVeto.NoVeto;
        }
      }
      
      return result;
    }
    
    /// <summary>
    /// Same pattern as OnSave, keyed on StubDelete; without a RiaSession the delete is always
    /// vetoed.
    /// </summary>
    NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
    {
      Ixtevo.RiaFramework.RiaServices.RiaSession riaSession;
      NHibernate.Classic.LifecycleVeto result;
    
      if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out riaSession))
      {
        result = NHibernate.Classic.LifecycleVeto.Veto;
      }
      else
      {
        System.Boolean stubDeleteMode = (riaSession.Mode & Ixtevo.RiaFramework.RiaServices.RiaSessionMode.StubDelete) != Ixtevo.RiaFramework.RiaServices.RiaSessionMode.Standard;
        if (! stubDeleteMode) 
        {
          result = NHibernate.Classic.LifecycleVeto.Veto;
        }
        else
        {
          result = NHibernate.Classic.LifecycleVeto.NoVeto;
        }
      }
      
      return result;
    }
    
    /// <summary>
    /// Both id getters wrap non-nullable fields, so they always return a value, 0 included.
    /// </summary>
    public virtual System.Nullable<long> GetStereoTypeId()
    {
      return new System.Nullable<long>(this._stereoType);
    }

    public virtual System.Nullable<long> GetExtensionId()
    {
      return new System.Nullable<long>(this._extension);
    }

    /// <summary>
    /// The cache overloads use ContextRevisionPointId, not a parameter, and only add the cache to
    /// the query.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._stereoType, this.ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetExtension(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, this.ContextRevisionPointId, entityRevisionCache);
    }
  }
}
