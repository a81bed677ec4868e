/*
 * Fetches the revision history of a package diagram between two times and returns it as package
 * diagram revision wrappers. The arguments are checked first. The wrapped instance is then asked
 * for its revisions in that window. Only revisions whose subtype name equals PackageDiagram's full
 * name are kept, and each is wrapped with the same session.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageDiagramRevisionHistoryExtension
    {
        public static IList<PackageDiagramRevision> GetRevisionsByRevisionTime(this PackageDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if(wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.","session");
            }
            // Equal start and end times pass this check; only a start strictly later than the end
            // is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.","startRevisionTime");
            }
            IList<PackageDiagramRevision> wrapperHistory = new List<PackageDiagramRevision>();
            // A wrapper with no instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return wrapperHistory;
            }
            var instanceHistory = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime);
            // Revisions of other subtypes are dropped, so the result can be shorter than the
            // instance history while keeping its order.
            foreach (var el in instanceHistory.Where(el => el.SubtypeName == typeof(PackageDiagram).FullName))
            {
                wrapperHistory.Add(new PackageDiagramRevision(session, el));
            }
            return wrapperHistory;
        }
    }
}
