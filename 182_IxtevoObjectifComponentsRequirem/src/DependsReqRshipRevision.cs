/*
 * Wraps one revision snapshot of a domain dependency so callers can read its name, note, ReqIF
 * identifiers and typed related elements as they stood at that revision. The constructor stores a
 * session and the underlying revision. Each navigation property takes a raw element from that
 * revision, casts it to the needed interface, and otherwise looks it up with
 * EntityService.QueryEntity by its Id and ContextRevisionPointId. It is wrapped only if its
 * SubtypeName equals the expected type string. The stored session is handed to every wrapper
 * created, so related revisions are read through the same session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions 
{
	[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
	[RevisionOfDomainEntityWrapper(typeof(DependsReqRship))]
	public class DependsReqRshipRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Set once by the constructor and used only for QueryEntity lookups and for building child
		/// revision wrappers.
		/// </summary>
		protected RiaSession RiaSession { get; private set; } 
		/// <summary>
		/// The constructor rejects null, and Name, StereoType, AllProperties and the ReqIF getters
		/// dereference this without a check because of that rule.
		/// </summary>
		public IDomainDependencyRevision Instance { get; private set; }

		/// <summary>
		/// Yields 0 instead of throwing when no instance is held; Version below follows the same
		/// rule.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return Instance != null ? Instance.Id : 0; } }

		[DomainElementInstanceProperty]
		public long Version { get { return Instance != null ? Instance.Version : 0; } }
		
		/// <summary>
		/// Hands the wrapped revision to framework code that works only through the abstract base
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

		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementDependsLinkRevision")]
		public virtual IList<RequirementDependsLinkRevision> RequirementDependsLinks
		{
			get
			{
				// A new list is built on every call, so changes a caller makes to it never reach
				// the underlying revision.
				IList<RequirementDependsLinkRevision> list = new List<RequirementDependsLinkRevision>();
				
				if (this.Instance == null)
				{
					return list;
				}
				
				// Only diagram edges whose SubtypeName equals the depends-link type are kept, and
				// other diagram elements are skipped. Each match gets its own
				// RequirementDependsLinkRevision sharing this session.
				foreach (var item in this.Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
				{
					list.Add(new RequirementDependsLinkRevision(this.RiaSession, item));
				}
				return list;
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision ParentRequirement
		{
			get
			{
				// A missing instance or a missing parent both give null.
				IElementRevision element = Instance?.Parent;
				if (element == null)
				{
					return null;
				}

				// The cast avoids a query. QueryEntity runs only when the parent object lacks the
				// domain element interface, and it uses the parent's own revision point so the
				// result stays in the same snapshot.
				IDomainElementRevision domainElement = element as IDomainElementRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				// A parent of any other subtype, or one the query could not find, gives null
				// rather than a wrapper.
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
				{
					return new RequirementRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}
	
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision ClientRequirement
		{
			get
			{
				// Same resolution as ParentRequirement, starting from the client end of the
				// dependency.
				IElementRevision element = Instance?.ClientElement;
				if (element == null)
				{
					return null;
				}

				IDomainElementRevision domainElement = element as IDomainElementRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
				{
					return new RequirementRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}
	
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
		public virtual RequirementRevision ServerRequirement
		{
			get
			{
				// Same resolution from the server end, so a client or server that is not a
				// Requirement reads as null.
				IElementRevision element = Instance?.ServerElement;
				if (element == null)
				{
					return null;
				}

				IDomainElementRevision domainElement = element as IDomainElementRevision;
				if (domainElement == null)
				{
					domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
				}
				if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
				{
					return new RequirementRevision(this.RiaSession, domainElement);
				}
				return null;
	
			}
		}

		


		/// <summary>
		/// Both arguments are required; a null one throws ArgumentNullException naming it.
		/// </summary>
		public DependsReqRshipRevision(RiaSession session, IDomainDependencyRevision instance)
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
		
		[DomainElementInstanceProperty]
	 	[LargeTextFormat("RTF")]
		public string Note { get { return Instance != null ? Instance.Note : null; } }
		
		/// <summary>
		/// 'Alternative ID' as defined in ReqIF specification.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string ReqIfAlternativeID
		{
			get
			{
				// Starts as an empty string, so callers get "" instead of null when the property
				// is absent or has no value.
				string value = "";
				// If several properties share this name, FirstOrDefault returns the first one in
				// the collection.
				IDomainDependencyPropertyRevision prop = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
				if (prop != null && prop.ValueAsString != null)
				{
					value = prop.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Identifier as defined in ReqIF specification.
		/// </summary>
		[DomainElementPropertyAttribute]
		public string ReqIfIdentifier
		{
			get
			{
				string value = "";
				// Same lookup and empty-string default as ReqIfAlternativeID, keyed on
				// ReqIfIdentifier.
				IDomainDependencyPropertyRevision prop = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
				if (prop != null && prop.ValueAsString != null)
				{
					value = prop.ValueAsString;
				}
				return value;
			}
		}

	}
}
