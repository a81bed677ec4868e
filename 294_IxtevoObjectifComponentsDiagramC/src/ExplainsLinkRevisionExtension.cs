using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappersRevisions
{
    /// <summary>
    /// This class contains the extension method for the ExplainsLinkRevision that allows the user to get ExplainsLinkRevision from a ExplainsLink entity wrapper.
    /// </summary>
    public static class ExplainsLinkRevisionExtension
    {
        /// <summary>
        /// This method gets the wrapped ExplainsLink instance of DomainEntityWrapper.
        /// </summary>
        /// <param name="wrapper">The DomainEntityWrapper that wrap ExplainsLink instance.</param>
        /// <param name="session">The session which contains the revision point id.</param>
        /// <param name="revisionPointId">The Id of the desired revision point.</param>
        /// <returns>The wrapped object by wrapper with the specified project revision point.</returns>
        public static ExplainsLinkRevision GetRevisionByRevisionPointId(this ExplainsLink wrapper, RiaSession session, long revisionPointId)
        {
            // Argument failures throw ArgumentException, not ArgumentNullException, even for null
            // arguments. Callers that catch by type must allow for this.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // 0 is treated as "no revision point", so it is rejected rather than passed on to the
            // lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // Instance is dereferenced without a null check here, although
            // GetRevisionsByRevisionTime below does check it.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The cast to IDiagramElementRevision is unchecked. A revision of another type makes
            // it throw InvalidCastException rather than return null. A revision of another diagram
            // subtype returns null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")
            {
                return new ExplainsLinkRevision(session, revision);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This method gets the wrapped ExplainsLink instance of DomainEntityWrapper in the specified time duration.
        /// </summary>
        /// <param name="wrapper">The DomainEntityWrapper that wrap ExplainsLink instance.</param>
        /// <param name="session">The session which contains the revision point id.</param>
        /// <param name="startRevisionTime">The start time of revision.</param>
        /// <param name="endRevisionTime">The end time of revision.</param>
        /// <returns>The wrapped objects of wrapper with the specified project revision points in the interval.</returns>
        public static IList<ExplainsLinkRevision> GetRevisionsByRevisionTime(this ExplainsLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are allowed, which gives a zero-length range.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<ExplainsLinkRevision> revision = new List<ExplainsLinkRevision>();
            // A wrapper without an instance gives an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return revision;
            }

            // Each returned revision is cast unchecked, and only those of the explains link
            // subtype are kept. The order of the results follows the order returned by the
            // underlying call.
            foreach (var item in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
            {
                revision.Add(new ExplainsLinkRevision(session, item));
            }
            return revision;
        }
    }
}
