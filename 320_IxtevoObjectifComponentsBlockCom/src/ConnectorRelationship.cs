/*
 * Wraps an IDomainDependency entity as a typed connector relationship, with every member reading
 * or writing that one wrapped instance. The navigation properties read the instance's client
 * element, server element, parent or diagram elements. They return a new wrapper only when the
 * target's SubtypeName string matches the expected wrapper type, and null otherwise. IsInvalid and
 * Description are stored as IDomainDependencyProperty rows found by PropertyName, and a row is
 * created on the first write. Validation, update, delete, save and lifecycle hooks call static
 * delegate chains that all instances share, and these are registered and removed through the
 * static Add/Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// The attribute ties this wrapper to the IDomainDependency entity type, which is the type of
	/// Instance and the type the constructors accept.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class ConnectorRelationship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The session passed to every registered hook and to every wrapper that the navigation
		/// getters create. It is set only in the constructors.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped entity that all properties forward to. The constructors reject a null
		/// argument, and the second constructor always creates a new entity.
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		/// <summary>
		/// Returns the wrapped entity itself, not the wrapper, so callers reach the underlying
		/// IDomainDependency.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The three state flags forward to the entity without a null check, unlike Id and Version
		/// below.
		/// </summary>
		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}
		/// <summary>
		/// Returns 0 instead of throwing when no instance is wrapped.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance == null ? 0 : Instance.Id; }
		}

		/// <summary>
		/// Returns 0 when Instance is null, as Id does.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}
		/// <summary>
		/// Invoking a multicast Func returns only the last delegate's result, so the invocation
		/// list is walked and each validator's message is collected. Trace: validators returning
		/// "A" then "B" give "A" + NewLine + "B". If the first returns "" and the second "B",
		/// result is still empty when "B" arrives, so no separator is added and the result is "B".
		/// If the first returns "A" and the second "", the result is "A" followed by a trailing
		/// NewLine. With no validators registered the result is string.Empty.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// GetInvocationList yields the delegates in the order they were combined, so
				// messages appear in registration order. The cast is valid because the Add/Remove
				// methods only ever combine delegates of this exact Func type.
				foreach (Func<RiaSession, ConnectorRelationship, string> isValidDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ConnectorRelationship, string>>())
				{
					// The separator depends on the text gathered so far, not on the position in
					// the list, so empty messages that come first add no blank lines.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + isValidDelegate(RiaSession, this);
				}

				return result;
			}

			return string.Empty;
		}

		/// <summary>
		/// Static, so one validator chain serves every ConnectorRelationship in the process,
		/// whatever its session.
		/// </summary>
		private static Func<RiaSession, ConnectorRelationship, string> _validationMethod;

		public static Func<RiaSession, ConnectorRelationship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter means only AddValidationMethod and RemoveValidationMethod replace
			// the chain. Interlocked.Exchange makes the swap of the reference atomic.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		[DomainElementInstanceProperty]
		public string Name
		{
			// Reads and writes the entity's own Name directly, with no change notification from
			// this wrapper.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		/// <summary>
		/// The Subsets attribute maps this member onto IElement's StereoType. Get and set pass
		/// straight through to the entity.
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		/// <summary>
		/// The collection is read-only. Changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to the entity.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Wraps an existing entity. The value stored is whatever EntityService.UnproxyEntity
		/// returns for this session, not necessarily the reference passed in. Both arguments are
		/// checked before anything is assigned, so a failed check leaves no half-built wrapper.
		/// </summary>
		public ConnectorRelationship(RiaSession session, IDomainDependency instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Initialize the RiaSession and Instance fields
			this.RiaSession = session;
			// Later comparisons such as Instance.ClientElement.Equals(value.Instance) in other
			// wrappers operate on this stored entity.
			this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Creates a brand-new entity instead of wrapping one. Its SubtypeName is stamped with this
		/// class's full name, the same kind of discriminator this file's getters compare when
		/// deciding which wrapper type a related entity is.
		/// </summary>
		public ConnectorRelationship(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			// Initialize the RiaSession field
			this.RiaSession = session;

			// Instantiate new domain object instance
			this.Instance = new IDomainDependency();
			// The string equals this class's namespace plus its name. A getter comparing
			// SubtypeName would stop matching if the two differed by even one character.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship";
		}


		/// <summary>
		/// Builds a fresh list on every read, so adding to or removing from the returned list
		/// leaves the model unchanged. Returns an empty list, not null, when Instance is null.
		/// </summary>
		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink")]
		public virtual IList<ConnectorRelationshipLink> ConnectorRelationshipLinks
		{
			get
			{
				IList<ConnectorRelationshipLink> domainObjects = new List<ConnectorRelationshipLink>();
				if (this.Instance == null) { return domainObjects; }
				// Only IAbstractDiagramEdge elements whose SubtypeName matches the link wrapper's
				// name exactly are kept. Other diagram elements are skipped silently, and each
				// match gets a new wrapper sharing this session.
				foreach (var _relationshipInstance in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
					domainObjects.Add(new ConnectorRelationshipLink(RiaSession, _relationshipInstance));
				}
				return domainObjects;
			}
		}
		/// <summary>
		/// Unlike the other Source getters, this one asks for the client element as
		/// IDomainDependency, matching the entity type BlockAggregation wraps. The Source getters
		/// each test a different SubtypeName, so at most one of them returns non-null for a given
		/// client element.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
		public virtual BlockAggregation SourceBlockAggregation
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainDependency domainInstance = Instance.GetClientElementAs<IDomainDependency>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
				{
					return new BlockAggregation(RiaSession, domainInstance);
				}
				return null;
			}
			// Every Source setter writes the same ClientElement slot. Assigning through one
			// replaces whatever another Source property held, and assigning null through any of
			// them clears the client element, even if it was of a different subtype.
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					// The entity is written only when it differs from the current one, so setting
					// the same target again leaves ClientElement untouched.
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Same client-element lookup, read as IDomainElement and accepted only for the
		/// FlowPortPart subtype name.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")]
		public virtual FlowPortPart SourceFlowPortPart
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetClientElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
				{
					return new FlowPortPart(RiaSession, domainInstance);
				}
				return null;
			}
			// Shares the ClientElement slot with every other Source setter: null clears it, and a
			// different entity overwrites it.
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Returns a FlowPort wrapper only when the client element's SubtypeName is the FlowPort
		/// name. A FlowPortPart client gives null here.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
		public virtual FlowPort SourceFlowPort
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetClientElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
				{
					return new FlowPort(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Client element read as IDomainElement and wrapped only when its subtype is StandardPort.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
		public virtual StandardPort SourceStandardPort
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetClientElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
				{
					return new StandardPort(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Client element wrapped only when its subtype is StandardPortPart. Otherwise returns
		/// null.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")]
		public virtual StandardPortPart SourceStandardPortPart
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetClientElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
				{
					return new StandardPortPart(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// The Target properties mirror the Source ones but use the ServerElement slot. Like its
		/// Source counterpart, this getter reads the element as IDomainDependency.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
		public virtual BlockAggregation TargetBlockAggregation
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainDependency domainInstance = Instance.GetServerElementAs<IDomainDependency>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
				{
					return new BlockAggregation(RiaSession, domainInstance);
				}
				return null;
			}
			// Writes ServerElement, the slot shared by all the Target setters. A null value clears
			// it regardless of which subtype it held.
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Server element wrapped only when its subtype is FlowPortPart.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")]
		public virtual FlowPortPart TargetFlowPortPart
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetServerElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
				{
					return new FlowPortPart(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Server element wrapped only when its subtype is FlowPort.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
		public virtual FlowPort TargetFlowPort
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetServerElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
				{
					return new FlowPort(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Server element wrapped only when its subtype is StandardPort.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
		public virtual StandardPort TargetStandardPort
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetServerElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
				{
					return new StandardPort(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Server element wrapped only when its subtype is StandardPortPart.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")]
		public virtual StandardPortPart TargetStandardPortPart
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetServerElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
				{
					return new StandardPortPart(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// The owner properties all read and write Instance.Parent. Setting any of them replaces
		/// the parent, whatever owner property set it before, and at most one of their getters is
		/// non-null at a time.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
		public virtual BlockAggregation BlockAggregation
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainDependency domainInstance = Instance.GetParentAs<IDomainDependency>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
				{
					return new BlockAggregation(RiaSession, domainInstance);
				}
				return null;
			}
			// A null value clears Parent. A non-null value is written only when it is not already
			// the parent.
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Parent wrapped only when its subtype is StandardPortPart.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")]
		public virtual StandardPortPart StandardPortPart
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetParentAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
				{
					return new StandardPortPart(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Parent wrapped only when its subtype is StandardPort.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
		public virtual StandardPort StandardPort
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetParentAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
				{
					return new StandardPort(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Parent wrapped only when its subtype is FlowPortPart.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")]
		public virtual FlowPortPart FlowPortPart
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetParentAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
				{
					return new FlowPortPart(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Parent wrapped only when its subtype is FlowPort.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
		public virtual FlowPort FlowPort
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetParentAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
				{
					return new FlowPort(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Stored as a property row named "IsInvalid". The getter returns false when the row is
		/// missing or its ValueAsBool is null, so those cases cannot be told apart from an explicit
		/// false.
		/// </summary>
		[DomainElementProperty]
		public bool IsInvalid
		{
			get
			{
				bool result = false;
				// Rows are matched by exact PropertyName. If several rows share the name, only the
				// first one found is read.
				var isInvalid = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid");
				if (isInvalid != null)
				{
					if (isInvalid.ValueAsBool != null)
					{
						result = (bool)isInvalid.ValueAsBool;
					}
				}
				return result;
			}
			set
			{
				// The first write creates the row and links it through its DomainDependency, even
				// when the value is false. Later writes change the row only when the value
				// actually differs. Example: stored true, setting true does nothing and raises no
				// update; setting false changes the value, raises EntityUpdated("IsInvalid") and
				// touches the entity.
				var isInvalid = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid");
				if (isInvalid == null)
				{
					isInvalid = new IDomainDependencyProperty();
					isInvalid.PropertyName = "IsInvalid";
					isInvalid.DomainDependency = Instance;
					isInvalid.ValueAsBool = value;
					// The update hooks run before Touch, so handlers see the new value while the
					// entity has not yet been touched.
					this.EntityUpdated("IsInvalid");
					Instance.Touch();
				}
				else if (isInvalid.ValueAsBool != value)
				{
					isInvalid.ValueAsBool = value;
					this.EntityUpdated("IsInvalid");
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// Parent wrapped only when its subtype is ReferenceProperty. It shares the Parent slot
		/// with the other owner properties.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
		public virtual ReferenceProperty ReferenceProperty
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetParentAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
				{
					return new ReferenceProperty(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Client element wrapped only for the ReferenceProperty subtype. It shares ClientElement
		/// with the other Source properties.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
		public virtual ReferenceProperty SourceReferenceProperty
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetClientElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
				{
					return new ReferenceProperty(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Server element wrapped only for the ReferenceProperty subtype. It shares ServerElement
		/// with the other Target properties.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
		public virtual ReferenceProperty TargetReferenceProperty
		{
			get
			{
				if (this.Instance == null) { return null; }
				IDomainElement domainInstance = Instance.GetServerElementAs<IDomainElement>();
				if (domainInstance != null && domainInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
				{
					return new ReferenceProperty(RiaSession, domainInstance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}


			}
		}
		/// <summary>
		/// Rich text stored in a property row named "Description", read through ValueAsRtf. The
		/// getter returns an empty string, never null, when the row or its value is missing.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string result = "";
				var description = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (description != null)
				{
					if (description.ValueAsRtf != null)
					{
						result = description.ValueAsRtf;
					}
				}
				return result;
			}
			set
			{
				// Follows the IsInvalid pattern: the row is created on the first write, and later
				// writes only count when the text differs. String inequality compares contents, so
				// reassigning equal text raises no update and does not touch the entity.
				var description = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (description == null)
				{
					description = new IDomainDependencyProperty();
					description.PropertyName = "Description";
					description.DomainDependency = Instance;
					description.ValueAsRtf = value;
					this.EntityUpdated("Description");
					Instance.Touch();
				}
				else if (description.ValueAsRtf != value)
				{
					description.ValueAsRtf = value;
					this.EntityUpdated("Description");
					Instance.Touch();
				}
			}
		}
		/// <summary>
		/// Runs the shared UpdatedMethod chain with the property name, and does nothing when no
		/// handler is registered. Handlers run in registration order, and an exception from one
		/// stops the rest.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Static chain of update handlers shared by all instances. The private setter leaves
		/// AddUpdatedMethod and RemoveUpdatedMethod as the only ways to change it.
		/// </summary>
		private static Action<RiaSession, ConnectorRelationship, string> _updatedMethod;
		public static Action<RiaSession, ConnectorRelationship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Runs the shared DeletedMethod chain for this wrapper. It is a no-op when nothing is
		/// registered.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Static delete-handler chain, replaced atomically through its private setter.
		/// </summary>
		private static Action<RiaSession, ConnectorRelationship> _deletedMethod;
		public static Action<RiaSession, ConnectorRelationship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		/// <summary>
		/// Delegate.Combine treats a null chain as empty, so the first registration simply becomes
		/// the chain. Registering the same delegate twice makes it run twice and report its message
		/// twice in Validate.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ConnectorRelationship, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ConnectorRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence. Removing a delegate that was never
		/// added leaves the chain unchanged, and removing the only one sets it back to null.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, ConnectorRelationship, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ConnectorRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}



		/// <summary>
		/// Appends to the update chain that EntityUpdated and InvokeUpdatedMethods call. Duplicates
		/// are kept.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, ConnectorRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ConnectorRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the last matching update handler. The chain returns to null when it becomes
		/// empty.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, ConnectorRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ConnectorRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Runs the shared SavedMethod chain, or does nothing when none is registered.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Static save-handler chain, changed only through AddSavedMethod and RemoveSavedMethod.
		/// </summary>
		private static Action<RiaSession, ConnectorRelationship> _savedMethod;
		public static Action<RiaSession, ConnectorRelationship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		/// <summary>
		/// Appends a save handler. Handlers run in the order they were added.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, ConnectorRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ConnectorRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the last matching save handler.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, ConnectorRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ConnectorRelationship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Appends a delete handler to the chain EntityDeleted invokes.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, ConnectorRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ConnectorRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the last matching delete handler.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, ConnectorRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ConnectorRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Static chain invoked by EntityLifecycleUpdated. It follows the same Add/Remove and
		/// atomic-swap pattern as the other hooks.
		/// </summary>
		private static Action<RiaSession, ConnectorRelationship> _entityLifecycleUpdatedMethod;
		public static Action<RiaSession, ConnectorRelationship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Appends a lifecycle handler. Duplicates run once per registration.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ConnectorRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ConnectorRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes the last matching lifecycle handler.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ConnectorRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ConnectorRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs the lifecycle chain with this wrapper and its session, and skips the call when none
		/// is registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Invokes the same chain as EntityUpdated. The ?. operator reads UpdatedMethod once and
		/// skips the call when it is null.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		/// <summary>
		/// Excluded from queries by the NoAccess restriction. It returns null when Instance is
		/// null, whereas Description returns an empty string for missing text. The conversion to
		/// plain text is done by the entity extension applied to the "Description" property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public string DescriptionAsPlainText
		{
			get
			{
				return Instance?.GetDomainPropertyValueAsPlainText("Description");
			}
		}
	}
}
