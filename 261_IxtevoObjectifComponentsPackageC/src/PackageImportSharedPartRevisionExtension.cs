/*
 * Extension methods that look up past states of a PackageImportSharedPart wrapper, either a single
 * revision by revision point id or the list of revisions in a time range. Each validates its
 * inputs, asks the wrapped Instance for the generic entity revisions, keeps only those recorded
 * with the full PackageImportSharedPart type name as SubtypeName, and wraps every match in a
 * PackageImportSharedPartRevision on the same session.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageImportSharedPartRevisionExtension
    {
        public static PackageImportSharedPartRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart wrapper, RiaSession session, Int64 revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // An id of zero stands for no revision point and throws before anything is read; all
            // other values, negative included, go to the lookup.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision of a different subtype is treated like a missing one, so the caller gets
            // null in both cases.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")
            {
                return new PackageImportSharedPartRevision(session, element);
            }
            return null;
        }
        public static System.Collections.Generic.IList<PackageImportSharedPartRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // A range whose start equals its end passes, such as 12:00 to 12:00; a start after the
            // end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<PackageImportSharedPartRevision> elements = new System.Collections.Generic.List<PackageImportSharedPartRevision>();
            // No wrapped instance means no history, so the method returns the new empty list
            // instead of null.
            if (wrapper.Instance == null)
            {
                return elements;
            }
            // Matching is an exact string comparison with the full type name, which leaves out
            // revisions of any other subtype.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart"))
            {
                elements.Add(new PackageImportSharedPartRevision(session, el));
            }
            return elements;
        }

    }
}
