/*
 * Wraps stored revisions of a generalisation unique part as ClassGeneralisationUniquePartRevision
 * objects, either one by revision point id or all within a time window. Both methods check their
 * arguments, ask wrapper.Instance for raw IAbstractUniqueEdgePartRevision records and keep only
 * those whose SubtypeName equals the full name of ClassGeneralisationUniquePart. Each kept record
 * is wrapped with the caller's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
  public static class ClassGeneralisationUniquePartRevisionExtension
  {
    /// <summary>
    /// Returns null both when no revision exists at that point and when the revision found has
    /// another subtype.
    /// </summary>
    public static ClassGeneralisationUniquePartRevision GetRevisionByRevisionPointId(
      this ClassGeneralisationUniquePart wrapper,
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
      IAbstractUniqueEdgePartRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      return revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart" ? new ClassGeneralisationUniquePartRevision(session, revisionByRevisionPointId) : null;
    }

    /// <summary>
    /// Builds a new list on each call and returns it empty, never null, when there is no instance
    /// or nothing matches.
    /// </summary>
    public static IList<ClassGeneralisationUniquePartRevision> GetRevisionsByRevisionTime(
      this ClassGeneralisationUniquePart wrapper,
      RiaSession session,
      DateTime startRevisionTime,
      DateTime endRevisionTime)
    {
      if (wrapper == null)
        throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
      if (session == null)
        throw new ArgumentException("RiaSession cannot be null.", "session");
      // Equal times pass; only a start later than the end is rejected, so 10:00 to 09:00 throws.
      if (startRevisionTime > endRevisionTime)
        throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
      IList<ClassGeneralisationUniquePartRevision> partRevisionList = new List<ClassGeneralisationUniquePartRevision>();
      if (wrapper.Instance == null)
        return partRevisionList;
      // Keeps the order the instance returns and drops unique-part revisions of other subtypes.
      foreach (IAbstractUniqueEdgePartRevision uniqueEdgePartRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where<IAbstractUniqueEdgePartRevision>(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart"))
        partRevisionList.Add(new ClassGeneralisationUniquePartRevision(session, uniqueEdgePartRevision));
      return partRevisionList;
    }
  }
}
