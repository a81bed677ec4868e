using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{
    /// <summary>
    /// Provides (multi)revision specific access to the <see cref="RestApiConfiguration"/> wrapper.
    /// </summary>
    public static class RestApiSettingsRevisionExtension
    {
        /// <summary>
        /// Get a revision wrapper by revision point id.
        /// </summary>
        /// <param name="wrapper">Wrapper, which is extended by the method.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point id.</param>
        public static RestApiConfigurationRevision GetRevisionByRevisionPointId(this RestApiConfiguration wrapper, RiaSession session, long revisionPointId)
        {
            // These checks throw ArgumentException, not ArgumentNullException, for null arguments.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // 0 is treated as "no revision point"; any other value is passed on unchecked.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            var elementRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The element found at that point is only wrapped when its subtype name matches
            // exactly; a different subtype or no element gives null instead of an exception.
            if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration")
            {
                return new RestApiConfigurationRevision(session, elementRevision);
            }
            return null;
        }
        /// <summary>
        /// Get multiple revision wrappers by revision time.
        /// </summary>
        /// <param name="wrapper">Wrapper, which is extended by the method.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">Start of the time range.</param>
        /// <param name="endRevisionTime">End of the time range.</param>
        public static IList<RestApiConfigurationRevision> GetRevisionsByRevisionTime(this RestApiConfiguration wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Equal start and end times are allowed; only a reversed range is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<RestApiConfigurationRevision> revisions = new List<RestApiConfigurationRevision>();

            // With no underlying instance the result is an empty list, not null, so callers can
            // always iterate it.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            foreach (var element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime))
            {
                // Revisions of other subtypes are skipped, so the list can be shorter than the raw
                // revision list, and it keeps the order that list comes in.
                if (element.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration")
                {
                    revisions.Add(new RestApiConfigurationRevision(session, element));
                }
            }
            return revisions;
        }
    }
}
