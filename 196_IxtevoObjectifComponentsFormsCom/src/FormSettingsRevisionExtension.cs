/*
 * Fetches revisions of a FormSettings wrapper and wraps them as FormSettingsRevision objects. Both
 * methods ask the wrapper's Instance for raw element revisions and keep only those whose
 * SubtypeName is the full FormSettings wrapper type name.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    public static class FormSettingsRevisionExtension
    {
        public static FormSettingsRevision GetRevisionByRevisionPointId(this FormSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                // Null arguments raise ArgumentException carrying the parameter name, not
                // ArgumentNullException.
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Only zero counts as unset; any other value, including a negative one, is passed to
            // the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            IDomainElementRevision emRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            // An absent revision and one of another subtype both give null rather than an
            // exception, so callers must check the result.
            if (emRevision != null && emRevision.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings")
            {
                return new FormSettingsRevision(session, emRevision);
            }
            else
            {
                return null;
            }
        }

        public static IList<FormSettingsRevision> GetRevisionsByRevisionTime(this FormSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Equal start and end times are accepted; only a reversed range is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<FormSettingsRevision> result = new List<FormSettingsRevision>();

            // A wrapper with no instance yields an empty list instead of an error.
            if (wrapper.Instance == null)
            {
                return result;
            }

            // Matches are kept in the order the instance returns them, and each one gets its own
            // new wrapper sharing the caller's session.
            foreach (IDomainElementRevision emRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings"))
            {
                result.Add(new FormSettingsRevision(session, emRevision));
            }

            return result;
        }
    }
}
