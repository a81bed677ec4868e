/*
 * Wraps a domain dependency revision as a persona-scenario relationship, exposing its own fields
 * and navigating to its owning persona, its client persona, its target scenario and the diagram
 * edges that draw it. Each single-valued getter takes a related element and casts it to
 * IDomainElementRevision, or, if the cast fails, fetches it through EntityService.QueryEntity with
 * that element's Id and ContextRevisionPointId. It then wraps the result only when its SubtypeName
 * names the expected type. The collection getter instead filters DiagramElements and has no query
 * fallback. The session given to the constructor is handed on to every wrapper built.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevisionAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision))]
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp))]
	public class PersonaScenarioRshpRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Id and Version fall back to 0 when there is no instance.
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
		/// Returns the raw dependency revision, not the wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		/// <summary>
		/// Set once by the constructor and reused for every QueryEntity fallback and every wrapper
		/// created here.
		/// </summary>
		protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Never null after construction, since the constructor rejects null; Name, StereoType and
		/// AllProperties rely on that.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision Instance { get; private set; }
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
		/// Session is validated first, so if both arguments are null the exception names session.
		/// </summary>
		public PersonaScenarioRshpRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision instance)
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

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), @"DiagramElements", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioLinkRevision")]
		public virtual System.Collections.Generic.IList<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioLinkRevision> PersonaScenarioLinks
		{
			get
			{
				// A fresh list is built on each read, so callers may modify it without affecting
				// the wrapped revision or later reads.
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioLinkRevision> result = new List<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioLinkRevision>();
				if ((Instance == null))
				{
					return result;
				}
				// OfType drops nulls and elements that are not edges, and Where keeps only the
				// exact subtype name, preserving DiagramElements order. For example, elements
				// [node, PersonaScenarioLink edge, other edge] give a one-item list. Non-edge
				// elements are skipped rather than re-queried.
				foreach (var othe in Instance.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink"))
				{
					result.Add(new PersonaScenarioLinkRevision(this.RiaSession, othe));
				}
				return result;
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), @"Owner", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision ParentPersona
		{
			get
			{
				// Parent, ClientElement and ServerElement are read through
				// IDependsRelationshipRevision, so an instance not implementing it makes all three
				// navigation properties return null.
				var othe = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)?.Parent;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
				if ((oth == null))
				{
					// Re-query by Id and ContextRevisionPointId when the element is not already an
					// IDomainElementRevision, so the subtype check below can run.
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				// Only an exact "...Persona" subtype is wrapped. A PersonaScenario owner, for
				// example, yields null.
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")))
				{
					return new PersonaRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), @"ClientElement", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision SourcePersona
		{
			get
			{
				// ClientElement is the dependent end of the relationship, accepted only as a
				// Persona.
				var othe = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)?.ClientElement;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
				if ((oth == null))
				{
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")))
				{
					return new PersonaRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), @"ServerElement", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
		public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision TargetPersonaScenario
		{
			get
			{
				// ServerElement is the end depended on. For example, a server element with
				// SubtypeName ending in ".Persona" fails this check and gives null, since only
				// PersonaScenario is accepted.
				var othe = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)?.ServerElement;
				if ((othe == null))
				{
					return null;
				}
				var oth = (othe as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision);
				if ((oth == null))
				{
					oth = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(this.RiaSession, othe.Id, othe.ContextRevisionPointId);
				}
				if (((oth != null) 
							&& (oth.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")))
				{
					return new PersonaScenarioRevision(this.RiaSession, oth);
				}
				else
				{
					return null;
				}
			}
		}


		/// <summary>
		/// Returns the stored RTF text as is, without conversion, and returns null rather than an
		/// empty string when there is no instance.
		/// </summary>
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		[Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
		public string Note
		{
			get
			{
				if ((Instance != null))
				{
					return Instance.Note;
				}
				else
				{
					return null;
				}
			}
		}
	}
}
