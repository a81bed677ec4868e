/*
 * Presents one revision of a class-diagram node as a read-only view over a session and an
 * IAbstractDiagramNodeRevision, both supplied to the constructor. Scalar members pass straight
 * through to that revision. The Class and ClassDiagram members resolve related elements, querying
 * EntityService through the stored session when an object lacks the needed interface. The
 * edge-list members take the node's joined, forked, outgoing or incoming edges, keep those whose
 * SubtypeName equals one exact type name, and wrap each match in a new revision wrapper sharing
 * the same session. Nothing is cached, so each property read repeats this work.
 */
#pragma warning disable CS1591

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System.Collections.ObjectModel;
    
    
    /// <summary>
    /// Marks this class as the revision wrapper for ClassNode, with IAbstractDiagramNodeRevision as
    /// its underlying revision interface.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(ClassNode))]
    public class ClassNodeRevision : AbstractDomainEntityWrapperRevision
    {
        
        /// <summary>
        /// Every wrapper and query created here gets this session, so resolved entities stay in the
        /// same session as this node.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// Set only by the constructor, which rejects null, so it is non-null for any instance
        /// built through that constructor.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }
        
        [DomainElementInstancePropertyAttribute()]
        public long Id
        {
            get
            {
                // Falls back to 0 instead of throwing when there is no underlying revision;
                // Version below does the same.
                if ((Instance != null))
                {
                    return Instance.Id;
                }
                return 0;
            }
        }
        
        [DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Returns the wrapped revision itself, not a copy, for callers that handle the wrapper
        /// through the base type.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        
        /// <summary>
        /// Unlike Id and Version, this and the next two members read Instance without a null check
        /// and depend on the constructor's guarantee.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public string Name
        {
            get
            {
                return this.Instance.Name;
            }
        }
        
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }
        
        /// <summary>
        /// Returns whatever collection the underlying revision exposes, typed as read-only.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Both arguments are checked before either is stored, so a failed call leaves no partly
        /// initialised wrapper.
        /// </summary>
        public ClassNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if ((session == null))
            {
                throw new ArgumentNullException("session");
            }
            if ((instance == null))
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Resolves the node's semantic element as a class revision: null if the node has none, the
        /// element itself if it already implements IClassRevision, otherwise a session query by the
        /// element's identity.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement")]
        public virtual IClassRevision Class
        {
            get
            {
                // The cast is a hard cast, so an Instance that does not implement
                // IDiagramElementRevision throws InvalidCastException; the null-conditional only
                // handles a null Instance.
                IElementRevision tempIElementRevision = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
                if ((tempIElementRevision == null))
                {
                    return null;
                }
                // Avoids a query when the semantic element already has the class-revision
                // interface.
                IClassRevision result = tempIElementRevision as IClassRevision;
                if ((result != null))
                {
                    return result;
                }
                // The element's Id and ContextRevisionPointId pin one revision: an element with Id
                // 42 at revision point 7 is queried as (session, 42, 7); the result may itself be
                // null.
                return EntityService.QueryEntity<IClassRevision>(this.RiaSession, tempIElementRevision.Id, tempIElementRevision.ContextRevisionPointId);
            }
        }


        /// <summary>
        /// Returns the owning diagram only when it is a class diagram; any other parent kind, or no
        /// parent, yields null.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual ClassDiagramRevision ClassDiagram
        {
            get
            {
                // Same hard cast as in Class, so an Instance without the IDiagramElementRevision
                // interface throws here as well.
                IElementRevision p = ((IDiagramElementRevision)this.Instance)?.Parent;
                if (p == null)
                {
                    return null;
                }
                // A parent that is already a diagram revision is used as is; otherwise it is
                // looked up by Id and revision point.
                IAbstractDiagramRevision dR = p as IAbstractDiagramRevision;
                if (dR == null)
                {
                    dR = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
                }
                // The subtype name is matched with ordinal, case-sensitive string equality, so a
                // diagram of a different subtype is not wrapped; each read returns a new
                // ClassDiagramRevision.
                if (dR != null && dR.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    return new ClassDiagramRevision(this.RiaSession, dR);
                }
                return null;
            }
        }

        /// <summary>
        /// Aggregation links attached to this node through its joined edges; OutgoingClassAggrLinks
        /// and IncomingClassAggrLinks produce the same wrapper type from the simple-edge
        /// collections.
        /// </summary>
        public virtual IList<ClassAggregationLinkRevision> JoinedAggregationLinks
        {
            get
            {
                // Each read builds a fresh list, so adding to or removing from it does not change
                // the node's edges.
                IList<ClassAggregationLinkRevision> result = new List<ClassAggregationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                // OfType first drops joined edges that are not IAbstractDiagramEdgeRevision, and
                // also drops null entries, before the subtype name is compared.
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.JoinedEdges.OfType<IAbstractDiagramEdgeRevision>()
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
                {
                    result.Add(new ClassAggregationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassGeneralisationLinkRevision> JoinedClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationLinkRevision> result = new List<ClassGeneralisationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.JoinedEdges.OfType<IAbstractDiagramEdgeRevision>()
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                {
                    result.Add(new ClassGeneralisationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        /// <summary>
        /// Uses forked edges and produces unique-part wrappers rather than link wrappers;
        /// ForkedClassGenLinks follows the same pattern for generalisation parts.
        /// </summary>
        public virtual IList<ClassAggregationUniquePartRevision> ForkedAggregationLinks
        {
            get
            {
                IList<ClassAggregationUniquePartRevision> result = new List<ClassAggregationUniquePartRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                // Forked edges are first narrowed to IAbstractUniqueEdgePartRevision, so other
                // edge kinds are skipped rather than causing a cast failure.
                foreach (IAbstractUniqueEdgePartRevision p in this.Instance.ForkedEdges.OfType<IAbstractUniqueEdgePartRevision>()
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart"))
                {
                    result.Add(new ClassAggregationUniquePartRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassGeneralisationUniquePartRevision> ForkedClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationUniquePartRevision> result = new List<ClassGeneralisationUniquePartRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractUniqueEdgePartRevision p in this.Instance.ForkedEdges.OfType<IAbstractUniqueEdgePartRevision>()
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart"))
                {
                    result.Add(new ClassGeneralisationUniquePartRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        /// <summary>
        /// The Outgoing and Incoming members differ only in source collection and subtype name;
        /// each keeps the order of the source collection.
        /// </summary>
        public virtual IList<ClassAssociationLinkRevision> OutgoingClassAssociationLinks
        {
            get
            {
                IList<ClassAssociationLinkRevision> result = new List<ClassAssociationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                // Outgoing simple edges are filtered by subtype name without an OfType step; given
                // edges of subtypes ClassAssociationLink, ClassAggregationLink and
                // ClassAssociationLink, this yields two wrappers in that order, and
                // OutgoingClassAggrLinks yields one.
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.OutgoingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))

                {
                    result.Add(new ClassAssociationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        /// <summary>
        /// Matches the same subtype name as JoinedAggregationLinks but over outgoing simple edges
        /// only.
        /// </summary>
        public virtual IList<ClassAggregationLinkRevision> OutgoingClassAggrLinks
        {
            get
            {
                IList<ClassAggregationLinkRevision> result = new List<ClassAggregationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.OutgoingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))

                {
                    result.Add(new ClassAggregationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassGeneralisationLinkRevision> OutgoingClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationLinkRevision> result = new List<ClassGeneralisationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.OutgoingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))

                {
                    result.Add(new ClassGeneralisationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassDependsRelationshipLinkRevision> OutgoingDependsLinks
        {
            get
            {
                IList<ClassDependsRelationshipLinkRevision> result = new List<ClassDependsRelationshipLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.OutgoingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))

                {
                    result.Add(new ClassDependsRelationshipLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassExtendsRelationshipLinkRevision> OutgoingClassExtendsRelLinks
        {
            get
            {
                IList<ClassExtendsRelationshipLinkRevision> result = new List<ClassExtendsRelationshipLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.OutgoingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))

                {
                    result.Add(new ClassExtendsRelationshipLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        /// <summary>
        /// Same as the matching Outgoing member but over the edges that end at this node.
        /// </summary>
        public virtual IList<ClassAssociationLinkRevision> IncomingClassAssociationLinks
        {
            get
            {
                IList<ClassAssociationLinkRevision> result = new List<ClassAssociationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                // One edge is counted only in the Incoming or Outgoing list whose source
                // collection contains it, and each match gets its own new wrapper.
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.IncomingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))
                {
                    result.Add(new ClassAssociationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassAggregationLinkRevision> IncomingClassAggrLinks
        {
            get
            {
                IList<ClassAggregationLinkRevision> result = new List<ClassAggregationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.IncomingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
                {
                    result.Add(new ClassAggregationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassGeneralisationLinkRevision> IncomingClassGenLinks
        {
            get
            {
                IList<ClassGeneralisationLinkRevision> result = new List<ClassGeneralisationLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.IncomingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                {
                    result.Add(new ClassGeneralisationLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        public virtual IList<ClassDependsRelationshipLinkRevision> IncomingDependsLinks
        {
            get
            {
                IList<ClassDependsRelationshipLinkRevision> result = new List<ClassDependsRelationshipLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.IncomingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink"))
                {
                    result.Add(new ClassDependsRelationshipLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        /// <summary>
        /// Wraps incoming simple edges whose subtype is the extends relationship link as
        /// ClassExtendsRelationshipLinkRevision.
        /// </summary>
        public virtual IList<ClassExtendsRelationshipLinkRevision> IncomingClassExtendsRelLinks
        {
            get
            {
                IList<ClassExtendsRelationshipLinkRevision> result = new List<ClassExtendsRelationshipLinkRevision>();
                if ((this.Instance == null))
                {
                    return result;
                }
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.IncomingSimpleEdges
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassExtendsRelationshipLink"))
                {
                    result.Add(new ClassExtendsRelationshipLinkRevision(this.RiaSession, p));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns wrappers typed only as IDomainEntityWrapper because the concrete wrapper type is
        /// given by name to EntityService rather than referenced here.
        /// </summary>
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> IncomingSatisfiesReqLinks
        {
            get
            {
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> result = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                // Reads the node's outgoing simple edges; this yields null, and so an empty list,
                // both when Instance is null and when the edge collection itself is null.
                IList<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision> tempIAbstractDiagramEdgeRevision = ((IDiagramElementRevision)this.Instance)?.OutgoingSimpleEdges;
                if ((tempIAbstractDiagramEdgeRevision == null))
                {
                    return result;
                }
                // Keeps only edges whose subtype name is the satisfies-requirement link type,
                // matched exactly.
                foreach (IAbstractDiagramEdgeRevision p in tempIAbstractDiagramEdgeRevision
                            .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"))
                {
                    // EntityService builds the wrapper from the revision type name, the session
                    // and the edge, and the result is added as returned.
                    result.Add(EntityService.GetWrapperInstance(
                        this.RiaSession,
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ClassDiagramSatisfiesReqLinkRevision",
                        p));
                }
                return result;
            }
        }
    }
}
#pragma warning restore CS1591
