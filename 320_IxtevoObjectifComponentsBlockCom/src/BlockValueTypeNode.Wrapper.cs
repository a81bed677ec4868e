/*
 * Wraps a diagram node entity so it can be bound and handled as a block value type node. Most
 * properties forward to the wrapped Instance. Related entities are exposed as new typed wrappers,
 * but only when their SubtypeName string matches the expected wrapper's full type name. Static
 * delegate chains, shared by every instance of this wrapper, hold registered validation, update,
 * delete, save and lifecycle handlers. The overridden entity callbacks run these handlers with the
 * wrapper's session and the wrapper itself.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System;
	using System.Collections.Generic;
	#region UsedTypes
	using System.Linq;
	using System.ComponentModel.DataAnnotations;
	using System.Threading;
	using System.Collections.ObjectModel;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	#endregion

	/// <summary>Source domain entity: IAbstractDiagramNode</summary>
	[DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
	public partial class BlockValueTypeNode
		: AbstractDomainEntityWrapper
	{
		#region protected
		/// <summary>Used to access the underlying representation of the data from the additional context functionality.</summary>
		protected global::Ixtevo.RiaFramework.RiaServices.RiaSession
			RiaSession { get; private set; }
		#endregion
		#region public

		/// <summary>Allows to be connected with the semantic model's type.</summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode
			Instance { get; private set; }

		/// <summary>
		/// Returns the underlying instance.
		/// </summary>
		public override object GetInstance()
		{
			// Hands out the unwrapped entity as a plain object, so callers that only know the base
			// wrapper type can still reach the domain element.
			return Instance;
		}

		/// <summary>Overrides the base version, checks it the domain element is transient or not.</summary>
		public override bool IsEntityTransient
		{
			get
			{
				// The transient, persistent and deleted states are not tracked here. Each getter
				// asks the wrapped entity on every read.
				return Instance.IsEntityTransient;
			}
		}

		/// <summary>Overrides the base version, checks it the domain element is persistent or not.</summary>
		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		/// <summary>Overrides the base version, checks it the domain element is deleted or not.</summary>
		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		/// <summary>Property that allows to bind to the underlying entity's ID.</summary>
		[DomainElementInstanceProperty()]
		public global::System.Int64
			Id
		{
			get
			{
				if (Instance != null)
				{
					return Instance.Id;
				}

				// Id and Version fall back to 0 when there is no wrapped instance instead of
				// throwing, so bindings can read them without a null check.
				return 0;
			}
		}

		/// <summary>Property that allows to bind to the underlying entity's VERSION.</summary>
		[DomainElementInstanceProperty()]
		public global::System.Int64
			Version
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

		/// <summary>Property that allows to bind to the underlying instance.</summary>
		[DomainElementInstanceProperty()]
		public global::System.String
			Name
		{
			get
			{
				return Instance.Name;
			}

			set
			{
				Instance.Name = value;
			}
		}

		/// <summary>Property that allows to bind to the underlying instance.</summary>
		[Subsets(typeof(IElement), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType
			StereoType
		{
			get
			{
				return Instance.StereoType;
			}

			set
			{
				Instance.StereoType = value;
			}
		}

		/// <summary>Property that allows to bind to the underlying instance.</summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public global::System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty>
			AllProperties
		{
			get
			{
				// The collection is read-only. Items are added and removed only through the two
				// methods below, which pass the change to the wrapped entity.
				return Instance.AllProperties;
			}
		}

		/// <summary>Part of the IList interface for the AllProperties-collection property. Used for data binding.</summary>
		public void
			AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			// Delegates straight to the entity. Any rule about duplicate or null items is the
			// entity's, not this wrapper's.
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>Part of the IList interface for the AllProperties-collection property. Used for data binding.</summary>
		public void
			RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>Used to get and set an ValueType object related to this instance.</summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
		public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType
			ValueType
		{
			get
			{
				// Without an instance there is no semantic element to look up, so the related
				// wrapper is reported as absent.
				if (Instance == null)
					return null;

				var entity = Instance.GetSemanticElementAs<IDomainElement>();
				// A semantic element with any other SubtypeName yields null, not a wrapper of
				// another type. Each read builds a new BlockValueType wrapper, so two reads are
				// never the same reference.
				if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
					return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType(RiaSession, entity);

				return null;
			}
			set
			{
				if (Instance == null)
					return;

				if (value == null)
				{
					// Assigning null clears the link to the semantic element.
					Instance.SemanticElement = null;
				}
				else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
				{
					Instance.SemanticElement = value.Instance;
				}
			}
		}

		/// <summary>Used to get and set an BlockDiagram object related to this instance.</summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram
			BlockDiagram
		{
			get
			{
				if (Instance == null)
					return null;

				// The owner is looked up through the node's parent. It is wrapped only when its
				// SubtypeName marks it as a BlockDiagram, otherwise the getter returns null.
				var entity = Instance.GetParentAs<IAbstractDiagram>();
				if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
					return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram(RiaSession, entity);

				return null;
			}
			set
			{
				if (Instance == null)
					return;

				if (value == null)
				{
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					// As with ValueType, Parent is written only when the target differs. Passing
					// null detaches the node from its owner.
					Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>Called when a new wrapper is created outside the context of a query (i.e. in client code).</summary>
		public BlockValueTypeNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
		{
			// Both arguments are required. The session is passed to every related wrapper this
			// node creates, and the instance backs every forwarded property.
			if (session == null)
				throw new global::System.ArgumentNullException("session");

			if (instance == null)
				throw new global::System.ArgumentNullException("instance");

			RiaSession = session;
			// The stored instance is whatever EntityService.UnproxyEntity returns for this
			// session, not necessarily the reference the caller passed in.
			Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
		}

		/// <summary>Called when a new instance should be created by the runtime (i.e. in a query context). You should use the public constructor that takes all parameters.</summary>
		public BlockValueTypeNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			if (session == null)
				throw new global::System.ArgumentNullException("session");

			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
			// Tags the new entity with this wrapper's full type name. Getters on other wrappers
			// compare SubtypeName against the same kind of string, so this tag decides whether the
			// entity is later recognised as a BlockValueTypeNode.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode";
		}

		#endregion

		/// <summary>
		/// These handler chains are static, so every BlockValueTypeNode in the process shares them.
		/// They are null until the first handler is registered.
		/// </summary>
		private static global::System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode, string> _validationMethod;

		private static global::System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode, string> _updatedMethod;

		private static global::System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode> _deletedMethod;

		private static global::System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode> _savedMethod;

		private static global::System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode> _entityLifecycleUpdatedMethod;

		#region Maps a semantic model's relationship
		/// <summary>Allows to retrieve all outgoing links of type 'GeneralisationRelationshipLink'</summary>
		public virtual global::System.Collections.Generic.IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink>
			OutgoingGeneralisationRelationshipLinks
		{
			get
			{
				// Each read returns a new list, which is empty when there is no instance. Changing
				// the list does not change the entity's edges.
				var result = new List<GeneralisationRelationshipLink>();
				if (Instance == null)
					return result;

				foreach (var item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
					result.Add(new GeneralisationRelationshipLink(RiaSession, item));

				return result;
			}
		}

		/// <summary>Allows to retrieve all incoming links of type 'GeneralisationRelationshipLink'</summary>
		public virtual global::System.Collections.Generic.IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink>
			IncomingGeneralisationRelationshipLinks
		{
			get
			{
				var result = new List<GeneralisationRelationshipLink>();
				if (Instance == null)
					return result;

				// Only edges whose SubtypeName names GeneralisationRelationshipLink are wrapped.
				// Edges of other subtypes are skipped.
				foreach (var item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
					result.Add(new GeneralisationRelationshipLink(RiaSession, item));

				return result;
			}
		}

		#endregion

		#region DomainElementWrapper

		#region Validation

		public override string Validate()
		{
			// With no registered validators the result is the empty string, which callers can read
			// as "no errors".
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// The combined delegate is split into its invocation list so that every validator
				// runs and each message is kept. Invoking the combined delegate directly would
				// return only the last validator's result.
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockValueTypeNode, string>>())
				{
					// A newline goes before a message only if something has already been
					// collected. For validators returning "A" and "B" the result is "A\nB". For ""
					// then "B" it is "B". For "A" then "" it is "A" followed by a trailing
					// newline.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}

				return result;
			}
			else
			{
				return string.Empty;
			}
		}

		public static Func<RiaSession, BlockValueTypeNode, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange makes the swap of the stored chain atomic, so a reader sees
				// either the old chain or the new one.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		#endregion



		#region Update

		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// Every registered update handler runs in order with the name of the changed
				// property. Nothing runs if no handler was added.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, BlockValueTypeNode, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		#endregion

		#region Delete

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, BlockValueTypeNode> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		#endregion

		#region Registration

		public static void AddValidationMethod(Func<RiaSession, BlockValueTypeNode, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first registration just stores
			// the handler. Adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, BlockValueTypeNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, BlockValueTypeNode, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence and leaves the chain
			// unchanged if the handler was never added. Removing the only handler sets the chain
			// back to null.
			ValidationMethod = (Func<RiaSession, BlockValueTypeNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, BlockValueTypeNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockValueTypeNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, BlockValueTypeNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockValueTypeNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion

		#region Save

		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, BlockValueTypeNode> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, BlockValueTypeNode> savedMethod)
		{
			// Same registration pattern as validation: handlers are appended in order and run in
			// that order when the entity is saved.
			SavedMethod = (Action<RiaSession, BlockValueTypeNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, BlockValueTypeNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockValueTypeNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion

		#region Delete

		public static void AddDeletedMethod(Action<RiaSession, BlockValueTypeNode> deletedMethod)
		{
			// Delete handlers run through EntityDeleted with the session and this wrapper.
			DeletedMethod = (Action<RiaSession, BlockValueTypeNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, BlockValueTypeNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockValueTypeNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region Refresh

		public static Action<RiaSession, BlockValueTypeNode> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockValueTypeNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockValueTypeNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockValueTypeNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockValueTypeNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Runs the lifecycle handlers, if any are registered, whenever the base wrapper
				// reports that the entity's lifecycle state changed.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		#endregion

		#endregion


		/// <summary>Allows to retrieve the instances of type 'BlockDiagramLaneNodeReference'</summary>
		public virtual global::System.Collections.Generic.IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference>
			BlockDiagramLaneNodeReferences
		{
			get
			{
				var result = new List<BlockDiagramLaneNodeReference>();
				if (Instance == null)
					return result;

				// OfType drops lane references that are not IAbstractDiagramLaneNodeReference
				// before the subtype-name filter, so only matching lane node references are
				// wrapped.
				foreach (var item in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
					result.Add(new BlockDiagramLaneNodeReference(RiaSession, item));

				return result;
			}
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Raises the same update handlers as EntityUpdated. The null-conditional call reads
			// the chain once, and nothing happens when it is empty.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
