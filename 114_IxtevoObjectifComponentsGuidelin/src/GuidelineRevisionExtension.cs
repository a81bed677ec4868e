using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Extension methods for Guideline wrapper.
    /// </summary>
    public static class GuidelineRevisionExtension 
    {
        /// <summary>
        /// Get revision of DomainEntityWrapperRevision by revision point id.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper instance of which revision is being retrieved.</param>
        /// <param name="session">RiaSession must not be null.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <exception cref="ArgumentException">Throw exception when parameters are invalid.</exception>
        /// <returns>Return DomainEntityWrapperRevision instance.</returns>
        public static Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision GetRevisionByRevisionPointId(this Guideline wrapper, RiaSession session, long revisionPointId)
        {
            // Each guard throws ArgumentException, not ArgumentNullException, so callers catching
            // the latter will miss these.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // 0 is treated as "not set"; negative ids are not rejected here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // The wrapper's Instance is passed on as it is; unlike the time-range method, there is
            // no check for a null instance.
            var element = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // A revision whose subtype is no longer Guideline gives null, so callers must handle
            // null as well as an exception.
            return element == null || element.SubtypeName != "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline" ? null : new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision(session, element);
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
        public static IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision> GetRevisionsByRevisionTime(this Guideline wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed; only a reversed range is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                                            "startRevisionTime");
            }

            IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision> result = new List<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision>();
            // A wrapper with no instance gives an empty list rather than an error.
            if (wrapper.Instance == null) return result;
            // Revisions of any other subtype in the range are dropped silently, so the list can be
            // shorter than the revision history.
            foreach (var element in Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline"))
            {
                // Each matching revision gets its own wrapper, all sharing the same session.
                result.Add(new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineRevision(session, element));
            }
            return result;
        }
    }
}
