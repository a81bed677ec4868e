/*
 * Extension methods that start from a current OrganizationSettings wrapper, fetch its stored
 * revisions and wrap them as OrganizationSettingsRevision objects. Both methods first check their
 * arguments and throw ArgumentException on bad input. They then delegate to the wrapped element's
 * own revision lookup through the given session. Only results whose subtype name is exactly the
 * organization-settings type are kept, each wrapped with the same session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    public static class OrganizationSettingsRevisionExtension
    {
        /// <summary>
        /// Returns the revision at a single revision point. It returns null when the lookup finds
        /// nothing or finds an element of another subtype.
        /// </summary>
        public static OrganizationSettingsRevision GetRevisionByRevisionPointId(this OrganizationSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero is treated as an unset revision point id and rejected.
            if (revisionPointId == 0)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // The lookup runs on the wrapper's current Instance, using the caller's session.
            IDomainElementRevision revDomainElement = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revDomainElement != null && revDomainElement.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings")
                return new OrganizationSettingsRevision(session, revDomainElement);

            return null;
        }
        /// <summary>
        /// Returns every matching revision within the time window, as a new list.
        /// </summary>
        public static IList<OrganizationSettingsRevision> GetRevisionsByRevisionTime(this OrganizationSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times are accepted; only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<OrganizationSettingsRevision> tempRetVal = new List<OrganizationSettingsRevision>();
            // A wrapper without an instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
                return tempRetVal;
            // Revisions of another subtype are dropped. For example, if the window holds three
            // revisions and one has a different subtype, the list holds two.
            foreach (IDomainElementRevision el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings"))
                tempRetVal.Add(new OrganizationSettingsRevision(session, el));
            return tempRetVal;
        }

    }
}
