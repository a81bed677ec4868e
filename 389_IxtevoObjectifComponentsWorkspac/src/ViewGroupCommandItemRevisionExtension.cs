/*
 * Extension methods that turn a ViewGroupCommandItem wrapper into revision wrappers, either at one
 * revision point or over a time range. Both go through the wrapper's Instance to the generic
 * revision lookups, keep only revisions whose SubtypeName is the full ViewGroupCommandItem type
 * name, and wrap each one with the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    public static class ViewGroupCommandItemRevisionExtension
    {
        public static ViewGroupCommandItemRevision GetRevisionByRevisionPointId(this ViewGroupCommandItem wrapper, RiaSession session, 
            long revisionPointId)
        {
            // Null arguments raise ArgumentException rather than ArgumentNullException, and a
            // revision point id of 0 counts as unset; every other value, negative ones included,
            // passes.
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

            // A missing revision, or one whose SubtypeName names a different wrapper type, yields
            // null rather than a wrapper.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem")
            {
                return new ViewGroupCommandItemRevision(session, revision);
            }

            return null;
        }

        public static IList<ViewGroupCommandItemRevision> GetRevisionsByRevisionTime(
            this ViewGroupCommandItem wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times are accepted; only a reversed range throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<ViewGroupCommandItemRevision> revisions = new List<ViewGroupCommandItemRevision>();
            // Without an instance there is nothing to query, so an empty list is returned instead
            // of null.
            if (wrapper.Instance == null)
                return revisions;

            var elementRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, 
                startRevisionTime, endRevisionTime);
            // Revisions of other subtypes are dropped, so the result can be shorter than the
            // lookup result or empty, and it keeps the order in which the lookup returned them.
            foreach (
                    IDomainDependencyRevision el in 
                        elementRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                revisions.Add(new ViewGroupCommandItemRevision(session, el));
            }

            return revisions;
        }
    }
}
