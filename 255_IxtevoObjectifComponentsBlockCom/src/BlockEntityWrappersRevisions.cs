/*
 * Two read-only revision wrappers present a stored IDomainElementRevision as typed properties: one
 * for a block value type property and one for a flow port. Each wrapper keeps the session and the
 * instance passed to its constructor, and every getter reads through that instance on each access,
 * with nothing cached. Scalar values are looked up by name in DomainElementProperties and fall
 * back to a default when absent. References are followed to other elements, kept only when their
 * SubtypeName equals a full type-name string, and wrapped in the matching revision wrapper, with
 * EntityService.QueryEntity used when a reference is not already a domain element revision.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
	using System.Linq;
	using System.Collections.ObjectModel;
	
	/// <summary>
	/// Wraps one block value type property revision; because the constructor rejects a null
	/// instance, getters such as Name, StereoType, AllProperties and Description dereference
	/// Instance without a null check.
	/// </summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(BlockValueTypeProperty))]
	public class BlockValueTypePropertyRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept so reference getters can load elements through EntityService.QueryEntity and hand
		/// the same session to the wrappers they create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IDomainElementRevision Instance { get; private set; }
	
		/// <summary>
		/// Gets the id of the wrapper's instance.
		/// </summary> 
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Yields 0 only when Instance is null; since the setter is private and the constructor
			// refuses null, a constructed wrapper returns Instance.Id.
			get { return (Instance != null) ? Instance.Id : 0; }
		}
		
		/// <summary>
		/// Gets the version of the wrapper's instance for concurrency control.
		/// </summary> 
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}
		
		/// <summary>
		/// Gets the instance wrapped by this EntityWrapper.
		/// </summary> 
		public override object GetInstance()
		{
			return this.Instance;
		}
	
		/// <summary>
		/// Gets the name of the instance.
		/// </summary> 
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return this.Instance.Name; }
		}
		
		/// <summary>
		/// Gets the element referenced by StereoType.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return this.Instance.StereoType; }
		}
		
		/// <summary>
		/// Gets all properties of the instance.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return this.Instance.AllProperties; }
		}
		
		/// <summary>Initializes a new instance of the <see cref="BlockValueTypePropertyRevision"/> class.</summary>
		/// <param name="session">Current RIA session.</param>
		/// <param name="instance">The instance wrapped by this EntityWrapper.</param>
		public BlockValueTypePropertyRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
	
			// Both arguments are validated before either is stored, so a failed construction never
			// leaves a wrapper with only one of them set.
			this.RiaSession = session;
			this.Instance = instance;
		}
	
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string ret = "";
				// Only the first property named exactly "Description" is used; an absent property
				// or a null RTF value gives an empty string, never null.
				IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop != null && prop.ValueAsRtf != null)
				{
					ret = prop.ValueAsRtf;
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Gets the element BlockValueType referenced directly by this element.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision")]
		public virtual BlockValueTypeRevision BlockValueType
		{
			get
			{
				// The null-conditional operator makes a missing instance and a missing reference
				// both return null.
				IElementRevision e = this.Instance?.ReferencedElement;
	
				// null value
				if (e == null)
				{
					return null;
				}
				// A reference that is already an IDomainElementRevision is used directly,
				// otherwise it is loaded by Id at its ContextRevisionPointId so it stays in the
				// same revision context; it is wrapped only if SubtypeName equals the
				// BlockValueType name, so a reference to, say, a FlowPort gives null rather than
				// an exception.
				return ((e as IDomainElementRevision) ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, e.Id, e.ContextRevisionPointId)) is IDomainElementRevision r && r.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType" ? new BlockValueTypeRevision(RiaSession, r) : null;
			}
		}
		
		/// <summary>
		/// Gets the element BlockValueType which contains this property.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockValueTypeRevision")]
		public virtual BlockValueTypeRevision ParentBlockValueType
		{
			get
			{
				// Follows the owning element through Parent instead of the referenced element.
				IElementRevision e = this.Instance?.Parent;
	
				// null value
				if (e == null)
				{
					return null;
				}
				// Same resolution as BlockValueType: load if needed, then wrap only an owner whose
				// SubtypeName is the BlockValueType name, else null.
				return ((e as IDomainElementRevision) ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, e.Id, e.ContextRevisionPointId)) is IDomainElementRevision r && r.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType" ? new BlockValueTypeRevision(RiaSession, r) : null;
			}
		}
	
	}
	
	/// <summary>
	/// Wraps one flow port revision; scalar flags, the description, owned nodes, referencing parts,
	/// the type, the owner and connector relationships are all read from the single stored
	/// instance.
	/// </summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(FlowPort))]
	public class FlowPortRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Passed to every child wrapper created by the collection and owner getters, and used by
		/// GetReferencingElements and QueryEntity.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IDomainElementRevision Instance { get; private set; }
	
		/// <summary>
		/// Gets the id of the wrapper's instance.
		/// </summary> 
		[DomainElementInstanceProperty]
		public Int64 Id
		{
			get { return (Instance != null) ? Instance.Id : 0; }
		}
		
		/// <summary>
		/// Gets the version of the wrapper's instance for concurrency control.
		/// </summary> 
		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return (Instance != null) ? Instance.Version : 0; }
		}
		
		/// <summary>
		/// Gets the instance wrapped by this EntityWrapper.
		/// </summary> 
		public override object GetInstance()
		{
			return this.Instance;
		}
	
		/// <summary>
		/// Gets the name of the instance.
		/// </summary> 
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return this.Instance.Name; }
		}
		
		/// <summary>
		/// Gets the element referenced by StereoType.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get { return this.Instance.StereoType; }
		}
		
		/// <summary>
		/// Gets all properties of the instance.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get { return this.Instance.AllProperties; }
		}
		
		/// <summary>Initializes a new instance of the <see cref="FlowPortRevision"/> class.</summary>
		/// <param name="session">Current RIA session.</param>
		/// <param name="instance">The instance wrapped by this EntityWrapper.</param>
		public FlowPortRevision(RiaSession session, IDomainElementRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
	
			this.RiaSession = session;
			this.Instance = instance;
		}
	
		[DomainElementProperty]
		public bool In
		{
			get
			{
				// An absent "In" property and one with a null ValueAsBool both read as false, so
				// false does not tell an unset flag from an explicit false.
				var ret = false;
				IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
		}
		
		[DomainElementProperty]
		public bool Out
		{
			get
			{
				var ret = false;
				// Same lookup as In, keyed on the name "Out"; the two flags are read
				// independently, so both may be true.
				IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
		}
		
		[DomainElementProperty]
		public bool IsAtomic
		{
			get
			{
				var ret = false;
				// Same default-to-false rule, keyed on "IsAtomic".
				IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsAtomic");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
		}
		
		[DomainElementProperty]
		public bool IsConjugated
		{
			get
			{
				var ret = false;
				// Same default-to-false rule, keyed on "IsConjugated".
				IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConjugated");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
		}
		
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string ret = "";
				// Returns an empty string when the property or its RTF value is missing, matching
				// the value type property wrapper.
				IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop != null && prop.ValueAsRtf != null)
				{
					ret = prop.ValueAsRtf;
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Gets the item (FlowPortNode) owned by this element.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortNodeRevision")]
		public virtual IList<FlowPortNodeRevision> FlowPortNodes
		{
			get
			{
				// A new list is built on each call, so changes a caller makes to it do not reach
				// the model, and two calls return different list objects.
				IList<FlowPortNodeRevision> ret = new List<FlowPortNodeRevision>();
				if (this.Instance is null)
				{
					return ret;
				}
				// Only diagram elements that are IAbstractDiagramNodeRevision and whose
				// SubtypeName is exactly the FlowPortNode name are wrapped; all others are
				// skipped.
				foreach (var v in this.Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode"))
				{
					ret.Add(new FlowPortNodeRevision(RiaSession, v));
				}
				return ret;
			}
		}
		
		virtual public IList<FlowPortPartRevision> FlowPortParts
		{
			get
			{
				IList<FlowPortPartRevision> ret = new List<FlowPortPartRevision>();
				if (this.Instance is null)
				{
					return ret;
				}
				// Unlike the other collections, this walks elements that reference the port,
				// through GetReferencingElements with the session, keeping domain element
				// revisions whose subtype is FlowPortPart.
				foreach (var v in this.Instance.GetReferencingElements(RiaSession).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart"))
				{
					ret.Add(new FlowPortPartRevision(RiaSession, v));
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Gets the element (ValueType) referenced directly by this element.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "ReferencedElement")]
		public virtual IElementRevision Type
		{
			get
			{
				// A missing instance or missing reference returns null.
				IElementRevision e = this.Instance?.ReferencedElement;
	
				// null value
				if (e == null)
				{
					return null;
				}
				// No subtype check is applied here, so whatever element the port references is
				// returned unwrapped as an IElementRevision.
				return (e ?? EntityService.QueryEntity<IElementRevision>(RiaSession, e.Id, e.ContextRevisionPointId)) is IElementRevision r ? r : null;
			}
		}
		
		/// <summary>
		/// Gets the element (ConnectorRelationship) owned by this element.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
		public virtual IList<ConnectorRelationshipRevision> ChildConnectorRelationships
		{
			get
			{
				IList<ConnectorRelationshipRevision> ret = new List<ConnectorRelationshipRevision>();
				if (this.Instance is null)
				{
					return ret;
				}
				// Owned dependencies are filtered to IDomainDependencyRevision entries whose
				// SubtypeName is the ConnectorRelationship name, and each is wrapped.
				foreach (var v in this.Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
				{
					ret.Add(new ConnectorRelationshipRevision(RiaSession, v));
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Gets the element Block which contains this element.
		/// </summary> 
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
		public virtual BlockRevision Block
		{
			get
			{
				// The owner comes from Parent and is accepted only when its subtype is Block.
				IElementRevision e = this.Instance?.Parent;
	
				// null value
				if (e == null)
				{
					return null;
				}
				// A parent of any other subtype, or one that cannot be loaded as a domain element
				// revision, makes Block return null.
				return ((e as IDomainElementRevision) ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, e.Id, e.ContextRevisionPointId)) is IDomainElementRevision r && r.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" ? new BlockRevision(RiaSession, r) : null;
			}
		}
		
		/// <summary>
		/// Gets the element (ConnectorRelationship) referenced by Servers
		/// </summary> 
		[Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
		public virtual IList<ConnectorRelationshipRevision> OutgoingConnectorRelationships
		{
			get
			{
				IList<ConnectorRelationshipRevision> ret = new List<ConnectorRelationshipRevision>();
				if (this.Instance is null)
				{
					return ret;
				}
				// Outgoing relationships are taken from Servers, filtered to ConnectorRelationship
				// dependencies the same way as ChildConnectorRelationships.
				foreach (var v in this.Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
				{
					ret.Add(new ConnectorRelationshipRevision(RiaSession, v));
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Gets the element (ConnectorRelationship) referenced by Clients
		/// </summary> 
		[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipRevision")]
		public virtual IList<ConnectorRelationshipRevision> IncomingConnectorRelationships
		{
			get
			{
				IList<ConnectorRelationshipRevision> ret = new List<ConnectorRelationshipRevision>();
				if (this.Instance is null)
				{
					return ret;
				}
				// Incoming relationships are taken from Clients; apart from the source collection
				// this matches OutgoingConnectorRelationships.
				foreach (var v in this.Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
				{
					ret.Add(new ConnectorRelationshipRevision(RiaSession, v));
				}
				return ret;
			}
		}
	
	}
}
