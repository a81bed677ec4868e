/*
 * Gives read-only access to past revisions of the ReqIF export and import settings and of the
 * source and target specification reference wrappers. The extension classes take a live wrapper or
 * a DatabaseUserRevision and fetch revisions from the underlying entity by revision point or by
 * time range. They keep only entries whose SubtypeName string equals the expected wrapper type
 * name, and wrap each one with the session in the matching revision class. The revision classes
 * read Name, StereoType and AllProperties straight from their Instance. They reach related
 * Specification or RelationGroup revisions by resolving the referenced or parent element and
 * checking its subtype again. Nothing is cached, so every call builds new wrapper objects.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
  using EntityComponent.EntityRevisions;
  using Entities = EntityComponent.Entities;
  using System;
  using System.Linq;
  using ReqIfSupportComponent.ReqIfSupportEntityWrappers;
  using RiaFramework.RiaEntityAttributes;
  using RiaFramework.RiaServices;
  using RiaFramework.RiaServices.EntityWrapper;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  /// <summary>
  /// Extension methods that turn a live ReqIfExportSettings wrapper into revision wrappers, keeping
  /// only entities whose subtype is ReqIfExportSettings.
  /// </summary>
  public static class ReqIfExportSettingsRevisionExtension
  {
    /// <summary>
    /// Looks up one historical state of the settings at a given revision point; a null wrapper or
    /// session raises ArgumentException naming the parameter.
    /// </summary>
    public static ReqIfExportSettingsRevision GetRevisionByRevisionPointId(this ReqIfExportSettings wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // A revision point id of zero counts as not set and is rejected before any lookup.
      if (revisionPointId == 0L)
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // When no revision exists at that point, or it is an entity of another subtype, the caller
      // gets null rather than an exception.
      if (revision == null || revision.SubtypeName != "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExportSettings")
        return null;

      return new ReqIfExportSettingsRevision(session, revision);
    }
    public static IList<ReqIfExportSettingsRevision> GetRevisionsByRevisionTime(this ReqIfExportSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Equal start and end times pass; only a start later than the end is rejected.
      if (startRevisionTime > endRevisionTime)
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

      IList<ReqIfExportSettingsRevision> elements = new List<ReqIfExportSettingsRevision>();
      // With no underlying entity there is nothing to query, so an empty list is returned instead
      // of null.
      if (wrapper.Instance == null)
        return elements;

      var entityRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
      // Revisions whose SubtypeName differs from the export settings type name are silently
      // dropped, so the list can be shorter than what the entity returned.
      foreach (var elementRevision in entityRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExportSettings"))
      {
        elements.Add(new ReqIfExportSettingsRevision(session, elementRevision));
      }
      return elements;
    }
  }

  /// <summary>
  /// Same pattern as the export settings extensions, filtering on the ReqIfImportSettings subtype
  /// name.
  /// </summary>
  public static class ReqIfImportSettingsRevisionExtension
  {
    public static ReqIfImportSettingsRevision GetRevisionByRevisionPointId(this ReqIfImportSettings wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Zero is treated as an unset revision point id and raises ArgumentException.
      if (revisionPointId == 0L)
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // Returns null for a missing revision or one whose subtype is not ReqIfImportSettings.
      if (revision == null || revision.SubtypeName != "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfImportSettings")
        return null;

      return new ReqIfImportSettingsRevision(session, revision);
    }
    public static IList<ReqIfImportSettingsRevision> GetRevisionsByRevisionTime(this ReqIfImportSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      if (startRevisionTime > endRevisionTime)
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

      IList<ReqIfImportSettingsRevision> elements = new List<ReqIfImportSettingsRevision>();
      // Returns an empty list when the wrapper has no underlying entity.
      if (wrapper.Instance == null)
        return elements;

      var entityRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
      // Only revisions carrying the import settings subtype name are wrapped; the rest are
      // skipped.
      foreach (var elementRevision in entityRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfImportSettings"))
      {
        elements.Add(new ReqIfImportSettingsRevision(session, elementRevision));
      }
      return elements;
    }
  }

  /// <summary>
  /// Registered through the attribute as an extension of DatabaseUserRevision, exposing the user's
  /// ReqIF settings revisions as typed lists.
  /// </summary>
  [EntityWrapperExtension(typeof(DatabaseUserRevision))]
  public static class ReqIfSupportEntityWrappersRevisionsDatabaseUserExt
  {
    /// <summary>
    /// Picks the export settings out of the user's DomainElements by subtype name and wraps each
    /// one with the given session; a fresh list is built on every call.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(ReqIfExportSettingsRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<ReqIfExportSettingsRevision> GetReqIfExportSettings(this DatabaseUserRevision databaseUserRevision, RiaSession session)
    {
      IList<ReqIfExportSettingsRevision> ret = new List<ReqIfExportSettingsRevision>();
      foreach (var instance in databaseUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExportSettings"))
      {
        ret.Add(new ReqIfExportSettingsRevision(session, instance));
      }
      return ret;
    }
    /// <summary>
    /// Same filtering as the export variant, matching the ReqIfImportSettings subtype name.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(ReqIfImportSettingsRevision))]
    [Subsets(typeof(IElementRevision), "DomainElements")]
    public static IList<ReqIfImportSettingsRevision> GetReqIfImportSettings(this DatabaseUserRevision databaseUserRevision, RiaSession session)
    {
      IList<ReqIfImportSettingsRevision> ret = new List<ReqIfImportSettingsRevision>();
      foreach (var instance in databaseUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfImportSettings"))
      {
        ret.Add(new ReqIfImportSettingsRevision(session, instance));
      }
      return ret;
    }
  }
  /// <summary>
  /// Revision view of a source specification reference, holding the session and the domain element
  /// revision it reads from.
  /// </summary>
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(SourceSpecificationReference))]
  public class SourceSpecificationReferenceRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Kept so that the navigation properties can query related entities and build their revision
    /// wrappers in the same session.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    public IDomainElementRevision Instance { get; private set; }
    [DomainElementInstanceProperty]
    public long Id { get { return Instance != null ? Instance.Id : 0; } }
    [DomainElementInstanceProperty]
    public long Version { get { return Instance != null ? Instance.Version : 0; } }
    public override object GetInstance()
    {
      return Instance;
    }

    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        // No null guard here; it relies on the constructor refusing a null instance.
        return Instance.Name;
      }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        return Instance.StereoType;
      }

    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection <IPropertyRevision> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }

    }


    /// <summary>
    /// Both arguments are required, and each null one raises ArgumentNullException.
    /// </summary>
    public SourceSpecificationReferenceRevision(RiaSession session, IDomainElementRevision instance)
    {
      if (session == null)
        throw new ArgumentNullException("session");

      if (instance == null)
        throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    /// <summary>
    /// Resolves the element this reference points to as a Specification revision, or null when
    /// nothing is referenced or it is not a Specification.
    /// </summary>
    [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecificationRevision")]
    public virtual SpecificationRevision Specification
    {
      get
      {
        var entity = Instance?.ReferencedElement;
        if (entity == null)
          return null;

        var revision = entity as IDomainElementRevision;
        // When the referenced element is not already a domain element revision, it is loaded again
        // by id at its own context revision point, so the result reflects that revision point.
        if (revision == null)
          revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

        // Example: if the resolved element's SubtypeName is the RelationGroup type name, this
        // check fails and the getter returns null.
        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")
          return new SpecificationRevision(RiaSession, revision);

        return null;
      }
    }

    /// <summary>
    /// The owning relation group is taken from Instance.Parent and resolved the same way as
    /// Specification, by reuse or by a query at the parent's context revision point.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
    public virtual RelationGroupRevision RelationGroup
    {
      get
      {
        var entity = Instance?.Parent;
        if (entity == null)
          return null;

        var revision = entity as IDomainElementRevision;
        if (revision == null)
          revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

        // A parent of any other subtype, or one the query cannot find, yields null.
        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")
          return new RelationGroupRevision(RiaSession, revision);

        return null;
      }
    }
  }

  /// <summary>
  /// Revision view of a target specification reference, built and navigated exactly like the source
  /// reference revision.
  /// </summary>
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(TargetSpecificationReference))]
  public class TargetSpecificationReferenceRevision : AbstractDomainEntityWrapperRevision
  {
    protected RiaSession RiaSession { get; private set; }
    public IDomainElementRevision Instance { get; private set; }
    [DomainElementInstanceProperty]
    public long Id { get { return Instance != null ? Instance.Id : 0; } }
    [DomainElementInstanceProperty]
    public long Version { get { return Instance != null ? Instance.Version : 0; } }
    public override object GetInstance()
    {
      return Instance;
    }

    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        return Instance.Name;
      }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        return Instance.StereoType;
      }

    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection <IPropertyRevision> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }

    }


    /// <summary>
    /// Rejects a null session or instance with ArgumentNullException, so the other members can
    /// assume both are set.
    /// </summary>
    public TargetSpecificationReferenceRevision(RiaSession session, IDomainElementRevision instance)
    {
      if (session == null)
        throw new ArgumentNullException("session");

      if (instance == null)
        throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecificationRevision")]
    public virtual SpecificationRevision Specification
    {
      get
      {
        // The null-conditional means a missing instance or a missing referenced element both end
        // in null.
        var entity = Instance?.ReferencedElement;
        if (entity == null)
          return null;

        var revision = entity as IDomainElementRevision;
        // A referenced element that is not a domain element revision is loaded by id and context
        // revision point before its subtype is checked.
        if (revision == null)
          revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")
          return new SpecificationRevision(RiaSession, revision);

        return null;
      }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
    public virtual RelationGroupRevision RelationGroup
    {
      get
      {
        // The relation group is the parent element, accepted only when its subtype matches
        // RelationGroup.
        var entity = Instance?.Parent;
        if (entity == null)
          return null;

        var revision = entity as IDomainElementRevision;
        if (revision == null)
          revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);

        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")
          return new RelationGroupRevision(RiaSession, revision);

        return null;
      }
    }
  }

  /// <summary>
  /// Revision lookups for a live SourceSpecificationReference wrapper; unlike the settings types,
  /// the results support navigation to Specification and RelationGroup.
  /// </summary>
  public static class SourceSpecificationReferenceRevisionExtension
  {
    public static SourceSpecificationReferenceRevision GetRevisionByRevisionPointId(this SourceSpecificationReference wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Revision point id 0 is rejected as unset before the entity is queried.
      if (revisionPointId == 0L)
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

      var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      // Null comes back when no revision exists at the point or its subtype is not
      // SourceSpecificationReference.
      if (revision == null || revision.SubtypeName != "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SourceSpecificationReference")
        return null;

      return new SourceSpecificationReferenceRevision(session, revision);
    }
    public static IList<SourceSpecificationReferenceRevision> GetRevisionsByRevisionTime(this SourceSpecificationReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Throws only when start is after end; a zero-length range is allowed.
      if (startRevisionTime > endRevisionTime)
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

      IList<SourceSpecificationReferenceRevision> elements = new List<SourceSpecificationReferenceRevision>();
      // An absent underlying entity yields an empty list.
      if (wrapper.Instance == null)
        return elements;

      var entityRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
      // Keeps only source specification reference revisions and wraps each with the caller's
      // session.
      foreach (var elementRevision in entityRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SourceSpecificationReference"))
      {
        elements.Add(new SourceSpecificationReferenceRevision(session, elementRevision));
      }
      return elements;
    }
  }
}
