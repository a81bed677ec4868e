/*
 * Wraps one domain-element revision read-only as a scenario, exposing its identity, name,
 * stereotype, properties and an RTF description. It also navigates to its diagram nodes, to
 * dependencies in three roles and to two typed views of its parent. The session and entity set by
 * the constructor are shared by every property. List properties filter the entity's collections by
 * interface and exact SubtypeName, then wrap each match with that same session. Parent lookups try
 * a direct cast first and fall back to an EntityService query by Id and ContextRevisionPointId.
 * Each access creates new lists and wrappers, so the results reflect the entity at the time of the
 * call.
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
/// See Component UseCaseComponent, the class <see cref="PersonaScenario">PersonaScenario</see>.
/// This class encapsulate <see cref="IDomainElementRevision">IDomainElementRevision</see> type business entities.
/// </summary>
[DomainEntityWrapperRevision(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision))]
[RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario))]
public class PersonaScenarioRevision : AbstractDomainEntityWrapperRevision
{
	#region Properties

	/// <summary>
	/// Session from construction, passed to every wrapper created here and to the EntityService
	/// fallbacks in ParentPackage and ParentAsPattern.
	/// </summary>
	protected RiaSession RiaSession { get; private set; }
/// <summary>
/// the business entity handled by this wrapper.
/// </summary>
public IDomainElementRevision Instance { get; private set; }


	#region Direct Properties

	[DomainElementInstanceProperty]
	public System.Int64 Id
	{
		get
		{
			// Instance is set only by the constructor, which rejects null, so the 0 result is only
			// a fallback.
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
	/// Returns the wrapped entity itself as object.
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
			// Reads Instance without a null check, relying on the constructor having rejected
			// null.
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
	/// Throws ArgumentNullException for a null session or instance before storing anything, so the
	/// properties can assume both are set.
	/// </summary>
	public PersonaScenarioRevision(RiaSession session, IDomainElementRevision instance)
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

	/// <summary>
	/// The element is the description of its purpose. We often denote the element's main service and interface in the description field.
	/// </summary>
	[DomainElementProperty]
	[LargeTextFormat("RTF")]
	public System.String Description
	{
		get
		{
			// Starts from an empty string, so a missing Description property or one with a null
			// RTF value returns "" rather than null.
			string result = "";
// Check if there is a property named "Description" 
			IDomainElementPropertyRevision prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
			// The lookup above takes the first property named Description in collection order when
			// several exist. Its ValueAsRtf is returned as stored, with no conversion to plain
			// text.
			if (prop != null && prop.ValueAsRtf != null)
			{
				result = prop.ValueAsRtf;
			}
			return result;

		}
	}




	#endregion

	#region Master-Detail Properties

	/// <summary>
	/// Keeps only diagram elements that implement IAbstractDiagramNodeRevision and carry the node
	/// subtype name. PersonaScenarioNodeRevision.PersonaScenario navigates in the other direction,
	/// from node to element through SemanticElement.
	/// </summary>
	[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioNodeRevision")]
	public virtual IList<PersonaScenarioNodeRevision> PersonaScenarioNodes
	{
		get
		{
			IList<PersonaScenarioNodeRevision> result = new List<PersonaScenarioNodeRevision>();
			if (null == this.Instance)
			{
				return result;
			}
			// Both the OfType and the SubtypeName filter must pass. For example, a diagram element
			// with the right SubtypeName that does not implement IAbstractDiagramNodeRevision is
			// dropped.
			foreach (var persona in this.Instance.DiagramElements
				.OfType<IAbstractDiagramNodeRevision>()
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode"))
			{
				result.Add(new PersonaScenarioNodeRevision(this.RiaSession, persona));
			}
			return result;
		}
	}

	/// <summary>
	/// Return all PersonaScenSpecializeUseCaseRshps where the Instance is the Client.
	/// </summary>
	[Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenSpecializeUseCaseRshpRevision")]
	public virtual IList<PersonaScenSpecializeUseCaseRshpRevision> ChildPersonaScenSpecializeUseCaseRshps
	{
		get
		{
			IList<PersonaScenSpecializeUseCaseRshpRevision> result = new List<PersonaScenSpecializeUseCaseRshpRevision>();
			if (null == this.Instance)
			{
				return result;
			}
			// Uses the same subtype string as PersonaScenSpecializeUseCaseRshps and differs only
			// in the source collection: Dependencies here, Servers there.
			foreach (var personaScenSpecializeUseCaseRshp in this.Instance.Dependencies
				.OfType<IDomainDependencyRevision>()
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp"))
			{
				result.Add(new PersonaScenSpecializeUseCaseRshpRevision(this.RiaSession, personaScenSpecializeUseCaseRshp));
			}
			return result;
		}
	}

	/// <summary>
	/// The package in which the element resides.
	/// </summary>
	[Subsets(typeof(IElementRevision), "Owner")]
	public virtual IPackageRevision ParentPackage
	{
		get
		{
			// The ?. makes a null Instance return null, and a root element with no Parent also
			// returns null.
			var element = this.Instance?.Parent;
			if (element == null)
			{
				return null;
			}
			// When the parent already implements IPackageRevision it is returned as is and no
			// query is made.
			IPackageRevision result = element as IPackageRevision;
			if (result != null)
			{
				return result;
			}
			// Otherwise the session is queried for the parent's Id in its own revision context,
			// and the query result, whatever it is, is returned unchanged.
			return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
		}
	}

	/// <summary>
	/// Return all PersonaScenSpecializeUseCaseRshps where the Instance is the Server.
	/// </summary>
	[Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenSpecializeUseCaseRshpRevision")]
	public virtual IList<PersonaScenSpecializeUseCaseRshpRevision> PersonaScenSpecializeUseCaseRshps
	{
		get
		{
			IList<PersonaScenSpecializeUseCaseRshpRevision> result = new List<PersonaScenSpecializeUseCaseRshpRevision>();
			if (null == this.Instance)
			{
				return result;
			}
			// Reads Servers instead of Dependencies, keeping only IDomainDependencyRevision items
			// with the specialize-relationship subtype.
			foreach (var personaScenSpecializeUseCaseRshp in this.Instance.Servers
				.OfType<IDomainDependencyRevision>()
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp"))
			{
				result.Add(new PersonaScenSpecializeUseCaseRshpRevision(this.RiaSession, personaScenSpecializeUseCaseRshp));
			}
			return result;
		}
	}

	/// <summary>
	/// Return all PersonaScenarioRshps where the Instance is the PersonaScenario.
	/// </summary>
	[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRshpRevision")]
	public virtual IList<PersonaScenarioRshpRevision> PersonaScenarioRshps
	{
		get
		{
			IList<PersonaScenarioRshpRevision> result = new List<PersonaScenarioRshpRevision>();
			if (null == this.Instance)
			{
				return result;
			}
			// Reads Clients and keeps only IDomainDependencyRevision items with the
			// scenario-relationship subtype, each wrapped with the shared session.
			foreach (var personaScenarioRshp in this.Instance.Clients
				.OfType<IDomainDependencyRevision>()
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp"))
			{
				result.Add(new PersonaScenarioRshpRevision(this.RiaSession, personaScenarioRshp));
			}
			return result;
		}
	}

	/// <summary>
	/// The pattern in which the element resides.
	/// </summary>
	[Subsets(typeof(IElementRevision), "Owner")]
	public virtual PatternRevision ParentAsPattern
	{
		get
		{
			// Reads the same Parent as ParentPackage, but resolves it as a PatternRevision. The
			// cast is tried first and the query by Id and ContextRevisionPointId is the fallback.
			var element = this.Instance?.Parent;
			if (element == null)
			{
				return null;
			}
			PatternRevision result = element as PatternRevision;
			if (result != null)
			{
				return result;
			}
			return EntityService.QueryEntity<PatternRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
		}
	}



	#endregion

	#endregion

}

}
