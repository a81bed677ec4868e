/*
 * Adds two extension methods on the Specification wrapper that fetch historic revisions of its
 * underlying element and wrap each one as a SpecificationRevision. One looks up a single revision
 * by revision point id, and the other looks up all revisions within a time range. Both hand the
 * lookup to the element's own revision methods, called with the session, and drop any result whose
 * subtype name is not Specification.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    /// <summary>
    /// Revision extension for Specification.
    /// </summary>
    public static class SpecificationRevisionExtension {
        
        /// <summary>
        /// Retrieves the revision for the given revision point id.
        /// </summary>
        /// <returns>A <see cref="SpecificationRevision"/>, or null if no revision could be found for the revision id.</returns>
        public static SpecificationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId) {
            // Null arguments are reported as ArgumentException with the parameter name, not as
            // ArgumentNullException, so a handler catching only the latter will not see them.
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revision point id of 0 is rejected as unset; any other value, including a negative
            // one, passes this check.
            if ((revisionPointId == 0)) {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            // The lookup goes to the element's own GetRevisionByRevisionPointId with the same
            // session and id.
            IDomainElementRevision domainElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision of another subtype is treated like a missing revision, so both cases end
            // in a null return.
            if ((domainElement != null) && (domainElement.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification"))
            {
                return new SpecificationRevision(session, domainElement);
            }

            return null;
        }
        
        /// <summary>
        /// Retrieves a collection of revisions that where changed between the given dates.
        /// </summary>
        /// <returns>A collection of <see cref="SpecificationRevision"/></returns>
        public static IList<SpecificationRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification wrapper, Ixtevo.RiaFramework.RiaServices.RiaSession session, System.DateTime startRevisionTime, System.DateTime endRevisionTime) {
            if ((wrapper == null)) {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if ((session == null)) {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times are accepted; only a start strictly later than the end
            // throws. Example: start 10:00 with end 09:00 throws, while start and end both at
            // 10:00 passes.
            if ((startRevisionTime > endRevisionTime)) {
                throw new System.ArgumentException("Start revision time can\'t be bigger than end date.", "startRevisionTime");
            }
            IList<SpecificationRevision> revisions = new List<SpecificationRevision>();
            // When the wrapper has no instance, an empty list is returned rather than null, after
            // the argument checks have already run.
            if ((wrapper.Instance == null)) {
                return revisions;
            }
            // Revisions in the range whose subtype name is not Specification are skipped, so the
            // list can be shorter than the underlying result.
            foreach (IDomainElementRevision el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                        .Where(el => (el.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")))
            {
                revisions.Add(new SpecificationRevision(session, el));
            }
            return revisions;
        }
    }
}
