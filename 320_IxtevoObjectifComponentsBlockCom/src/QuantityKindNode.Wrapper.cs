/*
 * QuantityKindNode wraps a diagram node entity held in a RiaSession. It forwards identity, name,
 * stereotype and property-list members to that entity. It exposes the node's semantic element,
 * parent and lane references as typed wrappers, but only when the target's SubtypeName matches the
 * expected wrapper name. Lifecycle callbacks (validate, updated, deleted, saved, lifecycle
 * updated) go through static multicast delegates that all instances share; handlers join or leave
 * through the Add/Remove methods and receive the session and the wrapper. One constructor wraps an
 * existing entity, and the other creates a new entity and stamps its SubtypeName.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading;
	using System.Xml.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.RiaFramework.RiaViewData;

	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public partial class QuantityKindNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// One static delegate chain per event, shared by every QuantityKindNode regardless of
		/// session; the chains change only through the Add/Remove methods below.
		/// </summary>
		private static Func<RiaSession, QuantityKindNode, string> _validationMethod;
		private static Action<RiaSession, QuantityKindNode, string> _updatedMethod;
		private static Action<RiaSession, QuantityKindNode> _deletedMethod;
		private static Action<RiaSession, QuantityKindNode> _savedMethod;
		private static Action<RiaSession, QuantityKindNode> _entityLifecycleUpdatedMethod;

		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramNode Instance { get; private set; }

		public override Object GetInstance()
		{
			return this.Instance;
		}

		public override bool IsEntityTransient
		{
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}

		public override bool IsEntityPersistent
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}

		public override bool IsEntityDeleted
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}

		[DomainElementInstanceProperty]
		public Int64 Id
		{
			get
			{
				// Returns 0 when no entity is wrapped, so callers can read the id without a null
				// guard; Version follows the same rule.
				return (this.Instance != null ? this.Instance.Id : 0);
			}
		}

		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get
			{
				return (this.Instance != null ? this.Instance.Version : 0);
			}
		}

		[DomainElementInstanceProperty]
		public String Name
		{
			get { return this.Instance.Name; }
			set
			{
				this.Instance.Name = value;
			}
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return this.Instance.StereoType; }
			set
			{
				this.Instance.StereoType = value;
			}
		}

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return this.Instance.AllProperties; }
		}

		/// <summary>
		/// Changes go straight to the wrapped entity; AllProperties is exposed only as a
		/// ReadOnlyCollection, so these two methods are how the list is edited through the wrapper.
		/// </summary>
		public void AddItemToAllProperties( IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties( IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

		public QuantityKindNode(RiaSession session, IAbstractDiagramNode instance) : base()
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
			// Instance holds what EntityService.UnproxyEntity returns for the given entity, not
			// necessarily the argument reference itself.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		public QuantityKindNode(RiaSession session) : base()
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			this.RiaSession = session;
			this.Instance = new IAbstractDiagramNode();
			// The getters in this class pick related entities by exact SubtypeName string
			// comparison, so this tag must match the full wrapper name character for character.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode";
		}

		[Subsets(typeof(IDiagramElement),"SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
		public virtual QuantityKind QuantityKind
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}
				// Each read builds a fresh QuantityKind wrapper over the same entity; a semantic
				// element of any other subtype yields null rather than an exception.
				var m_value = this.Instance.GetSemanticElementAs<IDomainElement>();
				if (m_value != null && m_value.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")
				{
					return new QuantityKind(this.RiaSession, m_value);
				}
				return null;
			}
			set
			{
				if (Instance == null)
					return;
				
				// Null clears the link; a non-null value is written only when its entity differs
				// by Equals from the current one, so reassigning the same QuantityKind leaves the
				// entity untouched.
				if (value == null)
                {
					Instance.SemanticElement = null;
				}
                else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
				{
					Instance.SemanticElement = value.Instance;
				}
			}
		}

		[Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram BlockDiagram
		{
			get
			{
				if (this.Instance == null)
				{
					return null;
				}
				// The parent is read as an IAbstractDiagram and wrapped as a BlockDiagram only
				// when its SubtypeName matches; any other parent gives null.
				var m_value = this.Instance.GetParentAs<IAbstractDiagram>();
				if (m_value != null && m_value.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					return new BlockDiagram(this.RiaSession, m_value);
				}
				return null;
			}
			set
			{
				if (Instance == null)
					return;
					
				// Same rule as the QuantityKind setter, applied to Parent: null detaches, and an
				// equal parent is not rewritten.
				if (value == null)
                {
					Instance.Parent = null;
				}
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		public override string Validate()
		{
			// With no validators registered the result is an empty string. Otherwise messages are
			// joined in registration order, with a newline only between two non-empty parts:
			// results "A", "", "B" give "A", then "A" again, then "A" + newline + "B".
			if (ValidationMethod != null)
			{
				String error = String.Empty;
				// The invocation list is walked by hand because calling a multicast Func directly
				// would return only the last handler's result.
				foreach (Func<RiaSession, QuantityKindNode, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, QuantityKindNode, string>>())
				{
					String message = method(this.RiaSession, this);
					error += (string.IsNullOrEmpty(error) || string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + message;
				}
				return error;
			}
			return String.Empty;
		}

		public static Func<RiaSession, QuantityKindNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so the field changes only through AddValidationMethod and
			// RemoveValidationMethod, each of which swaps in the new chain with
			// Interlocked.Exchange.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// Every handler in the chain gets the changed property's name; an exception from
				// one handler stops the handlers after it.
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, QuantityKindNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, QuantityKindNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, QuantityKindNode, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first handler becomes the
			// whole chain; adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, QuantityKindNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, QuantityKindNode, string> validationMethod)
		{
			// Delegate.Remove drops the last occurrence of the handler; removing the only handler
			// leaves null, which Validate checks for.
			ValidationMethod = (Func<RiaSession, QuantityKindNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, QuantityKindNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, QuantityKindNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, QuantityKindNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, QuantityKindNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}

		public static Action<RiaSession, QuantityKindNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, QuantityKindNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, QuantityKindNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, QuantityKindNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, QuantityKindNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, QuantityKindNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, QuantityKindNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, QuantityKindNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, QuantityKindNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static Action<RiaSession, QuantityKindNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, QuantityKindNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, QuantityKindNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, QuantityKindNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, QuantityKindNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			// Dispatch follows the same null-checked pattern as the other events, passing the
			// session and this wrapper.
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		public virtual IList<BlockDiagramLaneNodeReference> BlockDiagramLaneNodeReferences
		{
			get
			{
				// A new list is built on every read and is empty when no entity is wrapped, so
				// adding to or removing from it never changes the entity's lane references.
				IList<BlockDiagramLaneNodeReference> m_value = new List<BlockDiagramLaneNodeReference>();
				if (this.Instance == null)
				{
					return m_value;
				}
				// Only lane references whose SubtypeName names BlockDiagramLaneNodeReference are
				// kept, and each is wrapped with this wrapper's session.
				foreach (var m_item in this.Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
				{
					m_value.Add(new BlockDiagramLaneNodeReference(this.RiaSession, m_item));
				}
				return m_value;
			}
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same UpdatedMethod chain with the same arguments as EntityUpdated.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

	}
}
