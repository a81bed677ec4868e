/*
 * Wraps one diagram edge revision as a persona-scenario link, giving read-only access to its own
 * fields and navigation to four related revisions. The constructor stores a session and the edge,
 * and every property then reads through that edge. Each navigation getter follows the same path.
 * It takes a related element off the edge and casts it to the expected revision interface, or, if
 * the cast fails, fetches it with EntityService.QueryEntity using that element's Id and
 * ContextRevisionPointId. It wraps the result only when its SubtypeName equals the expected
 * wrapper's full type name, passing the same session on to the new wrapper.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using System;

	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision))]
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink))]
	public class PersonaScenarioLinkRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Id and Version fall back to 0 when there is no instance; any other value comes straight
		/// from the wrapped edge.
		/// </summary>
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Id
		{
			get
			{
				if ((Instance != null))
				{
					return Instance.Id;
				}
				else
				{
					return 0;
				}
			}
		}


		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Version
		{
			get
			{
				if ((Instance != null))
				{
					return Instance.Version;
				}
				else
				{
					return 0;
				}
			}
		}


		/// <summary>
		/// Hands back the raw edge revision rather than this wrapper, which is what the base class
		/// works with.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		/// <summary>
		/// Set only by the constructor. It is passed to every QueryEntity fallback and to each
		/// wrapper the navigation getters build, so related revisions are read through the same
		/// session.
		/// </summary>
		protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Never null after construction because the constructor throws on a null instance, which
		/// is why Name, StereoType and AllProperties dereference it without a check.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision Instance { get; private set; }
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public string Name
		{
			get
			{
				return Instance.Name;
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), @"StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), @"AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
		/// <summary>
		/// Session is checked before instance, so when both are null the exception names session.
		/// </summary>
		public PersonaScenarioLinkRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision instance)
		{
			if ((session == null))
			{
				throw new System.ArgumentNullException("session");
			}
			if ((instance == null))
			{
				throw new System.ArgumentNullException("instance");
			}
			this.RiaSession = session;
			this.Instance = instance;
		}

		/// <summary>
		/// Every read builds a new wrapper, so two reads of this or the other navigation properties
		/// give equal content but distinct objects.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), @"SemanticElement", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRshpRevision")]
		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRshpRevision PersonaScenarioRshp
		{
			get
			{
				// SemanticElement is reached only if the edge also implements
				// IDiagramElementRevision; otherwise the ?. yields null and so does the property.
				var othe = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)?.SemanticElement;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision);
				// The element may exist only as a more general revision type; re-query it by Id
				// and ContextRevisionPointId to view it as IDomainDependencyRevision.
				if ((oth == null))
				{
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				// The subtype test is an exact, case-sensitive string match. For example, a
				// dependency whose SubtypeName ends in ".Persona" yields null, not an exception.
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp")))
				{
					return new PersonaScenarioRshpRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), @"Owner", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision UseCaseDiagram
		{
			get
			{
				// Uses Parent, the diagram containing the edge, and accepts it only as a
				// UseCaseDiagram subtype.
				var othe = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)?.Parent;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision);
				if ((oth == null))
				{
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")))
				{
					return new UseCaseDiagramRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}

		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision PersonaNode
		{
			get
			{
				// Source is the edge's starting node. For example, if it is a node with
				// SubtypeName ending in ".PersonaScenarioNode", the match below fails and null is
				// returned.
				var othe = Instance?.Source;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision);
				if ((oth == null))
				{
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")))
				{
					return new PersonaNodeRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}

		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioNodeRevision PersonaScenarioNode
		{
			get
			{
				// Target is the edge's ending node, accepted only when it is a
				// PersonaScenarioNode; a Persona node here yields null.
				var othe = Instance?.Target;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision);
				if ((oth == null))
				{
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode")))
				{
					return new PersonaScenarioNodeRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}
	}
}
