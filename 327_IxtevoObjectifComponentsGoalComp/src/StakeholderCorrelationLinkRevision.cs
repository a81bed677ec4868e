/*
 * Wraps one revision of a diagram edge as a stakeholder correlation link and exposes its related
 * elements as typed revision wrappers. The constructor pins a session and a non-null edge
 * revision. Each navigation property reads one reference from that edge: the semantic element, the
 * parent, the source or the target. It resolves that reference to the needed revision interface,
 * by a direct cast or by an entity-service query on the reference's Id and ContextRevisionPointId.
 * It wraps the result only when the subtype name matches the expected kind. A missing reference or
 * a subtype mismatch yields null.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions

{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(StakeholderCorrelationLink))]
	public class StakeholderCorrelationLinkRevision : AbstractDomainEntityWrapperRevision
	{
		#region Contructor
		
		/// <summary>
		/// Kept for the fallback lookups and for constructing related wrappers. Set once, by the
		/// constructor.
		/// </summary>
		protected RiaSession RiaSession { get; private set;}
		/// <summary>
		/// Guaranteed non-null after construction, so Name, StereoType and AllProperties
		/// dereference it without a check.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance { get; private set; }
		
		/// <summary>
        /// value of "Id" property of entity
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
      

        /// <summary>
        /// value of "Version" property of entity
        /// </summary>
		[DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }
       
		/// <summary>
        /// gets Instance
        /// </summary>
        public override Object GetInstance()
        {
            // Hands back the raw edge revision, typed as object to satisfy the base-class
            // contract.
            return Instance;
        }
		
		/// <summary>
        /// value of "Name" property of entity
        /// </summary>
		[DomainElementInstanceProperty]		
		public string Name { get { return Instance.Name; } }
		
		/// <summary>
        /// value of "StereoType" property of entity
        /// </summary>
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
		
		/// <summary>
        /// value of "AllProperties" property of entity
        /// </summary>
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
		
		
		
		/// <summary>
        /// parameterized constructor of entity.
        /// </summary>
        public StakeholderCorrelationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // A null argument throws before any property is assigned.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            Instance = instance;
        
        }
		#endregion
		#region Properties
		
		/// <summary>
        /// value of "StakeholderCorrelationRship" property of wrapper
        /// </summary>
        #pragma warning disable 1591
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationRshipRevision")]
		public virtual StakeholderCorrelationRshipRevision
		  StakeholderCorrelationRship
		{
			get 
			{
				
				// Example: a SemanticElement that already implements IDomainDependencyRevision is
				// used as is. Otherwise it is fetched again by its Id and ContextRevisionPointId,
				// and wrapped only if its SubtypeName is StakeholderCorrelationRship.
				var entity = this.Instance?.SemanticElement;
				if (entity == null) 
				{
					return null;
				}
				IDomainDependencyRevision item = entity as IDomainDependencyRevision;
				if (item == null)
				{//RevisionPoint based revision
					// A null from this lookup fails the check below and the property returns null.
					item = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				}
				if(item != null && item.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship")
				{
					// A new wrapper is built on every read, so two reads never return the same
					// object.
					StakeholderCorrelationRshipRevision stakeholderCorrelationRshipRevisionObj = new StakeholderCorrelationRshipRevision(RiaSession, item);
					return stakeholderCorrelationRshipRevisionObj;
					}
				return null; 
				
			
			}
			
		}
        #pragma warning restore 1591
		
		/// <summary>
        /// value of "GoalDiagram" property of wrapper
        /// </summary>
        #pragma warning disable 1591
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
		public virtual GoalDiagramRevision
		  GoalDiagram
		{
			get 
			{
				
				// Parent is treated as the owning diagram. A parent whose subtype is not
				// GoalDiagram gives null here.
				var entity = this.Instance?.Parent;
				if (entity == null) 
				{
					return null;
				}
				IAbstractDiagramRevision item = entity as IAbstractDiagramRevision;
				if (item == null)
				{//RevisionPoint based revision
					// The fallback query uses the parent's own revision point context, so the
					// diagram is resolved as of that revision.
					item = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				}
				if(item != null && item.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
				{
					GoalDiagramRevision goalDiagramRevisionObj = new GoalDiagramRevision(RiaSession, item);
					return goalDiagramRevisionObj;
					}
				return null; 
				
			
			}
			
		}
        #pragma warning restore 1591
		
		/// <summary>
        /// value of "SourceNode" property of wrapper
        /// </summary>
        #pragma warning disable 1591
		
		public virtual StakeholderNodeRevision
		  SourceNode
		{
			get 
			{
				
				// Applies the same cast-or-query path to the edge's source end. A source whose
				// subtype is not StakeholderNode gives null.
				var entity = this.Instance?.Source;
				if (entity == null) 
				{
					return null;
				}
				IAbstractDiagramNodeRevision item = entity as IAbstractDiagramNodeRevision;
				if (item == null)
				{//RevisionPoint based revision
					item = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				}
				if(item != null && item.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")
				{
					StakeholderNodeRevision stakeholderNodeRevisionObj = new StakeholderNodeRevision(RiaSession, item);
					return stakeholderNodeRevisionObj;
					}
				return null; 
				
			
			}
			
		}
        #pragma warning restore 1591
		
		/// <summary>
        /// value of "TargetNode" property of wrapper
        /// </summary>
        #pragma warning disable 1591
		
		public virtual StakeholderNodeRevision
		  TargetNode
		{
			get 
			{
				
				// Mirrors SourceNode for the target end. Only a StakeholderNode target is
				// returned.
				var entity = this.Instance?.Target;
				if (entity == null) 
				{
					return null;
				}
				IAbstractDiagramNodeRevision item = entity as IAbstractDiagramNodeRevision;
				if (item == null)
				{//RevisionPoint based revision
					item = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				}
				if(item != null && item.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderNode")
				{
					StakeholderNodeRevision stakeholderNodeRevisionObj = new StakeholderNodeRevision(RiaSession, item);
					return stakeholderNodeRevisionObj;
					}
				return null; 
				
			
			}
			
		}
        #pragma warning restore 1591
		
		/// <summary>
        /// value of "RequirementsDiagram" property of wrapper
        /// </summary>
        #pragma warning disable 1591
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual IDomainEntityWrapper
		  RequirementsDiagram
		{
			get 
			{
				
				// Reads the same Parent as GoalDiagram, but resolves it through the broader
				// IDiagramElementRevision interface.
				var entity = this.Instance?.Parent;
				if (entity == null) 
				{
					return null;
				}
				IDiagramElementRevision item = null;
				IDiagramElementRevision tempItem = entity as IDiagramElementRevision;
				if (tempItem != null)
				{
					item = tempItem;
				}
				else
				{
					item = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
				}
				// The null-conditional makes a null lookup compare unequal, so it falls through to
				// the null return.
				if(item?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					// The wrapper is created by type name through the entity service rather than
					// by a constructor. The property is therefore typed only as
					// IDomainEntityWrapper, and callers must cast to reach requirements-specific
					// members.
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", item);
				}
				return null; 
				
			
			}
			
		}
        #pragma warning restore 1591
		
		#endregion
		#region Methods
		
		#endregion
		
	}

}
