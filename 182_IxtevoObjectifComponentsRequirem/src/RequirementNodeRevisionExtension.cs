/*
 * Produces RequirementNodeRevision objects from the revisions of a RequirementNode wrapper's
 * underlying instance. It returns one revision per revision point id, or all revisions that fall
 * in a time window. Each method validates its parameters and requests revisions from the wrapper's
 * Instance through the session. It keeps only those whose SubtypeName is the full RequirementNode
 * wrapper type name, and wraps each kept revision with that session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
   public static class RequirementNodeRevisionExtension
   {
      /// <summary>
      /// Yields null when the instance has nothing at that revision point or the revision found is
      /// of another subtype.
      /// </summary>
      public static RequirementNodeRevision GetRevisionByRevisionPointId(
         this RequirementEntityWrappers.RequirementNode wrapper, RiaSession session, long revisionPointId)
      {
         if (wrapper == null)
            throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
         if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
         // A value of 0 signals a missing id. Any other value, negative included, is used as
         // given.
         if (revisionPointId == 0)
            throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
         
         var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId); 
         // Matching the exact type name ensures only RequirementNode revisions become
         // RequirementNodeRevision objects.
         if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
         {
            return new RequirementNodeRevision(session, revision);
         }
         return null;
      }

      public static IList<RequirementNodeRevision> GetRevisionsByRevisionTime(
         this RequirementEntityWrappers.RequirementNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
      {
         if (wrapper == null)
            throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
         if (session == null)
            throw new ArgumentException("RiaSession cannot be null.", "session");
         // Identical start and end times are allowed. Start 14:00 with end 13:00 throws.
         if (startRevisionTime > endRevisionTime)
            throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

         var revisions = new List<RequirementNodeRevision>();
         // No underlying instance means an empty list is returned, never null.
         if (wrapper.Instance == null)
            return revisions;

         // The filtering is lazy and happens once, while the loop below reads it.
         var diagramNodeRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                                             .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode");
         foreach (var revision in diagramNodeRevisions)
         {
            revisions.Add(new RequirementNodeRevision(session, revision));
         }
         return revisions;
      }
   }
}
