/*
 * Read-only view of one stored revision of an extension command: it exposes the revision's
 * bookkeeping values, the command's own values and its links to a stereotype, an extension and a
 * project. Each link has three forms. The property resolves the stored foreign id at
 * ContextRevisionPointId. The long overload resolves it at a revision point the caller gives. The
 * cache overload uses ContextRevisionPointId and hands an IEntityRevisionCache through to
 * RevisionQueryService. OnLoad stores the NHibernate session and resets ContextRevisionPointId, so
 * link lookups depend on that hook having run first. The save, update and delete hooks veto any
 * write unless the RiaSession mode carries the matching stub flag.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  /// <summary>
  /// The attribute ties this revision type to the ExtensionCommand entity type whose history it
  /// records; implementing ILifecycle is what lets NHibernate call the OnLoad, OnSave, OnUpdate and
  /// OnDelete hooks below.
  /// </summary>
  [Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand))]
  public class ExtensionCommandRevision: NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
  {
    /// <summary>
    /// Bookkeeping fields are exposed only through getters; among them only _deletedRevisionStub
    /// also has a setter, so the rest cannot be changed through this class's public surface.
    /// </summary>
    private long _id;
    /// <summary>
    /// Id of the ExtensionCommand entity this revision belongs to, as opposed to _id, which
    /// identifies the revision row itself; OriginalId returns this value.
    /// </summary>
    private long _extensionCommandId;
    private long _version;
    private long _entityVersion;
    private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
    private System.Guid _cuid;
    private System.Guid _uuid;
    private bool _deletedRevisionStub;
    private bool _stub;
    /// <summary>
    /// Revision point at which this revision was recorded; OnLoad copies it into
    /// ContextRevisionPointId and RevisionPointId returns it.
    /// </summary>
    private long _extensionCommandRevisionPointId;
    private System.Guid _ouid;
    
    public virtual long Id
    {
      get
      {
        return this._id;
      }
    }
    
    public virtual long ExtensionCommandId
    {
      get
      {
        return this._extensionCommandId;
      }
    }
    
    /// <summary>
    /// Parameterless and empty, so every field keeps its default (0, false, Guid.Empty or null)
    /// until something else assigns it.
    /// </summary>
    public ExtensionCommandRevision()
    {
      return;
    }
    
    public virtual long Version
    {
      get
      {
        return this._version;
      }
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
    /// Revision point used by the parameterless link properties and the cache overloads; OnLoad
    /// sets it to this revision's own point, and a caller may reassign it to resolve every link at
    /// another point.
    /// </summary>
    public virtual System.Int64 ContextRevisionPointId { get; set; }
    
    /// <summary>
    /// Satisfies IRevision by reporting the entity id, so callers can match revisions of the same
    /// command without knowing the concrete type.
    /// </summary>
    public virtual long OriginalId
    {
      get
      {
        return this.ExtensionCommandId;
      }
    }
    
    public virtual System.Guid Cuid
    {
      get
      {
        return this._cuid;
      }
    }
    
    public virtual System.Guid Uuid
    {
      get
      {
        return this._uuid;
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
    
    public virtual System.Int64 ExtensionCommandRevisionPointId
    {
      get
      {
        return this._extensionCommandRevisionPointId;
      }
    }
    
    public virtual bool Stub
    {
      get
      {
        return this._stub;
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
    /// Satisfies IRevision by forwarding to ExtensionCommandRevisionPointId, so both names always
    /// give the same number.
    /// </summary>
    public virtual long RevisionPointId
    {
      get
      {
        return this.ExtensionCommandRevisionPointId;
      }
    }
    
    private string _name;
    
    public virtual System.String Name
    {
      get
      {
        return this._name;
      }
    }
    
    /// <summary>
    /// Raw foreign ids of the linked stereotype, extension and project, plus the session OnLoad
    /// stores; they are protected, so derived types can read or set them, and every link lookup
    /// depends on them.
    /// </summary>
    protected long _stereoType;
    protected long _extension;
    protected long _project;
    protected NHibernate.ISession _session;
    
    /// <summary>
    /// Passes RevisionQueryService the names that locate the stereotype revisions, the foreign id
    /// and ContextRevisionPointId; the revision it returns is whatever that service picks for those
    /// values.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._stereoType, this.ContextRevisionPointId);
      }
    }
    
    /// <summary>
    /// Same lookup as StereoType but at a caller-chosen revision point, which avoids changing
    /// ContextRevisionPointId and so leaves the other link properties unaffected.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._stereoType, contextRevisionPointId);
    }
    
    /// <summary>
    /// Extension revisions are located under the IElementRevision name with ExtensionRevision as
    /// the type, unlike the stereotype link, which passes the same name twice.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision Extension
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, this.ContextRevisionPointId);
      }
    }
    
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetExtension(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, contextRevisionPointId);
    }
    
    /// <summary>
    /// Resolves the project link at ContextRevisionPointId in the same way as Extension, using
    /// ProjectId and ProjectRevisionPointId as the column names.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision Project
    {
      get
      {
        return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId);
      }
    }
    
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision GetProject(long contextRevisionPointId)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, contextRevisionPointId);
    }

    /// <summary>
    /// Two revisions are equal only when their Ids match; any other field, including
    /// RevisionPointId, is ignored.
    /// </summary>
    public override bool Equals(object obj)
    {
      // The as cast yields null both for a null argument and for an object of another type, so
      // comparing with, for example, an ExtensionRevision returns false even if the Ids coincide.
      ExtensionCommandRevision item = obj as ExtensionCommandRevision;
      bool result;
      
      // The cast to object makes this a reference null check; comparing with == here would call
      // the overloaded operator, which calls Equals again.
      if ((object)item == null)
      {
        result = false;
        return result;
      }

      return (this.Id == item.Id);
    }
    
    /// <summary>
    /// Value equality that also works when either side is null: null == null is true, and null
    /// against an instance is false.
    /// </summary>
    public static bool operator ==(ExtensionCommandRevision item1, ExtensionCommandRevision item2)
    {
      bool result;
      
      // Casting to object keeps this check from re-entering the operator itself.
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

    public static bool operator !=(ExtensionCommandRevision item1, ExtensionCommandRevision item2)
    {
      return !(item1 == item2);
    }

    /// <summary>
    /// Hashes the full type name plus the Id, so Id 42 hashes the string ending in
    /// "ExtensionCommandRevision|42"; equal Ids give equal hashes, keeping it consistent with
    /// Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision|" + this.Id.ToString()).GetHashCode();
    }
    
    /// <summary>
    /// NHibernate calls this after loading the row; it keeps the session for later link lookups and
    /// points the context at this revision's own revision point.
    /// </summary>
    void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
    {
      if (! (this._session == s)) 
      {
        this._session = s;
      }
 
      // Without this reset, links would resolve at whatever revision point was set before, or at 0
      // on a fresh instance.
      this.ContextRevisionPointId = this._extensionCommandRevisionPointId;
    }
    
    /// <summary>
    /// Permits inserting a revision row only inside a RiaSession whose mode carries StubSave; a
    /// plain NHibernate session with no RiaSession is always vetoed.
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
        // The flag counts as present when the masked mode differs from Standard; with StubSave
        // absent the masked value equals Standard, and the save is vetoed.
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
    /// Updates follow the same rule as saves but require the StubDissolve flag instead.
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
    /// Deletes are allowed only under the StubDelete flag; any other mode, or no RiaSession at all,
    /// returns Veto.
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
    
    private bool _isTopLevelCommandInContextMenu;
    
    public virtual System.Boolean IsTopLevelCommandInContextMenu
    {
      get
      {
        return this._isTopLevelCommandInContextMenu;
      }
    }
    
    private string _contextMenuGroupName;
    
    public virtual System.String ContextMenuGroupName
    {
      get
      {
        return this._contextMenuGroupName;
      }
    }
    
    private byte[] _icon;
    
    /// <summary>
    /// The format attribute tags the bytes as an icon; the getter returns the array held by the
    /// field, so a caller that edits its elements edits this revision's copy.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.ByteArrayFormatAttribute("Icon")]
    public virtual System.Byte[] Icon
    {
      get
      {
        return this._icon;
      }
    }
    
    private string _localizations;
    
    /// <summary>
    /// Tagged as large text in XML format.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("XML")]
    public virtual System.String Localizations
    {
      get
      {
        return this._localizations;
      }
    }
    
    private long _weight;
    
    public virtual System.Int64 Weight
    {
      get
      {
        return this._weight;
      }
    }
    
    /// <summary>
    /// Wraps a non-nullable field, so the result always has a value; a stored id of 0 comes back as
    /// 0, not as null.
    /// </summary>
    public virtual System.Nullable<long> GetStereoTypeId()
    {
      return new System.Nullable<long>(this._stereoType);
    }

    public virtual System.Nullable<long> GetExtensionId()
    {
      return new System.Nullable<long>(this._extension);
    }

    public virtual System.Nullable<long> GetProjectId()
    {
      return new System.Nullable<long>(this._project);
    }

    /// <summary>
    /// Unlike the long overload, this one uses ContextRevisionPointId and only adds the cache,
    /// which is passed unchanged to RevisionQueryService.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._stereoType, this.ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetExtension(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(this._session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", this._extension, this.ContextRevisionPointId, entityRevisionCache);
    }

    public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision GetProject(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
    {
      return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId, entityRevisionCache);
    }
  }
}
