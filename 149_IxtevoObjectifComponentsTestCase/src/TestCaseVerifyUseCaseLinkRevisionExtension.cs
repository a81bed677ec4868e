namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Linq;

    /// <summary>
    /// Class that implements a revision extension.
    /// The class that extends 'TestCaseVerifyUseCaseLink' by adding 
    /// revision behavior.
    /// </summary>
    public static class TestCaseVerifyUseCaseLinkRevisionExtension
    {
        /// <summary>
        /// Gets a revision for a specific revision point.
        /// </summary>
        /// <param name="wrapper">The wrapped domain entity.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point id.</param>
        /// <returns>Revision as <see cref="TestCaseVerifyUseCaseLinkRevision"/> or null if the entity has not been
        /// revised.</returns>
        public static TestCaseVerifyUseCaseLinkRevision GetRevisionByRevisionPointId(this TestCaseVerifyUseCaseLink wrapper, RiaSession session, long revisionPointId)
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

            // Only a revision whose subtype name matches this link type is wrapped; a revision of
            // any other subtype at this point gives null, the same as no revision at all.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if ((revision != null) && (revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
            {
                return new TestCaseVerifyUseCaseLinkRevision(session, revision);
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
        /// <returns>List of <see cref="TestCaseVerifyUseCaseLinkRevision"/>.</returns>
        public static System.Collections.Generic.IList<TestCaseVerifyUseCaseLinkRevision> GetRevisionsByRevisionTime(this TestCaseVerifyUseCaseLink wrapper, RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime)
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

            System.Collections.Generic.IList<TestCaseVerifyUseCaseLinkRevision> result = new System.Collections.Generic.List<TestCaseVerifyUseCaseLinkRevision>();
            // With no wrapped instance there is no history to query, so an empty list is returned
            // rather than an exception.
            if (wrapper.Instance == null)
            {
                return result;
            }

            // Only revisions whose subtype name matches this link type are kept, so the list may
            // be shorter than what the instance returns, or empty.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
            {
                result.Add(new TestCaseVerifyUseCaseLinkRevision(session, el));
            }

            return result;
        }
    }
}
