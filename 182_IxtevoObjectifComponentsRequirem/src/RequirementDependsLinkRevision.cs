/*
 * Wraps one revision snapshot of a diagram edge and gives typed access to its related revisions:
 * the semantic dependency it draws, the diagram that owns it, and its source and target nodes.
 * Each navigation property follows the same pattern. It reads a raw element from the wrapped edge,
 * casts it to the needed interface, and falls back to EntityService.QueryEntity with the element's
 * Id and ContextRevisionPointId. It wraps the result only when SubtypeName matches. BlockDiagram
 * differs: it returns a general IDomainEntityWrapper created by type name through
 * EntityService.GetWrapperInstance instead of constructing a concrete wrapper.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions 
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(RequirementDependsLink))]
	public class RequirementDependsLinkRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Set once by the constructor and passed to QueryEntity and to every wrapper this edge
		/// creates.
		/// </summary>
		protected RiaSession RiaSession { get; private set; } 
		/// <summary>
		/// Never null after construction, which is why Name, StereoType and AllProperties read it
		/// without a check.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id { get { return Instance != null ? Instance.Id : 0; } }

		[DomainElementInstanceProperty]
		public long Version { get { return Instance != null ? Instance.Version : 0; } }
		
		/// <summary>
		/// Exposes the wrapped edge revision to framework code that works through the abstract base
		/// type.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		[DomainElementInstanceProperty]
		public string Name { get { return Instance.Name; } } 
	
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType { get { return Instance.StereoType; } } 
	
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } } 

	
		/// <summary>
		/// This is the reverse of DependsReqRshipRevision.RequirementDependsLinks: it resolves the
		/// edge's semantic element as an IDomainDependencyRevision, the type that wrapper's
		/// constructor needs. Any other subtype gives null.
		/// </summary>
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DependsReqRshipRevision")]
		public virtual DependsReqRshipRevision DependsReqRship
		{
			get
			{
				// A missing instance or a missing semantic element gives null without querying.
				IElementRevision element = Instance?.SemanticElement;
				if (element == null)
				{
					return null;
				}

				IDomainDependencyRevision domainElement = element as IDomainDependencyRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")
				{
					return new DependsReqRshipRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}
	
		/// <summary>
		/// Both this property and BlockDiagram read Parent; which one returns a wrapper depends on
		/// the parent's SubtypeName.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual RequirementsDiagramRevision RequirementsDiagram
		{
			get
			{
				IElementRevision element = Instance?.Parent;
				if (element == null)
				{
					return null;
				}

				IAbstractDiagramRevision domainElement = element as IAbstractDiagramRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				// A parent that is not a requirements diagram, or a failed lookup, gives null.
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
				{
					return new RequirementsDiagramRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}
	
		public virtual RequirementNodeRevision SourceNode
		{
			get
			{
				// Source is already a diagram element, so the cast only narrows it to the node
				// interface. The query runs when that cast fails.
				IDiagramElementRevision element = Instance?.Source;
				if (element == null)
				{
					return null;
				}

				IAbstractDiagramNodeRevision domainElement = element as IAbstractDiagramNodeRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
				{
					return new RequirementNodeRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}
	
		public virtual RequirementNodeRevision TargetNode
		{
			get
			{
				// Same resolution as SourceNode, starting from the edge's Target end.
				IDiagramElementRevision element = Instance?.Target;
				if (element == null)
				{
					return null;
				}

				IAbstractDiagramNodeRevision domainElement = element as IAbstractDiagramNodeRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
				{
					return new RequirementNodeRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual IDomainEntityWrapper BlockDiagram
		{
			get
			{
				IElementRevision element = Instance?.Parent;
				if (element == null)
				{
					return null;
				}

				// Same cast-or-query step as the other properties, written with an explicit type
				// test.
				IDiagramElementRevision domainElement = null;
				if(element is IDiagramElementRevision)
				{
					domainElement = element as IDiagramElementRevision;
				}
				else
				{
					domainElement = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				// The null-conditional turns a failed query into a null SubtypeName, so the method
				// falls through to return null.
				if (domainElement?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					// The revision wrapper is created from its type name, so the result is only an
					// IDomainEntityWrapper; callers must cast it to reach the concrete type.
					return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", domainElement);
				}
				return null;
	
			}
		}

		


		/// <summary>
		/// Both arguments are required; a null one throws ArgumentNullException naming it.
		/// </summary>
		public RequirementDependsLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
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
	}
}
