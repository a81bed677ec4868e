namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  using System;
  using System.Collections.ObjectModel;
  using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServicesNHibernate;
  using NHibernate;
  using NHibernate.Classic;

  [RevisionedEntityType(typeof(Entities.AvailableDocumentTemplateForStereotype))]
  public partial class AvailableDocumentTemplateForStereotypeRevision : ILifecycle, IRevision
  {
    #region AttributeRevisions

    /// <summary>
    /// Field for the Id revision property.
    /// </summary>
    private long _id;

    /// <summary>
    /// Revision Id of the Id property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual long Id => _id;

    /// <summary>
    /// Field for the AvailableDocumentTemplateForStereotypeId revision property.
    /// </summary>
    private long _availableDocumentTemplateForStereotypeId;

    /// <summary>
    /// Revision Id of the AvailableDocumentTemplateForStereotypeId property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual long AvailableDocumentTemplateForStereotypeId => _availableDocumentTemplateForStereotypeId;

    /// <summary>
    /// Field for the Version revision property.
    /// </summary>
    private long _version;

    /// <summary>
    /// Revision Version of the Version property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual long Version => _version;

    /// <summary>
    /// Field for the EntityVersion revision property.
    /// </summary>
    private long _entityVersion;

    /// <summary>
    /// Revision EntityVersion of the EntityVersion property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual long EntityVersion => _entityVersion;

    /// <summary>
    /// Field for the RevisionKind revision property.
    /// </summary>
    private EntityRevisionKind _revisionKind;

    /// <summary>
    /// Revision EntityRevisionKind of the RevisionKind property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual EntityRevisionKind RevisionKind => _revisionKind;

    /// <summary>
    /// Property for the ContextRevisionPointId revision property.
    /// </summary>
    public virtual long ContextRevisionPointId { get; set; }

    /// <inheritdoc cref="IRevision.OriginalId"/>
    public virtual long OriginalId => AvailableDocumentTemplateForStereotypeId;

    /// <summary>
    /// Field for the DeletedRevisionStub revision property.
    /// </summary>
    private bool _deletedRevisionStub;

    /// <summary>
    /// Flags whether this entity revision is just a stub due to its deletion in the revision session.
    /// </summary>
    public virtual bool DeletedRevisionStub
    {
      // Unlike the read-only attributes, this flag has a setter, so code outside the load can mark
      // a revision as a deletion stub.
      get => _deletedRevisionStub;
      set => _deletedRevisionStub = value;
    }

    /// <summary>
    /// Field for the AvailableDocumentTemplateForStereotypeRevisionPointId revision property.
    /// </summary>
    private long _availableDocumentTemplateForStereotypeRevisionPointId;

    /// <summary>
    /// Revision Id of the AvailableDocumentTemplateForStereotypeRevisionPointId property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual long AvailableDocumentTemplateForStereotypeRevisionPointId => _availableDocumentTemplateForStereotypeRevisionPointId;

    /// <summary>
    /// Field for the Stub revision property.
    /// </summary>
    private bool _stub;

    /// <summary>
    /// Revision Flag Stub of the Id property of AvailableDocumentTemplateForStereotype AND of the left and right side of all associations of the entity. If true, at least this property, or the left or right association targets are not defined.
    /// </summary>
    public virtual bool Stub => _stub;

    /// <summary>
    /// Field for the Uuid revision property.
    /// </summary>
    private Guid _uuid;

    /// <summary>
    /// Revision Id of the Uuid property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual Guid Uuid => _uuid;

    /// <inheritdoc cref="IRevision.RevisionPointId"/>
    public virtual long RevisionPointId => AvailableDocumentTemplateForStereotypeRevisionPointId;

    /// <summary>
    /// Field for the Ouid revision property.
    /// </summary>
    private Guid _ouid;

    /// <summary>
    /// Revision Id of the Ouid property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual Guid Ouid => _ouid;

    /// <summary>
    /// Field for the Cuid revision property.
    /// </summary>
    private Guid _cuid;

    /// <summary>
    /// Revision Id of the Cuid property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual Guid Cuid => _cuid;

    /// <summary>
    /// Field for the CommandContextMenuGroupName revision property.
    /// </summary>
    private string? _commandContextMenuGroupName;

    /// <summary>
    /// Revision Id of the CommandContextMenuGroupName property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual string? CommandContextMenuGroupName => _commandContextMenuGroupName;

    /// <summary>
    /// Field for the CommandContextMenuWeight revision property.
    /// </summary>
    private long _commandContextMenuWeight;

    /// <summary>
    /// Revision Id of the CommandContextMenuWeight property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual long CommandContextMenuWeight => _commandContextMenuWeight;

    /// <summary>
    /// Field for the CommandLocalizations revision property.
    /// </summary>
    private string? _commandLocalizations;

    /// <summary>
    /// Revision Id of the CommandLocalizations property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    [LargeTextFormat("XML")]
    public virtual string? CommandLocalizations => _commandLocalizations;

    /// <summary>
    /// Field for the CommandIcon revision property.
    /// </summary>
    private byte[]? _commandIcon;

    /// <summary>
    /// Revision Id of the CommandIcon property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    [ByteArrayFormat("Icon")]
    public virtual byte[]? CommandIcon => _commandIcon;

    /// <summary>
    /// Field for the ExportFormat revision property.
    /// </summary>
    private FileExtensionKind _exportFormat;

    /// <summary>
    /// Revision Id of the ExportFormat property of AvailableDocumentTemplateForStereotype.
    /// </summary>
    public virtual FileExtensionKind ExportFormat => _exportFormat;

    #endregion AttributeRevisions

    #region AssociationRevisions

    /// <summary>
    /// The revision repression of the DocumentTemplate role.
    /// </summary>
    protected long _documentTemplate;

    /// <summary>
    /// The rev.rep. DocumentTemplateRevision of the forward role DocumentTemplate.
    /// </summary>
    public virtual DocumentTemplateRevision? DocumentTemplate
    {
      get
      {
        // The stored _documentTemplate key is resolved at ContextRevisionPointId, which defaults
        // to this revision's own point after load.
        return RevisionQueryService.GetInverseRelationshipRevision<DocumentTemplateRevision>(_session, "IElementRevision", "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", _documentTemplate, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This overload resolves the DocumentTemplate at the given revision point, and
    /// ContextRevisionPointId is left untouched.
    /// </summary>
    public virtual DocumentTemplateRevision? GetDocumentTemplate(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<DocumentTemplateRevision>(_session, "IElementRevision", "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", _documentTemplate, contextRevisionPointId);
    }

    /// <summary>
    /// This overload resolves at ContextRevisionPointId and uses the supplied cache for the lookup.
    /// </summary>
    public virtual DocumentTemplateRevision? GetDocumentTemplate(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<DocumentTemplateRevision>(_session, "IElementRevision", "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", _documentTemplate, this.ContextRevisionPointId, entityRevisionCache);
    }

    /// <summary>
    /// The revision repression of the TargetDirectoryProduct role.
    /// </summary>
    protected long? _targetDirectoryProduct;

    /// <summary>
    /// The rev.rep. DirectoryProductRevision of the forward role TargetDirectoryProduct.
    /// </summary>
    public virtual DirectoryProductRevision? TargetDirectoryProduct
    {
      get
      {
        // _targetDirectoryProduct is the only nullable key in this class, so this role may have no
        // stored target. The value is passed to the query service as it stands.
        return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _targetDirectoryProduct, this.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// This overload resolves the TargetDirectoryProduct at an explicit revision point rather than
    /// at ContextRevisionPointId.
    /// </summary>
    public virtual DirectoryProductRevision? GetTargetDirectoryProduct(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _targetDirectoryProduct, contextRevisionPointId);
    }

    /// <summary>
    /// This overload resolves at ContextRevisionPointId and hands the cache on to the query
    /// service.
    /// </summary>
    public virtual DirectoryProductRevision? GetTargetDirectoryProduct(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _targetDirectoryProduct, this.ContextRevisionPointId, entityRevisionCache);
    }

    protected long _stereoType;

    /// <summary>
    /// The rev.rep. IStereoTypeRevision of the forward role StereoType.
    /// </summary>
    public virtual IStereoTypeRevision? StereoType
    {
      get
      {
        // StereoType follows ContextRevisionPointId, so overwriting that property moves which
        // StereoType revision is returned.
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
        // ContextElementConfiguration is resolved at ContextRevisionPointId from the stored key.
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
      if (!(obj is AvailableDocumentTemplateForStereotypeRevision item))
      {
        return false;
      }
      // Equality compares the revision row Id only. Snapshots of one
      // AvailableDocumentTemplateForStereotype at different revision points are distinct objects
      // under this rule.
      return this.Id == item.Id;
    }

    /// <inheritdoc/>
    public static bool operator ==(AvailableDocumentTemplateForStereotypeRevision item1, AvailableDocumentTemplateForStereotypeRevision item2)
    {
      // Two null operands are equal, a null operand against a non-null one is unequal, and in
      // every other case Equals decides.
      return item1 is null ? item2 is null : item1.Equals(item2);
    }

    /// <inheritdoc/>
    public static bool operator !=(AvailableDocumentTemplateForStereotypeRevision item1, AvailableDocumentTemplateForStereotypeRevision item2)
    {
      return !(item1 == item2);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // The type name and Id are hashed together, which stays consistent with Equals. For example,
      // Id 7 hashes the full type name followed by "|7", so it differs from another revision type
      // that also has Id 7.
      return (typeof(AvailableDocumentTemplateForStereotypeRevision) + "|" + Id.ToString()).GetHashCode();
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
        // The session is stored for later use, because every association and owner-relationship
        // member passes _session to the query service.
        _session = s;
      }

      // Initialize the ContextRevisionPointId with the RevisionPointId of this revision instance - may be subsequently overwritten by OQL queries
      this.ContextRevisionPointId = _availableDocumentTemplateForStereotypeRevisionPointId;
    }

    /// <summary>
    /// Is called before NHibernate saves this instance in a session.  It veto saves the entity if NHibernate is used in non-revision mode.
    /// </summary>
    /// <param name="s">The NHibernate session associated with the event.</param>
    /// <returns>A veto, which is LifecycleVeto.Veto, if NHibernate is used in non-revision mode. Otherwise, LifecycleVeto.NoVeto.</returns>
    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      // Saving is allowed only when a RiaSession is attached and its mode contains every bit of
      // ModifyingInRevisions. In every other case it is vetoed.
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
      // Updating needs every bit of UpdatingInRevisions. A session without a RiaSession always
      // vetoes.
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
      // Deleting needs every bit of DeletingInRevisions, and it is vetoed in every other case.
      if (!s.TryGetRiaSession(out RiaSession? RiaSession) || (RiaSession.Mode & RiaSessionMode.DeletingInRevisions) != RiaSessionMode.DeletingInRevisions)
      {
        return LifecycleVeto.Veto;
      }
      return LifecycleVeto.NoVeto;
    }

    #endregion Lifecycle

    #region InverseRelationshipDerivers

    /// <summary>
    /// Returns the DocumentTemplateId foreign key of the forward DocumentTemplate association during which this revision ELR was created.
    /// </summary>
    public virtual long? GetDocumentTemplateId()
    {
      // The value is never null, because _documentTemplate is a plain long.
      return _documentTemplate;
    }

    /// <summary>
    /// Returns the TargetDirectoryProductId foreign key of the forward TargetDirectoryProduct association during which this revision ELR was created.
    /// </summary>
    public virtual long? GetTargetDirectoryProductId()
    {
      // Unlike the other key getters, this one can return null, because _targetDirectoryProduct is
      // a long?.
      return _targetDirectoryProduct;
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

    #region OwnerPersistentRelationshipsRevisions

    /// <summary>
    /// Gets the owner persistent relationship revisions of the IStateMachineActionRevision forward role, mapped on the AvailableDocumentTemplateForStereotype owner role GeneratingStateMachineActions. This returns a read-only collection, and cannot be revised.
    /// </summary>
    public virtual ReadOnlyCollection<IStateMachineActionRevision> GeneratingStateMachineActions
    {
      // The owning relationships are looked up by _availableDocumentTemplateForStereotypeId, the
      // original entity id, and not by the revision row Id. The lookup runs at
      // ContextRevisionPointId, so it returns the state machine actions that referred to this
      // entity at that point. The result is a read-only collection.
      get => RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "AvailableDocumentTemplateForStereotype", "IStateMachineActionRevisionPointId", _availableDocumentTemplateForStereotypeId, ContextRevisionPointId);
    }

    /// <summary>
    /// Gets the owner persistent relationship revisions of the IStateMachineActionRevision forward role, mapped on the AvailableDocumentTemplateForStereotype owner role GeneratingStateMachineActions. This returns a read-only collection, and cannot be revised.
    /// </summary>
    public virtual ReadOnlyCollection<IStateMachineActionRevision> GetGeneratingStateMachineActions(long contextRevisionPointId)
    {
      // The owning-action query takes an explicit revision point in place of
      // ContextRevisionPointId. The owner key stays the original entity id.
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "AvailableDocumentTemplateForStereotype", "IStateMachineActionRevisionPointId", _availableDocumentTemplateForStereotypeId, contextRevisionPointId);
    }

    /// <summary>
    /// Gets the owner persistent relationship revisions of the IStateMachineActionRevision forward role, mapped on the AvailableDocumentTemplateForStereotype owner role GeneratingStateMachineActions. This returns a read-only collection, and cannot be revised.
    /// </summary>
    public virtual ReadOnlyCollection<IStateMachineActionRevision> GetGeneratingStateMachineActions(IEntityRevisionCache entityRevisionCache)
    {
      // The owning-action query runs at ContextRevisionPointId and passes the cache along so that
      // lookups can be shared.
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "AvailableDocumentTemplateForStereotype", "IStateMachineActionRevisionPointId", _availableDocumentTemplateForStereotypeId, this.ContextRevisionPointId, entityRevisionCache);
    }

    #endregion OwnerPersistentRelationshipsRevisions
  }
}
