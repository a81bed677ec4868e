/*
 * Exposes read-only revision snapshots of three kinds of entity: a binary file, a software product
 * and a state machine. Scalar values come straight from private fields, and no code here writes to
 * them. Related revisions are fetched on each access through RevisionQueryService, using the
 * shared _session, the owner or own id, and a revision point. The parameterless properties use
 * ContextRevisionPointId. The Get... overloads take an explicit point or an entity revision cache
 * instead. Child collections drop revisions of kind Delete and stamp the context point onto each
 * child, so that navigation from a child resolves at the same revision point as its parent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using RiaServ=Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using IEntityRevisionCache=Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
  #region BinaryFileRevision

  /// <summary>
  /// The RevisionedEntityType attribute ties this revision class to the BinaryFile entity type.
  /// Instances expose the stored content and the owning package, both as seen at a revision point.
  /// </summary>
  [RiaServ.RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.BinaryFile))]
  public class BinaryFileRevision : IElementRevision
  {


    /// <summary>
    /// Identifies the revision point at which this snapshot was recorded. This differs from
    /// ContextRevisionPointId, which is the point that the relationship queries resolve against.
    /// </summary>
    private long _binaryFileRevisionPointId;
    public virtual long BinaryFileRevisionPointId
    {
      get { return _binaryFileRevisionPointId; }
    }
    /// <summary>
    /// Id of the BinaryFile entity this snapshot belongs to. The id stays the same across all
    /// revisions of that file.
    /// </summary>
    private long _binaryFileId;
    public virtual long BinaryFileId
    {
      get { return _binaryFileId; }
    }
    private byte[] _content;
    /// <summary>
    /// The raw bytes are returned as stored, without a copy. A caller that changes the array
    /// changes the state seen by every later reader of this snapshot.
    /// </summary>
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] Content
    {
      get { return _content; }
    }
    /// <summary>
    /// Marked as a subset of the Owner relationship, so it resolves the package revision whose id
    /// equals _owner. It is queried at ContextRevisionPointId on every access, and nothing is
    /// cached here.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "Owner")]
    public virtual IPackageRevision Package
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Does the same lookup as Package, but at the given revision point, so a caller can see which
    /// package owned the file at another point without changing ContextRevisionPointId.
    /// </summary>
    public virtual IPackageRevision GetPackage(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
    }
}
  #endregion // BinaryFileRevision
  #region SoftwareProductRevision

  /// <summary>
  /// The RevisionedEntityType attribute ties this revision class to the SoftwareProduct entity
  /// type. Instances hold installer and licensing data along with links to the parent product, the
  /// extending products and the package.
  /// </summary>
  [RiaServ.RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.SoftwareProduct))]
  public class SoftwareProductRevision : IElementRevision
  {


    private long _softwareProductRevisionPointId;
    public virtual long SoftwareProductRevisionPointId
    {
      get { return _softwareProductRevisionPointId; }
    }
    private long _softwareProductId;
    public virtual long SoftwareProductId
    {
      get { return _softwareProductId; }
    }
    private Guid _upgradeCode;
    public virtual Guid UpgradeCode
    {
      get { return _upgradeCode; }
    }
    private string _path;
    public virtual string Path
    {
      get { return _path; }
    }
    private bool _isRelativePath;
    public virtual bool IsRelativePath
    {
      get { return _isRelativePath; }
    }
    /// <summary>
    /// This flag is only exposed here. Nothing in this class reads it.
    /// </summary>
    private bool _allowMajorStartAtZero;
    public virtual bool AllowMajorStartAtZero
    {
      get { return _allowMajorStartAtZero; }
    }
    /// <summary>
    /// Lists the products that extend this one: revisions whose Owner column equals this product's
    /// id, resolved at ContextRevisionPointId.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "OwnedElements")]
    public virtual ReadOnlyCollection<SoftwareProductRevision> ExtendingSoftwareProducts
    {
      get
      {
        // The query is keyed by _softwareProductId on the Owner column. It therefore finds
        // children of this product, the reverse direction of ExtendedSoftwareProduct, which looks
        // up _owner.
        IList<SoftwareProductRevision> rs = RevisionQueryService.GetOwnerMappingRelationshipRevisions<SoftwareProductRevision>(_session, "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", "Owner", _softwareProductId, ContextRevisionPointId);
        IList<SoftwareProductRevision> ret = new List<SoftwareProductRevision>();
        // Revisions recorded as deletions are skipped. For example, if the query returns three
        // revisions and one is of kind Delete, the collection holds two.
        foreach (SoftwareProductRevision r in rs.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
        {
          // Each child inherits this object's context point. As a result, reading its own
          // relationships resolves at the same revision point, not at whatever point the query
          // left on it.
          r.ContextRevisionPointId = this.ContextRevisionPointId;
          ret.Add(r);
        }
        // The list is wrapped read-only, so callers cannot add or remove entries. A new list is
        // built on every property read.
        return new ReadOnlyCollection<SoftwareProductRevision>(ret);
      }
    }
    /// <summary>
    /// Uses the same _owner id as Package. The two differ only in the revision type and the names
    /// passed to the query, so a maintainer changing the owner semantics must keep both in step.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "Owner")]
    public virtual SoftwareProductRevision ExtendedSoftwareProduct
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<SoftwareProductRevision>(_session, "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", _owner, ContextRevisionPointId);
      }
    }

    /// <summary>
    /// Resolves the owning package at ContextRevisionPointId from _owner, the same way as
    /// BinaryFileRevision.Package.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "Owner")]
    public virtual IPackageRevision Package
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
      }
    }
    private bool _revisionsEnabled;
    public virtual bool RevisionsEnabled
    {
      get { return _revisionsEnabled; }
    }
    private byte[] _clientAppIcon;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] ClientAppIcon
    {
      get { return _clientAppIcon; }
    }
    private byte[] _serverAppIcon;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] ServerAppIcon
    {
      get { return _serverAppIcon; }
    }
    private byte[] _clientAppFlavourIcon;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] ClientAppFlavourIcon
    {
      get { return _clientAppFlavourIcon; }
    }
    private string _clientAppFlavour;
    [RiaServ.LargeTextFormat("Undefined")]
    public virtual string ClientAppFlavour
    {
      get { return _clientAppFlavour; }
    }
    private byte[] _licenseFile;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] LicenseFile
    {
      get { return _licenseFile; }
    }
    /// <summary>
    /// Nullable, so a product with no firm code yields null, not zero.
    /// </summary>
    private System.Nullable<long> _licenseFirmCode;
    public virtual System.Nullable<long> LicenseFirmCode
    {
      get { return _licenseFirmCode; }
    }

    /// <summary>
    /// Builds the same filtered child list as ExtendingSoftwareProducts, but at the given point.
    /// Each returned child is stamped with that point and not with this object's
    /// ContextRevisionPointId.
    /// </summary>
    public virtual ReadOnlyCollection<SoftwareProductRevision> GetExtendingSoftwareProducts(long contextRevisionPointId)
    {
      IList<SoftwareProductRevision> rs = RevisionQueryService.GetOwnerMappingRelationshipRevisions<SoftwareProductRevision>(_session, "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", "Owner", _softwareProductId, contextRevisionPointId);
      IList<SoftwareProductRevision> ret = new List<SoftwareProductRevision>();
      foreach (SoftwareProductRevision r in rs.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
      {
        // This stamping changes the child revision objects returned by the query. Their later
        // navigation follows the caller's point.
        r.ContextRevisionPointId = contextRevisionPointId;
        ret.Add(r);
      }
      return new ReadOnlyCollection<SoftwareProductRevision>(ret);
    }
    /// <summary>
    /// Parent product lookup at an explicit point, keyed on _owner like the ExtendedSoftwareProduct
    /// property.
    /// </summary>
    public virtual SoftwareProductRevision GetExtendedSoftwareProduct(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseMappingRelationshipRevision<SoftwareProductRevision>(_session, "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", _owner, contextRevisionPointId);
    }

    /// <summary>
    /// Owning package lookup at an explicit point, keyed on _owner like the Package property.
    /// </summary>
    public virtual IPackageRevision GetPackage(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
    }
    private string _webClientAppFlavour;
    [RiaServ.LargeTextFormat("Undefined")]
    public virtual string WebClientAppFlavour
    {
      get { return _webClientAppFlavour; }
    }
    private string _androidAppFlavour;
    [RiaServ.LargeTextFormat("Undefined")]
    public virtual string AndroidAppFlavour
    {
      get { return _androidAppFlavour; }
    }
    private byte[] _signCertificate;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] SignCertificate
    {
      get { return _signCertificate; }
    }
    private byte[] _licenseFileEN;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] LicenseFileEN
    {
      get { return _licenseFileEN; }
    }
    private byte[] _wixDialogBackground;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] WixDialogBackground
    {
      get { return _wixDialogBackground; }
    }
    private byte[] _wixTopBanner;
    [RiaServ.ByteArrayFormat("Undefined")]
    public virtual byte[] WixTopBanner
    {
      get { return _wixTopBanner; }
    }
  } 
  #endregion // SoftwareProductRevision
  #region IStateMachineRevision

  /// <summary>
  /// The RevisionedEntityType attribute ties this revision class to the IStateMachine entity type.
  /// Instances expose states, transitions, events, stereotype behaviours, the initial state and the
  /// default event, each resolved at a revision point.
  /// </summary>
  [RiaServ.RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine))]
  public class IStateMachineRevision : IElementRevision
  {


    private long _iStateMachineRevisionPointId;
    public virtual long IStateMachineRevisionPointId
    {
      get { return _iStateMachineRevisionPointId; }
    }
    private long _iStateMachineId;
    public virtual long IStateMachineId
    {
      get { return _iStateMachineId; }
    }
    /// <summary>
    /// Owned states are found through the Owner mapping keyed by _iStateMachineId. Deleted
    /// revisions are filtered out, and each state is stamped with this machine's context point.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "OwnedElements")]
    public virtual ReadOnlyCollection<IStateElementRevision> States
    {
      get
      {
        IList<IStateElementRevision> rs = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IStateElementRevision>(_session, "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", "Owner", _iStateMachineId, ContextRevisionPointId);
        IList<IStateElementRevision> ret = new List<IStateElementRevision>();
        foreach (IStateElementRevision r in rs.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
        {
          r.ContextRevisionPointId = this.ContextRevisionPointId;
          ret.Add(r);
        }
        return new ReadOnlyCollection<IStateElementRevision>(ret);
      }
    }
    /// <summary>
    /// Events come from a persistent relationship on the StateMachine column, not from the Owner
    /// mapping. The service result is returned directly, with no Delete filtering and no context
    /// stamping in this class.
    /// </summary>
    public virtual ReadOnlyCollection<IEventTypeRevision> Events
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IEventTypeRevision>(_session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "StateMachine", "IEventTypeRevisionPointId", _iStateMachineId, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Owned transitions follow the same pattern as States: Owner mapping, Delete kind skipped, and
    /// the context point copied onto each transition.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "OwnedElements")]
    public virtual ReadOnlyCollection<ITransitionTypeRevision> Transitions
    {
      get
      {
        IList<ITransitionTypeRevision> rs = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ITransitionTypeRevision>(_session, "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", "Owner", _iStateMachineId, ContextRevisionPointId);
        IList<ITransitionTypeRevision> ret = new List<ITransitionTypeRevision>();
        foreach (ITransitionTypeRevision r in rs.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
        {
          r.ContextRevisionPointId = this.ContextRevisionPointId;
          ret.Add(r);
        }
        return new ReadOnlyCollection<ITransitionTypeRevision>(ret);
      }
    }
    [RiaServ.Subsets(typeof(IElementRevision), "Owner")]
    public virtual IPackageRevision Package
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Does the same lookup as Events at the given point. As with Events, the result is passed
    /// through unchanged.
    /// </summary>
    public virtual ReadOnlyCollection<IEventTypeRevision> GetEvents(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IEventTypeRevision>(_session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "StateMachine", "IEventTypeRevisionPointId", _iStateMachineId, contextRevisionPointId);
    }


    /// <summary>
    /// Explicit-point version of States. Children receive contextRevisionPointId, so their own
    /// queries use the caller's point.
    /// </summary>
    public virtual ReadOnlyCollection<IStateElementRevision> GetStates(long contextRevisionPointId)
    {
      IList<IStateElementRevision> rs = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IStateElementRevision>(_session, "IStateElementRevision", "IStateElementId", "IStateElementRevisionPointId", "Owner", _iStateMachineId, contextRevisionPointId);

      IList<IStateElementRevision> ret = new List<IStateElementRevision>();
      foreach (IStateElementRevision r in rs.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
      {
        r.ContextRevisionPointId = contextRevisionPointId;
        ret.Add(r);
      }
      return new ReadOnlyCollection<IStateElementRevision>(ret);
    }

    /// <summary>
    /// Explicit-point version of Transitions, filtered and stamped in the same way as GetStates.
    /// </summary>
    public virtual ReadOnlyCollection<ITransitionTypeRevision> GetTransitions(long contextRevisionPointId)
    {
      IList<ITransitionTypeRevision> rs = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ITransitionTypeRevision>(_session, "ITransitionTypeRevision", "ITransitionTypeId", "ITransitionTypeRevisionPointId", "Owner", _iStateMachineId, contextRevisionPointId);

      IList<ITransitionTypeRevision> ret = new List<ITransitionTypeRevision>();
      foreach (ITransitionTypeRevision r in rs.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
      {
        r.ContextRevisionPointId = contextRevisionPointId;
        ret.Add(r);
      }
      return new ReadOnlyCollection<ITransitionTypeRevision>(ret);
    }


    public virtual IPackageRevision GetPackage(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
    }
    /// <summary>
    /// Returns a single state revision linked through the StateMachineWhereIAmInitialState column
    /// to this machine's id, at ContextRevisionPointId.
    /// </summary>
    public virtual IStateElementRevision InitialState
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IStateElementRevision>(_session, "IElementRevision", "IStateElementRevision", "IStateElementId", "StateMachineWhereIAmInitialState", "IStateElementRevisionPointId", _iStateMachineId, ContextRevisionPointId);
      }
    }
    public virtual IStateElementRevision GetInitialState(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IStateElementRevision>(_session, "IElementRevision", "IStateElementRevision", "IStateElementId", "StateMachineWhereIAmInitialState", "IStateElementRevisionPointId", _iStateMachineId, contextRevisionPointId);
    }
    private string _note;
    /// <summary>
    /// Stored as large text with the RTF format attribute, so consumers should expect rich-text
    /// markup and not plain text.
    /// </summary>
    [RiaServ.LargeTextFormat("RTF")]
    public virtual string Note
    {
      get { return _note; }
    }
    /// <summary>
    /// Returns the single event type linked through StateMachineWhereIAmDefaultEvent. It is
    /// distinct from the Events collection, which uses the StateMachine column.
    /// </summary>
    public virtual IEventTypeRevision DefaultEventType
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IEventTypeRevision>(_session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "StateMachineWhereIAmDefaultEvent", "IEventTypeRevisionPointId", _iStateMachineId, ContextRevisionPointId);
      }
    }
    /// <summary>
    /// Behaviours are read through a persistent relationship on the StateMachine column and
    /// returned as the service supplies them.
    /// </summary>
    public virtual ReadOnlyCollection<StereoTypeBehaviourRevision> StereoTypeBehaviours
    {
      get
      {
        return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereoTypeBehaviourRevision>(_session, "StereoTypeBehaviourRevision", "StereoTypeBehaviourRevision", "StereoTypeBehaviourId", "StateMachine", "StereoTypeBehaviourRevisionPointId", _iStateMachineId, ContextRevisionPointId);
      }
    }
    public virtual IEventTypeRevision GetDefaultEventType(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IEventTypeRevision>(_session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "StateMachineWhereIAmDefaultEvent", "IEventTypeRevisionPointId", _iStateMachineId, contextRevisionPointId);
    }
    public virtual ReadOnlyCollection<StereoTypeBehaviourRevision> GetStereoTypeBehaviours(long contextRevisionPointId)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereoTypeBehaviourRevision>(_session, "StereoTypeBehaviourRevision", "StereoTypeBehaviourRevision", "StereoTypeBehaviourId", "StateMachine", "StereoTypeBehaviourRevisionPointId", _iStateMachineId, contextRevisionPointId);
    }
    /// <summary>
    /// This flag is only exposed here. Nothing in this class reads it.
    /// </summary>
    private bool _createAutoRevisionForChanges;
    public virtual bool CreateAutoRevisionForChanges
    {
      get { return _createAutoRevisionForChanges; }
    }
    private bool _allowTriggeringMultipleStateTransitionsAtOnce;
    public virtual bool AllowTriggeringMultipleStateTransitionsAtOnce
    {
      get { return _allowTriggeringMultipleStateTransitionsAtOnce; }
    }
    /// <summary>
    /// Another reading of _owner, queried as a pattern revision. It shares the owner id with
    /// Package and differs only in the type and names passed to the query.
    /// </summary>
    [RiaServ.Subsets(typeof(IElementRevision), "Owner")]
    public virtual PatternRevision ParentAsPattern
    {
      get
      {
        return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
      }
    }
    public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
    {
      return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
    }
    /// <summary>
    /// The cache overloads keep ContextRevisionPointId and pass the supplied cache through to the
    /// query service. Repeated lookups within one operation can then share what the cache holds,
    /// where the service uses it.
    /// </summary>
    public virtual IStateElementRevision GetInitialState(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IStateElementRevision>(_session, "IElementRevision", "IStateElementRevision", "IStateElementId", "StateMachineWhereIAmInitialState", "IStateElementRevisionPointId", _iStateMachineId, ContextRevisionPointId, entityRevisionCache);
    }

    /// <summary>
    /// Default event lookup at ContextRevisionPointId, with the supplied cache passed through to
    /// the service.
    /// </summary>
    public virtual IEventTypeRevision GetDefaultEventType(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IEventTypeRevision>(_session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "StateMachineWhereIAmDefaultEvent", "IEventTypeRevisionPointId", _iStateMachineId, ContextRevisionPointId, entityRevisionCache);
    }
    /// <summary>
    /// Events at ContextRevisionPointId, with the cache passed through. The result is not filtered
    /// or stamped here, as with the other Events accessors.
    /// </summary>
    public virtual ReadOnlyCollection<IEventTypeRevision> GetEvents(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IEventTypeRevision>(_session, "IEventTypeRevision", "IEventTypeRevision", "IEventTypeId", "StateMachine", "IEventTypeRevisionPointId", _iStateMachineId, ContextRevisionPointId, entityRevisionCache);
    }

    /// <summary>
    /// Stereotype behaviours at ContextRevisionPointId, with the supplied cache passed to the query
    /// service.
    /// </summary>
    public virtual ReadOnlyCollection<StereoTypeBehaviourRevision> GetStereoTypeBehaviours(IEntityRevisionCache entityRevisionCache)
    {
      return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<StereoTypeBehaviourRevision>(_session, "StereoTypeBehaviourRevision", "StereoTypeBehaviourRevision", "StereoTypeBehaviourId", "StateMachine", "StereoTypeBehaviourRevisionPointId", _iStateMachineId, ContextRevisionPointId, entityRevisionCache);
    }

}
  #endregion // IStateMachineRevision
}
