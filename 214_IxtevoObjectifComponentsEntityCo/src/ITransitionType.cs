/*
 * Defines two NHibernate-persisted entities for a state-machine model: a transition type linking a
 * source and a target state element, holding actions, guards, project-group availabilities and one
 * event type, and the event type, which belongs to a state machine and a stereotype. Each class
 * keeps static delegate chains that callers register to run on save, delete, property update and
 * validation, and the lifecycle callbacks fire them with the current session. Public Add/Remove
 * methods set the child's back-reference, while only the Internal methods edit the private lists.
 * Getters unwrap lazy-loading proxies, and IEventType encodes its state in the sign of Version.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;

	/// <summary>
	/// <summary xml:lang="fi-FI">
	/// Transition-oliot määrittävät käyttäytymismallin.
	/// </summary>
	/// <summary xml:lang="sv-SE">
	/// Transition-oliots definierar beteende-modell.
	/// </summary>
	/// <summary xml:lang="en-GB">
	/// Transition objects define the behavior model.
	/// </summary>
	/// 
	[Ixtevo.RiaFramework.RiaServices.AccessScope.GuaranteedAcceessKindAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
	[Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForInsertAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	[Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForDeleteAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	[Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("TransitionType")]
	public class ITransitionType : Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship {
		#region Locals

		private bool _isHidden;
		private string _errorDescription;

		#region Actions
		
		/// <summary>
		/// Backing list for Actions. It may hold NHibernate proxies, which the Actions getter
		/// unwraps, and it is edited only by InternalAddItemToActions and
		/// InternalRemoveItemFromActions.
		/// </summary>
		private System.Collections.Generic.IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction> _actions 
				= new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction>();		// Atomic
						
		#endregion

		#region Guards
		
		/// <summary>
		/// Backing list for Guards, with the same proxy and editing rules as _actions.
		/// </summary>
		private System.Collections.Generic.IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard> _guards 
				= new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard>();		// Atomic
						
		#endregion
		
		
		
		/// <summary>
		/// Static, so one validator chain is shared by every transition type in the process.
		/// AddValidationMethod and RemoveValidationMethod rebuild it, and Validate runs it.
		/// </summary>
		private static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string> _validationMethod;
		/// <summary>
		/// Event type reference. It may stay an uninitialized NHibernate proxy until EventType is
		/// read.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType _eventType;

		/// <summary>
		/// Handler chain that OnDelete runs before the event type reference is cleared. It is
		/// static and shared by every instance, and it is null while no handler is registered.
		/// </summary>
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> _deletedMethod = null;
		/// <summary>
		/// Reads are plain. The private setter stores the new chain with Interlocked.Exchange, so
		/// the old chain is replaced in one atomic store.
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> DeletedMethod {
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		/// <summary>
		/// Delegate.Combine returns the new handler itself when the chain is still null. Adding the
		/// same handler twice makes it run twice.
		/// </summary>
		public static void AddDeletedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> deletedMethod) {
			DeletedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Delegate.Remove drops the last occurrence of the handler. Removing the only handler
		/// leaves null, and removing one that was never added leaves the chain unchanged.
		/// </summary>
		public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> deletedMethod) {
			DeletedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Handlers receive the session, the entity and the name of the changed property.
		/// InvokeUpdatedMethods fires them.
		/// </summary>
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, string> _updatedMethod = null;
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public static void AddUpdatedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, string> updatedMethod) {
			UpdatedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, string> updatedMethod) {
			UpdatedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Save handlers, fired from OnSave after the inherited save logic.
		/// </summary>
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> _savedMethod = null;
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> SavedMethod {
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		public static void AddSavedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> savedMethod) {
			SavedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>)System.Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType> savedMethod) {
			SavedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// The fields from here to _weight back properties whose setters report the change through
		/// InvokeUpdatedMethods.
		/// </summary>
		private bool _isInternal;
		
		private bool _isTopLevelCommandInContextMenu;
		
		private string _contextMenuGroupName;
		
		private byte[] _contextMenuCommandIcon;
		
		private string _localizations;
		
		private long _weight;
		
		
		/// <summary>
		/// Backing list for ProjectGroupAvailabilities. Only the Internal add and remove methods
		/// near the end of the class change it.
		/// </summary>
		private System.Collections.Generic.IList<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> _projectGroupAvailabilities
				= new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>();
		
		#endregion

		#region Properties
		
		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Piilotettu.
		/// </summary>
		/// <summary xml:lang="sv-SE">
		/// Dold.
		/// </summary>
		/// <summary xml:lang="en-GB">
		/// Hidden.
		/// </summary>
		/// 
		public virtual bool IsHidden {
			get {
				return _isHidden;
			}
			// IsHidden and ErrorDescription store their value without calling
			// InvokeUpdatedMethods, so update handlers never hear about these two.
			set {
				_isHidden = value;
			}
		}
		
		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Virhekuvaus.
		/// </summary>
		/// <summary xml:lang="sv-SE">
		/// Felbeskrivning.
		/// </summary>
		/// <summary xml:lang="en-GB">
		/// Error Description.
		/// </summary>
		/// 
		public virtual string ErrorDescription {
			get {
				return _errorDescription;
			}
			set {
				_errorDescription = value;
			}
		}

		#region Actions
	
		/// <summary>
		/// Builds a fresh read-only snapshot on every read. Later changes to _actions do not show
		/// in a returned collection, and callers cannot edit the list through it.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction> Actions {
			get {
				var ret = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction>();

				for (var i = 0; i < _actions.Count; i++)
				{
					var item = _actions[i];								
					
					// A proxy is replaced by its implementation. The proxy is loaded first if that
					// has not happened, so callers get the concrete action rather than the lazy
					// wrapper.
					var proxy = item as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null) {
						var li = proxy.HibernateLazyInitializer;
						if (li.IsUninitialized)
							li.Initialize();
						item = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction)li.GetImplementation();
					}
					ret.Add(item);
				}

				return new System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction>(ret);
			}
		}
		#endregion

		#region Guards
	
		/// <summary>
		/// Same snapshot-and-unwrap scheme as Actions, applied to _guards.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard> Guards {
			get {
				var ret = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard>();

				for (var i = 0; i < _guards.Count; i++)
				{
					var item = _guards[i];								
					
					var proxy = item as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null) {
						var li = proxy.HibernateLazyInitializer;
						if (li.IsUninitialized)
							li.Initialize();
						item = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard)li.GetImplementation();
					}
					ret.Add(item);
				}

				return new System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard>(ret);
			}
		}
		#endregion
		
		
		/// <summary>
		/// Because the setter is private, the chain changes only through AddValidationMethod and
		/// RemoveValidationMethod.
		/// </summary>
		public static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string> ValidationMethod {
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		#endregion

		#region Callbacks
		
		protected override void OnLoad()
		{
			base.OnLoad();
		}
		
		/// <summary>
		/// The inherited save logic runs first. The registered save handlers then run with the
		/// session held in _session.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			
			if (SavedMethod != null) {
				SavedMethod(_session, this);
			}
		}
		
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		/// <summary>
		/// Delete handlers run while EventType is still set. The reference is cleared afterwards,
		/// before the inherited delete logic runs.
		/// </summary>
		protected override void OnDelete()
		{
			if (DeletedMethod != null) {
				DeletedMethod(_session, this);
			}

            EventType = null;

			base.OnDelete();
		}
		
		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Dispatch validate invocation to specified method(s).
		/// </summary>
		/// <summary xml:lang="sv-SE">
		/// Dispatcha invokering av validate till det specificerad(e) metoden(erna).
		/// </summary>
		/// <summary xml:lang="en-GB">
		/// Dispatch validate invocation to specified method(s).
		/// </summary>
		/// 
		public override void Validate() {
			// The inherited validation runs first. If it throws, the transition-specific
			// validators are never called.
			base.Validate();
			
			if (ValidationMethod != null) {
				var result = string.Empty;
				// Each handler in the invocation list is called on its own, so every message is
				// collected. Invoking the combined delegate directly would return only the last
				// handler's string.
				foreach (var validationMethodHandler in ValidationMethod.GetInvocationList().Cast<System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string>>())
				{
					// Messages are joined with Environment.NewLine, with no separator before the
					// first non-empty one. For example, handlers returning "", "No source" and "No
					// target" give "No source" + NewLine + "No target".
					result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + validationMethodHandler(this, _session);
				}
			    
			    // Any non-empty combined text aborts with a ValidationFailure carrying all
			    // messages. With no handlers registered, nothing beyond the inherited validation
			    // happens.
			    if (!string.IsNullOrEmpty(result))
					throw new NHibernate.Classic.ValidationFailure(result);
			}
		}
		
		#endregion

		#region Get/Set/Add/Remove methods

		#region Subsetted properties

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine StateMachine {
			get {
				// The inherited owner may be a lazy proxy of a more general type, so the final
				// cast may not match it. When a session is attached, the owner is fetched again by
				// Id as IStateMachine and unproxied. For example, a proxy with Id 42 becomes the
				// loaded machine 42, or null if Get finds no IStateMachine with that Id. Without a
				// session, the proxy is cast as it is.
				var owner = InternalGetOwner();
				if (owner is NHibernate.Proxy.INHibernateProxy && _session != null) {
					owner = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine>(owner.Id);
					if (owner != null)
						owner = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
				}
				return owner as Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine;
			}
			set {
				// Owner is assigned only when it differs by Equals, so setting the current machine
				// again skips the Owner setter.
				if (Owner == null || !Owner.Equals(value))
					Owner = value;
			}
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement SourceState {
			get {
				// Same reload-and-unproxy scheme as StateMachine, applied to the inherited client
				// element, which this type exposes as the source state.
				var client = InternalGetClientElement();
				if (client is NHibernate.Proxy.INHibernateProxy && _session != null) {
					client = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement>(client.Id);
					if (client != null)
						client = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(client);
				}
				return client as Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement;
			}
			set {
				// Writes through to ClientElement only on a change. TargetState does the same for
				// ServerElement.
				if (ClientElement == null || !ClientElement.Equals(value))
					ClientElement = value;
			}
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement TargetState {
			get {
				// As for SourceState, but over the server element, which is exposed as the target
				// state.
				var server = InternalGetServerElement();
				if (server is NHibernate.Proxy.INHibernateProxy && _session != null) {
					server = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement>(server.Id);
					if (server != null)
						server = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(server);
				}
				return server as Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement;
			}
			set {
				if (ServerElement == null || !ServerElement.Equals(value))
					ServerElement = value;
			}
		}

		#endregion

		#region Actions

		/// <summary>
		/// Only sets the action's ParentAsTransition and never touches _actions itself. The check
		/// skips the assignment when the action already points at this transition.
		/// </summary>
		public virtual void AddItemToActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item) {
			if(item.ParentAsTransition != this) {
				item.ParentAsTransition = this;
			}
		}

		public virtual void RemoveItemFromActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item) {
			// A deleted transition ignores removals, as InternalRemoveItemFromActions does too.
			if (IsEntityDeleted)
				return;
			// A deleted action is taken out of the list directly instead of having its parent
			// cleared.
			if (item.IsEntityDeleted) {
				InternalRemoveItemFromActions(item);
				return;
			}
			// The back-reference is cleared only when it points at this transition, so removing an
			// action owned elsewhere changes nothing.
			if (item.ParentAsTransition == this) {// Check optimization
				item.ParentAsTransition = null;
			}
		}
		#endregion

		#region Guards

		/// <summary>
		/// Guards follow the action pattern, with TransitionType as the back-reference.
		/// </summary>
		public virtual void AddItemToGuards(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard item) {
			if(item.TransitionType != this) {
				item.TransitionType = this;
			}
		}

		/// <summary>
		/// Same three-way rule as RemoveItemFromActions: ignore while this entity is deleted,
		/// remove a deleted guard directly, otherwise clear the guard's link if it names this
		/// transition.
		/// </summary>
		public virtual void RemoveItemFromGuards(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard item) {
			if (IsEntityDeleted)
				return;
			if (item.IsEntityDeleted) {
				InternalRemoveItemFromGuards(item);
				return;
			}
			if (item.TransitionType == this) {// Check optimization
				item.TransitionType = null;
			}
		}
		#endregion
		
		
		/// <summary>
		/// Registers a validator that applies to every transition type. Validate calls the handlers
		/// in registration order.
		/// </summary>
		public static void AddValidationMethod(System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string> validationMethod) {
			ValidationMethod = (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType EventType {
			get {
				// A lazy proxy is loaded if needed and unwrapped, so callers get the concrete
				// event type.
				var proxy = _eventType as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null) 
				{
					var li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized)
						li.Initialize();
					return (Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType)li.GetImplementation();
				}
				
				return _eventType;
			}
			set {
				// The comparison uses IEventType's overloaded !=, so an event type equal by
				// IEventType.Equals is not stored again. No collection on the event type is
				// updated here.
				if (_eventType != value)
				{
					_eventType = value;
				}
			}
		}
		
		/// <summary>
		/// Follows the Delegate.Remove rules described at RemoveDeletedMethod.
		/// </summary>
		public static void RemoveValidationMethod(System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string> validationMethod) {
			ValidationMethod = (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		#region Actions
		/// <summary>
		/// Raw list edit with no back-reference handling and no duplicate check. Adding the same
		/// action twice stores it twice.
		/// </summary>
		protected internal virtual void InternalAddItemToActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item) {
			_actions.Add(item);
		}
		/// <summary>
		/// Skipped once this transition is deleted. List.Remove drops only the first match and
		/// ignores items that are not present.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromActions(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineAction item) {
			if (!IsEntityDeleted)
				_actions.Remove(item);
		}
		#endregion

		#region Guards
		/// <summary>
		/// Guard-list counterparts of the Internal action methods, with the same duplicate and
		/// deleted-entity behaviour.
		/// </summary>
		protected internal virtual void InternalAddItemToGuards(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard item) {
			_guards.Add(item);
		}
		protected internal virtual void InternalRemoveItemFromGuards(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachineGuard item) {
			if (!IsEntityDeleted)
				_guards.Remove(item);
		}
		#endregion
		
		#endregion
		
		#region Expression methods
		/// <summary>
		/// This type's update handlers run before the inherited ones, with the same property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) {
			if (UpdatedMethod != null) {
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
		
		public virtual bool IsInternal {
			get {
				return _isInternal;
			}
			set {
				_isInternal = value;
				// Fires on every assignment, even when the value is unchanged, and passes the
				// property name as a literal string.
				InvokeUpdatedMethods("IsInternal");
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool IsTopLevelCommandInContextMenu {
			get {
				return _isTopLevelCommandInContextMenu;
			}
			set {
				_isTopLevelCommandInContextMenu = value;
				InvokeUpdatedMethods("IsTopLevelCommandInContextMenu");
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual string ContextMenuGroupName {
			get {
				return _contextMenuGroupName;
			}
			set {
				_contextMenuGroupName = value;
				InvokeUpdatedMethods("ContextMenuGroupName");
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.ByteArrayFormatAttribute("Undefined")]
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual byte[] ContextMenuCommandIcon {
			get {
				return _contextMenuCommandIcon;
			}
			set {
				_contextMenuCommandIcon = value;
				// The array reference is stored as given. Later changes to the caller's array
				// therefore show here without any new update notification.
				InvokeUpdatedMethods("ContextMenuCommandIcon");
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("XML")]
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual string Localizations {
			get {
				return _localizations;
			}
			set {
				_localizations = value;
				// Stored as raw text. The attribute labels it XML, but nothing here parses or
				// checks it.
				InvokeUpdatedMethods("Localizations");
			}
		}
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Weight {
			get {
				return _weight;
			}
			set {
				_weight = value;
				InvokeUpdatedMethods("Weight");
			}
		}
		#endregion
		
		#region Properties implementing ICollection<T>
		/// <summary>
		/// Snapshot-and-unwrap getter like Actions, applied to _projectGroupAvailabilities.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility> ProjectGroupAvailabilities {
			get {
				var ret = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>();

				for (var i = 0; i < _projectGroupAvailabilities.Count; i++)
				{
					var item = _projectGroupAvailabilities[i];								
					
					var proxy = item as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null) {
						var li = proxy.HibernateLazyInitializer;
						if (li.IsUninitialized)
							li.Initialize();
						item = (Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility)li.GetImplementation();
					}
					ret.Add(item);
				}

				return new System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility>(ret);
			}
		}
		#endregion

		#region Get/Set/Add/Remove methods
		#region ProjectGroupAvailabilities
		/// <summary>
		/// Only sets the availability's TransitionType. The list itself is filled through
		/// InternalAddItemToProjectGroupAvailabilities.
		/// </summary>
		public virtual void AddItemToProjectGroupAvailabilities(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item) {
			if(item.TransitionType != this) {
				item.TransitionType = this;
			}
		}
		protected internal virtual void InternalAddItemToProjectGroupAvailabilities(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item) {
			_projectGroupAvailabilities.Add(item);
		}
		/// <summary>
		/// Same rules as RemoveItemFromActions: ignored while this entity is deleted, direct list
		/// removal for a deleted item, otherwise the back-reference is cleared only if it points
		/// here.
		/// </summary>
		public virtual void RemoveItemFromProjectGroupAvailabilities(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item) {
			if (IsEntityDeleted)
				return;
			if (item.IsEntityDeleted) {
				InternalRemoveItemFromProjectGroupAvailabilities(item);
				return;
			}
			if (item.TransitionType == this) {// Check optimization
				item.TransitionType = null;
			}
		}
		/// <summary>
		/// Does nothing once this transition is deleted, so a deleted transition's list keeps its
		/// items.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromProjectGroupAvailabilities(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupTransitionTypeAvailibility item) {
			if (!IsEntityDeleted)
				_projectGroupAvailabilities.Remove(item);
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// <summary xml:lang="fi-FI">
	/// Tapahtumatyyppi.
	/// </summary>
	/// <summary xml:lang="sv-SE">
	/// Händelsetyp.
	/// </summary>
	/// <summary xml:lang="en-GB">
	/// Event Type.
	/// </summary>
	/// 
	[Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("EventType")]
	public class IEventType : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle {
		#region Locals

		/// <summary>
		/// Database identity with no setter. Equals and GetHashCode are built on it.
		/// </summary>
		private long _id;
		/// <summary>
		/// The sign of this value is read by IsEntityTransient, IsEntityPersistent and
		/// IsEntityDeleted. This class itself writes it only in the delete callback.
		/// </summary>
		private long _version;
		private static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string> _validationMethod;
		/// <summary>
		/// Counter raised by Touch, kept separately from Version.
		/// </summary>
		private int _semanticVersion;
		private bool _stub;
		/// <summary>
		/// OnSave fills an unset Uuid and copies Uuid into an unset Cuid. Ouid is never filled by
		/// this class.
		/// </summary>
		private System.Guid _uuid;
		private System.Guid _cuid;
		private System.Guid _ouid;
		
		/// <summary>
		/// Back-reference to the owning state machine. Its setter keeps that machine's event list
		/// in step.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine _stateMachine;
		
		/// <summary>
		/// Session from the most recent NHibernate lifecycle callback. It stays null until one has
		/// run, and Remove throws in that case.
		/// </summary>
		protected NHibernate.ISession _session;

		private string _name;

		/// <summary>
		/// Machine for which this event is the default. It is kept in step with that machine's
		/// default event type from both sides.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine _stateMachineWhereIAmDefaultEvent;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType _stereoType;

		/// <summary>
		/// Delete handlers, called from OnDelete after validation and before the state machine and
		/// stereotype references are cleared.
		/// </summary>
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> _deletedMethod = null;
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> DeletedMethod {
			get { return _deletedMethod; }
			// Replaced atomically through Interlocked.Exchange. The Add and Remove methods compute
			// each new chain from the current one.
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		public static void AddDeletedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> deletedMethod) {
			DeletedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> deletedMethod) {
			DeletedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Update handlers. In this class only InvokeUpdatedMethods fires them.
		/// </summary>
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, string> _updatedMethod = null;
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public static void AddUpdatedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, string> updatedMethod) {
			UpdatedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, string> updatedMethod) {
			UpdatedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Save handlers, fired from OnSave after the identifiers are filled in.
		/// </summary>
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> _savedMethod = null;
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> SavedMethod {
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		public static void AddSavedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> savedMethod) {
			SavedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType>)System.Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType> savedMethod) {
			SavedMethod = (System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
		#endregion

		#region Constructors
		
		public IEventType() : base() { }
		
		#endregion

		#region Properties

		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Järjestysnumero. Asetetaan järjestelmän taholta.
		/// </summary>
		/// <summary xml:lang="sv-SE">
		/// Ordningsnummer. Systemet sätter detta värde.
		/// </summary>
		/// <summary xml:lang="en-GB">
		/// Identifying integer. Set by the system.
		/// </summary>
		/// 
		public virtual long Id {
			get {
				return _id;
			}
		}

		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Versionumero. Asetetaan järjestelmän taholta.
		/// </summary>
		/// <summary xml:lang="sv-SE">
		/// Versionsnummer. Systemet sätter detta värde.
		/// </summary>
		/// <summary xml:lang="en-GB">
		/// Versionnumber. Set by the system.
		/// </summary>
		/// 
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version {
			get {
				return _version;
			}
		}

		/// <summary>
		/// Increments the semantic version by one. In an unchecked context, int.MaxValue wraps to
		/// int.MinValue.
		/// </summary>
		public virtual void Touch() {
			_semanticVersion++;
		}

		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Semanttinen versionumero. Asetetaan järjestelmän taholta.
		/// </summary>
		///	<summary xml:lang="sv-SE">
		/// Semantiskt versionsnummer. System bestämmer denna egenskap.
		/// </summary>
		///	<summary xml:lang="en-GB">
		/// Semantic versionnumber. Determined by the system.
		/// </summary>
		///	
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion {
			get {
				return _semanticVersion;
			}
		}
		
		/// <summary>
		/// Static validator chain shared by all event types. The private setter means it changes
		/// only through AddValidationMethod and RemoveValidationMethod.
		/// </summary>
		public static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string> ValidationMethod {
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Tilavaraus.
		/// </summary>
		///	<summary xml:lang="sv-SE">
		/// Informationsplaceringarna gäller inte
		/// i tillförlitlighetstänkandet.
		/// </summary>
		/// <summary xml:lang="en-GB">
		/// When the client needs less information, 
		/// it is possible to stub information.
		/// </summary>
		/// 
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool Stub {
			get {
				return _stub;
			}
			set {
				_stub = value;
			}
		}

        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual System.Guid Cuid {
			get {
				return _cuid;
			}
			set {
				if (_cuid == value)
					return;
				_cuid = value;
			}
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Empty hook, called by ILifecycle.OnLoad after the session has been recorded.
		/// </summary>
		protected virtual void OnLoad() {
			
		}

        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }

        protected virtual void OnSave() {
			// A new entity saved with both ids unset gets one fresh Guid G as Uuid and the same G
			// as Cuid. A Cuid set earlier is kept even when Uuid is generated now.
			if (_uuid == System.Guid.Empty)
				_uuid = System.Guid.NewGuid();
			if (_cuid == System.Guid.Empty)
				_cuid = _uuid;
			
			// Handlers run after the ids are filled, so they see the final Uuid and Cuid.
			if (SavedMethod != null) {
				SavedMethod(_session, this);
			}
		}
		
		protected virtual void OnUpdate() {
			
		}
		
		protected virtual void OnDelete() {
			// Runs while Version is already -1, so validators see IsEntityDeleted as true. A
			// ValidationFailure thrown here propagates out of the delete callback, which then
			// restores Version.
			Validate(); // Check for referential integrity
			
			if (DeletedMethod != null) {
				DeletedMethod(_session, this);
			}

			// Clearing StateMachine goes through its setter, which removes this event from the old
			// machine's event list. Clearing StereoType likewise removes it from the stereotype's
			// static events.
			StateMachine = null;

			StereoType = null;
		}
		
		/// <summary>
		/// <summary xml:lang="fi-FI">
		/// Dispatch validate invocation to specified method(s).
		/// </summary>
		/// 
		public virtual void Validate() {
			// Gathers every handler's message joined by Environment.NewLine and throws
			// ValidationFailure if any text results. With no handlers registered, nothing happens.
			if (ValidationMethod != null) {
				var result = string.Empty;
				foreach (var validationMethodHandler in ValidationMethod.GetInvocationList().Cast<System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string>>())
				{
					result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + validationMethodHandler(this, _session);
				}
			    
			    if (!string.IsNullOrEmpty(result))
					throw new NHibernate.Classic.ValidationFailure(result);
			}
		}

		#endregion

		#region Get/Set/Add/Remove methods

		public static void AddValidationMethod(System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string> validationMethod) {
			ValidationMethod = (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine StateMachine {
			get {
				// A lazy proxy is loaded if needed and unwrapped before the state machine is
				// returned.
				var proxy = _stateMachine as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null) {
					var li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized)
						li.Initialize();
					return (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)li.GetImplementation();
				}
				return _stateMachine;
			}
			set {
				// On a change, the old machine drops this event before the field moves, and then
				// the new machine adds it; assigning null only removes. For example, moving from
				// machine A to B calls A.InternalRemoveItemFromEvents(this), stores B, then calls
				// B.InternalAddItemToEvents(this).
				if (_stateMachine != value) {
					if (_stateMachine != null)
						_stateMachine.InternalRemoveItemFromEvents(this);
					_stateMachine = value;
					if (_stateMachine != null)
						_stateMachine.InternalAddItemToEvents(this);
				}
			}
		}
		
		#region Equals
		
		public override bool Equals(object obj) {
			var test = obj as Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType;
			// The cast to object avoids the overloaded == operator, which would call back into
			// Equals.
			if((object)test == null) {
				return false;
			}
			// Two unsaved instances are equal only when they are the same object. In every other
			// case, including one transient and one persisted instance, Id decides, so two
			// separate instances loaded with Id 7 are equal.
			if (IsEntityTransient && test.IsEntityTransient) {
				return ReferenceEquals(this, test); // Because of NH property caching problems when switching from transient to persisted.
			}
			return Id == test.Id;
		}

		public static bool operator ==(Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType item1, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType item2) {
			// Null-safe: null == null is true, null against an instance is false, and otherwise
			// Equals decides.
			if ((object) item1 != null)
				return item1.Equals(item2);
			return (object)item2 == null;
		}

		public static bool operator !=(Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType item1, Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType item2) {
			return !(item1 == item2);
		}
		
		public override int GetHashCode() {
			// Hashes the type name plus Id, so instances that are equal by Id share a hash.
			// Transient instances with the same Id also share a hash, while Equals still tells
			// them apart by reference.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType|" + Id.ToString()).GetHashCode();
		}

		#endregion
		
		public static void RemoveValidationMethod(System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string> validationMethod) {
			ValidationMethod = (System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion

		#region NH ILifecycle-implementation (protected due to naming collision with ITransitionType.OnUpdate):
		
		public virtual bool IsEntityTransient {
			get {
				// Version 0 means never saved, above 0 means persisted and below 0 means deleted,
				// so exactly one of the three properties is true.
				return Version == 0;
			}
		}
		public virtual bool IsEntityPersistent {
			get {
				return Version > 0;
			}
		}
		public virtual bool IsEntityDeleted {
			get {
				return Version < 0;
			}
		}

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id) {
			// Each callback first records the session it was given, so later calls such as Remove
			// and the handler invocations use the session that last touched this instance.
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnLoad();
		}
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s) {
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnSave();
			// NoVeto is the only value returned, so these callbacks can stop an operation only by
			// throwing.
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s) {
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s) {
			if (!ReferenceEquals(_session, s))
				_session = s;
			// The old version is kept so that a failing OnDelete can undo the deleted marking.
			long previousVersion = _version;
			_version = -1L; // Force IsEntityDeleted to be true before OnDelete is called.
			try {
				OnDelete();
			} catch {
				// Restores the version and rethrows the same exception, so after a failed delete
				// IsEntityDeleted reads as it did before.
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		void NHibernate.Classic.IValidatable.Validate() {
			// NHibernate's IValidatable entry point forwards to the virtual Validate.
			Validate();
		}
		#endregion
		
		#region Misc methods:
		
		public virtual void Remove() {
			// Transient and already-deleted instances are ignored. Only a persisted one is handed
			// to the session.
			if (IsEntityPersistent) {
				// Throws when no lifecycle callback has supplied a session yet.
				if (_session == null)
					throw new System.Exception("_session is null.");
				_session.Delete(this); // Will call OnDelete
			}
		}
		public virtual string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		protected internal virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine StateMachineWhereIAmDefaultEvent {
			get {
				var proxy = _stateMachineWhereIAmDefaultEvent as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null) {
					var li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized)
						li.Initialize();
					return (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)li.GetImplementation();
				}
				return _stateMachineWhereIAmDefaultEvent;
			}
			set {
				// Ignored on a deleted event. On a change, the old machine's default is cleared
				// first, and the new machine is then told via SetDefaultEventType(this) that this
				// event is its default.
				if (!IsEntityDeleted && _stateMachineWhereIAmDefaultEvent != value) {
					if (_stateMachineWhereIAmDefaultEvent != null)
						_stateMachineWhereIAmDefaultEvent.SetDefaultEventType(null);
					_stateMachineWhereIAmDefaultEvent = value;
					if (value != null)
						value.SetDefaultEventType(this);
				}
			}
		}
		
		protected internal virtual void SetStateMachineWhereIAmDefaultEvent(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine item) {
			// Field-only update used from the machine's side. Null clears the link without
			// notifying any machine.
			if (item == null) {
				_stateMachineWhereIAmDefaultEvent = null;
				return;
			}
			
			// Assigning the current machine again does nothing. A different machine replaces the
			// field before the old machine is examined.
			if (item != _stateMachineWhereIAmDefaultEvent) {
				var  oldStateMachineWhereIAmDefaultEvent = _stateMachineWhereIAmDefaultEvent;
				_stateMachineWhereIAmDefaultEvent = item;

				// Clear the default event type of the old StateMachineWhereIAmDefaultEvent if it still refers to us
				if (oldStateMachineWhereIAmDefaultEvent != null && !oldStateMachineWhereIAmDefaultEvent.IsEntityDeleted && this.Equals(oldStateMachineWhereIAmDefaultEvent.DefaultEventType))
					oldStateMachineWhereIAmDefaultEvent.SetDefaultEventType(null);
			}
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
			get {
				var proxy = _stereoType as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null) {
					var li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized)
						li.Initialize();
					return (Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType)li.GetImplementation();
				}
				return _stereoType;
			}
			set {
				// Keeps the stereotype's static event list in step: the old stereotype drops this
				// event before the new one adds it.
				if (_stereoType != value) {
					if (_stereoType != null)
						_stereoType.InternalRemoveItemFromStaticEvents(this);
					_stereoType = value;
					if (_stereoType != null)
						_stereoType.InternalAddItemToStaticEvents(this);
				}
			}
		}
		
		#endregion
		
		#region Expression methods
		/// <summary>
		/// Runs the static update handlers with the current session, which is still null if no
		/// lifecycle callback has run yet.
		/// </summary>
		public virtual void InvokeUpdatedMethods(string propertyName) {
			if (UpdatedMethod != null) {
				UpdatedMethod(_session, this, propertyName);
			}
		}
		#endregion
	}
}
