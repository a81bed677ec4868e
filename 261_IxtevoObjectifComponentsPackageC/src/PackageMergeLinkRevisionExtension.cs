/*
 * Extension methods that read the history of a PackageMergeLink wrapper: one revision by its
 * revision point id, or every revision in a time range. After checking their arguments, both ask
 * the wrapped Instance for generic entity revisions, keep those whose SubtypeName equals the full
 * PackageMergeLink type name, and wrap each in a PackageMergeLinkRevision on the caller's session.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageMergeLinkRevisionExtension
    {
        public static PackageMergeLinkRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink wrapper, RiaSession session, Int64 revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // A zero id means the revision point was never set and is refused; any nonzero value,
            // even a negative one, is looked up.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null comes back both when no revision exists at that point and when the revision
            // found has another subtype.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")
            {
                return new PackageMergeLinkRevision(session, element);
            }
            return null;
        }
        public static System.Collections.Generic.IList<PackageMergeLinkRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Only a start later than the end is refused; identical start and end times form a
            // valid range.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<PackageMergeLinkRevision> elements = new System.Collections.Generic.List<PackageMergeLinkRevision>();
            // A wrapper with no instance has no stored history, so an empty list is returned
            // instead of null.
            if (wrapper.Instance == null)
            {
                return elements;
            }
            // The type name is compared as an exact, case-sensitive string; revisions of any other
            // subtype are skipped.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
            {
                elements.Add(new PackageMergeLinkRevision(session, el));
            }
            return elements;
        }

    }
}
