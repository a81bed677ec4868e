using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
 
namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions
{
    /// <summary>
    /// Extension of <see cref="SystemNotificationSettingsRevision"/> with a few navigability methods.
    /// </summary>
    public static class SystemNotificationSettingsRevisionExtension
	{
        /// <summary>
        /// Returns a <see cref="SystemNotificationSettingsRevision"/> instance with the revision taken at the given point in time.
        /// </summary>
        /// <returns>null if this instance does not exist at the given revision point.</returns>
        public static SystemNotificationSettingsRevision GetRevisionByRevisionPointId(this SystemNotificationSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is treated as "not set"; other values, including negative ones, are passed on
            // unchecked.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // Unlike the time-range lookup, a null wrapper.Instance is not checked here and
            // surfaces as a NullReferenceException.
            IDomainElementRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype name check filters out revisions of other entity types that share the id
            // space; it must match the fully qualified name of SystemNotificationSettings exactly.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings")
            {
                return new SystemNotificationSettingsRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        /// Returns a list of <see cref="SystemNotificationSettingsRevision"/> instances with the revisions taken within the given revision time range.
        /// </summary>
        /// <param name="startRevisionTime">Start time of the filtering. Inclusive.</param>
        /// <param name="endRevisionTime">End time of the filtering. Inclusive.</param>
        /// <returns>Zero length list if this instance does not exist at any of the given revision points.</returns>
        /// <exception cref="ArgumentException">When <paramref name="startRevisionTime"/> is bigger than <paramref name="endRevisionTime"/>.</exception>
        public static IList<SystemNotificationSettingsRevision> GetRevisionsByRevisionTime(this SystemNotificationSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are allowed and select revisions taken at exactly that
            // instant, since both bounds are inclusive.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<SystemNotificationSettingsRevision> result = new List<SystemNotificationSettingsRevision>();
            // An unsaved wrapper without a persistent instance has no history, so an empty list is
            // returned instead of throwing.
            if (wrapper.Instance == null)
            {
                return result;
            }

            IList<IDomainElementRevision> foundRevisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);

            // Revisions of other subtypes are dropped rather than reported, so the result can be
            // shorter than the raw revision list.
            foreach (IDomainElementRevision revision in foundRevisions.Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SystemNotificationSettings"))
            {
                result.Add(new SystemNotificationSettingsRevision(session, revision));
            }
            return result;
        }
    }
}
