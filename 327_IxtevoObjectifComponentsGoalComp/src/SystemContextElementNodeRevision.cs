/*
 * Wraps one IAbstractDiagramNodeRevision and its RiaSession as a system context element node
 * revision. Its properties follow the same pattern as PlannedSystemNodeRevision: pass-through
 * scalars, and associations resolved from the semantic element or parent with a lookup when
 * needed. Edge lists are filtered by exact SubtypeName and rebuilt on every read.
 * ContextElementLink edges are read here from the node's outgoing simple edges, while
 * PlannedSystemNodeRevision reads the same subtype from incoming ones.
 * ContextElementRuleApplicationLink edges are read from incoming edges.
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
	[RevisionOfDomainEntityWrapper(typeof(SystemContextElementNode))]
    
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    public class SystemContextElementNodeRevision : AbstractDomainEntityWrapperRevision
    {
    	#region Constructor

        /// <summary>
        /// Both arguments must be non-null. Instance can only be set here, and Name, StereoType and
        /// AllProperties rely on this to dereference it unguarded.
        /// </summary>
        public SystemContextElementNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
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
            // Returns the node given to the constructor, typed as object.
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


        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementRevision")]
        public virtual SystemContextElementRevision SystemContextElement
        {
            get
            {
                // A node that is not an IDiagramElementRevision, or that has no semantic element,
                // gives null through the null-conditional cast.
                var instanceSemanticElement = (Instance as IDiagramElementRevision)?.SemanticElement;

                if (instanceSemanticElement == null) return null;

                var revision = instanceSemanticElement as IDomainElementRevision;
                
                // If the semantic element is not already an IDomainElementRevision, it is reloaded
                // from EntityService using its Id and its own ContextRevisionPointId.
                if (revision == null)
                {
                    revision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instanceSemanticElement.Id, instanceSemanticElement.ContextRevisionPointId);
                }

                // Only a SystemContextElement subtype is wrapped. Any other subtype, or a lookup
                // that returns null, gives null. Each read constructs a new
                // SystemContextElementRevision.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")
                {
                    return new SystemContextElementRevision(RiaSession, revision);
                }

                return null;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual SystemContextDiagramRevision SystemContextDiagram
        {
            get
            {
                // This resolves the owning diagram from Parent in the same way, querying as
                // IAbstractDiagramRevision when the parent lacks that interface.
                var instanceParent = (Instance as IDiagramElementRevision)?.Parent;

                if (instanceParent == null) return null;

                var revision = instanceParent as IAbstractDiagramRevision;
                
                if (revision == null)
                {
                    revision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, instanceParent.Id, instanceParent.ContextRevisionPointId);
                }

                // A parent diagram whose SubtypeName is not SystemContextDiagram gives null.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    return new SystemContextDiagramRevision(RiaSession, revision);
                }

                return null;
            }
        }
        #endregion



        #region Links

        public virtual IList<ContextElementLinkRevision> OutgoingContextElementLinks
        {
            get 
            {
                // A fresh list is returned on each read, and it is empty, never null, when there
                // is no instance.
                IList<ContextElementLinkRevision> outgoingEdges = new List<ContextElementLinkRevision>();

                if (Instance == null)
                {
                    return outgoingEdges;
                }

                // This reads outgoing simple edges, so each wrapped ContextElementLink starts at
                // this node. Edges of any other subtype are skipped.
                foreach(IAbstractDiagramEdgeRevision edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))
                {
                    outgoingEdges.Add(new ContextElementLinkRevision(RiaSession, edge));
                }

                return outgoingEdges;
            }
        }

        public virtual IList<ContextElementRuleApplicationLinkRevision> ContextElementRuleApplicationLinks
        {
            get 
            {
                // This reads incoming edges rather than outgoing ones. Each edge whose SubtypeName
                // is ContextElementRuleApplicationLink is wrapped with this node's session, and
                // all other edges are left out.
                IList<ContextElementRuleApplicationLinkRevision> outgoingEdges = new List<ContextElementRuleApplicationLinkRevision>();

                if (Instance == null)
                {
                    return outgoingEdges;
                }

                foreach(IAbstractDiagramEdgeRevision edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))
                {
                    outgoingEdges.Add(new ContextElementRuleApplicationLinkRevision(RiaSession, edge));
                }

                return outgoingEdges;
            }
        }
        #endregion        
    }
}
