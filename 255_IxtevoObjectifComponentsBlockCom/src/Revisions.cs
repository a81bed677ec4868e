namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Runtime.CompilerServices;
    using global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using global::Ixtevo.Objectif.Components.EntityComponent.Entities;
    using global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using global::Ixtevo.RiaFramework.RiaEntityAttributes;
    using global::Ixtevo.RiaFramework.RiaServices;
    using global::Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using global::Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Each extension class pairs a wrapper type with its revision type. Lookups by revision point
    /// return one revision or null, and lookups by time range return a list that is never null.
    /// </summary>
    public static class ItemFlowRelationshipRevisionExtension
    {
        /// <summary>
        /// Gets the revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Null if the revision is not of type ItemFlowRelationship</returns>
        public static ItemFlowRelationshipRevision GetRevisionByRevisionPointId(this BlockEntityWrappers.ItemFlowRelationship wrapper,RiaSession session, long revisionPointId)
        {
            // ArgumentException is thrown here, not ArgumentNullException, so callers must catch
            // the base type to handle null arguments.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Zero marks an unset revision point and is rejected. Other values, negative ones
            // included, are passed on unchecked.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            // The revision point is resolved through the instance's own history, and a null result
            // from that lookup leads to a null return below.
            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The instance history can hold revisions of other subtypes, so a revision is wrapped
            // only when its SubtypeName equals this wrapper's full type name exactly. Renaming or
            // moving the wrapper class without updating this string makes the method return null
            // for every revision.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")
            {
                return new ItemFlowRelationshipRevision(session, rev);
            }

            return null;
        }

        /// <summary>
        /// Gets the revision by start and end date .
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">The start revision date.</param>
        /// <param name="endRevisionTime">The end revision date.</param>
        /// <returns>Empty list if the wrapper has no instance or no revision was found for the given date range </returns>
        public static IList<ItemFlowRelationshipRevision> GetRevisionsByRevisionTime(this BlockEntityWrappers.ItemFlowRelationship wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // An equal start and end time is allowed and asks for the revisions at that single
            // instant. Only a reversed range throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            // The list is created before the instance check so both exits return a non-null list
            // of the same type.
            var revisions = new List<ItemFlowRelationshipRevision>();
            // A wrapper with no backing instance has no history, so an empty list is returned
            // rather than an exception.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Revisions whose SubtypeName differs from the full ItemFlowRelationship type name are
            // skipped, so the result may be shorter than the raw history for the range. The string
            // must track the wrapper's namespace and class name.
            foreach (var currentRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
            {
                revisions.Add(new ItemFlowRelationshipRevision(session, currentRevision));
            }

            return revisions;
        }
    }

    public static class PortNodeRevisionExtension
    {
        /// <summary>
        /// Gets the revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Null if the revision is not of type PortNode</returns>
        public static PortNodeRevision GetRevisionByRevisionPointId(this BlockEntityWrappers.PortNode wrapper,RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // SubtypeName is read through IDiagramElementRevision, the interface that diagram
            // nodes and links expose it on. The string must match the PortNode wrapper's full type
            // name, or no revision is returned.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")
            {
                return new PortNodeRevision(session, rev);
            }

            return null;
        }

        /// <summary>
        /// Gets the revision by start and end date .
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">The start revision date.</param>
        /// <param name="endRevisionTime">The end revision date.</param>
        /// <returns>Empty list if the wrapper has no instance or no revision was found for the given date range </returns>
        public static IList<PortNodeRevision> GetRevisionsByRevisionTime(this BlockEntityWrappers.PortNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            var revisions = new List<PortNodeRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Only revisions whose diagram subtype is PortNode are kept. Other subtypes in the
            // same range are dropped, not reported as errors.
            foreach (var currentRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode"))
            {
                revisions.Add(new PortNodeRevision(session, currentRevision));
            }

            return revisions;
        }
    }

    public static class ItemFlowRelationshipLinkRevisionExtension
    {
        /// <summary>
        /// Gets the revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Null if the revision is not of type ItemFlowRelationshipLink</returns>
        public static ItemFlowRelationshipLinkRevision GetRevisionByRevisionPointId(this BlockEntityWrappers.ItemFlowRelationshipLink wrapper,RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype is read through IDiagramElementRevision, as for the other diagram
            // wrappers. A mismatch with the full ItemFlowRelationshipLink type name yields null,
            // not an exception.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")
            {
                return new ItemFlowRelationshipLinkRevision(session, rev);
            }

            return null;
        }

        /// <summary>
        /// Gets the revision by start and end date .
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">The start revision date.</param>
        /// <param name="endRevisionTime">The end revision date.</param>
        /// <returns>Empty list if the wrapper has no instance or no revision was found for the given date range </returns>
        public static IList<ItemFlowRelationshipLinkRevision> GetRevisionsByRevisionTime(this BlockEntityWrappers.ItemFlowRelationshipLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            var revisions = new List<ItemFlowRelationshipLinkRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Link revisions of another subtype in the range are filtered out. An empty result can
            // mean no revisions, or only revisions of other subtypes.
            foreach (var currentRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
            {
                revisions.Add(new ItemFlowRelationshipLinkRevision(session, currentRevision));
            }

            return revisions;
        }
    }

    public static class PortPartNodeRevisionExtension
    {
        /// <summary>
        /// Gets the revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Null if the revision is not of type PortPartNode</returns>
        public static PortPartNodeRevision GetRevisionByRevisionPointId(this BlockEntityWrappers.PortPartNode wrapper,RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A PortPartNode revision is returned only when its diagram subtype matches this exact
            // type name. Otherwise the caller gets null.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")
            {
                return new PortPartNodeRevision(session, rev);
            }

            return null;
        }

        /// <summary>
        /// Gets the revision by start and end date .
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">The start revision date.</param>
        /// <param name="endRevisionTime">The end revision date.</param>
        /// <returns>Empty list if the wrapper has no instance or no revision was found for the given date range </returns>
        public static IList<PortPartNodeRevision> GetRevisionsByRevisionTime(this BlockEntityWrappers.PortPartNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            var revisions = new List<PortPartNodeRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // The filter keeps only PortPartNode diagram revisions, so other node kinds sharing
            // the instance history are excluded.
            foreach (var currentRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode"))
            {
                revisions.Add(new PortPartNodeRevision(session, currentRevision));
            }

            return revisions;
        }
    }

    public static class PortPartRevisionExtension
    {
        /// <summary>
        /// Gets the revision by revision point identifier.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="revisionPointId">The revision point identifier.</param>
        /// <returns>Null if the revision is not of type PortPart</returns>
        public static PortPartRevision GetRevisionByRevisionPointId(this BlockEntityWrappers.PortPart wrapper,RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }

            var rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // PortPart is a domain element, so SubtypeName is read directly rather than through
            // IDiagramElementRevision. The string must equal the wrapper's full type name.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart")
            {
                return new PortPartRevision(session, rev);
            }

            return null;
        }

        /// <summary>
        /// Gets the revision by start and end date .
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">The session.</param>
        /// <param name="startRevisionTime">The start revision date.</param>
        /// <param name="endRevisionTime">The end revision date.</param>
        /// <returns>Empty list if the wrapper has no instance or no revision was found for the given date range </returns>
        public static IList<PortPartRevision> GetRevisionsByRevisionTime(this BlockEntityWrappers.PortPart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.",
                    "startRevisionTime");
            }

            var revisions = new List<PortPartRevision>();
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Revisions of subtypes other than PortPart are skipped, so the list holds only ones
            // that can be wrapped as PortPartRevision.
            foreach (var currentRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart"))
            {
                revisions.Add(new PortPartRevision(session, currentRevision));
            }

            return revisions;
        }
    }

    /// <summary>
    /// These extensions apply to any IElementRevision. Each one wraps the matching revisions in a
    /// new list built on every call, so callers may change the result freely.
    /// </summary>
    [EntityWrapperExtension(typeof (IElementRevision))]
    public static class BlockEntityWrappersRevisionsElementExt
    {
        #region extension method: FlowPorts :Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision*

        [ExtensionMethodWrapperType(typeof (FlowPortRevision))]
        public static IList<FlowPortRevision> GetFlowPorts(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<FlowPortRevision> list = new List<FlowPortRevision>();
            // OfType drops referencing revisions that are not IDomainElementRevision before the
            // subtype test. Only FlowPort subtypes are wrapped, and with none the result is an
            // empty list.
            foreach (IDomainElementRevision domainEntityRevision_v in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")))
            {
                list.Add(new FlowPortRevision(session, domainEntityRevision_v));
            }
            return list;
        }
        #endregion

        #region extension method: FlowProperties :Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPropertyRevision*

        [ExtensionMethodWrapperType(typeof (FlowPropertyRevision))]
        public static IList<FlowPropertyRevision> GetFlowProperties(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<FlowPropertyRevision> list = new List<FlowPropertyRevision>();
            // Only referencing domain revisions whose subtype is exactly FlowProperty are wrapped.
            // Other referencing elements of the same revision are ignored.
            foreach (IDomainElementRevision domainEntityRevision_v in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")))
            {
                list.Add(new FlowPropertyRevision(session, domainEntityRevision_v));
            }
            return list;
        }
        #endregion

        #region extension method: BlockDiagramRevision :Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision*

        /// <summary>
        /// The Subsets attribute ties this result to the DiagramElements collection: every block
        /// diagram returned is also one of the element's diagram elements.
        /// </summary>
        [Subsets(typeof (IElementRevision), "DiagramElements")]
        [ExtensionMethodWrapperType(typeof (BlockDiagramRevision))]
        public static IList<BlockDiagramRevision> GetBlockDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<BlockDiagramRevision> list = new List<BlockDiagramRevision>();
            // Diagram elements that are not IAbstractDiagramRevision, or whose subtype is not
            // BlockDiagram, are excluded. Diagrams of other kinds with this element as context
            // never appear here.
            foreach (IAbstractDiagramRevision iAbstractDiagramRevision_v in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")))
            {
                list.Add(new BlockDiagramRevision(session, iAbstractDiagramRevision_v));
            }
            return list;
        }
        #endregion
    }
}
