using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	/// <summary>
	/// This class represents a revision of a domain entity wrapper.
	/// </summary>
	[RevisionOfDomainEntityWrapper(typeof(PersonaNode))]
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
	public class PersonaNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Session used to resolve referenced elements at their own revision points.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
	
		/// <summary>
		/// Returns the associated instance.
		/// </summary>
		public IAbstractDiagramNodeRevision Instance { get; private set; }
		

		/// <summary>
		/// Returns the Id of the domain element instance object that this entity wrapper wraps. This property is only set if the wrapped instance has been saved at least once.
		/// </summary>
		/// <value>
		/// The unique Id. If the Id is 0, then the instance has never been saved.
		/// </value>
		[DomainElementInstanceProperty]
		public long Id { get { return Instance != null ? Instance.Id : 0; } }
	
		/// <summary>
		/// Returns the version of the domain element instance object that this entity wrapper wraps. This property is only set if the wrapped instance has been saved at least once.
		/// </summary>
		/// <value>
		/// The version number. If the Version is 0, then the domain instance has never been saved.
		/// </value>
		[DomainElementInstanceProperty]
		public long Version { get { return Instance != null ? Instance.Version : 0; } }

		/// <summary>
		/// Returns the wrapped instance.
		/// </summary>
		/// <returns>The wrapped instance.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

	
		/// <summary>
		/// Name, StereoType and AllProperties read the instance without a null check and rely on
		/// the constructor having rejected a null instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return	Instance.Name;
			}
		}

	
		[Subsets(typeof(IElementRevision),"StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return	Instance.StereoType;
			}
		}

	
		[Subsets(typeof(IElementRevision),"AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return	Instance.AllProperties;
			}
		}
	
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
		public virtual PersonaRevision Persona 
		{ 
			get
			{
				var element = Instance?.SemanticElement;
				if (element == null)
					return null;

				// A semantic element that already carries the revision interface is used directly;
				// otherwise it is fetched again through the session at the element's own revision
				// point, so the result belongs to the same saved version as this node.
				var target = element as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);           
				// Only a persona subtype is wrapped; a semantic element of any other subtype, or
				// one the query cannot find, yields null rather than a wrong wrapper.
				return target != null && target.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" ? new PersonaRevision(RiaSession, target) : null;
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual UseCaseDiagramRevision UseCaseDiagram 
		{ 
			get
			{
				var element = Instance?.Parent;
				if (element == null)
					return null;

				// The parent is resolved at its own revision point, so the diagram returned
				// matches the saved state this node was read from.
				var target = element as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);           
				// A node whose parent is not a use-case diagram yields null here; the same parent
				// can instead be exposed through RequirementsDiagram.
				return target != null && target.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagramRevision(RiaSession, target) : null;
			}
		}
		/// <summary>
		/// Each read builds a fresh list of new wrappers, so changing the returned list has no
		/// effect on the revision.
		/// </summary>
		public virtual IList<NeedsLinkRevision> NeedsLinks
		{
			get
			{
				var targets = new List<NeedsLinkRevision>();
				// With no instance an empty list is returned instead of null, so callers can
				// iterate without checking.
				if (Instance == null)
					return targets;
				// Outgoing edges are filtered by exact subtype name, so links of other kinds
				// leaving this node are skipped and an empty list comes back when none match.
				foreach (var item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
				{
					targets.Add(new NeedsLinkRevision(RiaSession, item));
				}
				return targets;
			}
		}
	
		public virtual IList<PersonaScenarioLinkRevision> PersonaScenarioLinks
		{
			get
			{
				var targets = new List<PersonaScenarioLinkRevision>();
				if (Instance == null)
					return targets;
				foreach (var item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink"))
				{
					targets.Add(new PersonaScenarioLinkRevision(RiaSession, item));
				}
				return targets;
			}
		}
	
		public virtual IList<RepresentsLinkRevision> RepresentsLinks
		{
			get
			{
				var targets = new List<RepresentsLinkRevision>();
				if (Instance == null)
					return targets;
				// Representing links point at the persona, so they are taken from incoming edges
				// rather than outgoing ones.
				foreach (var item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
				{
					targets.Add(new RepresentsLinkRevision(RiaSession, item));
				}
				return targets;
			}
		}
	
		/// <summary>
		/// This returns the general wrapper type because the requirements diagram wrapper is only
		/// reached by name, through the entity service.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual IDomainEntityWrapper RequirementsDiagram 
		{ 
			get
			{
				var element = Instance?.Parent;
				if (element == null)
					return null;

				Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision target = null;
				if (element is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision diagramElement)
					target = diagramElement;
				else
					target = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				
					
				// The wrapper is created from its type name; a parent of any other subtype, or one
				// not found, yields null.
				return target?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", target) : null;
			}
		}
		/// <summary>
		/// Creates an instance of the entity wrapper and sets the underlying domain object instance.
		/// </summary>
		/// <param name="session">The RiaServices session object for this entity wrapper instance.</param>
		/// <param name="instance">The instance object.</param>
		public PersonaNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			// Both arguments are required; the property getters depend on a non-null session and
			// instance.
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
			
			RiaSession = session;
			
			Instance = instance;
			
		}
	}
	
	
	
	
	/// <summary>
	/// This class represents a revision of a domain entity wrapper.
	/// </summary>
	[RevisionOfDomainEntityWrapper(typeof(RepresentsLink))]
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
	public class RepresentsLinkRevision : AbstractDomainEntityWrapperRevision
	{
		protected RiaSession RiaSession { get; private set; }
	
		/// <summary>
		/// Returns the associated instance.
		/// </summary>
		public IAbstractDiagramEdgeRevision Instance { get; private set; }
		

		/// <summary>
		/// Returns the Id of the domain element instance object that this entity wrapper wraps. This property is only set if the wrapped instance has been saved at least once.
		/// </summary>
		/// <value>
		/// The unique Id. If the Id is 0, then the instance has never been saved.
		/// </value>
		[DomainElementInstanceProperty]
		public long Id { get { return Instance != null ? Instance.Id : 0; } }
	
		/// <summary>
		/// Returns the version of the domain element instance object that this entity wrapper wraps. This property is only set if the wrapped instance has been saved at least once.
		/// </summary>
		/// <value>
		/// The version number. If the Version is 0, then the domain instance has never been saved.
		/// </value>
		[DomainElementInstanceProperty]
		public long Version { get { return Instance != null ? Instance.Version : 0; } }

		/// <summary>
		/// Returns the wrapped instance.
		/// </summary>
		/// <returns>The wrapped instance.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

	
		/// <summary>
		/// Name, StereoType and AllProperties read the instance without a null check and rely on
		/// the constructor having rejected a null instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return	Instance.Name;
			}
		}

	
		[Subsets(typeof(IElementRevision),"StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return	Instance.StereoType;
			}
		}

	
		[Subsets(typeof(IElementRevision),"AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return	Instance.AllProperties;
			}
		}
	
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RepresentsRshipRevision")]
		public virtual RepresentsRshipRevision RepresentsRship 
		{ 
			get
			{
				var element = Instance?.SemanticElement;
				if (element == null)
					return null;

				// The relationship is resolved as a dependency revision, and only the representing
				// relationship subtype is wrapped; anything else yields null.
				var target = element as IDomainDependencyRevision ?? EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);           
				return target != null && target.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship" ? new RepresentsRshipRevision(RiaSession, target) : null;
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual UseCaseDiagramRevision UseCaseDiagram 
		{ 
			get
			{
				var element = Instance?.Parent;
				if (element == null)
					return null;

				var target = element as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);           
				return target != null && target.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" ? new UseCaseDiagramRevision(RiaSession, target) : null;
			}
		}
		public virtual ActorNodeRevision SourceNode
		{
			get
			{
				// A source that is not a diagram element revision yields null before any query is
				// made.
				var entity = this.Instance?.Source;
				if (entity == null)
					return null;

				// The source is fetched again at its own revision point when it does not already
				// expose the node revision interface.
				var target = entity as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, entity.Id, entity.ContextRevisionPointId);
				// Only an actor node is accepted as the source; other node kinds yield null.
				return target != null && target.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode" ? new ActorNodeRevision(RiaSession, target) : null;
			}
		}
	
		public virtual PersonaNodeRevision TargetNode
		{
			get
			{
				// The target end is resolved the same way as the source end.
				var entity = this.Instance?.Target;
				if (entity == null)
					return null;

				var target = entity as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, entity.Id, entity.ContextRevisionPointId);
				// Only a persona node is accepted as the target; other node kinds yield null.
				return target != null && target.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode" ? new PersonaNodeRevision(RiaSession, target) : null;
			}
		}
		/// <summary>
		/// Creates an instance of the entity wrapper and sets the underlying domain object instance.
		/// </summary>
		/// <param name="session">The RiaServices session object for this entity wrapper instance.</param>
		/// <param name="instance">The instance object.</param>
		public RepresentsLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
		{
			// Both arguments are required; the property getters depend on a non-null session and
			// instance.
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
			
			RiaSession = session;
			
			Instance = instance;
			
		}
	}
	
}
