/*
 * Builds typed ContainsReqRshipRevision objects from the revisions of a ContainsReqRship wrapper's
 * underlying instance. It can fetch one revision by revision point id or all revisions within a
 * time window. Both methods check their arguments and query the wrapper's Instance through the
 * session. They keep only revisions whose SubtypeName is the full ContainsReqRship wrapper type
 * name, and wrap each one it keeps together with that same session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
   public static class ContainsReqRshipRevisionExtension
   {
      /// <summary>
      /// Returns null when there is no revision at that point or when the revision found belongs to
      /// another subtype.
      /// </summary>
      public static ContainsReqRshipRevision GetRevisionByRevisionPointId(
         this RequirementEntityWrappers.ContainsReqRship wrapper, RiaSession session, long revisionPointId)
      {
         if (wrapper == null)
            throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
         if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
         // Zero means the id is unset. Any other value, negative ones included, is passed on.
         if (revisionPointId == 0)
            throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
         
         var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
         // Comparing the full type name keeps a revision of another wrapper type from being
         // wrapped here.
         if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship")
         {
            return new ContainsReqRshipRevision(session, revision);
         }
         return null;
      }

      public static IList<ContainsReqRshipRevision> GetRevisionsByRevisionTime(
         this RequirementEntityWrappers.ContainsReqRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {
         if (wrapper == null)
            throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
         if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
         // Equal times are accepted. A start of 10:00 with an end of 09:00 throws.
         if (startRevisionTime > endRevisionTime)
            throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

         var revisions = new List<ContainsReqRshipRevision>();
         // With no underlying instance the caller gets an empty list rather than null.
         if (wrapper.Instance == null)
            return revisions;

         // This filter is lazy and runs once, while the foreach below enumerates it.
         var domainDependencyRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                                             .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship");
         foreach (var revision in domainDependencyRevisions)
         {
            revisions.Add(new ContainsReqRshipRevision(session, revision));
         }
         return revisions;
      }
   }
}
