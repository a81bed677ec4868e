/*
 * Extension methods that look up past states of a PackageImportUniquePart wrapper, either a single
 * revision by revision point id or the list of revisions in a time range. Each validates its
 * inputs, asks the wrapped Instance for generic entity revisions, keeps only those recorded with
 * the full PackageImportUniquePart type name as SubtypeName, and wraps every match in a
 * PackageImportUniquePartRevision on the same session.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageImportUniquePartRevisionExtension
    {
        public static PackageImportUniquePartRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart wrapper, RiaSession session, Int64 revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero is read as an unset revision point and rejected before anything is fetched; any
            // other value, negative ones too, goes to the lookup.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision of another subtype is treated like a missing one, so null covers both
            // cases for the caller.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart")
            {
                return new PackageImportUniquePartRevision(session, element);
            }
            return null;
        }
        public static System.Collections.Generic.IList<PackageImportUniquePartRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start and end may be the same instant, such as 08:30 to 08:30; only a start after
            // the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<PackageImportUniquePartRevision> elements = new System.Collections.Generic.List<PackageImportUniquePartRevision>();
            // Without a wrapped instance there is nothing to query, so the still empty list is
            // returned rather than null.
            if (wrapper.Instance == null)
            {
                return elements;
            }
            // The full type name must match exactly as a string; revisions stored under any other
            // subtype are left out.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart"))
            {
                elements.Add(new PackageImportUniquePartRevision(session, el));
            }
            return elements;
        }

    }
}
