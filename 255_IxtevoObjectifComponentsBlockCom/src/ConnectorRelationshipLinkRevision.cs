/*
 * Presents one diagram edge revision, an IAbstractDiagramEdgeRevision, as a read-only, strongly
 * typed connector link view. The class holds that revision together with the RiaSession it came
 * from. Simple members such as Id, Version, Name, StereoType and AllProperties read straight
 * through to the revision. Each navigation getter takes one related element (SemanticElement,
 * Parent, Source or Target) and casts it to the expected revision interface. If the cast fails, it
 * asks EntityService.QueryEntity using the element's Id and ContextRevisionPointId, then builds a
 * new typed wrapper only when SubtypeName exactly matches a fixed full type name, and otherwise
 * returns null.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// These two attributes tie this class to the edge revision interface it wraps and to the
    /// ConnectorRelationshipLink wrapper it is a revision of.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision))]
    [RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink))]
    public class ConnectorRelationshipLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Set only by the constructor and never null afterwards; every navigation getter uses it
        /// for the fallback query and passes it to each wrapper it creates.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Only the constructor assigns this, and it rejects null, so every member can read it once
        /// an object exists.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision Instance { get; private set; }
        /// <summary>
        /// Returns 0 only when Instance is null, which the constructor rules out, so in practice
        /// this is always Instance.Id.
        /// </summary>
        [RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public Int64 Id { get { return Instance == null ? 0 : Instance.Id; } }
        /// <summary>
        /// Follows the same rule as Id: 0 for a missing instance, otherwise the wrapped revision's
        /// Version.
        /// </summary>
        [RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public Int64 Version { get { return Instance == null ? 0 : Instance.Version; } }

        /// <summary>
        /// Returns the wrapped revision, not this wrapper, so a caller casting the result must cast
        /// to the revision interface.
        /// </summary>
        public override object GetInstance() { return this.Instance; }
        /// <summary>
        /// Unlike Id and Version, this reads Instance with no null check; it relies on the
        /// constructor having refused a null instance.
        /// </summary>
        [RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }
        /// <summary>
        /// The value is the wrapped revision's StereoType, passed through unchanged, including
        /// null.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        /// <summary>
        /// Hands out the instance's own collection; being a ReadOnlyCollection, callers cannot add
        /// or remove items through it.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// Both arguments are required. SubtypeName is not checked here, so any edge revision can
        /// be wrapped, and a mismatched subtype only shows up as null navigation results.
        /// </summary>
        public ConnectorRelationshipLinkRevision(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision instance)
        {
            // Both checks run before any assignment, so a failed call never leaves a
            // half-initialised object; the exception carries the parameter name.
            if (session == null) { throw new System.ArgumentNullException("session"); }
            if (instance == null) { throw new System.ArgumentNullException("instance"); }
            RiaSession = session;
            Instance = instance;
        }


        /// <summary>
        /// Resolves the edge's semantic element as a ConnectorRelationshipRevision. It yields null
        /// when there is no semantic element, when the query finds nothing, or when the subtype
        /// differs. Each read builds a new wrapper, so two reads are equal in value but never the
        /// same reference.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision ConnectorRelationship
        {
            get 
            {
                // The null-conditional guards Instance, and the check on the next line covers an
                // edge with no semantic element, returning null without querying.
                var elem = Instance?.SemanticElement; 
                if (elem == null) { return null; }
                // Using 'as' gives null instead of throwing when the element does not implement
                // IDomainDependencyRevision; that null is what triggers the session query below.
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                // String == is an ordinal, case-sensitive whole-string match. For example, a
                // dependency whose SubtypeName is the ConnectorRelationship name with different
                // casing yields null rather than a wrapper.
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Resolves the edge's Parent the same way, but as a diagram. Only a parent whose subtype
        /// is exactly the InternalBlockDiagram name is wrapped; any other parent gives null.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision InternalBlockDiagram
        {
            get 
            {
                var elem = Instance?.Parent; 
                if (elem == null) { return null; }
                // The cast target here is IAbstractDiagramRevision, so the fallback query is typed
                // to diagrams as well.
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                // Only here is the InternalBlockDiagramRevision built, sharing this object's
                // session.
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// First of five typed views of the Source endpoint. The five subtype strings all differ,
        /// so for a given source at most one of them is non-null and the rest return null.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision SourceFlowPortNode
        {
            get 
            {
                // Source is read again on every call, and a failed cast runs a fresh query each
                // time. Reading several Source getters in turn repeats that lookup once per
                // getter.
                var elem = Instance?.Source; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                // The match is on the whole string, not a prefix. A source whose SubtypeName is
                // the FlowPortPartNode name does not equal the FlowPortNode name, so this returns
                // null and SourceFlowPortPartNode returns the wrapper.
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Same resolution as SourceFlowPortNode, but it accepts only the FlowPortPartNode subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision SourceFlowPortPartNode
        {
            get 
            {
                var elem = Instance?.Source; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Same resolution on Source, but it accepts only the StandardPortNode subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision SourceStandardPortNode
        {
            get 
            {
                var elem = Instance?.Source; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Same resolution on Source, but it accepts only the StandardPortPartNode subtype; a
        /// StandardPortNode source returns null here.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision SourceStandardPortPartNode
        {
            get 
            {
                var elem = Instance?.Source; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Same resolution on Source, but it accepts only the PartNode subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision SourcePartNode
        {
            get 
            {
                var elem = Instance?.Source; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision(RiaSession, obj) : null;
            }
        }


        /// <summary>
        /// Mirrors SourceFlowPortNode for the Target endpoint. Source and Target resolve
        /// independently, so one edge can, for example, have a non-null SourcePartNode and a
        /// non-null TargetFlowPortNode.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision TargetFlowPortNode
        {
            get 
            {
                // Target is re-read on each call, and when the cast fails the query uses the
                // target's own Id and ContextRevisionPointId.
                var elem = Instance?.Target; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Target counterpart of SourceFlowPortPartNode; it matches only the FlowPortPartNode
        /// subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision TargetFlowPortPartNode
        {
            get 
            {
                var elem = Instance?.Target; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Target counterpart of SourceStandardPortNode; it matches only the StandardPortNode
        /// subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision TargetStandardPortNode
        {
            get 
            {
                var elem = Instance?.Target; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Target counterpart of SourceStandardPortPartNode; it matches only the
        /// StandardPortPartNode subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision TargetStandardPortPartNode
        {
            get 
            {
                var elem = Instance?.Target; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision(RiaSession, obj) : null;
            }
        }

        /// <summary>
        /// Target counterpart of SourcePartNode; it matches only the PartNode subtype.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision TargetPartNode
        {
            get 
            {
                var elem = Instance?.Target; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision(RiaSession, obj) : null;
            }
        }


        /// <summary>
        /// A sixth Source view, for the ReferenceNode subtype. Its string differs from the other
        /// five, so it still holds that at most one Source getter is non-null for a given endpoint.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision SourceReferenceNode
        {
            get 
            {
                var elem = Instance?.Source; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision(RiaSession, obj) : null;
            }
        }


        /// <summary>
        /// Target counterpart of SourceReferenceNode. Together with the other five Target getters,
        /// at most one of them returns a wrapper for any one target.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision TargetReferenceNode
        {
            get 
            {
                var elem = Instance?.Target; 
                if (elem == null) { return null; }
                var obj = elem as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                // resolve by query from session service
                if (obj == null) { obj = RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId); }
                return obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode" ? new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision(RiaSession, obj) : null;
            }
        }
    }
}
#pragma warning restore 1591
