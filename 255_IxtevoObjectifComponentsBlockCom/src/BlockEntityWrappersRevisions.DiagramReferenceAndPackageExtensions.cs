/*
 * Converts untyped revision records from the entity layer into typed block-component revision
 * wrappers. Every method builds a full type name (namespace, a dot, then the type name), keeps
 * only the records whose SubtypeName equals it exactly, and wraps each match together with the
 * session in the matching revision class. The first two classes start from a live reference
 * wrapper and ask its underlying instance for revisions, either by revision point or by time
 * range. The third class starts from a package revision and picks typed children out of one of its
 * collections. Each list result is a new list built on every call.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// Typed revision lookups for a live BlockDiagramReference wrapper. Both methods read the
    /// wrapper's Instance and turn the matching dependency revisions into
    /// BlockDiagramReferenceRevision objects bound to the given session.
    /// </summary>
    public static class BlockDiagramReferenceRevisionExtension
    {
        /// <summary>
        /// Gets a BlockDiagramReference revision by the given revision point id.
        /// </summary>
        /// <param name="wrapper">BlockDiagramReference wrapper which you want to get the revision.</param>
        /// <param name="session">RiaSession object to get the DomainRepository.</param>
        /// <param name="revisionPointId">Revision point id of the requested revision.</param>
        /// <returns>The revision if any, otherwise null.</returns>
        public static BlockDiagramReferenceRevision GetRevisionByRevisionPointId(this BlockDiagramReference wrapper, RiaSession session, long revisionPointId)
        {
            // Validation runs before any repository access, so a bad argument fails fast with
            // ArgumentException rather than a later NullReferenceException. Both null checks throw
            // ArgumentException, not ArgumentNullException.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero is treated as "not set". Only zero is rejected, so a negative id passes this
            // check and goes on to the lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            // The lookup goes through the static extension class by name and gets wrapper.Instance
            // as its source. This method does not check Instance for null itself, while the
            // time-range method below returns an empty list in that case.
            IDomainDependencyRevision revision = IDomainDependencyRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);

            // The expected subtype is the wrapper type's namespace and name joined by a dot. The
            // comparison below is an exact, case-sensitive string match, so renaming or moving
            // BlockDiagramReference changes which stored revisions match.
            string identityName = string.Format("{0}.{1}", typeof(BlockDiagramReference).Namespace, typeof(BlockDiagramReference).Name);
            // The revision point may belong to a dependency of some other subtype. In that case
            // the method returns null instead of wrapping it in the wrong class, so a null result
            // means either "no revision" or "not this subtype".
            if (revision != null && revision.SubtypeName == identityName)
            {
                return new BlockDiagramReferenceRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        /// Gets the BlockDiagramReference revisions by the given revision time range.
        /// </summary>
        /// <param name="wrapper">BlockDiagramReference wrapper which you want to get the revision.</param>
        /// <param name="session">RiaSession object to get the DomainRepository.</param>
        /// <param name="startRevisionTime">Start of the revision time range.</param>
        /// <param name="endRevisionTime">End of the revision time range.</param>
        /// <returns>A list of BlockDiagramReference revisions.</returns>
        public static IList<BlockDiagramReferenceRevision> GetRevisionsByRevisionTime(this BlockDiagramReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Same argument rules as the point-id lookup, except that the range check replaces the
            // id check.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Only a reversed range is rejected. Equal start and end times are accepted, so a
            // zero-length range is still passed on to the query.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            // The list is created before the Instance check so that a wrapper with no backing
            // instance gets an empty list back rather than null.
            IList<BlockDiagramReferenceRevision> wrapRevisions = new List<BlockDiagramReferenceRevision>();

            // A wrapper without an instance has no revision history to query. Returning early also
            // keeps the GetRevisionsByRevisionTime call below from running on a null receiver.
            if (wrapper.Instance == null)
            {
                return wrapRevisions;
            }

            string identityName = string.Format("{0}.{1}", typeof(BlockDiagramReference).Namespace, typeof(BlockDiagramReference).Name);
            // Where is deferred, so the filter runs while the foreach walks the results. Revisions
            // of other dependency subtypes in the same time range are dropped rather than wrapped.
            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == identityName);
            // Results are added in the order the underlying query yields them. No sorting or
            // de-duplication is done here.
            foreach (IDomainDependencyRevision revision in revisions)
            {
                wrapRevisions.Add(new BlockDiagramReferenceRevision(session, revision));
            }

            return wrapRevisions;
        }
    }

    /// <summary>
    /// Twin of the class above for InternalBlockDiagramReference. The checks, the subtype match and
    /// the null or empty results work the same way; only the type used for the name and the wrapper
    /// class differ.
    /// </summary>
    public static class InternalBlockDiagramReferenceRevisionExtension
    {
        /// <summary>
        /// Gets a InternalBlockDiagramReference revision by the given revision point id.
        /// </summary>
        /// <param name="wrapper">InternalBlockDiagramReference wrapper which you want to get the revision.</param>
        /// <param name="session">RiaSession object to get the DomainRepository.</param>
        /// <param name="revisionPointId">Revision point id of the requested revision.</param>
        /// <returns>The revision if any, otherwise null.</returns>
        public static InternalBlockDiagramReferenceRevision GetRevisionByRevisionPointId(this InternalBlockDiagramReference wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Zero counts as "not set", just as in the BlockDiagramReference lookup. Negative ids
            // are not rejected here.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            IDomainDependencyRevision revision = IDomainDependencyRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);

            // Uses InternalBlockDiagramReference's own namespace and name, so a revision stored as
            // a plain BlockDiagramReference never matches here, and the reverse also holds.
            string identityName = string.Format("{0}.{1}", typeof(InternalBlockDiagramReference).Namespace, typeof(InternalBlockDiagramReference).Name);
            if (revision != null && revision.SubtypeName == identityName)
            {
                return new InternalBlockDiagramReferenceRevision(session, revision);
            }
            return null;
        }

        /// <summary>
        /// Gets the InternalBlockDiagramReference revisions by the given revision time range.
        /// </summary>
        /// <param name="wrapper">InternalBlockDiagramReference wrapper which you want to get the revision.</param>
        /// <param name="session">RiaSession object to get the DomainRepository.</param>
        /// <param name="startRevisionTime">Start of the revision time range.</param>
        /// <param name="endRevisionTime">End of the revision time range.</param>
        /// <returns>A list of InternalBlockDiagramReference revisions.</returns>
        public static IList<InternalBlockDiagramReferenceRevision> GetRevisionsByRevisionTime(this InternalBlockDiagramReference wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal times pass; only a start after the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<InternalBlockDiagramReferenceRevision> wrapRevisions = new List<InternalBlockDiagramReferenceRevision>();

            // Returns an empty list, not null, when the wrapper has no backing instance.
            if (wrapper.Instance == null)
            {
                return wrapRevisions;
            }

            string identityName = string.Format("{0}.{1}", typeof(InternalBlockDiagramReference).Namespace, typeof(InternalBlockDiagramReference).Name);
            var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                .Where(el => el.SubtypeName == identityName);
            foreach (IDomainDependencyRevision revision in revisions)
            {
                wrapRevisions.Add(new InternalBlockDiagramReferenceRevision(session, revision));
            }

            return wrapRevisions;
        }
    }

    /// <summary>
    /// Marks the class as holding wrapper extensions for IPackageRevision. On each method,
    /// ExtensionMethodWrapperType names the revision class the method returns, and Subsets names
    /// the IElementRevision collection it reads. Keep that string in step with the property the
    /// body actually enumerates. None of these methods checks iPackageRevision or session for null:
    /// a null package throws when its collection is read, and a null session is simply passed into
    /// each wrapper.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtensionAttribute(typeof(IPackageRevision))]
    public static class BlockEntityWrappersRevisionsPackageExt
    {
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockDiagramRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "ChildDiagramElements")]
        public static IList<BlockDiagramRevision> GetBlockDiagrams(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockDiagramRevision> wrapRevisions = new List<BlockDiagramRevision>();
            // ChildDiagramElements is narrowed with OfType, which skips null entries and any
            // element that is not an IAbstractDiagramRevision before SubtypeName is read.
            IEnumerable<IAbstractDiagramRevision> attribute = iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>();
            string identityName = string.Format("{0}.{1}", typeof(BlockDiagram).Namespace, typeof(BlockDiagram).Name);
            // Example: among child diagrams whose SubtypeName equals the BlockDiagram full name or
            // some other diagram type's name, only those equal to BlockDiagram's full name are
            // wrapped. Every other diagram kind in the package is left out.
            foreach (IAbstractDiagramRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockDiagramRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<BlockRevision> GetBlocks(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockRevision> wrapRevisions = new List<BlockRevision>();
            // DomainElements is already typed as IDomainElementRevision, so no OfType step is
            // used. The following domain-element getters read this same collection and differ only
            // in the type name they match.
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            string identityName = string.Format("{0}.{1}", typeof(Block).Namespace, typeof(Block).Name);
            // Each domain element has one SubtypeName, so it can match at most one of the Block,
            // BlockInterface, Unit, QuantityKind, BlockValueType, FlowSpecification and Signal
            // getters.
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockInterfaceRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<BlockInterfaceRevision> GetBlockInterfaces(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockInterfaceRevision> wrapRevisions = new List<BlockInterfaceRevision>();
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            // Matches BlockInterface's full name, so plain blocks in the same DomainElements
            // collection are excluded here and only appear through GetBlocks.
            string identityName = string.Format("{0}.{1}", typeof(BlockInterface).Namespace, typeof(BlockInterface).Name);
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockInterfaceRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(UnitRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<UnitRevision> GetUnits(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<UnitRevision> wrapRevisions = new List<UnitRevision>();
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            // Unit revisions come from the same DomainElements collection as blocks; only the
            // subtype string tells them apart.
            string identityName = string.Format("{0}.{1}", typeof(Unit).Namespace, typeof(Unit).Name);
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new UnitRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(QuantityKindRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<QuantityKindRevision> GetQuantityKinds(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<QuantityKindRevision> wrapRevisions = new List<QuantityKindRevision>();
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            string identityName = string.Format("{0}.{1}", typeof(QuantityKind).Namespace, typeof(QuantityKind).Name);
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new QuantityKindRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockValueTypeRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<BlockValueTypeRevision> GetValueTypes(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockValueTypeRevision> wrapRevisions = new List<BlockValueTypeRevision>();
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            // The name is taken from BlockValueType while the method is called GetValueTypes. The
            // match relies on the type's name, not on the method's.
            string identityName = string.Format("{0}.{1}", typeof(BlockValueType).Namespace, typeof(BlockValueType).Name);
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockValueTypeRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(FlowSpecificationRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<FlowSpecificationRevision> GetFlowSpecifications(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<FlowSpecificationRevision> wrapRevisions = new List<FlowSpecificationRevision>();
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            // FlowSpecification elements are picked from DomainElements by their full type name,
            // just like the getters above.
            string identityName = string.Format("{0}.{1}", typeof(FlowSpecification).Namespace, typeof(FlowSpecification).Name);
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new FlowSpecificationRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(SignalRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<SignalRevision> GetSignals(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<SignalRevision> wrapRevisions = new List<SignalRevision>();
            IEnumerable<IDomainElementRevision> attribute = iPackageRevision.DomainElements;
            // Signal revisions are selected the same way. An element whose SubtypeName is null
            // matches none of these getters.
            string identityName = string.Format("{0}.{1}", typeof(Signal).Namespace, typeof(Signal).Name);
            foreach (IDomainElementRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new SignalRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockDiagramReferenceRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Dependencies")]
        public static IList<BlockDiagramReferenceRevision> GetChildBlockDiagramReferences(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockDiagramReferenceRevision> wrapRevisions = new List<BlockDiagramReferenceRevision>();
            // Reads the package's Dependencies collection, keeping only IDomainDependencyRevision
            // entries. GetBlockDiagramReferences below returns the same wrapper type but reads
            // Servers, so the two methods can return different sets of references.
            IEnumerable<IDomainDependencyRevision> attribute = iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>();
            string identityName = string.Format("{0}.{1}", typeof(BlockDiagramReference).Namespace, typeof(BlockDiagramReference).Name);
            // Only BlockDiagramReference dependencies are kept. Internal block diagram references
            // found in Dependencies are left for GetChildInternalBlockDiagramReferences.
            foreach (IDomainDependencyRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockDiagramReferenceRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(InternalBlockDiagramReferenceRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Dependencies")]
        public static IList<InternalBlockDiagramReferenceRevision> GetChildInternalBlockDiagramReferences(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<InternalBlockDiagramReferenceRevision> wrapRevisions = new List<InternalBlockDiagramReferenceRevision>();
            // Same Dependencies source as GetChildBlockDiagramReferences, filtered on the internal
            // reference type name instead.
            IEnumerable<IDomainDependencyRevision> attribute = iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>();
            string identityName = string.Format("{0}.{1}", typeof(InternalBlockDiagramReference).Namespace, typeof(InternalBlockDiagramReference).Name);
            foreach (IDomainDependencyRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new InternalBlockDiagramReferenceRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockDiagramReferenceRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Servers")]
        public static IList<BlockDiagramReferenceRevision> GetBlockDiagramReferences(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockDiagramReferenceRevision> wrapRevisions = new List<BlockDiagramReferenceRevision>();
            // Servers is the source here, not Dependencies. OfType drops nulls and any entry that
            // is not a dependency revision before the subtype check.
            IEnumerable<IDomainDependencyRevision> attribute = iPackageRevision.Servers.OfType<IDomainDependencyRevision>();
            string identityName = string.Format("{0}.{1}", typeof(BlockDiagramReference).Namespace, typeof(BlockDiagramReference).Name);
            foreach (IDomainDependencyRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockDiagramReferenceRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(InternalBlockDiagramReferenceRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Servers")]
        public static IList<InternalBlockDiagramReferenceRevision> GetInternalBlockDiagramReferences(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<InternalBlockDiagramReferenceRevision> wrapRevisions = new List<InternalBlockDiagramReferenceRevision>();
            // Reads Servers with the internal reference type name, pairing with
            // GetChildInternalBlockDiagramReferences, which reads Dependencies.
            IEnumerable<IDomainDependencyRevision> attribute = iPackageRevision.Servers.OfType<IDomainDependencyRevision>();
            string identityName = string.Format("{0}.{1}", typeof(InternalBlockDiagramReference).Namespace, typeof(InternalBlockDiagramReference).Name);
            foreach (IDomainDependencyRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new InternalBlockDiagramReferenceRevision(session, revision));
            }

            return wrapRevisions;
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(BlockDiagramLaneRevision))]
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<BlockDiagramLaneRevision> GetBlockDiagramLanes(this IPackageRevision iPackageRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BlockDiagramLaneRevision> wrapRevisions = new List<BlockDiagramLaneRevision>();
            // Uses DiagramElements, not the ChildDiagramElements collection read by
            // GetBlockDiagrams. Entries that are not IAbstractDiagramLaneRevision are removed
            // before the BlockDiagramLane name is compared.
            IEnumerable<IAbstractDiagramLaneRevision> attribute = iPackageRevision.DiagramElements.OfType<IAbstractDiagramLaneRevision>();
            string identityName = string.Format("{0}.{1}", typeof(BlockDiagramLane).Namespace, typeof(BlockDiagramLane).Name);
            foreach (IAbstractDiagramLaneRevision revision in attribute.Where(p => p.SubtypeName == identityName))
            {
                wrapRevisions.Add(new BlockDiagramLaneRevision(session, revision));
            }

            return wrapRevisions;
        }
    }
}
