/*
 * Presents one revision of a domain element as a read-only requirement view, reading every value
 * on demand from the wrapped IDomainElementRevision. Text, number and flag properties look up a
 * named entry in the instance's DomainElementProperties. When the entry or its value is absent
 * they fall back to an empty string, 0 or false. Relationship properties scan one of the
 * instance's collections (Dependencies, Servers, Clients, DiagramElements, DomainElements or its
 * referencing elements) and keep the items whose SubtypeName equals a fixed type-name string. Each
 * match is wrapped in a revision wrapper that shares this object's RiaSession. Owner properties
 * return the parent as is when it already has the wanted type, otherwise they query EntityService
 * by Id and revision point; no getter caches anything, and the constructor needs a non-null
 * session and instance.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	/// <summary>
	/// These attributes tie the class to the IDomainElementRevision interface it wraps and to the
	/// Requirement wrapper type it is a revision of.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(Requirement))]
	public class RequirementRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Session handed to every wrapper the relationship getters create and to each
		/// EntityService call, so all wrappers reached from this object work in the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped revision that every property reads from; in this class it is assigned only
		/// by the constructor, which rejects null.
		/// </summary>
		public IDomainElementRevision Instance { get; private set; }

		/// <summary>
		/// Falls back to 0 when there is no instance, so callers get a number instead of an
		/// exception.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				if (Instance != null)
				{
					return Instance.Id;
				}
				return 0;
			}
		}

		/// <summary>
		/// Uses the same guard as Id: with no instance it reports version 0.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (Instance != null)
				{
					return Instance.Version;
				}
				return 0;
			}
		}

		/// <summary>
		/// Hands the raw revision to callers that only hold the AbstractDomainEntityWrapperRevision
		/// base type, giving them the underlying element without knowing this class.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Read straight from Instance with no null guard; it depends on the constructor having
		/// stored a non-null instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}
		}

		/// <summary>
		/// The stereotype revision is passed through unchanged; the Subsets attribute declares it
		/// as the StereoType member of IElementRevision.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return Instance.StereoType;
			}
		}

		/// <summary>
		/// Returned exactly as the instance supplies it, with no copy made here; the
		/// ReadOnlyCollection type keeps callers from adding or removing entries through it.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		/// <summary>
		/// Both arguments are required: null for either throws ArgumentNullException naming that
		/// parameter, before any state is stored.
		/// </summary>
		public RequirementRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			// Assigned only after both checks pass, so a constructed object never starts with a
			// null session or instance.
			RiaSession = session;
			Instance = instance;
		}

		/// <summary>
		/// Identifies the requirement in a user-friendly way (i.e., containing the uniqueness prefix, if necessary).
		/// </summary>
		[DomainElementProperty]
		public string Identifier
		{
			get
			{
				// The empty string is the result whenever no usable value is found, so this
				// property never returns null.
				var value = "";
				// The match is an exact, case-sensitive comparison on PropertyName; if several
				// entries share the name, the first in the collection's order wins.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
				// Example: an "Identifier" entry with ValueAsString "R-12" yields "R-12"; no
				// entry, or an entry whose ValueAsString is null, yields "".
				if (property != null && property.ValueAsString != null)
				{
					value = property.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// The requirement statement.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string Content
		{
			get
			{
				var value = "";
				// The key "Content" must equal the stored property name exactly; renaming this C#
				// property does not change which entry is read.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
				// ValueAsRtf is read instead of ValueAsString, matching the RTF LargeTextFormat
				// attribute; the markup comes back as stored, not converted to plain text.
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// Other source for the requirement.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string SourceOther
		{
			get
			{
				var value = "";
				// Same RTF lookup as Content under the key "SourceOther"; a null RTF value and a
				// missing entry both give "".
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceOther");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// Approach and reason for the requirement.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string ApproachAndReason
		{
			get
			{
				var value = "";
				// Every read repeats the linear search over DomainElementProperties for
				// "ApproachAndReason"; nothing is cached between calls.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ApproachAndReason");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// Asssess specific dangers or losses that could result from implementing or not implementing this requirement.
		/// Estimate their probability of occurrence.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string RiskDescription
		{
			get
			{
				var value = "";
				// A caller cannot tell an empty stored value from a missing "RiskDescription"
				// entry, because both come back as "".
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RiskDescription");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// The probable amounts Estimate of losses and their probability of occurrence.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string RiskEstimation
		{
			get
			{
				var value = "";
				// RiskEstimation holds RTF text rather than a number; no amounts or probabilities
				// are parsed out of it here.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RiskEstimation");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// The procedures to follow when this requirement is implemented.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string Procedures
		{
			get
			{
				var value = "";
				// The "Procedures" entry is read as RTF; an entry that only has a plain-string
				// value and a null ValueAsRtf reads as "".
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Procedures");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// Any other criteria for deciding whether or not this requirement was met.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string OtherAcceptanceCriteria
		{
			get
			{
				var value = "";
				// Looks up "OtherAcceptanceCriteria" with the same first-match, empty-on-missing
				// rule as the other RTF fields.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OtherAcceptanceCriteria");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// The risks associated with deciding that this requirement was met, when it was not (and vice versa).
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat(@"RTF")]
		public string RemarksToAcceptance
		{
			get
			{
				var value = "";
				// The "RemarksToAcceptance" key is spelled out as a literal, separate from the
				// property name, so both must stay in step by hand.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RemarksToAcceptance");
				if (property != null && property.ValueAsRtf != null)
				{
					value = property.ValueAsRtf;
				}
				return value;
			}
		}

		/// <summary>
		/// Requirement diagram nodes of this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"DiagramElements", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision")]
		public virtual IList<RequirementNodeRevision> RequirementNodes
		{
			get
			{
				// A fresh list is built on every read, so changes a caller makes to it do not
				// reach the instance, and two reads return different list objects.
				IList<RequirementNodeRevision> values = new List<RequirementNodeRevision>();
				// With no instance an empty list comes back rather than null, so callers can
				// iterate without a check.
				if (Instance == null)
				{
					return values;
				}
				// OfType first drops diagram elements that are not IAbstractDiagramNodeRevision;
				// the subtype test then compares against the full name of the RequirementNode
				// wrapper type, while the items produced are RequirementNodeRevision.
				var nodes = Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode");
				foreach (var node in nodes)
				{
					// Each node gets its own wrapper sharing this object's RiaSession, in the
					// order DiagramElements yields them.
					values.Add(new RequirementNodeRevision(RiaSession, node));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing derived requirement relationships from this requirement as child.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DerivedReqRshipRevision")]
		public virtual IList<DerivedReqRshipRevision> ChildDerivedReqRships
		{
			get
			{
				IList<DerivedReqRshipRevision> values = new List<DerivedReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Scans Dependencies; OutgoingDerivedReqRships and IncomingDerivedReqRships
				// further down apply the same subtype filter to Servers and Clients, so the three
				// differ only in the collection they read.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new DerivedReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing contains requirement relationships for this requirement as child.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ContainsReqRshipRevision")]
		public virtual IList<ContainsReqRshipRevision> ChildContainsReqRships
		{
			get
			{
				IList<ContainsReqRshipRevision> values = new List<ContainsReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// The filter string must match SubtypeName exactly, namespace included; a
				// mismatched spelling yields an empty list rather than an error.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new ContainsReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing derived requirement relationships for this requirement as child (for a goal as parent).
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqRshpRevision")]
		public virtual IList<GoalDerivedReqRshpRevision> ChildGoalDeriveReqRshps
		{
			get
			{
				IList<GoalDerivedReqRshpRevision> values = new List<GoalDerivedReqRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Each goal-derived dependency is wrapped directly through the
				// GoalDerivedReqRshpRevision constructor; no EntityService lookup is involved.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new GoalDerivedReqRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing derived requirement relationships for this requirement as child (for a use case as parent).
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision")]
		public virtual IList<UseCaseDerivedReqRshpRevision> ChildUseCaseDerivedReqRshps
		{
			get
			{
				IList<UseCaseDerivedReqRshpRevision> values = new List<UseCaseDerivedReqRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Example: if Dependencies holds three dependencies and one has the
				// UseCaseDerivedReqRshp subtype, the list has one element.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new UseCaseDerivedReqRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// The outgoing req descriptive url links for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"DomainElements", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ReqDescriptiveUrlRevision")]
		public virtual IList<ReqDescriptiveUrlRevision> ChildReqDescriptiveLinks
		{
			get
			{
				IList<ReqDescriptiveUrlRevision> values = new List<ReqDescriptiveUrlRevision>();
				if (Instance == null)
				{
					return values;
				}
				// DomainElements is filtered without OfType, so SubtypeName is read on the element
				// type the collection already exposes, and each match goes unchanged to the
				// ReqDescriptiveUrlRevision constructor.
				var elements = Instance.DomainElements.Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ReqDescriptiveUrl");
				foreach (var element in elements)
				{
					values.Add(new ReqDescriptiveUrlRevision(RiaSession, element));
				}
				return values;
			}
		}

		/// <summary>
		/// Package/folder containing the element.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Owner")]
		public virtual IPackageRevision Package
		{
			get
			{
				// The null-conditional covers both a missing instance and a missing parent; either
				// case yields null.
				var ownerElement = Instance?.Parent;
				if (ownerElement == null)
				{
					return null;
				}
				// A parent that already implements IPackageRevision is returned without any query.
				if (ownerElement is IPackageRevision)
				{
					return (IPackageRevision)ownerElement;
				}
				// Any other parent is fetched from EntityService as IPackageRevision by its Id and
				// ContextRevisionPointId, so the lookup uses the parent's own revision context,
				// and the query result is returned as is.
				return EntityService.QueryEntity<IPackageRevision>(RiaSession, ownerElement.Id, ownerElement.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Outgoing derived requirement relationships from this requirement as parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DerivedReqRshipRevision")]
		public virtual IList<DerivedReqRshipRevision> OutgoingDerivedReqRships
		{
			get
			{
				IList<DerivedReqRshipRevision> values = new List<DerivedReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Servers replaces Dependencies here; the wrapper type and subtype filter are the
				// same as in ChildDerivedReqRships.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new DerivedReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing contains requirement relationships for this requirement as parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ContainsReqRshipRevision")]
		public virtual IList<ContainsReqRshipRevision> OutgoingContainsReqRship
		{
			get
			{
				IList<ContainsReqRshipRevision> values = new List<ContainsReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Contains relationships taken from Servers, filtered by the same subtype string
				// as ChildContainsReqRships.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new ContainsReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing derived requirement relationships for this requirement as parent (for a goal as child).
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqRshpRevision")]
		public virtual IList<GoalDerivedReqRshpRevision> GoalDeriveReqRshps
		{
			get
			{
				IList<GoalDerivedReqRshpRevision> values = new List<GoalDerivedReqRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Reads Servers for the GoalDerivedReqRshp subtype; the Dependencies side is
				// ChildGoalDeriveReqRshps.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new GoalDerivedReqRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing derived requirement relationships for this requirement as parent (for a use case as child).
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision")]
		public virtual IList<UseCaseDerivedReqRshpRevision> UseCaseDerivedReqRshp
		{
			get
			{
				IList<UseCaseDerivedReqRshpRevision> values = new List<UseCaseDerivedReqRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Reads Servers for the UseCaseDerivedReqRshp subtype; the Dependencies side is
				// ChildUseCaseDerivedReqRshps.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new UseCaseDerivedReqRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming derived requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DerivedReqRshipRevision")]
		public virtual IList<DerivedReqRshipRevision> IncomingDerivedReqRships
		{
			get
			{
				IList<DerivedReqRshipRevision> values = new List<DerivedReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Clients supplies the incoming side of the derived relationships, completing the
				// Dependencies, Servers and Clients trio for this subtype.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new DerivedReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming contains requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ContainsReqRshipRevision")]
		public virtual IList<ContainsReqRshipRevision> IncomingContainsReqRship
		{
			get
			{
				IList<ContainsReqRshipRevision> values = new List<ContainsReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Contains relationships from Clients, with the same wrapper construction as the
				// other two contains getters.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new ContainsReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming refines requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision")]
		public virtual IList<RefinesReqRshipRevision> IncomingRefinesReqRships
		{
			get
			{
				IList<RefinesReqRshipRevision> values = new List<RefinesReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Refines relationships are read only from Clients; no Dependencies or Servers
				// getter for this subtype appears in this class.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new RefinesReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming satisfies requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision")]
		public virtual IList<SatisfiesReqRshipRevision> SatisfiesReqRship
		{
			get
			{
				IList<SatisfiesReqRshipRevision> values = new List<SatisfiesReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Satisfies relationships likewise come only from Clients.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new SatisfiesReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming needs relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsRshipRevision")]
		public virtual IList<IDomainEntityWrapper> NeedsRships
		{
			get
			{
				IList<IDomainEntityWrapper> values = new List<IDomainEntityWrapper>();
				// Taking Clients through Instance?. gives an empty list both when Instance is null
				// and when Clients itself is null.
				var clients = Instance?.Clients;
				if (clients == null)
				{
					return values;
				}
				// The filter names a wrapper from the UseCaseComponent namespace rather than the
				// requirement namespace used elsewhere in this class.
				var dependencies = clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship");
				foreach (var dependency in dependencies)
				{
					// The wrapper is created by EntityService.GetWrapperInstance from a type-name
					// string instead of a constructor, so the list is typed IDomainEntityWrapper
					// and callers must cast to reach NeedsRshipRevision members.
					values.Add(EntityService.GetWrapperInstance(RiaSession, @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsRshipRevision", dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming stakeholder interest relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestRelationshipRevision")]
		public virtual IList<IDomainEntityWrapper> StakeholderReqInterestRelationships
		{
			get
			{
				IList<IDomainEntityWrapper> values = new List<IDomainEntityWrapper>();
				var clients = Instance?.Clients;
				if (clients == null)
				{
					return values;
				}
				// The subtype filter and the wrapper name are separate literals with different
				// namespace spellings; each must match its own target exactly, and editing one
				// leaves the other unchanged.
				var dependencies = clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship");
				foreach (var dependency in dependencies)
				{
					values.Add(EntityService.GetWrapperInstance(RiaSession, @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestRelationshipRevision", dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Description: Depends requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DependsReqRshipRevision")]
		public virtual IList<DependsReqRshipRevision> DependsReqRships
		{
			get
			{
				IList<DependsReqRshipRevision> values = new List<DependsReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Depends relationships taken from Dependencies; OutgoingDependsReqRships and
				// IncomingDependsReqRships cover Servers and Clients.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new DependsReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Verify requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqRshpRevision")]
		public virtual IList<IDomainEntityWrapper> TestCaseVerifyReqRshps
		{
			get
			{
				IList<IDomainEntityWrapper> values = new List<IDomainEntityWrapper>();
				var clients = Instance?.Clients;
				if (clients == null)
				{
					return values;
				}
				// Same name-based wrapping as NeedsRships, here for test-case verify relationships
				// found among Clients.
				var dependencies = clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(EntityService.GetWrapperInstance(RiaSession, @"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqRshpRevision", dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing depends requirement relationships for this requirement as parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DependsReqRshipRevision")]
		public virtual IList<DependsReqRshipRevision> OutgoingDependsReqRships
		{
			get
			{
				IList<DependsReqRshipRevision> values = new List<DependsReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Servers side of the depends relationships, wrapped directly by constructor like
				// the Dependencies side.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new DependsReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming depends requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DependsReqRshipRevision")]
		public virtual IList<DependsReqRshipRevision> IncomingDependsReqRships
		{
			get
			{
				IList<DependsReqRshipRevision> values = new List<DependsReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Clients side of the depends relationships, so this subtype is exposed from all
				// three dependency collections.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new DependsReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Implements requirement reference relationships for requirements on use case as client.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementReferenceRevision")]
		public virtual IList<RequirementReferenceRevision> RequirementReferences
		{
			get
			{
				IList<RequirementReferenceRevision> values = new List<RequirementReferenceRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Requirement references are read from Clients and wrapped with the
				// RequirementReferenceRevision constructor.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference");
				foreach (var dependency in dependencies)
				{
					values.Add(new RequirementReferenceRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Reference to parent requirement pattern (if known).
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				// Resolves the parent like Package, but the type test is against the
				// PatternRevision class; any other parent is queried as PatternRevision and that
				// result is returned directly.
				var ownerElement = Instance?.Parent;
				if (ownerElement == null)
				{
					return null;
				}
				if (ownerElement is PatternRevision)
				{
					return (PatternRevision)ownerElement;
				}
				return EntityService.QueryEntity<PatternRevision>(RiaSession, ownerElement.Id, ownerElement.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Outgoing Requirement Attach Relationships for this requirement as child.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementAttachRshipRevision")]
		public virtual IList<RequirementAttachRshipRevision> ChildRequirementAttachRships
		{
			get
			{
				IList<RequirementAttachRshipRevision> values = new List<RequirementAttachRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Attach relationships from Dependencies; RequirementAttachRships reads the
				// Servers side.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new RequirementAttachRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming activity realize requirement relationships for this requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Clients", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ActivityRealizeReqRshipRevision")]
		public virtual IList<ActivityRealizeReqRshipRevision> ActivityRealizeReqRships
		{
			get
			{
				IList<ActivityRealizeReqRshipRevision> values = new List<ActivityRealizeReqRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Activity realize relationships come only from Clients.
				var dependencies = Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new ActivityRealizeReqRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing Requirement Attach Relationships for this requirement as parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementAttachRshipRevision")]
		public virtual IList<RequirementAttachRshipRevision> RequirementAttachRships
		{
			get
			{
				IList<RequirementAttachRshipRevision> values = new List<RequirementAttachRshipRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Servers side of the attach relationships, with the same subtype string as
				// ChildRequirementAttachRships.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship");
				foreach (var dependency in dependencies)
				{
					values.Add(new RequirementAttachRshipRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Planned workload for implementing (related to story, as well).
		/// </summary>
		[DomainElementProperty]
		[RelatedUnit(typeof(WorkloadUnit))]
		public long PlannedWorkload
		{
			get
			{
				// Example: a "PlannedWorkload" entry with ValueAsLong 40 yields 40; a missing
				// entry or a null value yields 0, so unset and zero look alike. No unit conversion
				// happens here despite the RelatedUnit attribute.
				var value = 0L;
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PlannedWorkload");
				if (property != null)
				{
					if (property.ValueAsLong.HasValue)
					{
						value = property.ValueAsLong.Value;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Outgoing use-case-slice-story relationships from this story as child.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseSliceStoryRshpRevision")]
		public virtual IList<UseCaseSliceStoryRshpRevision> ChildUseCaseSliceStoryRshps
		{
			get
			{
				IList<UseCaseSliceStoryRshpRevision> values = new List<UseCaseSliceStoryRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Use-case-slice-story relationships from Dependencies; UseCaseSliceStoryRshps
				// reads Servers.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new UseCaseSliceStoryRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing use-case-slice-story relationships from this story as parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseSliceStoryRshpRevision")]
		public virtual IList<UseCaseSliceStoryRshpRevision> UseCaseSliceStoryRshps
		{
			get
			{
				IList<UseCaseSliceStoryRshpRevision> values = new List<UseCaseSliceStoryRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Servers side of the use-case-slice-story relationships, wrapped by constructor
				// with this object's session.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new UseCaseSliceStoryRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Value of the "IsFixed" property of this element.
		/// </summary>
		[DomainElementProperty]
		public bool IsFixed
		{
			get
			{
				// False is returned when the entry is missing or its ValueAsBool is null, so an
				// unset flag reads the same as an explicit false.
				var value = false;
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFixed");
				if (property != null)
				{
					if (property.ValueAsBool.HasValue)
					{
						value = property.ValueAsBool.Value;
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Specification hierarchies referencing this requirement.
		/// </summary>
		public virtual IList<IDomainEntityWrapper> SpecHierarchies
		{
			get
			{
				IList<IDomainEntityWrapper> values = new List<IDomainEntityWrapper>();
				// GetReferencingElements is called with the session on every read; SpecHierarchies
				// and ReqIfExchangeReference each make their own call, so reading both runs it
				// twice.
				var elements = Instance?.GetReferencingElements(RiaSession);
				if (elements == null)
				{
					return values;
				}
				// OfType keeps only IDomainElementRevision items before the subtype test; other
				// referencing objects are dropped.
				var refEntities = elements.OfType<IDomainElementRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy");
				foreach (var refEntity in refEntities)
				{
					// Wrapped by type name through EntityService, so results are
					// IDomainEntityWrapper and callers cast to SpecHierarchyRevision.
					values.Add(EntityService.GetWrapperInstance(RiaSession, @"Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecHierarchyRevision", refEntity));
				}
				return values;
			}
		}

		/// <summary>
		/// Exchange references referencing this requirement.
		/// </summary>
		public virtual IList<IDomainEntityWrapper> ReqIfExchangeReference
		{
			get
			{
				IList<IDomainEntityWrapper> values = new List<IDomainEntityWrapper>();
				var elements = Instance?.GetReferencingElements(RiaSession);
				if (elements == null)
				{
					return values;
				}
				// Same referencing-element scan as SpecHierarchies, filtered for the
				// ReqIfExchangeReference subtype instead.
				var refEntities = elements.OfType<IDomainElementRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference");
				foreach (var refEntity in refEntities)
				{
					values.Add(EntityService.GetWrapperInstance(RiaSession, @"Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.ReqIfExchangeReferenceRevision", refEntity));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing associated project users for this element.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.AssociatedProjectUserRevision")]
		public virtual IList<AssociatedProjectUserRevision> ChildAssociatedProjectUsers
		{
			get
			{
				IList<AssociatedProjectUserRevision> values = new List<AssociatedProjectUserRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Associated project users from Dependencies; AssociatedProjectUsers reads the
				// Servers side.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser");
				foreach (var dependency in dependencies)
				{
					values.Add(new AssociatedProjectUserRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Incoming associated project users for this element.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.AssociatedProjectUserRevision")]
		public virtual IList<AssociatedProjectUserRevision> AssociatedProjectUsers
		{
			get
			{
				IList<AssociatedProjectUserRevision> values = new List<AssociatedProjectUserRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Servers side of the associated project users, using the same subtype string as
				// ChildAssociatedProjectUsers.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser");
				foreach (var dependency in dependencies)
				{
					values.Add(new AssociatedProjectUserRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// The identifier of the requirement belonging to the original configuration that this requirement was copied from (if the exchrange URL has not changed after last adoption).
		/// </summary>
		[DomainElementProperty]
		public string ReqIfIdentifier
		{
			get
			{
				var value = "";
				// ReqIfIdentifier and ReqIfAlternativeID read separate entries and neither falls
				// back to the other, so a caller wanting whichever is set must check both.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
				if (property != null && property.ValueAsString != null)
				{
					value = property.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// The identifier of the requirement belonging to the original configuration that this requirement was copied from (if the exchrange URL has changed after last adoption).
		/// </summary>
		[DomainElementProperty]
		public string ReqIfAlternativeID
		{
			get
			{
				var value = "";
				// Looks up "ReqIfAlternativeID" with the same exact-name match, returning "" when
				// the entry or its string value is missing.
				var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
				if (property != null && property.ValueAsString != null)
				{
					value = property.ValueAsString;
				}
				return value;
			}
		}

		/// <summary>
		/// Outgoing mail derived requirement relationships from this requirement as child.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Dependencies", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.MailDerivedReqRshpRevision")]
		public virtual IList<MailDerivedReqRshpRevision> ChildMailDerivedReqRshps
		{
			get
			{
				IList<MailDerivedReqRshpRevision> values = new List<MailDerivedReqRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Mail-derived relationships from Dependencies; MailDerivedReqRshps reads Servers.
				var dependencies = Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new MailDerivedReqRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}

		/// <summary>
		/// Outgoing mail derived requirement relationships from this requirement as parent.
		/// </summary>
		[Subsets(typeof(IElementRevision), @"Servers", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.MailDerivedReqRshpRevision")]
		public virtual IList<MailDerivedReqRshpRevision> MailDerivedReqRshps
		{
			get
			{
				IList<MailDerivedReqRshpRevision> values = new List<MailDerivedReqRshpRevision>();
				if (Instance == null)
				{
					return values;
				}
				// Servers side of the mail-derived relationships; like every list getter here, it
				// returns an empty list when there is no instance.
				var dependencies = Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp");
				foreach (var dependency in dependencies)
				{
					values.Add(new MailDerivedReqRshpRevision(RiaSession, dependency));
				}
				return values;
			}
		}
	}
}
