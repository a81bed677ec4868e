/*
 * Presents a generic IDomainElement as a flow port. Flags and the RTF description are stored as
 * named entries in the element's DomainElementProperties. The owning block, the referenced type
 * and the connector links come from the element's parent, its referenced element, and its Servers
 * and Clients. Each relation getter builds a new list of fresh wrappers on every call, keeping
 * only elements whose SubtypeName is the full wrapper type name. When a setter changes a stored
 * value, it raises the UpdatedMethod handlers and then Touches the element. Validation, update,
 * save, delete and lifecycle callbacks are static delegate chains shared by every FlowPort,
 * registered through the Add and Remove methods.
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
	/// Wraps a domain entity of type 'FlowPort' (the live counterpart of FlowPortRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	public class FlowPort : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session passed to every callback and to every wrapper this object creates; it is set
		/// once in a constructor.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The element that every property reads and writes; both constructors assign it, so a
		/// FlowPort holds its state only through this element.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version read 0 when there is no instance, so 0 doubles as the no-element
			// value.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public FlowPort(RiaSession session, IDomainElement instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The stored element is what EntityService.UnproxyEntity returns for this session, not
			// necessarily the argument itself.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public FlowPort(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainElement();
			// SubtypeName holds the full wrapper type name, and filters match on this exact
			// string, as the Block getter below does for blocks. The string must therefore stay in
			// step with the class name.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort";
		}

		public override object GetInstance()
		{
			return Instance;
		}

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
		/// Static handler chains: one set per wrapper type, shared by all FlowPort instances and
		/// sessions; a null field means no handler is registered.
		/// </summary>
		private static Func<RiaSession, FlowPort, string> _validationMethod;
		private static Action<RiaSession, FlowPort, string> _updatedMethod;
		private static Action<RiaSession, FlowPort> _savedMethod;
		private static Action<RiaSession, FlowPort> _deletedMethod;
		private static Action<RiaSession, FlowPort> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, FlowPort, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter swaps in the whole chain with Interlocked.Exchange; the Add and
			// Remove methods read the current chain, build a new one and store it here.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, FlowPort, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, FlowPort> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, FlowPort> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, FlowPort> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, FlowPort, string> validationMethod)
		{
			// Delegate.Combine returns the other argument when one is null, so the first
			// registration simply becomes the chain. Registering the same method twice makes it
			// run twice.
			ValidationMethod = (Func<RiaSession, FlowPort, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, FlowPort, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence; removing the only handler leaves
			// null, which the invoking methods test for.
			ValidationMethod = (Func<RiaSession, FlowPort, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, FlowPort, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowPort, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, FlowPort, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowPort, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, FlowPort> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowPort>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, FlowPort> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowPort>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, FlowPort> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowPort>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, FlowPort> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowPort>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPort> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowPort>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPort> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowPort>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called separately through the invocation list, because invoking
			// the combined Func would return only the last message. A null return concatenates as
			// empty. Example: "A", "" and "B" give "A", then "A" plus a line break, then "A", two
			// line breaks and "B"; a leading empty message adds no break because result is still
			// empty.
			foreach (Func<RiaSession, FlowPort, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Called by the stored-property setters after a value changes, with the property name
			// as a string such as "In".
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Raises the same UpdatedMethod chain as EntityUpdated, with the same arguments.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			// Name and StereoType write straight to the element; unlike the stored-property
			// setters below, they raise no UpdatedMethod handlers and do not call Touch.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[DomainElementProperty]
		public bool In
		{
			get
			{
				var ret = false;
				// A missing In property or a null stored value both read as false, so false cannot
				// tell an unset flag from one explicitly cleared.
				IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
			set
			{
				// Finds the first stored entry named "In". If there is none, a new entry is
				// created and pointed at this element; it is always written, because the equality
				// check is skipped.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "In";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsBool == value) return;
				// ValueAsBool is nullable, and a stored null does not equal false. Setting false
				// on a null entry therefore still writes false and raises the update. Only an
				// identical stored value returns early without notifying.
				property.ValueAsBool = value;
				// The value is stored before the handlers run, and Touch is called only after they
				// return.
				EntityUpdated("In");
				Instance.Touch();
			}
		}

		[DomainElementProperty]
		public bool Out
		{
			get
			{
				var ret = false;
				// A missing Out property or a null stored value read as false. A port with neither
				// flag set therefore shows both In and Out as false.
				IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
			set
			{
				// Follows the same create, compare, store, notify and Touch order as the In
				// setter, keyed by "Out".
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "Out";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsBool == value) return;
				property.ValueAsBool = value;
				EntityUpdated("Out");
				Instance.Touch();
			}
		}

		[DomainElementProperty]
		public bool IsAtomic
		{
			get
			{
				var ret = false;
				// A missing IsAtomic property or a null stored value both default to false.
				IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsAtomic");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
			set
			{
				// Same steps as the In setter, keyed by "IsAtomic".
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsAtomic");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "IsAtomic";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsBool == value) return;
				property.ValueAsBool = value;
				EntityUpdated("IsAtomic");
				Instance.Touch();
			}
		}

		[DomainElementProperty]
		public bool IsConjugated
		{
			get
			{
				var ret = false;
				// A missing IsConjugated property or a null stored value both default to false.
				IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConjugated");
				if (prop != null)
				{
					if (prop.ValueAsBool != null)
					{
						ret = prop.ValueAsBool.Value;
					}
				}
				return ret;
			}
			set
			{
				// Same steps as the In setter, keyed by "IsConjugated".
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConjugated");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "IsConjugated";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsBool == value) return;
				property.ValueAsBool = value;
				EntityUpdated("IsConjugated");
				Instance.Touch();
			}
		}

		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				string ret = "";
				// The first property named Description wins if there are duplicates. A missing
				// property or missing RTF text gives an empty string, never null.
				IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop != null && prop.ValueAsRtf != null)
				{
					ret = prop.ValueAsRtf;
				}
				return ret;
			}
			set
			{
				// String equality with the stored RTF text decides the early return, and a new
				// entry is always written. Setting null stores null, which the getter reads back
				// as an empty string.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "Description";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				property.ValueAsRtf = value;
				EntityUpdated("Description");
				Instance.Touch();
			}
		}

		[Subsets(typeof(IElement), "ReferencedElement")]
		public virtual IElement Type
		{
			// Reads the referenced element through GetReferencedElementAs<IElement>, or null when
			// there is no instance.
			get { return Instance == null ? null : Instance.GetReferencedElementAs<IElement>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ReferencedElement = null; return; }
				// Reassigns only when the reference differs by Equals, so setting the current
				// element again leaves ReferencedElement untouched; null clears it.
				if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value)) Instance.ReferencedElement = value;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
		public virtual Block Block
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				// A parent whose SubtypeName is anything other than the Block wrapper name reads
				// as null, even though a parent exists. Each call wraps the parent in a new Block,
				// so two reads give distinct objects.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" ? new Block(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Compares the current parent with value.GetInstance() and, only when they differ,
				// assigns value.Instance; null detaches the port from any parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
		public virtual IList<ConnectorRelationship> OutgoingConnectorRelationships
		{
			get
			{
				// A new list is built on every call, so adding to or removing from the returned
				// list does not change the element's links.
				IList<ConnectorRelationship> result = new List<ConnectorRelationship>();
				if (Instance == null) return result;
				// Keeps only the IDomainDependency entries of Servers whose SubtypeName is the
				// ConnectorRelationship wrapper name; other dependency kinds are skipped.
				foreach (var d in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
				{
					result.Add(new ConnectorRelationship(RiaSession, d));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
		public virtual IList<ConnectorRelationship> IncomingConnectorRelationships
		{
			get
			{
				IList<ConnectorRelationship> result = new List<ConnectorRelationship>();
				if (Instance == null) return result;
				// Same filter as the outgoing list, but over Clients, the dependencies that point
				// the other way.
				foreach (var d in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
				{
					result.Add(new ConnectorRelationship(RiaSession, d));
				}
				return result;
			}
		}

		public virtual IList<FlowPortPart> FlowPortParts
		{
			get
			{
				IList<FlowPortPart> result = new List<FlowPortPart>();
				if (Instance == null) return result;
				// Unlike the other relations, this does not read a collection on the element. It
				// asks the element, passing the session, for the domain elements of the
				// FlowPortPart subtype that refer to it.
				foreach (var domainElement in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart", RiaSession))
				{
					result.Add(new FlowPortPart(RiaSession, domainElement));
				}
				return result;
			}
		}
	}
}
