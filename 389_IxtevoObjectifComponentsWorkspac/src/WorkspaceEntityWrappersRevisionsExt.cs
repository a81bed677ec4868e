/*
 * Navigates backwards from revisions of other elements to the workspace item revisions that depend
 * on them. Each method gathers candidate elements: referencing elements for a form, or the Clients
 * collection for any element or file product. It then keeps only dependency revisions whose
 * SubtypeName equals the full type name of the wanted wrapper and wraps each in a new revision
 * object that shares the given session. The attributes pair each extension with the revision type
 * it extends and the wrapper type it returns. Every method builds a fresh list, so callers get an
 * empty list rather than null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    [EntityWrapperExtensionAttribute(typeof(FormRevision))]
    public static class WorkspaceEntityWrappersRevisionsFormExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        public static IList<ViewGroupCommandItemRevision> GetReferencingViewGroupCommandItems(
            this FormRevision formRevision,
            RiaSession session)
        {
            IList<ViewGroupCommandItemRevision> list = new List<ViewGroupCommandItemRevision>();
            // The explicit cast lets the form revision be handed to GetReferencingElements as an
            // IElementRevision.
            var element = (IElementRevision)formRevision;
            var iElementRevisions = element.GetReferencingElements(session);
            // OfType discards referencing elements that are not dependency revisions before the
            // subtype name is compared, so only command item dependencies end up wrapped.
            foreach (IDomainDependencyRevision el in iElementRevisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                list.Add(new ViewGroupCommandItemRevision(session, el));
            }

            return list;
        }
    }

    [EntityWrapperExtensionAttribute(typeof(IElementRevision))]
    public static class WorkspaceEntityWrappersRevisionsElementExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ViewGroupCommandItemRevision> GetClientViewGroupCommandItems(
            this IElementRevision iElementRevision,
            RiaSession session)
        {
            IList<ViewGroupCommandItemRevision> list = new List<ViewGroupCommandItemRevision>();
            // Filtering is by exact SubtypeName, so the same Clients collection also feeds
            // GetClientViewGroupPatternItems, which keeps only pattern items.
            var revisions = iElementRevision.Clients;
            foreach (IDomainDependencyRevision el in revisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                list.Add(new ViewGroupCommandItemRevision(session, el));
            }

            return list;
        }

        [ExtensionMethodWrapperType(typeof(ViewGroupPatternItemRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ViewGroupPatternItemRevision> GetClientViewGroupPatternItems(
            this IElementRevision iElementRevision,
            RiaSession session)
        {
            IList<ViewGroupPatternItemRevision> list = new List<ViewGroupPatternItemRevision>();
            var revisions = iElementRevision.Clients;
            // Same filter as GetClientViewGroupCommandItems but with the ViewGroupPatternItem
            // subtype name; an element with no matching clients yields an empty list.
            foreach (IDomainDependencyRevision el in revisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                list.Add(new ViewGroupPatternItemRevision(session, el));
            }

            return list;
        }
    }

    [EntityWrapperExtensionAttribute(typeof(FileProductRevision))]
    public static class WorkspaceEntityWrappersRevisionsFileProductExt
    {
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItemRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(
            this FileProductRevision fileProductRevision,
            RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            var revisions = fileProductRevision.Clients;
            // The Clients of a file product are filtered the same way, keeping only
            // ViewGroupReferenceItem dependencies and wrapping each as a
            // ViewGroupReferenceItemRevision.
            foreach (IDomainDependencyRevision el in revisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, el));
            }

            return list;
        }
    }
}
