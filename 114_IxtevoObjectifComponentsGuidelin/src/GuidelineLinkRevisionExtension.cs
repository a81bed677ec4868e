using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Extension methods for GuidelineLink wrapper.
    /// </summary>
    public static class GuidelineLinkRevisionExtension 
    {
        /// <summary>
        /// Get revision of DomainEntityWrapperRevision by revision point id.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper instance of which revision is being retrieved.</param>
        /// <param name="session">RiaSession must not be null.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <exception cref="ArgumentException">Throw exception when parameters are invalid.</exception>
        /// <returns>Return DomainEntityWrapperRevision instance.</returns>
        public static Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision GetRevisionByRevisionPointId(this GuidelineLink wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments raise ArgumentException, not ArgumentNullException.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // 0 stands for an unset revision point and is rejected before any lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // wrapper.Instance is passed without a null check, unlike the time-range method.
            var element = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // Gives null unless the revision found is exactly a GuidelineLink.
            return element == null || element.SubtypeName != "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink" ? null : new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision(session, element);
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
        public static IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision> GetRevisionsByRevisionTime(this GuidelineLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only a reversed range throws; a zero-length range is accepted.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                                            "startRevisionTime");
            }

            IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision> result = new List<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision>();
            // A wrapper with no instance gives an empty list.
            if (wrapper.Instance == null) return result;
            // Non-GuidelineLink revisions in the range are skipped without notice.
            foreach (var element in Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink"))
            {
                result.Add(new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineLinkRevision(session, element));
            }
            return result;
        }
    }
}
