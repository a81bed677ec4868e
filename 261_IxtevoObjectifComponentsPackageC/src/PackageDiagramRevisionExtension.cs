/*
 * Extension methods that read the history of a PackageDiagram wrapper: one revision by its
 * revision point id, or all revisions within a time range. Both check their arguments, ask the
 * wrapped Instance for generic entity revisions, keep only those whose SubtypeName is exactly the
 * full PackageDiagram type name, and wrap each one kept in a PackageDiagramRevision bound to the
 * same session.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    public static class PackageDiagramRevisionExtension
    {
        public static PackageDiagramRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram wrapper, RiaSession session, Int64 revisionPointId)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Zero counts as an unset id and is rejected before any lookup; every other value,
            // negative ones included, is passed on.
            if (revisionPointId == 0)
            {
                throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision stored for another subtype also yields null, so null means either no
            // revision at that point or one of a different type.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                return new PackageDiagramRevision(session, element);
            }
            return null;
        }
        public static System.Collections.Generic.IList<PackageDiagramRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new System.ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal times pass, so a range from 10:00 to 10:00 is allowed; only a start after the
            // end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }
            System.Collections.Generic.IList<PackageDiagramRevision> elements = new System.Collections.Generic.List<PackageDiagramRevision>();
            // Without a wrapped instance there is no history to read, and the caller gets an empty
            // list rather than null.
            if (wrapper.Instance == null)
            {
                return elements;
            }
            // The subtype name is compared as an exact string, so revisions of any other type,
            // derived ones included, are dropped.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
            {
                elements.Add(new PackageDiagramRevision(session, el));
            }
            return elements;
        }

    }
}
