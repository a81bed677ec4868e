/*
 * Presents a diagram edge revision as a read-only, typed view of a context-actor link. Simple
 * properties pass values straight through from the wrapped revision. Each navigation property
 * follows one reference of the edge (semantic element, source, parent or target). When that object
 * does not already have the needed interface, it is re-read through EntityService.QueryEntity
 * using its Id and ContextRevisionPointId. A result is wrapped only when its SubtypeName equals
 * the expected full type name; otherwise the property returns null. The session stored at
 * construction is passed to every query and to every wrapper this class creates.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
	[RevisionOfDomainEntityWrapper(typeof(ContextActorLink))]
	public class ContextActorLinkRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramEdgeRevision Instance { get; private set; }
		
		/// <summary>
		/// Both arguments are required and a null throws ArgumentNullException, so getters such as
		/// Name and StereoType can use Instance without their own null checks.
		/// </summary>
		public ContextActorLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == default(IAbstractDiagramEdgeRevision)) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = instance;
		}
		
		
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Returns 0 only when Instance is null, which the constructor rules out, so this
			// normally reads Instance.Id.
			get { return Instance != default(IElementRevision) ? Instance.Id : default(Int64); }
		}
		
		
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return Instance != default(IElementRevision) ? Instance.Version : default(Int64); }
		}
		
		
		public override object GetInstance()
		{
			return Instance;
		}
		
		
		[DomainElementInstanceProperty]
		public String Name
		{
			get { return Instance.Name; }
		}
		
		
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return Instance.StereoType; }
		}
		
		
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorRelationshipRevision")]
		public virtual ContextActorRelationshipRevision ContextActorRelationship
		{
			get
			{
				// A missing semantic element gives null, which skips any query.
				var _semanticElement = Instance?.SemanticElement;
				if (_semanticElement == default(IElementRevision))
					return default(ContextActorRelationshipRevision);
				// If the semantic element is not a dependency revision, it is reloaded by its id
				// within the same revision point so the subtype test below can run.
				var dependency = _semanticElement as IDomainDependencyRevision;
				if (dependency == default(IElementRevision))
					dependency = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession,
						_semanticElement.Id,
						_semanticElement.ContextRevisionPointId);
				// The subtype name filters dependencies. For example, a dependency whose
				// SubtypeName names another relationship kind yields null instead of a
				// ContextActorRelationshipRevision of the wrong kind.
				return dependency != default(IElementRevision) && dependency.SubtypeName ==
					"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship" ? new ContextActorRelationshipRevision(RiaSession, dependency) : default(ContextActorRelationshipRevision);
			}
		}
		
		public virtual ActorNodeRevision ActorNode
		{
			get
			{
				var _source = Instance?.Source;
				if (_source == default(IDiagramElementRevision))
					return default(ActorNodeRevision);
				// The edge's Source is resolved the same way as the semantic element, but as a
				// diagram node, and it must carry the ActorNode subtype name.
				var node = _source as IAbstractDiagramNodeRevision;
				if (node == default(IElementRevision))
					node =
						EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, _source.Id,
							_source.ContextRevisionPointId);
				return node != default(IElementRevision) && node.SubtypeName ==
					"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode" ? new ActorNodeRevision(RiaSession, node) : default(ActorNodeRevision);
			}
		}
		
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
		public virtual IDomainEntityWrapper SystemContextDiagram
		{
			get
			{
				// The owning element is read through Parent, the link's container in the diagram.
				var instance = Instance?.Parent;
				if (instance == default(IElementRevision))
					return default(IDomainEntityWrapper);
				IDiagramElementRevision diagram = null;
				var parentDiagram = instance as IDiagramElementRevision;
				if (parentDiagram != null) {
					diagram = parentDiagram;
				}
				else {
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, instance.Id,
						instance.ContextRevisionPointId);
				}
				// The wrapper is built by name through GetWrapperInstance rather than by a
				// constructor. The null-conditional covers a query that finds nothing.
				return diagram?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram" ? EntityService.GetWrapperInstance(RiaSession,
					"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision",
					diagram) : default(IDomainEntityWrapper);
			}
		}
		
		public virtual IDomainEntityWrapper PlannedSystemNode
		{
			get
			{
				// The edge's Target is the candidate planned-system node, and a null target
				// returns null at once.
				var target = Instance?.Target;
				if (target == default(IDiagramElementRevision))
					return default(IDomainEntityWrapper);
				IDiagramElementRevision node = null;
				if (target != null) {
					var targetNode = target;
					node = targetNode;
				}
				else {
					node = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, target.Id,
						target.ContextRevisionPointId);
				}
				// A non-null wrapper is produced only for a target whose SubtypeName is the
				// PlannedSystemNode name. It is created by name like SystemContextDiagram.
				return node?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode" ? EntityService.GetWrapperInstance(RiaSession,
					"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemNodeRevision",
					node) : default(IDomainEntityWrapper);
			}
		}
	}
}
