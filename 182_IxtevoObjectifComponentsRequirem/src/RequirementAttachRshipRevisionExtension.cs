/*
 * Extension methods that fetch historical revisions of a RequirementAttachRship and wrap each one
 * as a RequirementAttachRshipRevision. Both methods validate their arguments, then delegate to the
 * underlying instance's own revision queries. They keep only results whose SubtypeName matches the
 * requirement-attachment subtype, so other dependency kinds never come back wrapped.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    public static class RequirementAttachRshipRevisionExtension
    {
        /// <summary>
        /// Returns the single revision at a given revision point, or null when none exists or it is
        /// of another subtype.
        /// </summary>
        public static RequirementAttachRshipRevision GetRevisionByRevisionPointId(this RequirementAttachRship wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.","wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero counts as unset and is rejected; any other value, including a negative one, is
            // passed on.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // Unlike the time-range method, this does not check the wrapper's Instance for null
            // before calling through it.
            var domainDependencyRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);

            if (domainDependencyRevision != null && domainDependencyRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship")
            {
                return new RequirementAttachRshipRevision(session, domainDependencyRevision);
            }

            return null;
        }
        /// <summary>
        /// Returns every matching revision in a time range; an empty list means none matched.
        /// </summary>
        public static IList<RequirementAttachRshipRevision> GetRevisionsByRevisionTime(this RequirementAttachRship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.","wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }   
            
            // Only a reversed range throws; equal start and end times are accepted, for example
            // 10:00 to 10:00.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            
            
            var list = new List<RequirementAttachRshipRevision>();

            // With no underlying instance, the result is an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return list;
            }

            // Filters on the exact subtype string, so revisions of other dependency subtypes are
            // dropped silently.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship"))
            {
                list.Add(new RequirementAttachRshipRevision(session, el));
            }
            return list;
        }
    }
}
