/*
 * Wraps one diagram-node revision entity read-only, exposing its identity, name, stereotype and
 * properties, and navigating to wrappers for the scenario it represents, the diagram that owns it
 * and filtered incoming and outgoing edges. The constructor stores a session and the entity, and
 * each navigation property passes that same session to every wrapper it creates. Related entities
 * are kept only when their SubtypeName exactly equals a fixed fully qualified string. A related
 * element that does not already implement the needed interface is fetched through EntityService by
 * its Id and ContextRevisionPointId. Each access builds a new list and new wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions {
/// <summary>
/// See Component UseCaseComponent, the class <see cref="PersonaScenarioNode">PersonaScenarioNode</see>.
/// This class encapsulate <see cref="IAbstractDiagramNodeRevision">IAbstractDiagramNodeRevision</see> type business entities.
/// </summary>
[DomainEntityWrapperRevision(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision))]
[RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode))]
public class PersonaScenarioNodeRevision : AbstractDomainEntityWrapperRevision
{
	#region Properties

	/// <summary>
	/// Session kept from construction and handed both to EntityService queries and to every wrapper
	/// built by the navigation properties.
	/// </summary>
	protected RiaSession RiaSession { get; private set; }
/// <summary>
/// the business entity handled by this wrapper.
/// </summary>
public IAbstractDiagramNodeRevision Instance { get; private set; }


	#region Direct Properties

	[DomainElementInstanceProperty]
	public System.Int64 Id
	{
		get
		{
			// Instance is assigned only in the constructor, which rejects null, so on constructed
			// objects this returns the entity's Id and the 0 branch is only a fallback.
			return this.Instance == null ? 0 : Instance.Id;
		}
	}

	[DomainElementInstanceProperty]
	public System.Int64 Version
	{
		get
		{
			return this.Instance == null ? 0 : Instance.Version;
		}
	}

	/// <summary>
	/// Returns the raw wrapped entity as object, for callers that need more than the typed
	/// properties expose.
	/// </summary>
	public override object GetInstance()
	{
		return this.Instance;
	}

	/// <summary>
	/// Name of the element.
	/// </summary>
	[DomainElementInstanceProperty]
	public System.String Name
	{
		get
		{
			// Unlike Id and Version, this reads Instance without a null check and relies on the
			// constructor's guarantee that it is set.
			return this.Instance.Name;
		}
	}

	/// <summary>
	/// Stereo typing of the element.
	/// The stereotype will change the semantic of the element.
	/// </summary>
	[Subsets(typeof(IElementRevision), "StereoType")]
	public IStereoTypeRevision StereoType
	{
		get
		{
			return this.Instance.StereoType;
		}
	}

	/// <summary>
	/// All properties of the element.
	/// </summary>
	[Subsets(typeof(IElementRevision), "AllProperties")]
	public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
	{
		get
		{
			return this.Instance.AllProperties;
		}
	
	}


	#endregion

	#endregion


	#region cTor
	/// <summary>
	/// Both arguments are required: a null session or instance throws ArgumentNullException naming
	/// that argument before any state is assigned.
	/// </summary>
	public PersonaScenarioNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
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
	#region Properties

	#region Direct Properties
	#endregion

	#region Master-Detail Properties

	/// <summary>
	/// The semantic element represented by this diagram element.
	/// </summary>
	[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
	public virtual PersonaScenarioRevision PersonaScenario
	{
		get
		{
			// The explicit cast to IDiagramElementRevision is needed to reach SemanticElement; the
			// ?. guards only a null Instance, so a node that does not implement that interface
			// throws InvalidCastException instead of yielding null.
			var element = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
			if (element == null)
			{
				return null;
			}
			// Reuses the element directly when it already implements IDomainElementRevision;
			// otherwise it queries the session for the same Id within the element's own revision
			// context.
			IDomainElementRevision result = element as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId); // Semantic element is an IDomainElementRevision sublcass.
			// A wrapper is built only for the scenario subtype. Any other subtype, or a null query
			// result, gives null. For example, a semantic element that resolves but whose
			// SubtypeName names another wrapper type still returns null.
			if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")
			{
				return new PersonaScenarioRevision(this.RiaSession, result);
			}
			return null;
		}
	}

	/// <summary>
	/// The diagram in which the element resides.
	/// </summary>
	[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
	public virtual UseCaseDiagramRevision UseCaseDiagram
	{
		get
		{
			// Uses the same resolution steps as PersonaScenario, but follows Parent instead of
			// SemanticElement and requires the diagram subtype string.
			var element = ((IDiagramElementRevision)this.Instance)?.Parent;
			if (element == null)
			{
				return null;
			}
			IAbstractDiagramRevision result = element as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId); // Parent is an IAbstractDiagramRevision subclass
			if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				return new UseCaseDiagramRevision(this.RiaSession, result);
			}
			return null;
		}
	}

	/// <summary>
	/// Return all outgoing PersonaScenSpecializeUseCaseLinks.
	/// </summary>
	public virtual IList<PersonaScenSpecializeUseCaseLinkRevision> PersonaScenSpecializeUseCaseLinks
	{
		get
		{
			// A fresh list on every call, so callers may change it without touching the entity; a
			// node with no matching edges yields an empty list, never null.
			IList<PersonaScenSpecializeUseCaseLinkRevision> result = new List<PersonaScenSpecializeUseCaseLinkRevision>();
			if (this.Instance == null)
			{
				return result;
			}
			// Only outgoing simple edges whose SubtypeName matches exactly are wrapped. The string
			// comparison is ordinal and case-sensitive, so any other spelling is skipped.
			foreach (var personaScenSpecializeUseCaseLink in this.Instance.OutgoingSimpleEdges
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"))
			{
				result.Add(new PersonaScenSpecializeUseCaseLinkRevision(this.RiaSession, personaScenSpecializeUseCaseLink));
			}
			return result;
		}
	}

	/// <summary>
	/// Return all incoming PersonaScenarioLinks.
	/// </summary>
	public virtual IList<PersonaScenarioLinkRevision> PersonaScenarioLinks
	{
		get
		{
			IList<PersonaScenarioLinkRevision> result = new List<PersonaScenarioLinkRevision>();
			if (this.Instance == null)
			{
				return result;
			}
			// Mirrors PersonaScenSpecializeUseCaseLinks, but reads IncomingSimpleEdges and matches
			// a different subtype string.
			foreach (var personaScenarioLink in this.Instance.IncomingSimpleEdges
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink"))
			{
				result.Add(new PersonaScenarioLinkRevision(this.RiaSession, personaScenarioLink));
			}
			return result;
		}
	
	}



	#endregion

	#endregion

}

}
