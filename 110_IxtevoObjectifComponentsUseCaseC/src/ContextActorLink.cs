#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	
	
	/// <summary>
	/// There are no comments for ContextActorLink in the schema.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge))]
	public class ContextActorLink : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		
		/// <summary>
		/// The callback fields are static, so every registered handler applies to all
		/// ContextActorLink wrappers, across all sessions. The session is passed to each call so
		/// that handlers can tell the sessions apart.
		/// </summary>
		private static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> _validationMethod;
		
		private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> _updatedMethod;
		
		private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> _deletedMethod;
		
		private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> _savedMethod;
		
		private static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> _entityLifecycleUpdatedMethod;
		
		/// <summary>
		/// Gets the RiaSession instance that was used to retrieve the wrapped entity.
		/// </summary>
		protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// Wrapped ContextActorLink entity.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge Instance { get; private set; }
		
		public override object GetInstance()
		{
			return this.Instance;
		}
		
		/// <summary>
		/// Gets whether the wrapped entity is transient, meaning it is new and has not been
		/// saved to the database yet.
		/// </summary>
		public override bool IsEntityTransient
		{
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}
		
		/// <summary>
		/// Gets whether the wrapped entity is persistent, meaning it exists in the database.
		/// </summary>
		/// <remarks>
		/// Note that when an entity exists in the database, it might still reside within
		/// a transient holder entity.
		/// </remarks>
		public override bool IsEntityPersistent
		{
			get
			{
				return this.Instance.IsEntityPersistent;
			}
		}
		
		/// <summary>
		/// Gets whether the wrapped entity has been set as deleted,
		/// meaning it will be deleted from the database upon the next save.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get
			{
				return this.Instance.IsEntityDeleted;
			}
		}
		
		/// <summary>
		/// Gets the id of the wrapped entity.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Id
		{
			get
			{
				// Id and Version return 0 when no instance is wrapped instead of throwing. The
				// other members dereference Instance directly and have no such guard.
				if ((this.Instance != null))
				{
					return this.Instance.Id;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Gets the version of the wrapped entity.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Version
		{
			get
			{
				if ((this.Instance != null))
				{
					return this.Instance.Version;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value for Name.
		/// Defined on Element.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the value for StereoType.
		/// Defined on Element.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get
			{
				return this.Instance.StereoType;
			}
			set
			{
				this.Instance.StereoType = value;
			}
		}
		
		/// <summary>
		/// Gets the value for AllProperties.
		/// Defined on Element.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}
		
		/// <summary>
		/// Adds an element to the AllProperties collection.
		/// </summary>
		/// <param name="item">The item to add</param>
		/// <remarks>Defined on Element.</remarks>
		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			// Adding and removing properties goes straight to the wrapped element, and no update
			// callback is raised from this wrapper.
			this.Instance.AddItemToAllProperties(item);
		}
		
		/// <summary>
		/// Removes an element from the AllProperties collection.
		/// </summary>
		/// <param name="item">The item to remove</param>
		/// <remarks>Defined on Element.</remarks>
		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Initializes a new instance of type ContextActorLink with
		/// an underlying entity instance.
		/// </summary>
		/// <param name="session">The RiaSession use for retrieving the entity</param>
		/// <param name="instance">The IAbstractDiagramEdge instance to wrap</param>
		public ContextActorLink(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance)
		{
			// Both arguments are required. Every lookup and every callback later uses the session
			// and the instance, so they are checked here rather than at first use.
			if ((session == null))
			{
				throw new global::System.ArgumentNullException("session");
			}
			if ((instance == null))
			{
				throw new global::System.ArgumentNullException("instance");
			}
			this.RiaSession = session;
			// The stored instance is the unproxied entity from the session, so later equality
			// checks in the setters compare against the real entity and not a proxy around it.
			this.Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>(session, instance);
		}
		
		/// <summary>
		/// Initializes a new instance with an underlying entity.
		/// The entity will NOT be saved to the database automatically, make sure
		/// it is correctly associated to another persistent entity or hold it in
		/// a holder entity that is persisted.
		/// </summary>
		/// <param name="session">The RiaSession use when saving the entity</param>
		public ContextActorLink(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			// A new edge is created without being saved. It must be attached to a persistent
			// owner, or held by one, in order to reach the database.
			if ((session == null))
			{
				throw new global::System.ArgumentNullException("session");
			}
			this.RiaSession = session;
			this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge();
			// The SubtypeName stamp is what the relationship getters on other wrappers match
			// against to recognise this edge as a ContextActorLink. It has to stay identical to
			// the string those getters use.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink";
		}
		
		/// <summary>
		/// Gets or sets the value for ContextActorRelationship.
		/// Defined on DiagramElement.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship")]
		public virtual global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship ContextActorRelationship
		{
			get
			{
				if ((this.Instance == null))
				{
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency semanticElement = this.Instance.GetSemanticElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>();
				// The semantic element is fetched as the general dependency type, and only one
				// whose SubtypeName matches this exact string is wrapped. Any other dependency
				// subtype yields null rather than a wrapper of the wrong kind, so renaming the
				// ContextActorRelationship wrapper breaks this lookup.
				if (((semanticElement != null) 
							&& ("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship" == semanticElement.SubtypeName)))
				{
					global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship returnObj = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship(this.RiaSession, semanticElement);
					return returnObj;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if ((this.Instance == null))
				{
					return;
				}
				// Assigning null clears the semantic element.
				if ((value == null))
				{
					this.Instance.SemanticElement = null;
				}
				else
				{
					// The link is reassigned only when it actually changes. Assigning the same
					// entity again could otherwise mark the edge as modified and raise update
					// callbacks for no real change.
					if (((this.Instance.SemanticElement == null) 
								|| (this.Instance.SemanticElement.Equals(value.Instance) == false)))
					{
						this.Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
		
		/// <summary>
		/// There are no comments for ActorNode in the schema.
		/// </summary>
		public virtual global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode ActorNode
		{
			get
			{
				// The "?." means a wrapper with no instance, or an edge with no source, returns
				// null here rather than throwing.
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement source = this.Instance?.Source;
				if ((source == null))
				{
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode sourceCasted = source as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
				// A source that cannot be cast directly to a diagram node is reloaded by Id
				// through the session, so a source held under another type still resolves. If the
				// query finds nothing, the getter falls through and returns null.
				if ((sourceCasted == null))
				{
					sourceCasted = global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(this.RiaSession, source.Id);
				}
				// The source is wrapped as an ActorNode only when its SubtypeName matches exactly.
				// A node of any other subtype at the source end reads as null, not as an error.
				if (((sourceCasted != null) 
							&& ("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode" == sourceCasted.SubtypeName)))
				{
					global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode returnObj = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode(this.RiaSession, sourceCasted);
					return returnObj;
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Every setter silently ignores the assignment when no instance is wrapped.
				if ((this.Instance == null))
				{
					return;
				}
				// Assigning null detaches the source from the edge.
				if ((value == null))
				{
					this.Instance.Source = null;
				}
				else
				{
					if (((this.Instance.Source == null) 
								|| (this.Instance.Source.Equals(value.Instance) == false)))
					{
						this.Instance.Source = value.Instance;
					}
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value for SystemContextDiagram.
		/// Defined on Element.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper SystemContextDiagram
		{
			get
			{
				if ((this.Instance == null))
				{
					return null;
				}
				// The parent wrapper is built through the session by subtype name rather than
				// constructed directly. This keeps the property typed only as
				// IDomainEntityWrapper, so this class needs no compile-time reference to the
				// SystemContextDiagram wrapper type.
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement parent = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				// A null parent and a parent of another subtype are treated the same way: both
				// make the getter return null.
				if ((parent?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
				{
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", parent);
				}
				else
				{
					return null;
				}
			}
			set
			{
				if ((this.Instance == null))
				{
					return;
				}
				// Assigning null detaches the edge from its parent diagram.
				if ((value == null))
				{
					this.Instance.Parent = null;
				}
				else
				{
					// The incoming wrapper's instance is cast with "as", so a wrapper whose
					// instance is not an IDiagramElement results in the parent being set to null
					// rather than in an exception.
					if (((this.Instance.Parent == null) 
								|| (this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)) == false)))
					{
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}
		
		/// <summary>
		/// There are no comments for PlannedSystemNode in the schema.
		/// </summary>
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper PlannedSystemNode
		{
			get
			{
				// A missing instance or a missing target both make this getter return null.
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement target = this.Instance?.Target;
				if ((target == null))
				{
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement targetCasted = target;
				if ((targetCasted == null))
				{
					targetCasted = global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>(this.RiaSession, target.Id);
				}
				// Like SystemContextDiagram, the target is resolved by subtype name through the
				// session. Only a target whose subtype is PlannedSystemNode is returned, and every
				// other target reads as null.
				if ((targetCasted?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"))
				{
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode", targetCasted);
				}
				else
				{
					return null;
				}
			}
			set
			{
				if ((this.Instance == null))
				{
					return;
				}
				// Assigning null detaches the target from the edge.
				if ((value == null))
				{
					this.Instance.Target = null;
				}
				else
				{
					// Here too, a wrapper whose instance is not an IDiagramElement makes the cast
					// produce null, and that null is then stored as the Target.
					if (((this.Instance.Target == null) 
								|| (this.Instance.Target.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)) == false)))
					{
						this.Instance.Target = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}
		
		/// <summary>
		/// Called when validation is needed.
		/// </summary>
		public override string Validate()
		{
			if ((ContextActorLink.ValidationMethod != null))
			{
				string returnString = string.Empty;
				// Each registered validator runs in turn over its own invocation-list entry.
				// Calling the combined delegate directly would return only the last validator's
				// result and discard the rest.
				foreach (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> vm in ContextActorLink.ValidationMethod.GetInvocationList())
				{
					// Results are concatenated in the order they were registered. An empty string
					// from every validator leaves the combined result empty, which callers can
					// read as "valid".
					returnString = (returnString + (vm(this.RiaSession, this) + (string.IsNullOrEmpty(returnString) ? "" : global::System.Environment.NewLine)));
				}
				return returnString;
			}
			else
			{
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Gets or sets the method that should be executed when the entity should be validated.
		/// </summary>
		public static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> ValidationMethod
		{
			get
			{
				return ContextActorLink._validationMethod;
			}
			private set
			{
				// The swap is atomic, so a concurrent reader sees either the old chain or the new
				// one and never a torn value. The read-combine-write in the Add and Remove methods
				// is still not atomic as a whole, so concurrent registrations can overwrite one
				// another.
				global::System.Threading.Interlocked.Exchange(ref ContextActorLink._validationMethod, value);
			}
		}
		
		/// <summary>
		/// Called after the entity has been updated.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			// The property is read once for the null check and again for the call. A concurrent
			// removal between the two reads can leave the second read null.
			if ((ContextActorLink.UpdatedMethod != null))
			{
				ContextActorLink.UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		
		/// <summary>
		/// Gets or sets the method that should be executed when the entity has been updated.
		/// </summary>
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> UpdatedMethod
		{
			get
			{
				return ContextActorLink._updatedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref ContextActorLink._updatedMethod, value);
			}
		}
		
		/// <summary>
		/// Called after the entity has been deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			if ((ContextActorLink.DeletedMethod != null))
			{
				ContextActorLink.DeletedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Gets or sets the method that should be executed when the entity has been deleted.
		/// </summary>
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> DeletedMethod
		{
			get
			{
				return ContextActorLink._deletedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref ContextActorLink._deletedMethod, value);
			}
		}
		
		/// <summary>
		/// Registers a validation method on the entity class.
		/// </summary>
		/// <remarks>
		/// The method will be called when validation is required.
		/// </remarks>
		public static void AddValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> validationMethod)
		{
			// Delegate.Combine treats a null current chain as empty, so the first registration
			// simply becomes the chain. Adding the same delegate twice makes it run twice.
			ContextActorLink.ValidationMethod = ((global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string>)(global::System.Delegate.Combine(ContextActorLink.ValidationMethod, validationMethod)));
		}
		
		/// <summary>
		/// Removes a validation method previously added.
		/// </summary>
		public static void RemoveValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> validationMethod)
		{
			// Delegate.Remove takes off the last matching occurrence only. Removing a delegate
			// that was never added leaves the chain unchanged, and removing the last remaining one
			// sets the chain to null.
			ContextActorLink.ValidationMethod = ((global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string>)(global::System.Delegate.Remove(ContextActorLink.ValidationMethod, validationMethod)));
		}
		
		/// <summary>
		/// Registers a method on the entity class.
		/// </summary>
		/// <remarks>
		/// The method will be called when the entity has been updated.
		/// </remarks>
		public static void AddUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> updatedMethod)
		{
			ContextActorLink.UpdatedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string>)(global::System.Delegate.Combine(ContextActorLink.UpdatedMethod, updatedMethod)));
		}
		
		/// <summary>
		/// Removes a method previously added.
		/// </summary>
		public static void RemoveUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string> updatedMethod)
		{
			ContextActorLink.UpdatedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink, string>)(global::System.Delegate.Remove(ContextActorLink.UpdatedMethod, updatedMethod)));
		}
		
		/// <summary>
		/// Called after the entity has been saved to the database.
		/// </summary>
		public override void EntitySaved()
		{
			// Saved, deleted and lifecycle callbacks run synchronously on the caller's thread. An
			// exception thrown by a handler stops the rest of the chain and propagates to the
			// caller.
			if ((ContextActorLink.SavedMethod != null))
			{
				ContextActorLink.SavedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Gets or sets the method that should be executed when the entity has been saved.
		/// </summary>
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> SavedMethod
		{
			get
			{
				return ContextActorLink._savedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref ContextActorLink._savedMethod, value);
			}
		}
		
		/// <summary>
		/// Registers a method on the entity class.
		/// </summary>
		/// <remarks>
		/// The method will be called when the entity has been saved.
		/// </remarks>
		public static void AddSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> savedMethod)
		{
			ContextActorLink.SavedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink>)(global::System.Delegate.Combine(ContextActorLink.SavedMethod, savedMethod)));
		}
		
		/// <summary>
		/// Removes a method previously added.
		/// </summary>
		public static void RemoveSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> savedMethod)
		{
			ContextActorLink.SavedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink>)(global::System.Delegate.Remove(ContextActorLink.SavedMethod, savedMethod)));
		}
		
		/// <summary>
		/// Registers a method on the entity class.
		/// </summary>
		/// <remarks>
		/// The method will be called when the entity has been deleted.
		/// </remarks>
		public static void AddDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> deletedMethod)
		{
			ContextActorLink.DeletedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink>)(global::System.Delegate.Combine(ContextActorLink.DeletedMethod, deletedMethod)));
		}
		
		/// <summary>
		/// Removes a method previously added.
		/// </summary>
		public static void RemoveDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> deletedMethod)
		{
			ContextActorLink.DeletedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink>)(global::System.Delegate.Remove(ContextActorLink.DeletedMethod, deletedMethod)));
		}
		
		/// <summary>
		/// Gets or sets the method that should be executed when the entity lifecycle has been updated.
		/// </summary>
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> EntityLifecycleUpdatedMethod
		{
			get
			{
				return ContextActorLink._entityLifecycleUpdatedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref ContextActorLink._entityLifecycleUpdatedMethod, value);
			}
		}
		
		/// <summary>
		/// Registers a method on the entity class.
		/// </summary>
		/// <remarks>
		/// The method will be called when the entity lifecycle has been updated.
		/// </remarks>
		public static void AddEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> entityLifecycleUpdatedMethod)
		{
			ContextActorLink.EntityLifecycleUpdatedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink>)(global::System.Delegate.Combine(ContextActorLink.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
		}
		
		/// <summary>
		/// Removes a method previously added.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink> entityLifecycleUpdatedMethod)
		{
			ContextActorLink.EntityLifecycleUpdatedMethod = ((global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, ContextActorLink>)(global::System.Delegate.Remove(ContextActorLink.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
		}
		
		/// <summary>
		/// Called when the lifecycle (transient, persistent or deleted) of the entity has been updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if ((ContextActorLink.EntityLifecycleUpdatedMethod != null))
			{
				ContextActorLink.EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Triggers updated methods manually.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Unlike EntityUpdated, this reads the delegate once through "?." so a concurrent
			// removal cannot cause a null call. It lets a caller raise the update callbacks
			// without any property actually having changed.
			ContextActorLink.UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
#pragma warning restore 1591
