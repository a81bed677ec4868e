/*
 * Wraps a diagram-node entity together with the session it belongs to, and forwards identity,
 * state flags, name, stereotype and properties to that entity. Static handler lists for
 * validation, property update, save, delete and lifecycle change are shared by every instance; the
 * overridden entity callbacks pass each registered handler the wrapper's session and the wrapper
 * itself. The relation accessors read the entity's Parent or SemanticElement and return a typed
 * wrapper only when the related entity's SubtypeName string equals the expected type name;
 * otherwise they return null. One constructor creates a new entity and tags it with this wrapper's
 * type name, and the other wraps an existing entity after passing it through
 * EntityService.UnproxyEntity.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	
	/// <summary>
	/// The attribute passes IAbstractDiagramNode, which is also the declared type of Instance and
	/// the type the constructors fill it with.
	/// </summary>
	[DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
	public class SystemContextDiagramNode : AbstractDomainEntityWrapper {
		
		/// <summary>
		/// These five static fields are shared across all wrappers of this type, so registering a
		/// handler affects every node. Null means no handler is registered; otherwise each field
		/// holds a multicast delegate built by Delegate.Combine.
		/// </summary>
		private static Func<RiaSession, SystemContextDiagramNode, String> _validationMethod = null;
		private static Action<RiaSession, SystemContextDiagramNode, String> _updatedMethod = null;
		private static Action<RiaSession, SystemContextDiagramNode> _savedMethod = null;
		private static Action<RiaSession, SystemContextDiagramNode> _deletedMethod = null;
		private static Action<RiaSession, SystemContextDiagramNode> _entityLifecycleUpdatedMethod = null;
		
		/// <summary>
		/// The current OBJECTIF session.
		/// </summary>
		protected RiaSession RiaSession {
			// Set only in the constructors, which throw on a null session, so the handlers below
			// receive the session the wrapper was built with.
			get;
			private set;
		}
		
		/// <summary>
		/// Set only in the constructors. Both constructors assign it, and most members below read
		/// it with no null check.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance {
			get;
			private set;
		}
		
		/// <summary>
		/// Returns the wrapped entity as an object. The Parent* setters in this class call
		/// GetInstance on other wrappers and cast the result to IDiagramElement.
		/// </summary>
		public override object GetInstance() {
			return this.Instance;
		}
		
		/// <summary>
		/// The three state flags read straight through to the entity with no null check, unlike Id
		/// and Version.
		/// </summary>
		public override global::System.Boolean IsEntityTransient {
			get {
				return this.Instance.IsEntityTransient;
			}
		}
		
		public override global::System.Boolean IsEntityPersistent {
			get {
				return this.Instance.IsEntityPersistent;
			}
		}
		
		public override global::System.Boolean IsEntityDeleted {
			get {
				return this.Instance.IsEntityDeleted;
			}
		}
		
		[DomainElementInstancePropertyAttribute()]
		public global::System.Int64 Id {
			get {
				// Returns 0 instead of throwing when there is no instance, so a caller cannot tell
				// a missing entity from an entity whose Id is 0.
				if ((this.Instance != null)) {
					return this.Instance.Id;
				}
				return 0;
			}
		}
		
		[DomainElementInstancePropertyAttribute()]
		public global::System.Int64 Version {
			get {
				// Same null fallback as Id: with no instance the result is 0.
				if ((this.Instance != null)) {
					return this.Instance.Version;
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Runs every registered validator and joins their messages. It walks the invocation list
		/// one delegate at a time because invoking a multicast Func directly would return only the
		/// last handler's string. If validators return "A" and then "B", the result is "A", a
		/// newline, then "B". If the first returns "" and the second "B", no newline is added and
		/// the result is "B". If the first returns "A" and the second "", the result is "A"
		/// followed by a trailing newline.
		/// </summary>
		public override global::System.String Validate() {
			if ((null != ValidationMethod)) {
				global::System.String result = string.Empty;
				// The field is read again here after the null check, so the loop uses whatever
				// list is current at that moment.
				foreach (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode, global::System.String> i in ValidationMethod.GetInvocationList().Cast<global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode, global::System.String>>()) {
					// The messages are joined with a line break between them.
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + i(this.RiaSession, this);
				}
					
				return result;
			}
			// With no validator registered, the node counts as valid and yields an empty message.
			return string.Empty;
		}
		
		/// <summary>
		/// The setter is private, so the list changes only through the Add and Remove methods.
		/// Interlocked.Exchange makes each single write of the field atomic.
		/// </summary>
		public static Func<RiaSession, SystemContextDiagramNode, String> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		/// <summary>
		/// Delegate.Combine returns the new handler when the list is null. It appends otherwise, so
		/// adding the same handler twice makes it run twice. Combining with null leaves the list
		/// unchanged.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, SystemContextDiagramNode, String> validationMethod) {
			ValidationMethod = (Func<RiaSession, SystemContextDiagramNode, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Delegate.Remove takes out the last occurrence of the handler. The list is unchanged if
		/// the handler is not registered, and it becomes null when the last handler is removed.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, SystemContextDiagramNode, String> validationMethod) {
			ValidationMethod = (Func<RiaSession, SystemContextDiagramNode, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Calls every registered update handler in registration order with the changed property
		/// name. An exception in one handler stops the handlers after it.
		/// </summary>
		public override void EntityUpdated(string propertyName) {
			if ((null != UpdatedMethod)) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
				
		}
		
		/// <summary>
		/// Same private-setter and atomic-write pattern as ValidationMethod.
		/// </summary>
		public static Action<RiaSession, SystemContextDiagramNode, String> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		
		/// <summary>
		/// Performs the same invocation as EntityUpdated, with the same session, wrapper and
		/// property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) {
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}
				
		/// <summary>
		/// Same Combine behaviour as AddValidationMethod: the handler is appended, and duplicates
		/// run once per registration.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, SystemContextDiagramNode, String> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, SystemContextDiagramNode, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Removes the last occurrence of the handler; the field becomes null once no handlers
		/// remain.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextDiagramNode, String> updatedMethod) {
			UpdatedMethod = (Action<RiaSession, SystemContextDiagramNode, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Calls the save handlers in registration order with the session and this wrapper. Nothing
		/// happens when none are registered.
		/// </summary>
		public override void EntitySaved() {
			if ((null != SavedMethod)) {
				SavedMethod(RiaSession, this);
			}
				
		}
		
		/// <summary>
		/// Same private-setter and atomic-write pattern as ValidationMethod.
		/// </summary>
		public static Action<RiaSession, SystemContextDiagramNode> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		/// <summary>
		/// Appends to the shared save list; the handler then runs for every node of this type.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, SystemContextDiagramNode> savedMethod) {
			SavedMethod = (Action<RiaSession, SystemContextDiagramNode>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Removes the last occurrence of the handler; removing an unknown handler changes nothing.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, SystemContextDiagramNode> savedMethod) {
			SavedMethod = (Action<RiaSession, SystemContextDiagramNode>)Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Calls the delete handlers with the session and this wrapper. Nothing happens when none
		/// are registered.
		/// </summary>
		public override void EntityDeleted() {
			if ((null != DeletedMethod)) {
				DeletedMethod(RiaSession, this);
			}
				
		}
		
		/// <summary>
		/// Same private-setter and atomic-write pattern as ValidationMethod.
		/// </summary>
		public static Action<RiaSession, SystemContextDiagramNode> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		/// <summary>
		/// Appends to the shared delete list.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, SystemContextDiagramNode> deletedMethod) {
			DeletedMethod = (Action<RiaSession, SystemContextDiagramNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Removes the last occurrence of the handler from the delete list.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, SystemContextDiagramNode> deletedMethod) {
			DeletedMethod = (Action<RiaSession, SystemContextDiagramNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Same private-setter and atomic-write pattern as ValidationMethod; EntityLifecycleUpdated
		/// below reads it.
		/// </summary>
		public static Action<RiaSession, SystemContextDiagramNode> EntityLifecycleUpdatedMethod {
			get {
				return _entityLifecycleUpdatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		
		/// <summary>
		/// Appends to the shared lifecycle list.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextDiagramNode> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextDiagramNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		/// <summary>
		/// Removes the last occurrence of the handler from the lifecycle list.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextDiagramNode> entityLifecycleUpdatedMethod) {
			EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextDiagramNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		/// <summary>
		/// Calls the lifecycle handlers with the session and this wrapper, only when at least one
		/// is registered.
		/// </summary>
		public override void EntityLifecycleUpdated() {
			if ((EntityLifecycleUpdatedMethod != null)) {
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		
		/// <summary>
		/// Reads and writes the entity's stereotype directly. The attribute records that this
		/// property corresponds to IElement.StereoType.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
			get {
				return this.Instance.StereoType;
			}
			set {
				this.Instance.StereoType = value;
			}
		}
		
		/// <summary>
		/// Returns the entity's read-only collection. Changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which pass the item on to the entity unchanged.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"AllProperties")]
		public ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
			get {
				return this.Instance.AllProperties;
			}
		}
		
		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
			this.Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
			this.Instance.RemoveItemFromAllProperties(item);
		}
		
		/// <summary>
		/// Instantiates a new wrapper for a new \c IAbstractDiagramNode instance.
		/// </summary>
		/// <param name="session">The current OBJECTIF session.</param>
		/// <exception cref="ArgumentNullException">If \c session is \c null.</exception>
		public SystemContextDiagramNode(RiaSession session) {
			// The session is checked before any entity is created, so a null session leaves no new
			// entity behind.
			if ((null == session)) {
				throw new ArgumentNullException("session");
			}
			this.RiaSession = session;
			this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
			// Tags the new entity with this wrapper's full type name. The relation getters in this
			// class identify related diagrams by the same kind of SubtypeName string comparison.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode";
		}
		
		/// <summary>
		/// Instantiates a wrapper around an existing \c IAbstractDiagramNode instance.
		/// </summary>
		/// <param name="session">The current OBJECTIF session.</param>
		/// <param name="instance">The \c IAbstractDiagramNode instance.</param>
		/// <exception cref="ArgumentNullException">If \c session or \c instance is \c null.</exception>
		public SystemContextDiagramNode(RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance) {
			// Both arguments are checked before anything is assigned, so a failed call leaves no
			// partly built wrapper.
			if ((null == session)) {
				throw new ArgumentNullException("session");
			}
			if ((null == instance)) {
				throw new ArgumentNullException("instance");
			}
			this.RiaSession = session;
			// Stores the result of UnproxyEntity rather than the argument itself. This constructor
			// does not touch SubtypeName, so the existing entity keeps its own tag.
			this.Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
		}
		
		/// <summary>
		/// Name is read and written directly on the entity.
		/// </summary>
		[DomainElementInstancePropertyAttribute()]
		public global::System.String Name {
			get {
				return this.Instance.Name;
			}
			set {
				this.Instance.Name = value;
			}
		}
		
		/// <summary>
		/// The getter builds a new SystemContextDiagram wrapper on each call, so two reads give
		/// different wrapper objects for the same entity. It returns null when the semantic element
		/// is missing, is not an IAbstractDiagram, or carries a different SubtypeName. The setter
		/// clears SemanticElement on null. It writes only when the current element is null or not
		/// Equal to the new one, so assigning the same diagram again does not write.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), @"SemanticElement", @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram SystemContextDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram result = this.Instance.GetSemanticElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				if (((result != null) 
							&& (result.SubtypeName == @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))) {
					return new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram(this.RiaSession, result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.SemanticElement = null;
				}
				else {
					if (((this.Instance.SemanticElement == null) 
								|| !this.Instance.SemanticElement.Equals(value.Instance))) {
						this.Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
		
		/// <summary>
		/// Parent is a single slot shared by every Parent* property in this class, so setting any
		/// one of them replaces the parent that all the others read. A given parent has one
		/// SubtypeName, so at most one of these getters returns it; the rest return null.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram ParentSystemContextDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				if (((result != null) 
							&& (result.SubtypeName == @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))) {
					return new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram(this.RiaSession, result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				// Assigning null through any Parent* property clears Parent, whatever type the
				// current parent is.
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals(value.Instance))) {
						this.Instance.Parent = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// The parent is fetched as IDiagramElement and matched by its SubtypeName string. The
		/// comparison yields false when there is no parent. The wrapper comes from
		/// EntityService.GetWrapperInstance by type name and is typed only as IDomainEntityWrapper.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentActivityDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// The setter compares and assigns value.GetInstance() cast with as. If the
					// wrapped object is not an IDiagramElement, the cast gives null. The check
					// then passes whenever a parent exists, and Parent is set to null.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ParentActivityDiagram, matching the BlockDiagram type name and resolving
		/// the wrapper through GetWrapperInstance.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentBlockDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Writes only when the parent differs by Equals. An incompatible wrapper value
					// clears Parent, as in ParentActivityDiagram.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ParentActivityDiagram, matching the ClassDiagram type name.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentClassDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Same compare-then-assign rule and as-cast behaviour as the other
					// wrapper-typed parent setters.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}

		/// <summary>
		/// Works like ParentSystemContextDiagram: the parent is read as IAbstractDiagram and
		/// matched against the GoalDiagram name, and a new GoalDiagram wrapper is built on each
		/// successful read.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram ParentGoalDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				if (((result != null) 
							&& (result.SubtypeName == @"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))) {
					return new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram(this.RiaSession, result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Compares against value.Instance directly, with no cast, because GoalDiagram
					// exposes its entity through a typed Instance property.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals(value.Instance))) {
						this.Instance.Parent = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ParentActivityDiagram, matching the InternalBlockDiagram type name.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentInternalBlockDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Same compare-then-assign rule; writing here also replaces a parent set
					// through any other Parent* property.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ParentActivityDiagram, matching the PackageDiagram type name.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentPackageDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Same compare-then-assign rule and as-cast behaviour as the other
					// wrapper-typed parent setters.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ParentActivityDiagram, matching the RequirementsDiagram type name.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentRequirementsDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Same compare-then-assign rule and as-cast behaviour as the other
					// wrapper-typed parent setters.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}

		/// <summary>
		/// Same lookup as ParentActivityDiagram, matching the UseCaseDiagram type name.
		/// </summary>
		[SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner", @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ParentUseCaseDiagram {
			get {
				if ((this.Instance == null)) {
					return null;
				}
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement result = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
				if (((result != null ? result.SubtypeName : null) == @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")) {
					return global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, @"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", result);
				}
				return null;
			}
			set {
				if ((this.Instance == null)) {
					return;
				}
				if ((value == null)) {
					this.Instance.Parent = null;
				}
				else {
					// Same compare-then-assign rule; a value whose instance is not an
					// IDiagramElement leaves Parent null.
					if (((this.Instance.Parent == null) 
								|| !this.Instance.Parent.Equals((value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)))) {
						this.Instance.Parent = (value.GetInstance() as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
					}
				}
			}
		}
	}
}
