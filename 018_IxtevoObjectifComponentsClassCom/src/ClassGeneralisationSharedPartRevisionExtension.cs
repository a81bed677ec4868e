/*
 * Wraps stored revisions of a generalisation shared part as ClassGeneralisationSharedPartRevision
 * objects, either one by revision point id or all within a time window. Both methods check their
 * arguments, ask wrapper.Instance for raw IAbstractSharedEdgePartRevision records and keep only
 * those whose SubtypeName equals the full name of ClassGeneralisationSharedPart. Each kept record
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
  public static class ClassGeneralisationSharedPartRevisionExtension
  {
    /// <summary>
    /// Returns null both when no revision exists at that point and when the revision found has
    /// another subtype.
    /// </summary>
    public static ClassGeneralisationSharedPartRevision GetRevisionByRevisionPointId(
      this ClassGeneralisationSharedPart wrapper,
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
      IAbstractSharedEdgePartRevision revisionByRevisionPointId = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
      return revisionByRevisionPointId != null && revisionByRevisionPointId.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart" ? new ClassGeneralisationSharedPartRevision(session, revisionByRevisionPointId) : null;
    }

    /// <summary>
    /// Builds a new list on each call and returns it empty, never null, when there is no instance
    /// or nothing matches.
    /// </summary>
    public static IList<ClassGeneralisationSharedPartRevision> GetRevisionsByRevisionTime(
      this ClassGeneralisationSharedPart wrapper,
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
      IList<ClassGeneralisationSharedPartRevision> partRevisionList = new List<ClassGeneralisationSharedPartRevision>();
      if (wrapper.Instance == null)
        return partRevisionList;
      // Keeps the order the instance returns and drops shared-part revisions of other subtypes.
      foreach (IAbstractSharedEdgePartRevision sharedEdgePartRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where<IAbstractSharedEdgePartRevision>(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart"))
        partRevisionList.Add(new ClassGeneralisationSharedPartRevision(session, sharedEdgePartRevision));
      return partRevisionList;
    }
  }
}
