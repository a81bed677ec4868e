using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions
{
    /// <summary>
    /// Extension methods for GuidelineReferenceItem wrapper.
    /// </summary>
    public static class GuidelineReferenceItemRevisionExtension 
    {
        /// <summary>
        /// Get revision of DomainEntityWrapperRevision by revision point id.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper instance of which revision is being retrieved.</param>
        /// <param name="session">RiaSession must not be null.</param>
        /// <param name="revisionPointId">Revision point id.</param>
        /// <exception cref="ArgumentException">Throw exception when parameters are invalid.</exception>
        /// <returns>Return DomainEntityWrapperRevision instance.</returns>
        public static Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision GetRevisionByRevisionPointId(this GuidelineReferenceItem wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments raise ArgumentException, in the same way as the other wrapper
            // extensions.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revision point id of 0 is rejected as unset.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // This goes through the dependency revision extension, not the element one, because a
            // reference item wraps a dependency.
            var element = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // Only an exact GuidelineReferenceItem subtype is wrapped; anything else gives null.
            return element == null || element.SubtypeName != "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem" ? null : new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision(session, element);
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
        public static IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision> GetRevisionsByRevisionTime(this GuidelineReferenceItem wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal times pass; only start later than end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                                            "startRevisionTime");
            }

            IList<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision> result = new List<Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision>();
            // A wrapper with no instance gives an empty list.
            if (wrapper.Instance == null) return result;
            // Dependency revisions of other subtypes in the range are filtered out.
            foreach (var element in Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem"))
            {
                result.Add(new Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapperRevisions.GuidelineReferenceItemRevision(session, element));
            }
            return result;
        }
    }
}
