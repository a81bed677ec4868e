namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  using System;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServicesNHibernate;
  using NHibernate;
  using NHibernate.Classic;

  [RevisionedEntityType(typeof(Entities.AvailableHierarchicalQueryForStereotype))]
  public partial class AvailableHierarchicalQueryForStereotypeRevision : ILifecycle, IRevision
  {
    #region AttributeRevisions

    /// <summary>
    /// Field for the Id revision property.
    /// </summary>
    private long _id;

    /// <summary>
    /// Revision Id of the Id property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual long Id => _id;

    /// <summary>
    /// Field for the AvailableHierarchicalQueryForStereotypeId revision property.
    /// </summary>
    private long _availableHierarchicalQueryForStereotypeId;

    /// <summary>
    /// Revision Id of the AvailableHierarchicalQueryForStereotypeId property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual long AvailableHierarchicalQueryForStereotypeId => _availableHierarchicalQueryForStereotypeId;

    /// <summary>
    /// Field for the Version revision property.
    /// </summary>
    private long _version;

    /// <summary>
    /// Revision Version of the Version property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual long Version => _version;

    /// <summary>
    /// Field for the EntityVersion revision property.
    /// </summary>
    private long _entityVersion;

    /// <summary>
    /// Revision EntityVersion of the EntityVersion property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual long EntityVersion => _entityVersion;

    /// <summary>
    /// Field for the RevisionKind revision property.
    /// </summary>
    private EntityRevisionKind _revisionKind;

    /// <summary>
    /// Revision EntityRevisionKind of the RevisionKind property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual EntityRevisionKind RevisionKind => _revisionKind;

    /// <summary>
    /// Property for the ContextRevisionPointId revision property.
    /// </summary>
    public virtual long ContextRevisionPointId { get; set; }

    /// <inheritdoc cref="IRevision.OriginalId"/>
    public virtual long OriginalId => AvailableHierarchicalQueryForStereotypeId;

    /// <summary>
    /// Field for the DeletedRevisionStub revision property.
    /// </summary>
    private bool _deletedRevisionStub;

    /// <summary>
    /// Flags whether this entity revision is just a stub due to its deletion in the revision session.
    /// </summary>
    public virtual bool DeletedRevisionStub
    {
      // DeletedRevisionStub is the only attribute here with a public setter, so code outside the
      // ORM load can mark a loaded revision as a deletion stub.
      get => _deletedRevisionStub;
      set => _deletedRevisionStub = value;
    }

    /// <summary>
    /// Field for the AvailableHierarchicalQueryForStereotypeRevisionPointId revision property.
    /// </summary>
    private long _availableHierarchicalQueryForStereotypeRevisionPointId;

    /// <summary>
    /// Revision Id of the AvailableHierarchicalQueryForStereotypeRevisionPointId property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual long AvailableHierarchicalQueryForStereotypeRevisionPointId => _availableHierarchicalQueryForStereotypeRevisionPointId;

    /// <summary>
    /// Field for the Stub revision property.
    /// </summary>
    private bool _stub;

    /// <summary>
    /// Revision Flag Stub of the Id property of AvailableHierarchicalQueryForStereotype AND of the left and right side of all associations of the entity. If true, at least this property, or the left or right association targets are not defined.
    /// </summary>
    public virtual bool Stub => _stub;

    /// <summary>
    /// Field for the Uuid revision property.
    /// </summary>
    private Guid _uuid;

    /// <summary>
    /// Revision Id of the Uuid property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual Guid Uuid => _uuid;

    /// <inheritdoc cref="IRevision.RevisionPointId"/>
    public virtual long RevisionPointId => AvailableHierarchicalQueryForStereotypeRevisionPointId;

    /// <summary>
    /// Field for the Ouid revision property.
    /// </summary>
    private Guid _ouid;

    /// <summary>
    /// Revision Id of the Ouid property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual Guid Ouid => _ouid;

    /// <summary>
    /// Field for the Cuid revision property.
    /// </summary>
    private Guid _cuid;

    /// <summary>
    /// Revision Id of the Cuid property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual Guid Cuid => _cuid;

    /// <summary>
    /// Field for the CommandContextMenuGroupName revision property.
    /// </summary>
    private string? _commandContextMenuGroupName;

    /// <summary>
    /// Revision Id of the CommandContextMenuGroupName property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual string? CommandContextMenuGroupName => _commandContextMenuGroupName;

    /// <summary>
    /// Field for the CommandContextMenuWeight revision property.
    /// </summary>
    private long _commandContextMenuWeight;

    /// <summary>
    /// Revision Id of the CommandContextMenuWeight property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    public virtual long CommandContextMenuWeight => _commandContextMenuWeight;

    /// <summary>
    /// Field for the CommandLocalizations revision property.
    /// </summary>
    private string? _commandLocalizations;

    /// <summary>
    /// Revision Id of the CommandLocalizations property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    [LargeTextFormat("XML")]
    public virtual string? CommandLocalizations => _commandLocalizations;

    /// <summary>
    /// Field for the CommandIcon revision property.
    /// </summary>
    private byte[]? _commandIcon;

    /// <summary>
    /// Revision Id of the CommandIcon property of AvailableHierarchicalQueryForStereotype.
    /// </summary>
    [ByteArrayFormat("Icon")]
    public virtual byte[]? CommandIcon => _commandIcon;

    #endregion AttributeRevisions

    #region AssociationRevisions

    /// <summary>
    /// The revision repression of the HierarchicalQuery role.
    /// </summary>
    protected long _hierarchicalQuery;

    /// <summary>
    /// The rev.rep. HierarchicalQueryRevision of the forward role HierarchicalQuery.
    /// </summary>
    public virtual HierarchicalQueryRevision? HierarchicalQuery
    {
      get
      {
        // The stored foreign key _hierarchicalQuery is resolved at ContextRevisionPointId. As long
        // as a query has not overwritten it, that is the point at which this revision was loaded.
        return RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(_session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", _hierarchicalQuery, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This overload resolves the HierarchicalQuery as it stood at the given revision point,
    /// ignoring ContextRevisionPointId. It lets a caller look at the same stored key at another
    /// point in history.
    /// </summary>
    public virtual HierarchicalQueryRevision? GetHierarchicalQuery(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(_session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", _hierarchicalQuery, contextRevisionPointId);
    }

    /// <summary>
    /// This overload resolves at ContextRevisionPointId but hands the cache on to the query
    /// service, so repeated lookups can share one IEntityRevisionCache.
    /// </summary>
    public virtual HierarchicalQueryRevision? GetHierarchicalQuery(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(_session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", _hierarchicalQuery, this.ContextRevisionPointId, entityRevisionCache);
    }

    protected long _stereoType;

    /// <summary>
    /// The rev.rep. IStereoTypeRevision of the forward role StereoType.
    /// </summary>
    public virtual IStereoTypeRevision? StereoType
    {
      get
      {
        // StereoType is resolved at ContextRevisionPointId from the stored _stereoType key.
        // Changing ContextRevisionPointId changes which StereoType revision this getter returns.
        return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This overload resolves the StereoType at an explicit revision point.
    /// </summary>
    public virtual IStereoTypeRevision? GetStereoType(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
    }

    /// <summary>
    /// This overload resolves at ContextRevisionPointId and uses the supplied cache.
    /// </summary>
    public virtual IStereoTypeRevision? GetStereoType(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, this.ContextRevisionPointId, entityRevisionCache);
    }

    protected long _contextElementConfiguration;

    /// <summary>
    /// The rev.rep. ContextElementConfigurationRevision of the forward role ContextElementConfiguration.
    /// </summary>
    public virtual ContextElementConfigurationRevision? ContextElementConfiguration
    {
      get
      {
        // ContextElementConfiguration is resolved at ContextRevisionPointId from the stored
        // _contextElementConfiguration key.
        return RevisionQueryService.GetInverseRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "ContextElementConfigurationRevisionPointId", _contextElementConfiguration, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This overload resolves the ContextElementConfiguration at an explicit revision point.
    /// </summary>
    public virtual ContextElementConfigurationRevision? GetContextElementConfiguration(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "ContextElementConfigurationRevisionPointId", _contextElementConfiguration, contextRevisionPointId);
    }

    /// <summary>
    /// This overload resolves at ContextRevisionPointId and uses the supplied cache.
    /// </summary>
    public virtual ContextElementConfigurationRevision? GetContextElementConfiguration(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<ContextElementConfigurationRevision>(_session, "ContextElementConfigurationRevision", "ContextElementConfigurationRevision", "ContextElementConfigurationId", "ContextElementConfigurationRevisionPointId", _contextElementConfiguration, this.ContextRevisionPointId, entityRevisionCache);
    }

    /// <summary>
    /// The ORM session of this instance.
    /// </summary>
    protected ISession? _session;

    #endregion AssociationRevisions

    #region CompareOperators

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
      if (!(obj is AvailableHierarchicalQueryForStereotypeRevision item))
      {
        return false;
      }
      // Equality uses the revision row Id only. Two snapshots of the same
      // AvailableHierarchicalQueryForStereotype taken at different revision points have different
      // Ids, so they compare unequal even though their OriginalId matches.
      return this.Id == item.Id;
    }

    /// <inheritdoc/>
    public static bool operator ==(AvailableHierarchicalQueryForStereotypeRevision item1, AvailableHierarchicalQueryForStereotypeRevision item2)
    {
      // If item1 is null, the result is true only when item2 is null too. Otherwise Equals
      // decides, and it returns false for a null or foreign-typed item2.
      return item1 is null ? item2 is null : item1.Equals(item2);
    }

    /// <inheritdoc/>
    public static bool operator !=(AvailableHierarchicalQueryForStereotypeRevision item1, AvailableHierarchicalQueryForStereotypeRevision item2)
    {
      return !(item1 == item2);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // The type name is hashed together with Id, which matches Equals. Equal Ids give equal
      // hashes, and a revision of another type with the same numeric Id still hashes differently.
      // For example, Id 42 hashes the string of the full type name followed by "|42".
      return (typeof(AvailableHierarchicalQueryForStereotypeRevision) + "|" + Id.ToString()).GetHashCode();
    }

    #endregion CompareOperators

    #region Lifecycle

    /// <summary>
    /// Is called after the NHibernate session is fully done with its initial work, so that the ORM/database round-trip is complete for the entity instance. Initializes the ContextRevisionPointId.
    /// </summary>
    /// <param name="s">The NHibernate session associated with this event.</param>
    /// <param name="id">The identifier of the instance of the entity raising the event.</param>
    void ILifecycle.OnLoad(ISession s, object id)
    {
      // Store the session reference in the revision instance, if not already set
      if (_session != s)
      {
        // The session is kept so that the association getters can run their revision queries
        // later. Every navigation member passes _session on, so these members depend on OnLoad
        // having run first.
        _session = s;
      }

      // Initialize the ContextRevisionPointId with the RevisionPointId of this revision instance - may be subsequently overwritten by OQL queries
      this.ContextRevisionPointId = _availableHierarchicalQueryForStereotypeRevisionPointId;
    }

    /// <summary>
    /// Is called before NHibernate saves this instance in a session.  It veto saves the entity if NHibernate is used in non-revision mode.
    /// </summary>
    /// <param name="s">The NHibernate session associated with the event.</param>
    /// <returns>A veto, which is LifecycleVeto.Veto, if NHibernate is used in non-revision mode. Otherwise, LifecycleVeto.NoVeto.</returns>
    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      // Saving is vetoed if the session carries no RiaSession or its mode lacks any bit of
      // ModifyingInRevisions. The mask test needs every bit of that flag, not just one. Outside
      // that revision mode, a snapshot loaded from history can never be written back.
      if (!s.TryGetRiaSession(out RiaSession? RiaSession) || (RiaSession.Mode & RiaSessionMode.ModifyingInRevisions) != RiaSessionMode.ModifyingInRevisions)
      {
        return LifecycleVeto.Veto;
      }
      return LifecycleVeto.NoVeto;
    }

    /// <summary>
    /// Is called before NHibernate updates this instance in a session.  It veto updates the entity if NHibernate is used in non-revision mode.
    /// </summary>
    /// <param name="s">The NHibernate session associated with the event.</param>
    /// <returns>A veto, which is LifecycleVeto.Veto, if NHibernate is used in non-revision mode. Otherwise, LifecycleVeto.NoVeto.</returns>
    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
      // Updating needs all bits of UpdatingInRevisions, and a session without a RiaSession always
      // vetoes. This flag is checked separately from the one for saving, so a mode can allow one
      // operation and not the other.
      if (!s.TryGetRiaSession(out RiaSession? RiaSession) || (RiaSession.Mode & RiaSessionMode.UpdatingInRevisions) != RiaSessionMode.UpdatingInRevisions)
      {
        return LifecycleVeto.Veto;
      }
      return LifecycleVeto.NoVeto;
    }

    /// <summary>
    /// Is called before NHibernate deletes this instance in a session.  It veto deletes the entity if NHibernate is used in non-revision mode.
    /// </summary>
    /// <param name="s">The NHibernate session associated with the event.</param>
    /// <returns>A veto, which is LifecycleVeto.Veto, if NHibernate is used in non-revision mode. Otherwise, LifecycleVeto.NoVeto.</returns>
    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
      // Deleting needs all bits of DeletingInRevisions. Otherwise the row is vetoed, and a history
      // snapshot is not removed through a session in any other mode.
      if (!s.TryGetRiaSession(out RiaSession? RiaSession) || (RiaSession.Mode & RiaSessionMode.DeletingInRevisions) != RiaSessionMode.DeletingInRevisions)
      {
        return LifecycleVeto.Veto;
      }
      return LifecycleVeto.NoVeto;
    }

    #endregion Lifecycle

    #region InverseRelationshipDerivers

    /// <summary>
    /// Returns the HierarchicalQueryId foreign key of the forward HierarchicalQuery association during which this revision ELR was created.
    /// </summary>
    public virtual long? GetHierarchicalQueryId()
    {
      // The field is a non-nullable long, so the nullable return here is never null.
      return _hierarchicalQuery;
    }

    /// <summary>
    /// Returns the IStereoTypeId foreign key of the forward StereoType association during which this revision ELR was created.
    /// </summary>
    public virtual long? GetStereoTypeId()
    {
      // The value is never null, because _stereoType is a plain long.
      return _stereoType;
    }

    #endregion InverseRelationshipDerivers

    #region ContextElementConfigurationDelegates

    /// <summary>
    /// Returns the ContextElementConfigurationId foreign key of the forward ContextElementConfiguration association during which this revision ELR was created.
    /// </summary>
    public virtual long? GetContextElementConfigurationId()
    {
      // The value is never null, because _contextElementConfiguration is a plain long.
      return _contextElementConfiguration;
    }

    #endregion ContextElementConfigurationDelegates
  }
}
