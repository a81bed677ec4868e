/*
 * Extension methods that turn generic revision records into typed workspace wrapper revisions. A
 * record is kept only when its SubtypeName exactly equals the fully qualified name of the wrapper
 * it should become, compared with ordinal, case-sensitive string equality. Each kept record is
 * wrapped together with the caller's RiaSession. One class finds ViewGroupReferenceItem revisions
 * by revision point id or time range, starting from a live wrapper. The other classes start from
 * an existing revision and read one of its Dependencies, Servers, Clients or DomainElements
 * collections. Every list-returning method builds a new list on each call and returns an empty
 * list rather than null when nothing matches.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    #endregion
    /// <summary>
    /// Lookups that start from a live ViewGroupReferenceItem wrapper and ask its underlying
    /// Instance for stored revisions.
    /// </summary>
    public static class ViewGroupReferenceItemRevisionExtension
    {
        /// <summary>
        /// Returns the typed revision of this item at one revision point, or null when there is no
        /// revision there or the revision there belongs to another subtype.
        /// </summary>
        public static ViewGroupReferenceItemRevision GetRevisionByRevisionPointId(this ViewGroupReferenceItem wrapper,
             RiaSession session,
             long revisionPointId)
        {
            // Stays null unless both the lookup and the subtype check below succeed, so callers
            // must handle a null result.
            ViewGroupReferenceItemRevision result = null;

            #region Verify input parameteres

            // Null arguments are reported as ArgumentException carrying the parameter name, not as
            // ArgumentNullException, so catch blocks that filter on the exception type must allow
            // for this.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.",
 "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero is treated as an unset id and rejected. Negative ids are not checked here and
            // go on to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            #endregion

            // The Instance returns the revision as an untyped dependency revision. The wrapper
            // type is decided only by the SubtypeName check that follows.
            IDomainDependencyRevision revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The null test must come first, because the SubtypeName comparison would otherwise be
            // made on a null revision. A revision stored under another subtype yields null rather
            // than a wrongly typed wrapper.
            if (revision != null &&
          revision.SubtypeName ==
          "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                result = new ViewGroupReferenceItemRevision(session, revision);
            }

            return result;
        }

        /// <summary>
        /// Returns every ViewGroupReferenceItem revision that the Instance reports between the two
        /// times, in the order the Instance yields them. Non-matching subtypes are left out.
        /// </summary>
        public static IList<ViewGroupReferenceItemRevision> GetRevisionsByRevisionTime(this ViewGroupReferenceItem wrapper,
             RiaSession session,
             DateTime startRevisionTime,
             DateTime endRevisionTime)
        {
            #region Verify input parameteres

            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.",
 "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Only a reversed range is rejected. With start 10:00 and end 09:00 this throws, while
            // start and end both at 10:00 is allowed and is passed through to the Instance.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            #endregion

            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            // With no Instance there is nothing to query, so an empty list is returned without
            // calling the session.
            if (wrapper.Instance == null)
            {
                return list;
            }

            // The Instance applies the time range, and the Where clause then drops revisions of
            // other subtypes, so the result can be shorter than what the Instance returned.
            foreach (IDomainDependencyRevision revision in
            wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(
el =>
el.SubtypeName ==
"Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, revision));
            }

            return list;
        }
    }

    /// <summary>
    /// Navigation from a ViewGroupRevision to its typed item revisions. The Child methods read
    /// Dependencies or DomainElements, and the other methods read Servers.
    /// </summary>
    [EntityWrapperExtension(typeof (ViewGroupRevision))]
    public static class WorkspaceEntityWrappersRevisionsViewGroupExt
    {
        /// <summary>
        /// Wraps each ViewGroupReferenceItem entry found in this view group's Dependencies. The
        /// session is not used for filtering and is only handed to each wrapper.
        /// </summary>
        [ExtensionMethodWrapperType(typeof (ViewGroupReferenceItemRevision))]
        [Subsets(typeof (IElementRevision), "Dependencies")]
        public static IList<ViewGroupReferenceItemRevision> GetChildViewGroupReferenceItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            // OfType skips entries that are not IDomainDependencyRevision, including null entries,
            // before the subtype string is compared.
            foreach (IDomainDependencyRevision revision in viewGroupRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Like the Child variant, but reads Servers, so an item that appears in both collections
        /// is returned by both methods as separate wrapper objects.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ViewGroupReferenceItemRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            foreach (IDomainDependencyRevision revision in viewGroupRevision.Servers.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Wraps ViewGroupCommandItem entries from Dependencies. The filter and wrapping follow the
        /// same pattern as the reference item methods.
        /// </summary>
        [ExtensionMethodWrapperType(typeof (ViewGroupCommandItemRevision))]
        [Subsets(typeof (IElementRevision), "Dependencies")]
        public static IList<ViewGroupCommandItemRevision> GetChildViewGroupCommandItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupCommandItemRevision> list = new List<ViewGroupCommandItemRevision>();
            foreach (IDomainDependencyRevision revision in viewGroupRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                list.Add(new ViewGroupCommandItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Wraps ViewGroupCommandItem entries from Servers.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ViewGroupCommandItemRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<ViewGroupCommandItemRevision> GetViewGroupCommandItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupCommandItemRevision> list = new List<ViewGroupCommandItemRevision>();
            foreach (IDomainDependencyRevision revision in viewGroupRevision.Servers.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem"))
            {
                list.Add(new ViewGroupCommandItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Wraps ViewGroupPatternItem entries from Dependencies.
        /// </summary>
        [ExtensionMethodWrapperType(typeof (ViewGroupPatternItemRevision))]
        [Subsets(typeof (IElementRevision), "Dependencies")]
        public static IList<ViewGroupPatternItemRevision> GetChildViewGroupPatternItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupPatternItemRevision> list = new List<ViewGroupPatternItemRevision>();
            foreach (IDomainDependencyRevision revision in viewGroupRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                list.Add(new ViewGroupPatternItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Wraps ViewGroupPatternItem entries from Servers.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ViewGroupPatternItemRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<ViewGroupPatternItemRevision> GetViewGroupPatternItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupPatternItemRevision> list = new List<ViewGroupPatternItemRevision>();
            foreach (IDomainDependencyRevision revision in viewGroupRevision.Servers.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem"))
            {
                list.Add(new ViewGroupPatternItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Reads DomainElements, which are element revisions rather than dependency revisions. No
        /// OfType step is applied here, so every entry reaches the SubtypeName comparison.
        /// </summary>
        [ExtensionMethodWrapperType(typeof (ViewGroupLinkItemRevision))]
        [Subsets(typeof (IElementRevision), "DomainElements")]
        public static IList<ViewGroupLinkItemRevision> GetChildViewGroupLinkItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupLinkItemRevision> list = new List<ViewGroupLinkItemRevision>();
            foreach (IDomainElementRevision revision in viewGroupRevision.DomainElements.Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem"))
            {
                list.Add(new ViewGroupLinkItemRevision(session, revision));
            }

            return list;
        }
        /// <summary>
        /// Wraps ViewGroupSeparatorItem entries from DomainElements using the same direct filter as
        /// the link items.
        /// </summary>
        [ExtensionMethodWrapperType(typeof (ViewGroupSeparatorItemRevision))]
        [Subsets(typeof (IElementRevision), "DomainElements")]
        public static IList<ViewGroupSeparatorItemRevision> GetChildViewGroupSeparatorItems(this ViewGroupRevision viewGroupRevision , RiaSession session)
        {
            IList<ViewGroupSeparatorItemRevision> list = new List<ViewGroupSeparatorItemRevision>();
            foreach (IDomainElementRevision revision in viewGroupRevision.DomainElements.Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem"))
            {
                list.Add(new ViewGroupSeparatorItemRevision(session, revision));
            }

            return list;
        }



    }

    /// <summary>
    /// Navigation from a CustomizedViewTypeRevision to the ViewGroupReferenceItem revisions listed
    /// among its Clients.
    /// </summary>
    [EntityWrapperExtension(typeof (CustomizedViewTypeRevision))]
    public static class WorkspaceEntityWrappersRevisionsCustomizedViewTypeExt
    {
        [ExtensionMethodWrapperType(typeof (ViewGroupReferenceItemRevision))]
        [Subsets(typeof (IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this CustomizedViewTypeRevision customizedViewTypeRevision , RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            foreach (IDomainDependencyRevision revision in customizedViewTypeRevision.Clients.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, revision));
            }

            return list;
        }


    }

    /// <summary>
    /// Navigation from any IStateMachineRevision to the ViewGroupReferenceItem revisions among its
    /// Clients. Because it extends the interface, every implementing revision type gains this
    /// method.
    /// </summary>
    [EntityWrapperExtension(typeof (IStateMachineRevision))]
    public static class WorkspaceEntityWrappersRevisionsStateMachineExt
    {
        [ExtensionMethodWrapperType(typeof (ViewGroupReferenceItemRevision))]
        [Subsets(typeof (IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this IStateMachineRevision iStateMachineRevision , RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            foreach (IDomainDependencyRevision revision in iStateMachineRevision.Clients.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, revision));
            }

            return list;
        }


    }

    /// <summary>
    /// Navigation from a QueryInstanceRevision to the ViewGroupReferenceItem revisions among its
    /// Clients, filtered with the same OfType and subtype check as the other Clients lookups.
    /// </summary>
    [EntityWrapperExtension(typeof (QueryInstanceRevision))]
    public static class WorkspaceEntityWrappersRevisionsQueryInstanceExt
    {
        [ExtensionMethodWrapperType(typeof (ViewGroupReferenceItemRevision))]
        [Subsets(typeof (IElementRevision), "Clients")]
        public static IList<ViewGroupReferenceItemRevision> GetViewGroupReferenceItems(this QueryInstanceRevision queryInstanceRevision , RiaSession session)
        {
            IList<ViewGroupReferenceItemRevision> list = new List<ViewGroupReferenceItemRevision>();
            foreach (IDomainDependencyRevision revision in queryInstanceRevision.Clients.OfType<IDomainDependencyRevision>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                list.Add(new ViewGroupReferenceItemRevision(session, revision));
            }

            return list;
        }



    }

}
