using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Extension methods for GuidelineChapter wrapper.
    /// </summary>
    public static class GuidelineChapterRevisionExtension 
    {
        /// <summary>
        /// Get revision of DomainEntityWrapperRevision by revision point id.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper instance of which revision is being retrieved.</param>
        /// <param name="session">RiaSession must not be null.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <exception cref="ArgumentException">Throw exception when parameters are invalid.</exception>
        /// <returns>Return DomainEntityWrapperRevision instance.</returns>
        public static Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision GetRevisionByRevisionPointId(this GuidelineChapter wrapper, RiaSession session, long revisionPointId)
        {
            // Guards throw ArgumentException for null wrapper or session, before any lookup.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revision point id of 0 means "unset" and is rejected; other values go to the
            // lookup unchecked.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // No null-instance check here, in contrast to the time-range method below.
            var element = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // Only an exact GuidelineChapter subtype is wrapped; any other result gives null.
            return element == null || element.SubtypeName != "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter" ? null : new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision(session, element);
        }

        /// <summary>
        /// Get list of DomainEntityWrapperRevision by revision time.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper instance of which revision is being retrieved. <see cref="DomainEntityWrapper"/></param>
        /// <param name="session">Session must not be null.</param>
        /// <param name="startRevisionTime">Start revision time. Date format must be universal DateTime.</param>
        /// <param name="endRevisionTime">End revision time. Date format must be universal DateTime.</param>
        /// <exception cref="ArgumentException">Throw exception when parameters are invalid.</exception>
        /// <returns>Return list of DomainEntityWrapperRevisions available withing designated revision time.</returns>
        public static IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision> GetRevisionsByRevisionTime(this GuidelineChapter wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start equal to end passes; only start later than end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                                            "startRevisionTime");
            }

            IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision> result = new List<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision>();
            // A wrapper with no instance gives an empty list, never null.
            if (wrapper.Instance == null) return result;
            // Revisions in the range whose subtype is not GuidelineChapter are filtered out rather
            // than reported.
            foreach (var element in Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter"))
            {
                result.Add(new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineChapterRevision(session, element));
            }
            return result;
        }
    }
}
