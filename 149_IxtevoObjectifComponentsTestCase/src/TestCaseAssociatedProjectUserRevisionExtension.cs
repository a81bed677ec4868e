namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Linq;

    /// <summary>
    /// Class that implements a revision extension.
    /// The class that extends 'TestCaseAssociatedProjectUser' by adding 
    /// revision behavior.
    /// </summary>
    public static class TestCaseAssociatedProjectUserRevisionExtension
    {
        /// <summary>
        /// Gets a revision for a specific revision point.
        /// </summary>
        /// <param name="wrapper">The wrapped domain entity.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point id.</param>
        /// <returns>Revision as <see cref="TestCaseAssociatedProjectUserRevision"/> or null if the entity has not been
        /// revised.</returns>
        public static TestCaseAssociatedProjectUserRevision GetRevisionByRevisionPointId(this TestCaseAssociatedProjectUser wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            else if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            else if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // Only a revision whose subtype name matches the associated project user type is
            // wrapped; any other subtype at this point gives null.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if ((revision != null) && (revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
            {
                return new TestCaseAssociatedProjectUserRevision(session, revision);
            }

            return null;
        }

        /// <summary>
        /// Gets all revisions between given times.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime"> The start revision time.</param>
        /// <param name="endRevisionTime"> The end revision time.</param>
        /// <returns>List of <see cref="TestCaseAssociatedProjectUserRevision"/>.</returns>
        public static System.Collections.Generic.IList<TestCaseAssociatedProjectUserRevision> GetRevisionsByRevisionTime(this TestCaseAssociatedProjectUser wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            else if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            else if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            System.Collections.Generic.IList<TestCaseAssociatedProjectUserRevision> result = new System.Collections.Generic.List<TestCaseAssociatedProjectUserRevision>();
            // A wrapper with no instance gives an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return result;
            }

            // Revisions of other subtypes in the time range are dropped, so the result can be
            // empty even when the instance has history.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser"))
            {
                result.Add(new TestCaseAssociatedProjectUserRevision(session, el));
            }

            return result;
        }
    }
}
