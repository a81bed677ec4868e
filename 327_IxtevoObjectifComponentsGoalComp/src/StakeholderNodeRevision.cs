/*
 * Wraps one revision of a diagram node as a view of a stakeholder shape, exposing its semantic
 * element, its owning diagram and the link edges attached to it. The constructor requires a
 * session and a node revision, and every navigation getter recomputes its answer on each access.
 * Single-valued members resolve a related node to a revision, either directly or through
 * EntityService using the node's Id and revision point, and wrap it only when its subtype name
 * matches. List members filter one of the node's simple edge collections by exact subtype name and
 * wrap each match in a new object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode))]
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    public class StakeholderNodeRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed to every wrapper created here and to each EntityService lookup, so related
        /// revisions stay in this session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned only in the constructor, which rejects null. Name, StereoType and AllProperties
        /// read it without a null check.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id => Instance == null ? 0 : Instance.Id;

        [DomainElementInstanceProperty]
        public long Version => Instance == null ? 0 : Instance.Version;

        /// <summary>
        /// Gives framework code the underlying node revision rather than this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType => Instance.StereoType;
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties => Instance.AllProperties;
        /// <summary>
        /// A null session or a null instance throws ArgumentNullException before either property is
        /// assigned.
        /// </summary>
        public StakeholderNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            RiaSession = session;
            Instance = instance;
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision Stakeholder
        {
            get {
                // SemanticElement is reached only when the instance is a diagram element revision.
                // Otherwise, or when it has no semantic element, the result is null.
                var node = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (node == null)
                {
                    return null;
                }
                // Uses the node directly if it already is a domain element revision. Otherwise it
                // queries by Id and ContextRevisionPointId in this session.
                var entity = node as IDomainElementRevision;
                if (entity == null)
                {
                    entity = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // Returns a wrapper only for the Stakeholder subtype. A failed lookup or any other
                // subtype returns null.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
                {
                    return new StakeholderRevision(RiaSession, entity);
                }
                return null;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual GoalDiagramRevision GoalDiagram
        {
            get {
                // The owner is the diagram element's Parent. A missing parent, or an instance that
                // is not a diagram element revision, returns null.
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)?.Parent;
                if (node == null)
                {
                    return null;
                }
                // This lookup targets diagram revisions rather than domain elements, so a parent
                // that is neither already a diagram revision nor found by the query leaves entity
                // null.
                var entity = node as IAbstractDiagramRevision;
                if (entity == null)
                {
                    entity = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // Only a parent whose subtype is exactly the GoalDiagram wrapper name is wrapped.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    return new GoalDiagramRevision(RiaSession, entity);
                }
                return null;
            }
        }

        public virtual IList<GoalOwnsLinkRevision> IncomingGoalOwnsLinks
        {
            get
            {
                // Each read returns a new list, and changing it has no effect on the node. A null
                // instance gives an empty list.
                IList<GoalOwnsLinkRevision> result = new List<GoalOwnsLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Edges come from OutgoingSimpleEdges, and only those whose SubtypeName equals the
                // GoalOwnsLink wrapper name are kept.
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision element in Instance.OutgoingSimpleEdges.Where((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink"))
                {
                    result.Add(new GoalOwnsLinkRevision(RiaSession, element));
                }
                return result;
            }
        }

        public virtual IList<StakeholderReqInterestLinkRevision> StakeholderReqInterestLinks
        {
            get
            {
                // Same pattern as the list above, reading OutgoingSimpleEdges and keeping only
                // StakeholderReqInterestLink edges, each wrapped anew per read.
                IList<StakeholderReqInterestLinkRevision> result = new List<StakeholderReqInterestLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision element in Instance.OutgoingSimpleEdges.Where((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink"))
                {
                    result.Add(new StakeholderReqInterestLinkRevision(RiaSession, element));
                }
                return result;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            // Typed as the base wrapper interface, because the concrete wrapper is built by
            // EntityService.GetWrapperInstance from a type-name string. This class therefore names
            // the requirement wrapper only as text.
            get {
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)?.Parent;
                if (node == null)
                {
                    return null;
                }
                // Unlike GoalDiagram, the parent is resolved as a diagram element revision, taken
                // directly when possible and otherwise fetched by Id and revision point.
                IDiagramElementRevision entity = null;
                var elemRev = node as IDiagramElementRevision;
                if (elemRev != null)
                {
                    entity = elemRev;
                }
                else
                {
                    entity = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // The null-conditional makes a failed lookup compare unequal to the subtype name,
                // so the property returns null rather than throwing.
                if (entity?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", entity);
                }
                return null;
            }
        }

        public virtual IList<StakeholderCorrelationLinkRevision> IncomingStakeholderCorrelationLinks
        {
            get
            {
                // Builds its list from OutgoingSimpleEdges, keeping only
                // StakeholderCorrelationLink edges. A null instance gives an empty list.
                IList<StakeholderCorrelationLinkRevision> result = new List<StakeholderCorrelationLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision element in Instance.OutgoingSimpleEdges.Where((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink"))
                {
                    result.Add(new StakeholderCorrelationLinkRevision(RiaSession, element));
                }
                return result;
            }
        }

        public virtual IList<StakeholderCorrelationLinkRevision> OutgoingStakeholderCorrelationLinks
        {
            get
            {
                // Builds its list from IncomingSimpleEdges with the same subtype filter. An edge
                // appears here only if it is in that collection.
                IList<StakeholderCorrelationLinkRevision> result = new List<StakeholderCorrelationLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision element in Instance.IncomingSimpleEdges.Where((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink"))
                {
                    result.Add(new StakeholderCorrelationLinkRevision(RiaSession, element));
                }
                return result;
            }
        }

    }
}
