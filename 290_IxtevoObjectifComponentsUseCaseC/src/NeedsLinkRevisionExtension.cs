/*
 * Finds past revisions of a NeedsLink wrapper through a RiaSession, by revision point id or by
 * revision time range. Both paths read edge revisions from the wrapper's Instance, filter them to
 * those whose SubtypeName equals the full name of NeedsLink, and wrap what is left as
 * NeedsLinkRevision objects that hold the caller's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
  public static class NeedsLinkRevisionExtension
  {

    /// <summary>
    /// Yields null when nothing exists at that revision point or when what exists belongs to
    /// another subtype.
    /// </summary>
    public static NeedsLinkRevision GetRevisionByRevisionPointId(this NeedsLink wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      if (revisionPointId == 0)
        {
          throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

      IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      if (revision != null && revision.SubtypeName == typeof(NeedsLink).FullName)
        {
          return new NeedsLinkRevision(session, revision);
        }
      return null;
    }

    public static IList<NeedsLinkRevision> GetRevisionsByRevisionTime(this NeedsLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // For example, start 12:00 with end 11:00 throws, while start and end both at 12:00 pass.
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      // The result is empty, never null, when the Instance is missing or when no revision has a
      // matching subtype.
      IList<NeedsLinkRevision> list = new List<NeedsLinkRevision>();
      
      if (wrapper.Instance == null)
        {
          return list;
        }

      // Wrapped revisions keep the order in which the Instance yields them, each tied to the
      // session passed in.
      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(NeedsLink).FullName))
        {
          list.Add(new NeedsLinkRevision(session, elementRevision));
        }
      return list;
    }

  }
}
