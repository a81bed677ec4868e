/*
 * Exposes one stored revision of a prompt that belongs to a configurable AI assistant as a
 * read-only object, and resolves the assistant revision that owns it through RevisionQueryService.
 * NHibernate drives it through ILifecycle: OnLoad captures the session and sets
 * ContextRevisionPointId to this revision's own revision point, and the parameterless navigation
 * then uses that point. Save, update and delete are vetoed unless the session carries a RiaSession
 * whose mode grants the matching revision permission. Equality and hashing depend on Id alone.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  using System;
  using NHibernate;
  using NHibernate.Classic;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServicesNHibernate;

  [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantPrompt))]
  public class ConfigurableAiAssistantPromptRevision: ILifecycle, IRevision
  {
    /// <summary>
    /// These backing fields are only read by this type; apart from _deletedRevisionStub through its
    /// setter and _session in OnLoad, no member here writes any of them.
    /// </summary>
    long _id;
    long _configurableAiAssistantPromptId;
    long _version;
    long _entityVersion;
    EntityRevisionKind _revisionKind;
    bool _deletedRevisionStub;
    bool _stub;
    long _configurableAiAssistantPromptRevisionPointId;
    Guid _uuid;
    Guid _ouid;
    Guid _cuid;
    long _position;
    string _prompt;
    /// <summary>
    /// Stored id of the owning assistant, passed to RevisionQueryService as the value to match, so
    /// which assistant revision comes back depends on the revision point sent with it.
    /// </summary>
    protected long _configurableAiAssistant;
    /// <summary>
    /// Session used by every navigation; this type sets it only in OnLoad, so until OnLoad runs the
    /// field keeps its default of null.
    /// </summary>
    protected ISession _session;
    public virtual long Id
    {
      get
      {
        return _id;
      }
    }
    public virtual long ConfigurableAiAssistantPromptId
    {
      get
      {
        return _configurableAiAssistantPromptId;
      }
    }
    public virtual long Version
    {
      get
      {
        return _version;
      }
    }
    public ConfigurableAiAssistantPromptRevision()
      : base()
    {
    }
    public virtual long EntityVersion
    {
      get
      {
        return _entityVersion;
      }
    }
    public virtual EntityRevisionKind RevisionKind
    {
      get
      {
        return _revisionKind;
      }
    }
    /// <summary>
    /// Revision point used by the parameterless ConfigurableAiAssistant property; OnLoad sets it to
    /// this revision's own point, and a caller may reassign it to read the parent as of another
    /// point.
    /// </summary>
    public virtual long ContextRevisionPointId { get; set; }
    /// <summary>
    /// OriginalId and RevisionPointId return the prompt id and the prompt revision point under
    /// generic names, by reading the prompt-specific properties.
    /// </summary>
    public virtual long OriginalId
    {
      get
      {
        return ConfigurableAiAssistantPromptId;
      }
    }
    public virtual bool DeletedRevisionStub
    {
      get
      {
        return _deletedRevisionStub;
      }
      set
      {
        _deletedRevisionStub = value;
      }
    }
    public virtual long ConfigurableAiAssistantPromptRevisionPointId
    {
      get
      {
        return _configurableAiAssistantPromptRevisionPointId;
      }
    }
    public virtual bool Stub
    {
      get
      {
        return _stub;
      }
    }
    public virtual Guid Uuid
    {
      get
      {
        return _uuid;
      }
    }
    public virtual long RevisionPointId
    {
      get
      {
        return ConfigurableAiAssistantPromptRevisionPointId;
      }
    }
    public virtual Guid Ouid
    {
      get
      {
        return _ouid;
      }
    }
    public virtual Guid Cuid
    {
      get
      {
        return _cuid;
      }
    }
    public virtual long Position
    {
      get
      {
        return _position;
      }
    }
    [LargeTextFormat("Undefined")]
    public virtual string Prompt
    {
      get
      {
        return _prompt;
      }
    }
    /// <summary>
    /// Resolves the owning assistant revision for _configurableAiAssistant at
    /// ContextRevisionPointId; the first overload below takes an explicit point instead, and the
    /// second keeps ContextRevisionPointId and also hands a cache to the query service.
    /// </summary>
    public virtual ConfigurableAiAssistantRevision ConfigurableAiAssistant
    {
      get
      {
        return RevisionQueryService.GetInverseRelationshipRevision<ConfigurableAiAssistantRevision>(_session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, ContextRevisionPointId);
      }
    }
    public virtual ConfigurableAiAssistantRevision GetConfigurableAiAssistant(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ConfigurableAiAssistantRevision>(_session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, contextRevisionPointId);
    }
    public virtual ConfigurableAiAssistantRevision GetConfigurableAiAssistant(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ConfigurableAiAssistantRevision>(_session, "IElementRevision", "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", _configurableAiAssistant, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Returns the stored id without a query; the field is a non-nullable long, so this nullable
    /// result is never null.
    /// </summary>
    public virtual long? GetConfigurableAiAssistantId()
    {
      return _configurableAiAssistant;
    }
    /// <summary>
    /// Two revisions are equal when their Id values match, whatever the other fields hold; the as
    /// cast also accepts derived instances, and null or any other type gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
      ConfigurableAiAssistantPromptRevision item = obj as ConfigurableAiAssistantPromptRevision;
      if (((object)item) == null)
      {
        return false;
      }
      return (Id == item.Id);
    }
    /// <summary>
    /// Handles nulls first: two nulls are equal, a null left side matches only a null right side,
    /// and otherwise Equals decides.
    /// </summary>
    public static bool operator ==(ConfigurableAiAssistantPromptRevision item1, ConfigurableAiAssistantPromptRevision item2)
    {
      if (((object)item1) != null)
      {
        return item1.Equals(item2);
      }
      return (((object)item2) == null);
    }
    public static bool operator !=(ConfigurableAiAssistantPromptRevision item1, ConfigurableAiAssistantPromptRevision item2)
    {
      return (!(item1 == item2));
    }
    /// <summary>
    /// Hashes the full type name joined to Id by a bar, so Id 42 hashes the name followed by "|42";
    /// revisions equal under Equals therefore share a hash.
    /// </summary>
    public override int GetHashCode()
    {
      return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantPromptRevision" + "|" + Id.ToString()).GetHashCode();
    }
    /// <summary>
    /// Replaces the session only when a different one is passed, then sets navigation to the
    /// revision point this revision was recorded under.
    /// </summary>
    void ILifecycle.OnLoad(ISession s, object id)
    {
      if (!object.ReferenceEquals(_session, s))
      {
        _session = s;
      }
      ContextRevisionPointId = _configurableAiAssistantPromptRevisionPointId;
    }
    /// <summary>
    /// Vetoes the insert when no RiaSession can be got from the session or its mode lacks the
    /// AllowRevisionAdd flag; the bitwise AND is zero exactly when that flag is not set.
    /// </summary>
    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      RiaSession riaSession;
      if ((!s.TryGetRiaSession(out riaSession)) || ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0))
      {
        return LifecycleVeto.Veto;
      }
      else
      {
        return LifecycleVeto.NoVeto;
      }
    }
    /// <summary>
    /// Same test for updates with AllowRevisionUpdate, so a mode that holds only AllowRevisionAdd
    /// still vetoes an update.
    /// </summary>
    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
      RiaSession riaSession;
      if ((!s.TryGetRiaSession(out riaSession)) || ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0))
      {
        return LifecycleVeto.Veto;
      }
      else
      {
        return LifecycleVeto.NoVeto;
      }
    }
    /// <summary>
    /// Same test for deletes with AllowRevisionDelete; the three permissions are checked
    /// independently of each other.
    /// </summary>
    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
      RiaSession riaSession;
      if ((!s.TryGetRiaSession(out riaSession)) || ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0))
      {
        return LifecycleVeto.Veto;
      }
      else
      {
        return LifecycleVeto.NoVeto;
      }
    }
  }
}
