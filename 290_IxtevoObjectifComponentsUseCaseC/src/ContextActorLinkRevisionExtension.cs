/*
 * Looks up past revisions of a ContextActorLink wrapper through a RiaSession, either a single one
 * by revision point id or every one inside a time range. Both methods fetch edge revisions from
 * the wrapped Instance, keep only those whose SubtypeName equals this wrapper type's full name,
 * and wrap each in a ContextActorLinkRevision bound to the same session.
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
  public static class ContextActorLinkRevisionExtension
  {

    /// <summary>
    /// Returns null, not an exception, when the Instance has no revision at that point or the
    /// revision found is of another subtype.
    /// </summary>
    public static ContextActorLinkRevision GetRevisionByRevisionPointId(this ContextActorLink wrapper, RiaSession session, long revisionPointId)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // Only zero counts as unset; a negative id is passed on to the lookup.
      if (revisionPointId == 0)
        {
          throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
        }

      IAbstractDiagramEdgeRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      if (revision != null && revision.SubtypeName == typeof(ContextActorLink).FullName)
        {
          return new ContextActorLinkRevision(session, revision);
        }
      return null;
    }

    public static IList<ContextActorLinkRevision> GetRevisionsByRevisionTime(this ContextActorLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      // A start equal to the end is allowed: start 10:00 with end 09:00 throws, while start and
      // end both at 10:00 do not.
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      IList<ContextActorLinkRevision> list = new List<ContextActorLinkRevision>();
      
      // With no Instance the method returns the empty list instead of throwing.
      if (wrapper.Instance == null)
        {
          return list;
        }

      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(ContextActorLink).FullName))
        {
          list.Add(new ContextActorLinkRevision(session, elementRevision));
        }
      return list;
    }


  }
}
