/*
 * Gives a live view type reference wrapper access to its own history: either a single revision by
 * revision point id, or every revision inside a time range. Each method checks its arguments and
 * asks the wrapped instance for revisions through the session. It keeps only revisions whose
 * subtype name is the view type reference type, and wraps the survivors in
 * ViewTypeReferenceRevision objects bound to the same session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    public static class ViewTypeReferenceRevisionExtension
    {
        #region historydata
        public static ViewTypeReferenceRevision GetRevisionByRevisionPointId(this ViewTypeReference wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // A revision point id of 0 is taken to mean not set and is rejected; any other value,
            // negative ones included, is passed on.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            IDomainElementRevision domainElementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null comes back both when no revision exists at that point and when the element
            // there has a different subtype.
            if (domainElementRevision != null && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.ViewTypeReference")
            {
                return new ViewTypeReferenceRevision(session, domainElementRevision);
            }

            return null;
        }

        public static IList<ViewTypeReferenceRevision> GetRevisionsByRevisionTime(this ViewTypeReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // For example, a start and end at the same instant are allowed, while a start one tick
            // after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<ViewTypeReferenceRevision> retVal = new List<ViewTypeReferenceRevision>();

            // No instance means no history, so the empty list is returned after the argument
            // checks above have run.
            if (wrapper.Instance == null)
            {
                return retVal;
            }

            foreach (IDomainElementRevision domainElementRevision in
                wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.ViewTypeReference"))
            {
                retVal.Add(new ViewTypeReferenceRevision(session, domainElementRevision));
            }

            return retVal;
        }
        #endregion

    }
}
