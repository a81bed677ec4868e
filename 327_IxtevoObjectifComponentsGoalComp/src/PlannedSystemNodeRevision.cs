/*
 * Wraps one IAbstractDiagramNodeRevision, together with the RiaSession it was read through, as a
 * planned-system diagram node revision. Name, StereoType and AllProperties pass straight through
 * to the wrapped node. The association and link properties walk the node's semantic element,
 * parent or incoming simple edges, and keep only those whose SubtypeName equals a fixed type name.
 * Each match is wrapped in a new revision wrapper built with the same session. A related element
 * that is not already of the needed revision interface is loaded again through EntityService by
 * its Id and ContextRevisionPointId. Nothing is cached, so every property read builds fresh
 * wrappers and lists.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	[RevisionOfDomainEntityWrapper(typeof(PlannedSystemNode))]
    
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    public class PlannedSystemNodeRevision : AbstractDomainEntityWrapperRevision
    {
    	#region Constructor

        /// <summary>
        /// Both arguments are required. Instance and RiaSession have private setters assigned only
        /// here, so these checks are what let Name, StereoType and AllProperties dereference
        /// Instance without a guard.
        /// </summary>
        public PlannedSystemNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = instance;
        }

        #endregion
        /// <summary>
        /// Gets the RIA session.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the instance that is wrapped.
        /// </summary>
        /// <value>The instance.</value>
        public IAbstractDiagramNodeRevision Instance
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the Id of the instance
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return (Instance != null) ? Instance.Id : 0; } }

        /// <summary>
        /// Gets the Version of the instance
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version { get { return (Instance != null) ? Instance.Version : 0; } }

        /// <summary>
        /// Returns the instance that is wrapped.
        /// </summary>
        /// <returns>Instance of DomainObject</returns>
        public override object GetInstance()
        {
            // Hands back the same node object passed to the constructor, typed as object.
            return this.Instance;
        }
    
    	[DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return this.Instance.Name;
            }
        }
        
        
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }
        
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        
        #region Associations


        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision")]
        public virtual PlannedSystemRevision PlannedSystem
        {
            get
            {
                // The null-conditional cast means a node that is not an IDiagramElementRevision,
                // or that has no semantic element, gives null rather than throwing.
                var instanceSemanticElement = (Instance as IDiagramElementRevision)?.SemanticElement;

                if (instanceSemanticElement == null) return null;

                var revision = instanceSemanticElement as IDomainElementRevision;
                
                // The semantic element may be typed only by its base interface. In that case the
                // full revision is fetched from EntityService by Id at the element's own
                // ContextRevisionPointId.
                if (revision == null)
                {
                    revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instanceSemanticElement.Id, instanceSemanticElement.ContextRevisionPointId);
                }

                // Only an element whose SubtypeName exactly matches the PlannedSystem wrapper name
                // is wrapped. Any other subtype, or a lookup that returns null, gives null. A new
                // PlannedSystemRevision is created on each read, so two reads never return the
                // same reference.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
                {
                    return new PlannedSystemRevision(RiaSession, revision);
                }

                return null;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual SystemContextDiagramRevision SystemContextDiagram
        {
            get
            {
                // This follows the same resolution as PlannedSystem, but it starts from the node's
                // Parent and queries it as IAbstractDiagramRevision. A parent diagram of any other
                // subtype gives null.
                var instanceParent = (Instance as IDiagramElementRevision)?.Parent;

                if (instanceParent == null) return null;

                var revision = instanceParent as IAbstractDiagramRevision;
                
                if (revision == null)
                {
                    revision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, instanceParent.Id, instanceParent.ContextRevisionPointId);
                }

                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    return new SystemContextDiagramRevision(RiaSession, revision);
                }

                return null;
            }
        }
        #endregion



        #region Links

        public virtual IList<ContextElementLinkRevision> IncomingContextElementLinks
        {
            get 
            {
                // The list is built anew on every read and is returned empty, never null, when
                // there is no instance. Callers can change it without touching the node.
                IList<ContextElementLinkRevision> outgoingEdges = new List<ContextElementLinkRevision>();

                if (Instance == null)
                {
                    return outgoingEdges;
                }

                // Only incoming simple edges whose SubtypeName is the ContextElementLink name are
                // kept, and each one is wrapped with this node's session.
                foreach(IAbstractDiagramEdgeRevision edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))
                {
                    outgoingEdges.Add(new ContextElementLinkRevision(RiaSession, edge));
                }

                return outgoingEdges;
            }
        }

        public virtual IList<ContextRuleApplicationLinkRevision> ContextRuleApplicationLinks
        {
            get 
            {
                IList<ContextRuleApplicationLinkRevision> outgoingEdges = new List<ContextRuleApplicationLinkRevision>();

                if (Instance == null)
                {
                    return outgoingEdges;
                }

                // This also reads incoming edges, selecting ContextRuleApplicationLink ones. Each
                // edge has a single SubtypeName, so this list and IncomingContextElementLinks
                // never hold the same edge.
                foreach(IAbstractDiagramEdgeRevision edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink"))
                {
                    outgoingEdges.Add(new ContextRuleApplicationLinkRevision(RiaSession, edge));
                }

                return outgoingEdges;
            }
        }

        public virtual IList<IDomainEntityWrapper> ContextActorLinks
        {
            get 
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>(); 

                // Unlike the two lists above, the edges are read through an
                // IDiagramElementRevision cast. A node that does not implement it, or that has no
                // incoming edge collection, gives an empty list.
                var incomingSimpleEdges = (Instance as IDiagramElementRevision)?.IncomingSimpleEdges;

                if (incomingSimpleEdges == null)
                {
                    return result;
                }

                foreach(IAbstractDiagramEdgeRevision edge in incomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
                {
                    // The wrapper type belongs to the use case component and is given here only as
                    // a string. EntityService.GetWrapperInstance resolves it at run time, which is
                    // why the list is typed as IDomainEntityWrapper.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorLinkRevision", edge));
                }

                return result;
            }
        }

        #endregion        
    }
}
