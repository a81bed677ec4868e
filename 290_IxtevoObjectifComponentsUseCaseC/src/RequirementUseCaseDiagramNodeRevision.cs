/*
 * Wraps one diagram-node revision and exposes it as a requirement node on a use-case diagram: its
 * identity, name, stereotype and properties, plus typed links to the diagrams that own it and to
 * its refines edges. The constructor stores a session and the raw revision, and every navigation
 * property reuses both. Each navigation reads a link from the revision and uses it directly if it
 * already has the needed interface; otherwise it queries EntityService by the link's Id and
 * ContextRevisionPointId. It then compares the result's SubtypeName with one fixed full type name,
 * wrapping the entity on a match and returning null on any mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	/// <summary>
	/// These attributes pair this wrapper with the IAbstractDiagramNodeRevision interface it wraps
	/// and with the RequirementUseCaseDiagramNode entity wrapper it is a revision of.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(RequirementUseCaseDiagramNode))]
	public class RequirementUseCaseDiagramNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Set only by the constructor; every fallback query and every wrapper this class builds
		/// goes through this session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Never null after construction, because the constructor rejects a null instance.
		/// </summary>
		public IAbstractDiagramNodeRevision Instance { get; private set; }
	
		#region DomainElementInstanceProperty
		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 if Instance is null; Version below uses the same guard.
			get { return Instance != null ? Instance.Id : default(long); }
		}
		#endregion
		#region DomainElementInstanceProperty
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : default(long); }
		}
		#endregion
	
		/// <summary>
		/// Returns the raw revision object, not a wrapper around it.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
	
		#region DomainElementInstanceProperty
		[DomainElementInstanceProperty]
		public string Name
		{
			// Name, StereoType and AllProperties read Instance with no null guard and rely on the
			// constructor's check.
			get { return Instance.Name; }
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		#endregion
	
		/// <summary>
		/// Both arguments are required; a null for either throws ArgumentNullException naming that
		/// parameter, before any state is assigned.
		/// </summary>
		public RequirementUseCaseDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if (session == null) 
				throw new System.ArgumentNullException("session");
			if (instance == null)
				throw new System.ArgumentNullException("instance");
	
			RiaSession = session;
			Instance = instance;
		}
	
		#region Subsets
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual UseCaseDiagramRevision UseCaseDiagram
		{
			get 
			{
				// Starts from SemanticElement, whereas ParentUseCaseDiagram uses the same logic on
				// Parent.
				var link = Instance?.SemanticElement;
				if (link == null) return null;
				
				// A link that already implements IAbstractDiagramRevision is used as is and needs
				// no query.
				var abstractInstance = link as IAbstractDiagramRevision;
				if (abstractInstance == null)
					abstractInstance = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				// A query that finds nothing, or a diagram of another subtype such as a class
				// diagram, fails this test and yields null.
				if (abstractInstance != null &&
					abstractInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					return new UseCaseDiagramRevision(RiaSession, abstractInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get 
			{
				// Resolves the owning element the same way as the use-case lookups, but through
				// IDiagramElementRevision, and it creates the wrapper from a type-name string.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				// If the query returns null, the ?. yields a null SubtypeName, the comparison
				// fails and the getter returns null instead of throwing.
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets List
		/// <summary>
		/// Carries no Subsets attribute, unlike the single-valued navigation properties, and
		/// returns a list instead of one wrapper.
		/// </summary>
		public virtual IList<IDomainEntityWrapper> IncomingUCDiagRefinesLinks
		{
			get 
			{
				// A new list is built on each call, so callers get an empty list rather than null
				// when there is no revision or no edge collection.
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				
				// Reads the revision's outgoing simple edges.
				var links = Instance?.OutgoingSimpleEdges;
				if (links == null) return result;
				
				// Only edges of the refines-link subtype pass. For example, three edges of which
				// one is a refines link give a one-element list, in source order.
				foreach (var link in links.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
				{
					// Each matching edge is passed straight to GetWrapperInstance without a query,
					// so it must already be a usable entity.
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRefinesLinkRevision", link));
				}
				
				return result;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual IDomainEntityWrapper ParentActivityDiagram
		{
			get 
			{
				// Follows the same resolve-then-check steps as RequirementsDiagram, testing for an
				// activity diagram.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				// Every other subtype, including the other diagram kinds handled by the sibling
				// properties, falls through to null.
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual IDomainEntityWrapper ParentBlockDiagram
		{
			get 
			{
				// Follows the same steps, testing the owner for a block diagram.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
		public virtual IDomainEntityWrapper ParentClassDiagram
		{
			get 
			{
				// Follows the same steps, testing the owner for a class diagram.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
		public virtual IDomainEntityWrapper ParentGoalDiagram
		{
			get 
			{
				// Follows the same steps, testing the owner for a goal diagram.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				// The compared subtype name sits in the GoalEntityWrapper namespace, while the
				// wrapper created belongs to GoalEntityWrapperRevisions.
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual IDomainEntityWrapper ParentInternalBlockDiagram
		{
			get 
			{
				// Follows the same steps, testing the owner for an internal block diagram, a
				// different subtype name from the block diagram case.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
		public virtual IDomainEntityWrapper ParentPackageDiagram
		{
			get 
			{
				// Follows the same steps, testing the owner for a package diagram.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
		public virtual IDomainEntityWrapper ParentSystemContextDiagram
		{
			get 
			{
				// Follows the same steps, testing the owner for a system context diagram, whose
				// wrapper lives in the goal component.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				IDiagramElementRevision diagramElementInstance = null;
				var directInstance = link as IDiagramElementRevision;
				if (directInstance != null)
					diagramElementInstance = directInstance;
				else
					diagramElementInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				if (diagramElementInstance?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision", diagramElementInstance);
				
				return null;
			}
		}
		#endregion
		#region Subsets
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual UseCaseDiagramRevision ParentUseCaseDiagram
		{
			get 
			{
				// Matches UseCaseDiagram step for step but starts from Parent, so it finds the
				// owning use-case diagram rather than the semantic element.
				var link = Instance?.Parent;
				if (link == null) return null;
				
				var abstractInstance = link as IAbstractDiagramRevision;
				if (abstractInstance == null)
					abstractInstance = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, link.Id, link.ContextRevisionPointId);
				
				// A parent that exists but is another diagram kind yields null here, even when one
				// of the sibling Parent properties would return a wrapper for it.
				if (abstractInstance != null &&
					abstractInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					return new UseCaseDiagramRevision(RiaSession, abstractInstance);
				
				return null;
			}
		}
		#endregion
	}
}
