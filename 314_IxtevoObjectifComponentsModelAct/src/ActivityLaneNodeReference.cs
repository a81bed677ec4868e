/*
 * Wraps one IAbstractDiagramLaneNodeReference entity together with the RiaSession it came from,
 * and exposes the entity's lane, node and semantic element as typed activity wrappers. Each typed
 * getter reads a reference from Instance and loads the full entity by Id through EntityService
 * when the reference is not already of the expected entity class. It returns a wrapper only when
 * that entity's SubtypeName equals the wrapper's full type name. Setters write the wrapped entity
 * of the given wrapper back into Instance. Static delegate chains, shared by every instance of the
 * class, hold validation, update, save, delete and lifecycle handlers, and the overrides at the
 * end call them with the session and this wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
	// **********************************
	// Wrapper class ActivityLaneNodeReference
	// that extends the Domain-Entity IAbstractDiagramLaneNodeReference
	// by adding a subset property(bound via XML-Mappings element of the
	// Fluent-Configuration used for RIA-services to associate Domain-Entity
	// and Wrapper)
	// **********************************
	[DomainEntityWrapperAttribute(typeof(IAbstractDiagramLaneNodeReference))]
	public class ActivityLaneNodeReference : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static, so handlers added here apply to every ActivityLaneNodeReference in the process.
		/// The field holds a multicast delegate that AddValidationMethod and RemoveValidationMethod
		/// grow and shrink, and that Validate runs one handler at a time.
		/// </summary>
		private static Func<RiaSession, ActivityLaneNodeReference, string> _validationMethod;
		/// <summary>
		/// Called with the name of the changed property by both EntityUpdated and
		/// InvokeUpdatedMethods.
		/// </summary>
		private static Action<RiaSession, ActivityLaneNodeReference, string> _updatedMethod;
		private static Action<RiaSession, ActivityLaneNodeReference> _deletedMethod;
		private static Action<RiaSession, ActivityLaneNodeReference> _savedMethod;
		/// <summary>
		/// Only EntityLifecycleUpdated invokes this chain.
		/// </summary>
		private static Action<RiaSession, ActivityLaneNodeReference> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Passed to every handler and to each nested wrapper the getters create, so related
		/// wrappers share this session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Set only in the constructors; the first constructor stores the result of
		/// EntityService.UnproxyEntity rather than the argument itself.
		/// </summary>
		public IAbstractDiagramLaneNodeReference Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		/// <summary>
		/// Returns 0 instead of throwing when Instance is null; Version below follows the same
		/// rule.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Id { get { return Instance == null ? 0 : Instance.Id; } }

		[DomainElementInstancePropertyAttribute]
		public long Version { get { return Instance == null ? 0 : Instance.Version; }}

		

		// Constructor takes a given Domain-Entity IAbstractDiagramLaneNodeReference as argument
		public ActivityLaneNodeReference(RiaSession session, IAbstractDiagramLaneNodeReference instance)
		{
			// Both arguments are required: a null session or a null entity throws
			// ArgumentNullException before any property is set.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IAbstractDiagramLaneNodeReference>(session, instance);
		}

		// Constructor that creates a new instance of the Domain-Entity
		// IAbstractDiagramLaneNodeReference
		public ActivityLaneNodeReference(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
			// Tags the new entity with this wrapper's full type name, the same convention the
			// getters below use when they test SubtypeName to choose a wrapper class.
			Instance = new IAbstractDiagramLaneNodeReference();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference";
		}

		public virtual ActivityLane ActivityLane
		{
			get
			{

	
				// A null Instance and an unset lane reference both yield null.
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramLane : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramLane;
				if (instance == null)
				{
					// When the stored reference is not an IAbstractDiagramLane object, the full
					// entity is loaded from the session by its Id; a null result from that query
					// ends in null below.
					instance = EntityService.QueryEntity<IAbstractDiagramLane>(RiaSession, instanceRef.Id);
				}
				// Only a lane whose SubtypeName names ActivityLane is wrapped; a lane of any other
				// subtype returns null rather than a wrapper of the wrong kind.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane")
				{
					return new ActivityLane(RiaSession, instance);
				}
				return null;
			}
			set
			{
				// Writes are silently dropped when there is no entity to write to.
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.AbstractDiagramLane = null;
				}
				else
				{
					// Assigns only when the current lane is unset or not Equal to the value's
					// entity, so setting the same lane again leaves the reference untouched.
					if (this.Instance.AbstractDiagramLane == null || this.Instance.AbstractDiagramLane.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramLane = value.Instance;
					}
				}
	 
			}
		}

		/// <summary>
		/// ActivityActionNode and the six node properties after it all read and write the same
		/// AbstractDiagramNode reference. At most one of their getters returns non-null at a time,
		/// chosen by the node's SubtypeName, and assigning through any of them replaces the node
		/// seen by all the others. Example: after setting ActivityDecisionNode,
		/// ActivityDecisionNode returns a wrapper while ActivityActionNode returns null.
		/// </summary>
		public virtual ActivityActionNode ActivityActionNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					// Same load-by-Id fallback as ActivityLane when the reference is not already
					// an IAbstractDiagramNode object.
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode")
				{
					// A new wrapper is built on each read, so two reads give two different wrapper
					// objects over the same entity.
					return new ActivityActionNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					// Clearing through this setter clears the shared node reference, whatever
					// subtype it held.
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		public virtual ActivityObjectNode ActivityObjectNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				// Null unless the node's SubtypeName names ActivityObjectNode, even when a node of
				// another kind is set.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode")
				{
					return new ActivityObjectNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					// Also clears an action, decision or other node set through a sibling
					// property.
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		public virtual ActivityForkJoinNode ActivityForkJoinNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				// Null unless the node's SubtypeName names ActivityForkJoinNode.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode")
				{
					return new ActivityForkJoinNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		public virtual ActivityDecisionNode ActivityDecisionNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				// Null unless the node's SubtypeName names ActivityDecisionNode.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode")
				{
					return new ActivityDecisionNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		public virtual ActivityInitialNode ActivityInitialNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				// Null unless the node's SubtypeName names ActivityInitialNode.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode")
				{
					return new ActivityInitialNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		public virtual ActivityFinalNode ActivityFinalNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				// Null unless the node's SubtypeName names ActivityFinalNode.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode")
				{
					return new ActivityFinalNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		public virtual ActivityFlowFinalNode ActivityFlowFinalNode
		{
			get
			{

	
				var instanceRef = (this.Instance != null) ? this.Instance.AbstractDiagramNode : null;
				if (instanceRef == null) return null;

				var instance = instanceRef as IAbstractDiagramNode;
				if (instance == null)
				{
					instance = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, instanceRef.Id);
				}
				// Null unless the node's SubtypeName names ActivityFlowFinalNode.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode")
				{
					return new ActivityFlowFinalNode(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.AbstractDiagramNode = null;
				}
				else
				{
					if (this.Instance.AbstractDiagramNode == null || this.Instance.AbstractDiagramNode.Equals(value.Instance) == false)
					{
						// Overwrites whatever node any sibling property had set.
						this.Instance.AbstractDiagramNode = value.Instance;
					}
				}
	 
			}
		}

		/// <summary>
		/// Marks this property as a subset of SemanticElement on IDiagramElement; it reads and
		/// writes Instance.SemanticElement directly instead of keeping a separate reference.
		/// </summary>
		[SubsetsAttribute(typeof(IDiagramElement), "SemanticElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference ModelActivityGroupElementReference 
		{
			get
			{
				if (this.Instance == null) return null;
				// Conversion to ModelActivityGroupElementReference is left to the entity's
				// GetSemanticElementAs.
				return this.Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityGroupElementReference>();
			}
			set
			{
				if (this.Instance == null) return;

				if (value == null)
				{
					this.Instance.SemanticElement = null;
				}
				else
				{
					// Compares the value itself rather than a wrapped Instance, because
					// ModelActivityGroupElementReference here is an entity type, not a wrapper.
					if (this.Instance.SemanticElement == null || this.Instance.SemanticElement.Equals(value) == false)
					{
						this.Instance.SemanticElement = value;
					}
				}
 
			 }
		}

		// Note: Do not remove (or change!) these lines unless you know what you are doing!
		///////////////////////////////////////////////////////////////////////////////////
		// BEGIN_MTBI_CODEGENERATED_CODE
		// NOTE: do NOT delete or edit the section below!
		// It is generated.
		///////////////////////////////////////////////////////////////////////////////////
		
		// -------------------------------------------
		// Validate Method and Updated Method Support
		// ----------
		public override string Validate()
		{
			// With no handlers registered there are no messages, and an empty string is returned.
			if (ValidationMethod != null)
			{
				var result = string.Empty;
				// Each handler is called separately from the invocation list, because invoking a
				// multicast Func directly would return only the last handler's string.
				foreach (Func<RiaSession, ActivityLaneNodeReference, string> singleMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityLaneNodeReference, string>>())
				{
					// A newline is inserted only when the text so far is non-empty. Example:
					// handlers returning "A", "", "B" give "A", then "A" plus a newline, then "A",
					// two newlines, "B"; handlers returning "" then "B" give just "B".
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleMethod(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}
	   

		public static Func<RiaSession, ActivityLaneNodeReference, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private; outside code changes the chain only through the Add and
			// Remove methods, which read the current chain, combine it, then store the result with
			// Interlocked.Exchange.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		public override void EntityUpdated(string propertyName)
		{
			// All registered update handlers run in registration order; an exception from one
			// stops the rest and propagates to the caller.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ActivityLaneNodeReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ActivityLaneNodeReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		public static void AddValidationMethod(Func<RiaSession, ActivityLaneNodeReference, string> validationMethod)
		{
			// Delegate.Combine with a null chain yields the handler alone; adding the same handler
			// twice makes it run twice.
			ValidationMethod = (Func<RiaSession, ActivityLaneNodeReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ActivityLaneNodeReference, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence and leaves the chain
			// unchanged if the handler is absent; removing the only handler sets the chain to
			// null, so Validate returns an empty string again.
			ValidationMethod = (Func<RiaSession, ActivityLaneNodeReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, ActivityLaneNodeReference, string> updatedMethod)
		{
			// Same combine rules as AddValidationMethod; EntityUpdated and InvokeUpdatedMethods
			// both run this chain.
			UpdatedMethod = (Action<RiaSession, ActivityLaneNodeReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ActivityLaneNodeReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ActivityLaneNodeReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		// ----------
		// Saved, Deleted, LifecycleUpdated Method
		// ----------
		public override void EntitySaved()
		{
			// Runs every handler added through AddSavedMethod with the session and this wrapper.
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ActivityLaneNodeReference> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, ActivityLaneNodeReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityLaneNodeReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ActivityLaneNodeReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ActivityLaneNodeReference>)Delegate.Remove(SavedMethod, savedMethod);
		}

		
		public static void AddDeletedMethod(Action<RiaSession, ActivityLaneNodeReference> deletedMethod)
		{
			// Extends the chain that EntityDeleted invokes.
			DeletedMethod = (Action<RiaSession, ActivityLaneNodeReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ActivityLaneNodeReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ActivityLaneNodeReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		

		public static Action<RiaSession, ActivityLaneNodeReference> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityLaneNodeReference> entityLifecycleUpdatedMethod)
		{
			// Extends the chain that EntityLifecycleUpdated invokes; the lifecycle handlers
			// receive no property name.
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityLaneNodeReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityLaneNodeReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityLaneNodeReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		
		/// <summary>
		/// Behaves exactly like EntityUpdated: both pass the property name to the same update
		/// chain.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
		   if (UpdatedMethod != null)
		   {
			 UpdatedMethod(RiaSession, this, propertyName);
		   }
		}
		///////////////////////////////////////////////////////////////////////////////////
		// END_MTBI_CODEGENERATED_CODE
		///////////////////////////////////////////////////////////////////////////////////
	}
}
