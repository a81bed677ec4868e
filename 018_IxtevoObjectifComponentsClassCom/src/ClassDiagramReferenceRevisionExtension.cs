/*
 * Wraps stored revisions of a class diagram reference as ClassDiagramReferenceRevision objects,
 * either one by revision point id or all within a time window. Both methods check their arguments,
 * ask wrapper.Instance for raw IDomainDependencyRevision records and keep only those whose
 * SubtypeName equals the full name of ClassDiagramReference. Each kept record is wrapped with the
 * caller's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
  public static class ClassDiagramReferenceRevisionExtension
  {
    /// <summary>
    /// Returns null when the wrapper has no instance, when no revision exists at that point, or
    /// when the revision found has another subtype.
    /// </summary>
    public static ClassDiagramReferenceRevision GetRevisionByRevisionPointId(
      this ClassDiagramReference wrapper,
      RiaSession session,
      long revisionPointId)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Zero counts as an unset id and is rejected before any lookup.
      if (revisionPointId == 0L)
        throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
      // A wrapper without an instance has no history, so null is returned instead of calling the
      // lookup.
      if (wrapper.Instance == null)
        return null;
      IDomainDependencyRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      return revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference" ? new ClassDiagramReferenceRevision(session, revisionByRevisionPointId) : null;
    }

    /// <summary>
    /// Returns a new list that is empty, never null, when there is no instance or nothing matches.
    /// </summary>
    public static IList<ClassDiagramReferenceRevision> GetRevisionsByRevisionTime(
      this ClassDiagramReference wrapper,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Equal start and end times pass; only a start later than the end throws.
      if (startRevisionTime > endRevisionTime)
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      IList<ClassDiagramReferenceRevision> referenceRevisionList = new List<ClassDiagramReferenceRevision>();
      if (wrapper.Instance == null)
        return referenceRevisionList;
      // Keeps the order the instance returns and drops dependency revisions of other subtypes.
      foreach (IDomainDependencyRevision domainDependencyRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where<IDomainDependencyRevision>(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference"))
        referenceRevisionList.Add(new ClassDiagramReferenceRevision(session, domainDependencyRevision));
      return referenceRevisionList;
    }
  }
}
