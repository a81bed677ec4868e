/*
 * Gives a ContextActorRelationship wrapper two revision lookups that run against a RiaSession: one
 * by revision point id and one over a time span. Each pulls dependency revisions from the
 * wrapper's Instance, discards any whose SubtypeName is not the full name of
 * ContextActorRelationship, and returns the rest as ContextActorRelationshipRevision objects that
 * share the caller's session.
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
  public static class ContextActorRelationshipRevisionExtension
  {

    /// <summary>
    /// Arguments are checked in the order wrapper, session, id, so the first one that fails is the
    /// one named in the ArgumentException.
    /// </summary>
    public static ContextActorRelationshipRevision GetRevisionByRevisionPointId(this ContextActorRelationship wrapper, RiaSession session, long revisionPointId)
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

      IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

      // The null test comes first, so a missing revision returns null without reading SubtypeName.
      if (revision != null && revision.SubtypeName == typeof(ContextActorRelationship).FullName)
        {
          return new ContextActorRelationshipRevision(session, revision);
        }
      return null;
    }

    public static IList<ContextActorRelationshipRevision> GetRevisionsByRevisionTime(this ContextActorRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
        {
          throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
        }
      if (session == null)
        {
          throw new ArgumentException("RiaSession cannot be null.", "session");
        }
      if (startRevisionTime > endRevisionTime)
        {
          throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
        }

      IList<ContextActorRelationshipRevision> list = new List<ContextActorRelationshipRevision>();
      
      // When the wrapper holds no Instance, the empty list is returned rather than an exception.
      if (wrapper.Instance == null)
        {
          return list;
        }

      // Matching revisions are added in the order the Instance returns them.
      foreach (var elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(ContextActorRelationship).FullName))
        {
          list.Add(new ContextActorRelationshipRevision(session, elementRevision));
        }
      return list;
    }


  }
}
