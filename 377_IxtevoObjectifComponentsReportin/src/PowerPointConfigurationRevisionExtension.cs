/*
 * Extension methods that fetch historical revisions of a PowerPoint configuration wrapper and
 * return them as PowerPointConfigurationRevision objects. Both methods check their arguments first
 * and then ask the wrapper's underlying instance for revisions. They wrap only revisions whose
 * SubtypeName matches the PowerPoint configuration type, so a revision of another subtype comes
 * back as null or is left out of the list.
 */
#pragma warning disable CS1591
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    // Extension Methods for PowerPointConfiguration.
    public static class PowerPointConfigurationRevisionExtension
    {
        /// <summary>
        /// Throws ArgumentException for a null wrapper, a null session or a revision point id of 0.
        /// When no revision is found, or the one found has another subtype, it returns null rather
        /// than throwing.
        /// </summary>
        public static PowerPointConfigurationRevision GetRevisionByRevisionPointId(
            this Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration wrapper,
            RiaSession session,
            long revisionPointId)
        {
            if (wrapper == null)
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null)
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            if (revisionPointId == 0)
                throw new System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));

            var elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (elementRevision != null && 
                  elementRevision.SubtypeName == 
                  "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")
            {
                return new PowerPointConfigurationRevision(session, elementRevision);
            }
            return null;
        }

        public static IList<PowerPointConfigurationRevision> GetRevisionsByRevisionTime(
            this Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration wrapper,
            RiaSession session,
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session == null)
                throw new System.ArgumentException("RiaSession cannot be null.", nameof(session));
            // Equal start and end times pass this check, and only a start later than the end is
            // rejected. For example, a start of 10:00 with an end of 09:00 throws, while 10:00 to
            // 10:00 queries that single instant.
            if (startRevisionTime > endRevisionTime)
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));

            IList<PowerPointConfigurationRevision> elementRevisions = new List<PowerPointConfigurationRevision>();
            // A wrapper with no underlying instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
                return elementRevisions;

            // Each revision that passes the subtype filter gets its own new wrapper sharing the
            // given session, and the order returned by the instance's time query is kept.
            foreach (var entry in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                        .Where(el => el.SubtypeName ==
                              "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration"))
            {
                elementRevisions.Add(new PowerPointConfigurationRevision(session, entry));
            }

            return elementRevisions;
        }
    }
}
