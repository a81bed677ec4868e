namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


	/// <summary>Domain entity wrapper extension class generated from entity <c>ModelActivity</c></summary>
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity))]
	public static class ModelActivityEntityWrappersModelActivityExt
	{
		#region Relation: ModelActivity-->ActivityDiagram
		/// <summary>Gets the children of type <see cref="ActivityDiagram"/>.</summary>
		/// <param name="session">The session.</param>
		/// <returns>A list of type ActivityDiagram.</returns>
		[ExtensionMethodWrapperType(typeof(ActivityDiagram))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.ChildDiagramElements))]
		public static IList<ActivityDiagram> GetActivityDiagrams(this Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity modelActivity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			// The list is created before the loop so the method returns an empty list, not null,
			// when the activity has no activity diagrams.
			var entities = new List<ActivityDiagram>();

			// Only children that are IAbstractDiagram and whose SubtypeName is ActivityDiagram's
			// full name are wrapped. Other diagram kinds under the same activity are skipped. A
			// new list of new wrappers is built on every call, and it is empty when nothing
			// matches.
			foreach (var entity in modelActivity.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == typeof(ActivityDiagram).FullName))
			{
				entities.Add(new ActivityDiagram(session, entity));
				}

			return entities;
			}
			#endregion
		}

	/// <summary>Domain entity wrapper extension generated from interface <c>IAbstractDiagramNode</c></summary>
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
	public class ActivityForkJoinNode : AbstractDomainEntityWrapper
	{
		#region Common members

		/// <summary>
		/// These handler fields are static, so one registration applies to every
		/// ActivityForkJoinNode wrapper in every session. Registered handlers receive the session
		/// and the wrapper as arguments.
		/// </summary>
		private static Func<RiaSession, ActivityForkJoinNode, string> _validationMethod;
		private static Action<RiaSession, ActivityForkJoinNode, string> _updatedMethod;
		private static Action<RiaSession, ActivityForkJoinNode> _deletedMethod;
		private static Action<RiaSession, ActivityForkJoinNode> _savedMethod;
		private static Action<RiaSession, ActivityForkJoinNode> _entityLifecycleUpdatedMethod;

		/// <summary>Gets the domain session.</summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>Gets the entity instance exposed to the client.</summary>
		/// <returns>The instance, possibly a proxy.</returns>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }

		/// <inheritdoc/>
		public override object GetInstance()
			{
				// When the wrapper was built around an existing entity, the object returned here
				// is the unproxied one.
				return this.Instance;
			}

		/// <inheritdoc/>
		public override bool IsEntityTransient
			{
				// The lifecycle flags come straight from the wrapped entity, so the wrapper holds
				// no state of its own.
				get { return Instance.IsEntityTransient; }
			}

		/// <inheritdoc/>
		public override bool IsEntityPersistent
			{
				get { return Instance.IsEntityPersistent; }
			}

		/// <inheritdoc/>
		public override bool IsEntityDeleted
			{
				get { return Instance.IsEntityDeleted; }
			}

		/// <summary>This property is mapped from <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Id"/>.</summary>
		[DomainElementInstanceProperty]
		public long Id
			{
				// Id and Version fall back to 0 when there is no instance, while Name, StereoType
				// and the property collection members dereference Instance directly.
				get { return Instance != null ? Instance.Id : default; }
			}

		/// <summary>This property is mapped from <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Version"/>.</summary>
		[DomainElementInstanceProperty]
		public long Version
			{
				get { return Instance != null ? Instance.Version : default; }
			}

		/// <summary>This property is mapped from <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Name"/>.</summary>
		[DomainElementInstanceProperty]
		public string Name
			{
				// Name is read from and written to the wrapped entity. This setter does not raise
				// EntityUpdated.
				get { return Instance.Name; }
				set { Instance.Name = value; }
			}

		/// <summary>This property is mapped from <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.StereoType"/>.</summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.StereoType))]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
			{
				get { return Instance.StereoType; }
				set { Instance.StereoType = value; }
			}

		/// <summary>This property is mapped from <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties"/>.</summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties))]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
			{
				get { return Instance.AllProperties; }
			}

		/// <summary>Adds the specified item to the AllProperties collection.</summary>
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
			{
				// Changes go straight to the entity's collection. The read-only AllProperties view
				// has no setter, so these methods are the only way to change it through the
				// wrapper.
				Instance.AddItemToAllProperties(item);
		}

		/// <summary>Removes the specified item from the AllProperties collection.</summary>
		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
			{
				Instance.RemoveItemFromAllProperties(item);
			}

		/// <summary>Construct a new wrapper around an existing <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode"/> instance.</summary>
		/// <param name="session">The domain session.</param>
		/// <param name="instance">The entity for which the wrapper is created.</param>
		/// <exception cref="ArgumentNullException">Thrown if either session or instance are <c>null</c>.</exception>
		public ActivityForkJoinNode(RiaSession session, IAbstractDiagramNode instance)
		{
			// Validate input
			if (session == null) { throw new ArgumentNullException(nameof(session)); }
			if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
			RiaSession = session;

			// Set wrapper instance
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>Construct a new wrapper around a new <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode"/> instance.</summary>
		/// <param name="session">The domain session.</param>
		/// <exception cref="ArgumentNullException">Thrown if the domain session is <c>null</c>.</exception>
		public ActivityForkJoinNode(RiaSession session)
		{
			// Validate input
			if (session == null) { throw new ArgumentNullException(nameof(session)); }
			RiaSession = session;

			// Construct a new domain entity
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();

			// Set subtype
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode";
		}
		#endregion

		#region Semantic elements

		#region Relation: ActivityForkJoinNode-->ModelActivityElement

		/// <summary>Gets or sets the model element referenced by this diagram element.</summary>
		/// <returns>The model element type, or <c>null</c> if it does not exist.</returns>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement.SemanticElement))]
		public virtual ModelActivityElement ActivityElement
			{
			get
				{
					// The getter returns null both when there is no instance and when the semantic
					// element is not a ModelActivityElement.
					if (Instance == null) { return null; }
					return Instance.GetSemanticElementAs<ModelActivityElement>();
					}
			set
				{
					if (Instance == null) { return; }
					if (value == null)
						{
						Instance.SemanticElement = null;
						return;
						}

					// The semantic element is reassigned only when it actually changes, so
					// repeated sets of the same element leave the entity untouched.
					if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
						{
						Instance.SemanticElement = value;
						}
					}
				}
		#endregion
		#endregion

		#region Relations of type Element

		#region Relation: ActivityForkJoinNode-->ActivityDiagram
		/// <summary>Gets the value of the <c>AbstractDiagram</c> property of type <see cref="ActivityDiagram"/>.</summary>
		/// <returns>An instance of type ActivityDiagram; or <c>null</c>.</returns>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Owner), "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual ActivityDiagram ActivityDiagram
			{
		get
			{
				if (Instance == null) { return null; }
				var parent = Instance.GetParentAs<IAbstractDiagram>();
				// A parent that is a diagram of another subtype yields null, just like no parent
				// at all. Each read builds a new ActivityDiagram wrapper, so two reads return
				// different wrapper objects.
				if (parent != null && parent.SubtypeName == typeof(ActivityDiagram).FullName)
						{
					return new ActivityDiagram(RiaSession, parent);
						}
				return null;
					}
			set
				{
					if (Instance == null) { return; }
					if (value == null)
						{
						// Setting null detaches the node from its diagram by clearing Parent.
						Instance.Parent = null;
						return;
						}

					// The comparison is made against value.Instance, the wrapped entity, because
					// Parent holds entities, not wrappers.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
						{
						Instance.Parent = value.Instance;
						}
					}
				}
		#endregion

		#region Relation: ActivityForkJoinNode-->ActivityControlLink
		/// <summary>Gets the value of the <c>SimpleEdges</c> property of type <see cref="ActivityControlLink"/>.</summary>
		/// <returns>A list of type ActivityControlLink.</returns>
		public virtual IList<ActivityControlLink> OutgoingControlLinks
			{
				get
				{
				var list = new List<ActivityControlLink>();
					// With no instance, an empty list is returned instead of null, so callers can
					// iterate without checking.
					if (Instance == null) { return list; }

					// Outgoing edges of other subtypes are ignored. The list is rebuilt on each
					// read, and adding to it does not change the model.
					foreach (var simpleEdge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == typeof(ActivityControlLink).FullName))
						{
						list.Add(new ActivityControlLink(RiaSession, simpleEdge));
						}

					return list;
					}
				}

		/// <summary>Gets the value of the <c>SimpleEdges</c> property of type <see cref="ActivityControlLink"/>.</summary>
		/// <returns>A list of type ActivityControlLink.</returns>
		public virtual IList<ActivityControlLink> IncomingControlLinks
		{
			get
			{
				var list = new List<ActivityControlLink>();
				if (Instance == null) { return list; }

				// Incoming edges are filtered the same way as the outgoing ones, by the
				// ActivityControlLink full type name.
				foreach (var simpleEdge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == typeof(ActivityControlLink).FullName))
				{
					list.Add(new ActivityControlLink(RiaSession, simpleEdge));
				}

				return list;
			}
			}
		#endregion
		#region Relation: ActivityForkJoinNode-->ActivityLaneNodeReference
		/// <summary>Gets the value of the <c>LaneReferences</c> property of type <see cref="ActivityLaneNodeReference"/>.</summary>
		/// <returns>A list of type ActivityLaneNodeReference.</returns>
		public virtual IList<ActivityLaneNodeReference> ActivityLaneReferences
			{
				get
				{
				var list = new List<ActivityLaneNodeReference>();
					if (Instance == null) { return list; }

					// Lane references that are not IAbstractDiagramLaneNodeReference, or that
					// carry another subtype name, are left out.
					foreach (var laneReference in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == typeof(ActivityLaneNodeReference).FullName))
						{
						list.Add(new ActivityLaneNodeReference(RiaSession, laneReference));
						}

					return list;
					}
				}
		#endregion
		#endregion

		#region Primitive type properties
		#region Property Orientation
		/// <summary>This property is required.</summary>
		[DomainElementProperty]
		public long Orientation
			{
				get
				{
				long value = default;
				// Orientation lives in the generic DiagramElementProperties name/value list under
				// the key "Orientation", and the first entry with that name wins. When the entry
				// is missing or has no long value, the property reads as 0.
				var diagramElementProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Orientation");
				if (diagramElementProperty != null)
					{
					if (diagramElementProperty.ValueAsLong != null)
						value = diagramElementProperty.ValueAsLong.Value;
					}
				return value;
				}
				set
					{
				var diagramElementProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Orientation");
					// When no entry exists yet, one is created and linked to this element. Update
					// handlers and Touch then run even if the value written is 0, which already
					// matches what the getter returned.
					if (diagramElementProperty == null)
						{
						diagramElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty();
						diagramElementProperty.PropertyName = "Orientation";
						diagramElementProperty.DiagramElement = Instance;
						diagramElementProperty.ValueAsLong = value;
						// Update handlers receive the literal "Orientation" as the property name;
						// handlers that filter by name depend on this exact spelling.
						EntityUpdated("Orientation");
						Instance.Touch();
					}
				else
						{
					// An existing entry is rewritten only when the value differs, so setting the
					// same orientation again raises no update and does not touch the entity. A
					// stored null counts as different, so writing 0 over a null still fires.
					if (diagramElementProperty.ValueAsLong != value)
						{
						diagramElementProperty.ValueAsLong = value;
						EntityUpdated("Orientation");
						Instance.Touch();
							}
						}
					}
				}
		#endregion
		#endregion
		#region Validation
		/// <summary>Validates all attributes of the domain entity.</summary>
		/// <returns>An empty string if no error exists for any of the attributes, otherwise a localized error message.</returns>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// GetInvocationList is used because invoking a combined Func directly returns only
				// the last handler's result. Walking the list gives every registered validator a
				// say, in registration order.
				foreach (var validation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityForkJoinNode, string>>())
				{
					// Each validator's message is appended to the running text, so a validator
					// that has nothing to report should return an empty string.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validation(RiaSession, this);
				}
			return message;
			}
			return string.Empty;
			}

		/// <summary>Gets or sets the <see cref="Func&lt;RiaSession, ActivityForkJoinNode, string&gt;"/> handler which is maintained internally. This handler is used to clone the aggregated handler.</summary>
		public static Func<RiaSession, ActivityForkJoinNode, string> ValidationMethod
			{
				get { return _validationMethod; }
				private set
				{
					// Delegates are immutable and Combine/Remove return new instances. Exchange
					// swaps in the new reference atomically, so a reader sees either the old or
					// the new handler chain, never a partial one.
					System.Threading.Interlocked.Exchange(ref _validationMethod, value);
				}
			}
		#endregion

		#region EntityUpdated
		/// <summary>Called when any primitive type field of the domain entity has been updated.</summary>
		/// <param name="propertyName">The name of the property.</param>
		public override void EntityUpdated(string propertyName)
		{
			// With no handlers registered, an update notification does nothing.
			if (UpdatedMethod != null)
				{
				UpdatedMethod(RiaSession, this, propertyName);
				}
			}

		/// <summary>Gets or sets the <see cref="Action&lt;RiaSession, ActivityForkJoinNode, string&gt;"/> handler which is maintained internally. This handler is used to clone the aggregated handler.</summary>
		public static Action<RiaSession, ActivityForkJoinNode, string> UpdatedMethod
			{
			get { return _updatedMethod; }
			private set
				{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
				}
			}
		#endregion

		#region EntityDeleted
		/// <summary>Called when the domain entity has been deleted.</summary>
		public override void EntityDeleted()
			{
			// Delete handlers run only through this override and receive the wrapper, whose
			// Instance may already be marked deleted.
			if (DeletedMethod != null)
				{
				DeletedMethod(RiaSession, this);
				}
			}

			/// <summary>Gets or sets the <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler which is maintained internally. This handler is used to clone the aggregated handler.</summary>
		public static Action<RiaSession, ActivityForkJoinNode> DeletedMethod
			{
			get { return _deletedMethod; }
			private set
				{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
				}
			}
		#endregion

		/// <summary>Add a new <see cref="Func&lt;RiaSession, ActivityForkJoinNode, string&gt;"/> handler to the <see cref="ValidationMethod"/> event.</summary>
		/// <param name="validationMethod">The validation method to add.</param>
		public static void AddValidationMethod(Func<RiaSession, ActivityForkJoinNode, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first registration works
			// without a prior null check. Registering the same method twice makes it run twice.
			ValidationMethod = (Func<RiaSession, ActivityForkJoinNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>Remove an existing <see cref="Func&lt;RiaSession, ActivityForkJoinNode, string&gt;"/> handler from the <see cref="ValidationMethod"/> event.</summary>
		/// <param name="validationMethod">The validation method to remove.</param>
		public static void RemoveValidationMethod(Func<RiaSession, ActivityForkJoinNode, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence only. Removing the final handler
			// leaves the chain null, which the invokers check for before calling.
			ValidationMethod = (Func<RiaSession, ActivityForkJoinNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>Add a new <see cref="Action&lt;RiaSession, ActivityForkJoinNode, string&gt;"/> handler to the <see cref="UpdatedMethod"/> event.</summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void AddUpdatedMethod(Action<RiaSession, ActivityForkJoinNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityForkJoinNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>Remove an existing <see cref="Action&lt;RiaSession, ActivityForkJoinNode, string&gt;"/> handler from the <see cref="UpdatedMethod"/> event.</summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, ActivityForkJoinNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityForkJoinNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#region EntitySaved
		/// <summary>Called when the domain entity has been saved.</summary>
		public override void EntitySaved()
			{
				// Save handlers run once per call. If this is invoked twice for one save, every
				// handler runs twice.
				if (SavedMethod != null)
					{
					SavedMethod(RiaSession, this);
				}
			}

		/// <summary>Gets or sets the <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler which is maintained internally. This handler is used to clone the aggregated handler.</summary>
		public static Action<RiaSession, ActivityForkJoinNode> SavedMethod
			{
				get { return _savedMethod; }
				private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
			}

		/// <summary>Add a new <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler to the <see cref="SavedMethod"/> event.</summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void AddSavedMethod(Action<RiaSession, ActivityForkJoinNode> savedMethod)
			{
				// Like the other Add methods, this returns nothing and does no duplicate check, so
				// callers must keep the delegate they passed in order to remove it later.
				SavedMethod = (Action<RiaSession, ActivityForkJoinNode>)Delegate.Combine(SavedMethod, savedMethod);
			}

		/// <summary>Remove an existing <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler from the <see cref="SavedMethod"/> event.</summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void RemoveSavedMethod(Action<RiaSession, ActivityForkJoinNode> savedMethod)
			{
				SavedMethod = (Action<RiaSession, ActivityForkJoinNode>)Delegate.Remove(SavedMethod, savedMethod);
				}
			#endregion

		/// <summary>Add a new <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler to the <see cref="DeletedMethod"/> event.</summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void AddDeletedMethod(Action<RiaSession, ActivityForkJoinNode> deletedMethod)
			{
			DeletedMethod = (Action<RiaSession, ActivityForkJoinNode>)Delegate.Combine(DeletedMethod, deletedMethod);
			}

		/// <summary>Remove an existing <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler from the <see cref="DeletedMethod"/> event.</summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, ActivityForkJoinNode> deletedMethod)
			{
			DeletedMethod = (Action<RiaSession, ActivityForkJoinNode>)Delegate.Remove(DeletedMethod, deletedMethod);
			}

		#region EntityLifecycleUpdated
		/// <summary>Gets or sets the <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler which is maintained internally. This handler is used to clone the aggregated handler.</summary>
		public static Action<RiaSession, ActivityForkJoinNode> EntityLifecycleUpdatedMethod
			{
			get { return _entityLifecycleUpdatedMethod; }
			private set
				{
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
				}
			}

		/// <summary>Add a new <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler to the <see cref="EntityLifecycleUpdatedMethod"/> event.</summary>
		/// <param name="entityLifecycleUpdatedMethod">The lifecycle updated method to add.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityForkJoinNode> entityLifecycleUpdatedMethod)
			{
			// Passing null leaves the chain unchanged, because Combine ignores a null operand.
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityForkJoinNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
			}

		/// <summary>Remove an existing <see cref="Action&lt;RiaSession, ActivityForkJoinNode&gt;"/> handler from the <see cref="EntityLifecycleUpdatedMethod"/> event.</summary>
		/// <param name="entityLifecycleUpdatedMethod">The lifecycle updated method to remove.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityForkJoinNode> entityLifecycleUpdatedMethod)
			{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityForkJoinNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
			}

		/// <summary>Called when a life cycle aspect of the domain entity has been updated.</summary>
		public override void EntityLifecycleUpdated()
			{
			// Lifecycle handlers are invoked as one combined delegate. If a handler throws, the
			// ones after it in the chain do not run.
			if (EntityLifecycleUpdatedMethod != null)
				{
				EntityLifecycleUpdatedMethod(RiaSession, this);
				}
			}
		#endregion

		/// <summary>Invokes all updated methods which were added via <see cref="AddUpdatedMethod"/>.</summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <remarks>Useful when cloning domain wrapper instances.</remarks>
		public override void InvokeUpdatedMethods(string propertyName)
			{
			// This is the same call as EntityUpdated, offered separately so a clone can replay the
			// update handlers for a given property name.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
			}
		}
}
