/*
 * Defines three persisted model entities on framework base types: a relationship whose owner and
 * client slots hold User and whose server slot holds Profile, a UseCaseStory element with an RTF
 * note, and a relationship from a UseCaseStory to a UseCaseFlow. Each class keeps four static
 * multicast delegate lists for validation, save, delete and update hooks, which outside code fills
 * through the Add and Remove methods, so a hook applies to every instance of that class. The
 * overridden lifecycle methods, Validate and InvokeUpdatedMethods call these lists around the base
 * behaviour. Typed navigation properties map the generic owner, client and server slots onto
 * concrete types, reloading and unproxying lazy NHibernate proxies when a session is attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using NHibernate.Linq;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Relationship entity whose owner and client slots are read as User and whose server slot is
	/// read as Profile.
	/// </summary>
	[SemanticEntityName("UserProfileRshp")]
	[GuaranteedAcceessKind(AccessKind.Read)]
	public class UserProfileRshp : IDependsRelationship
	{
		/// <summary>
		/// Static hook fields shared by every UserProfileRshp instance; each is null while nothing
		/// is registered, otherwise a multicast delegate built by the Add and Remove methods below.
		/// </summary>
		private static Func<UserProfileRshp, ISession, string> _validationMethod;
		private static Action<ISession, UserProfileRshp> _deletedMethod;
		private static Action<ISession, UserProfileRshp, string> _updatedMethod;
		private static Action<ISession, UserProfileRshp> _savedMethod;

		/// <summary>
		/// Access last generated validation method.
		/// </summary>
		public static Func<UserProfileRshp, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter swaps in a whole new delegate with one exchange; delegates are
			// immutable, so Combine and Remove always return a new instance rather than changing
			// the stored one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds a validation method.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void AddValidationMethod(Func<UserProfileRshp, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the added delegate alone; adding
			// the same method twice makes it run twice, and registration order is invocation
			// order.
			ValidationMethod = (Func<UserProfileRshp, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a validation method.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void RemoveValidationMethod(Func<UserProfileRshp, ISession, string> validationMethod)
		{
			// Delegate.Remove takes off the last matching occurrence and returns null once the
			// list is empty, which the null checks in the lifecycle methods depend on; removing a
			// method never added leaves the list unchanged.
			ValidationMethod = (Func<UserProfileRshp, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Access last generated Deleted method.
		/// </summary>
		public static Action<ISession, UserProfileRshp> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds a Deleted method.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void AddDeletedMethod(Action<ISession, UserProfileRshp> deletedMethod)
		{
			DeletedMethod = (Action<ISession, UserProfileRshp>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes a Deleted method.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void RemoveDeletedMethod(Action<ISession, UserProfileRshp> deletedMethod)
		{
			DeletedMethod = (Action<ISession, UserProfileRshp>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Access last generated Updated method.
		/// </summary>
		public static Action<ISession, UserProfileRshp, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Adds a Updated method.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void AddUpdatedMethod(Action<ISession, UserProfileRshp, string> updatedMethod)
		{
			// Updated hooks also receive the name of the changed property, supplied by
			// InvokeUpdatedMethods.
			UpdatedMethod = (Action<ISession, UserProfileRshp, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a Updated method.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void RemoveUpdatedMethod(Action<ISession, UserProfileRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, UserProfileRshp, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Access last generated Saved method.
		/// </summary>
		public static Action<ISession, UserProfileRshp> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds a saved method.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void AddSavedMethod(Action<ISession, UserProfileRshp> savedMethod)
		{
			SavedMethod = (Action<ISession, UserProfileRshp>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a saved method.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void RemoveSavedMethod(Action<ISession, UserProfileRshp> savedMethod)
		{
			SavedMethod = (Action<ISession, UserProfileRshp>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// OnLoad and OnUpdate only defer to the base; no hook list runs here, and property-level
		/// update hooks run from InvokeUpdatedMethods instead.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// Base save logic runs first and the saved hooks after it; an exception thrown by a
			// hook propagates out of OnSave.
			base.OnSave();
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted hooks run before base.OnDelete, the reverse of the save order, so they act
			// on the entity before the base delete logic does.
			if (DeletedMethod != null)
				DeletedMethod(_session, this);

			base.OnDelete();
		}

		public override void Validate()
		{
			// Base checks run first and may throw before any registered validator is called.
			base.Validate();
			if (ValidationMethod != null)
			{
				var errorMessages = string.Empty;
				// Each validator is invoked on its own through GetInvocationList because calling a
				// multicast Func directly returns only the last validator's string and discards
				// the others.
				foreach (var validate in ValidationMethod.GetInvocationList().Cast<Func<UserProfileRshp, ISession, string>>())
				{
					// A separator is added only once text exists: validators returning "", "Name
					// missing" and "Too long" build "Name missing" and then "Name missing" +
					// NewLine + "Too long". A null or empty result at the start adds nothing, but
					// one after a non-empty result still appends a line break.
					errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + validate(this, _session);
				}
				// Any collected text aborts with one ValidationFailure carrying all messages; if
				// every validator returns null or empty, validation passes.
				if (!string.IsNullOrEmpty(errorMessages))
					throw new ValidationFailure(errorMessages);
			}
		}

		/// <summary>
		/// Typed view of the generic owner slot; the getter yields null when there is no owner or
		/// the owner is not a User.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual User ParentUser
		{
			get
			{
				IElement element = InternalGetOwner();
				// A lazy NHibernate proxy may not be castable to the concrete type, so with a
				// session attached the element is reloaded by Id and unproxied before the as-cast;
				// without a session the proxy itself is cast.
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					element = _session.Get<User>(element.Id);
					// Get returns null when no row has that Id, and the property then yields null.
					if (element != null)
						element = (User)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as User;
			}
			set
			{
				// Assigns only when the value differs, so setting the current owner again does not
				// write Owner; passing null clears an owner that is set.
				if (this.Owner == null || !this.Owner.Equals(value))
				{
					this.Owner = value;
				}
			}
		}

		/// <summary>
		/// Same proxy resolution as ParentUser, applied to the client slot.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual User User
		{
			get
			{
				IElement element = InternalGetClientElement();
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					element = _session.Get<User>(element.Id);
					if (element != null)
						element = (User)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as User;
			}
			set
			{
				if (this.ClientElement == null || !this.ClientElement.Equals(value))
				{
					this.ClientElement = value;
				}
			}
		}

		/// <summary>
		/// Server slot read as Profile; a server element of any other type reads as null.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual Profile TargetProfile
		{
			get
			{
				IElement element = InternalGetServerElement();
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					element = _session.Get<Profile>(element.Id);
					if (element != null)
						element = (Profile)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as Profile;
			}
			set
			{
				// Skips the write when ServerElement already equals the new value.
				if (this.ServerElement == null || !this.ServerElement.Equals(value))
				{
					this.ServerElement = value;
				}
			}
		}
		
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Class-level updated hooks run before the base notification for the same property
			// name.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
	
	}

	/// <summary>
	/// Element that owns UseCaseFlowRshp children, is owned by an IUseCase and stores an RTF note
	/// together with a plain-text copy derived from it.
	/// </summary>
	[SemanticEntityName("UseCaseStory")]
	public class UseCaseStory : IElement
	{
		/// <summary>
		/// Same static hook pattern as UserProfileRshp, but these lists are typed to UseCaseStory,
		/// so hooks registered here fire only for UseCaseStory instances.
		/// </summary>
		private static Func<UseCaseStory, ISession, string> _validationMethod;
		private static Action<ISession, UseCaseStory> _deletedMethod;
		private static Action<ISession, UseCaseStory, string> _updatedMethod;
		private static Action<ISession, UseCaseStory> _savedMethod;

		/// <summary>
		/// Access last generated validation method.
		/// </summary>
		public static Func<UseCaseStory, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds a validation method.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void AddValidationMethod(Func<UseCaseStory, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<UseCaseStory, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a validation method.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void RemoveValidationMethod(Func<UseCaseStory, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<UseCaseStory, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Access last generated Deleted method.
		/// </summary>
		public static Action<ISession, UseCaseStory> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds a Deleted method.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void AddDeletedMethod(Action<ISession, UseCaseStory> deletedMethod)
		{
			DeletedMethod = (Action<ISession, UseCaseStory>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes a Deleted method.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void RemoveDeletedMethod(Action<ISession, UseCaseStory> deletedMethod)
		{
			DeletedMethod = (Action<ISession, UseCaseStory>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Access last generated Updated method.
		/// </summary>
		public static Action<ISession, UseCaseStory, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Adds a Updated method.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void AddUpdatedMethod(Action<ISession, UseCaseStory, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, UseCaseStory, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a Updated method.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void RemoveUpdatedMethod(Action<ISession, UseCaseStory, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, UseCaseStory, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Access last generated Saved method.
		/// </summary>
		public static Action<ISession, UseCaseStory> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds a saved method.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void AddSavedMethod(Action<ISession, UseCaseStory> savedMethod)
		{
			SavedMethod = (Action<ISession, UseCaseStory>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a saved method.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void RemoveSavedMethod(Action<ISession, UseCaseStory> savedMethod)
		{
			SavedMethod = (Action<ISession, UseCaseStory>)Delegate.Remove(SavedMethod, savedMethod);
		}

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// Saved hooks run after the base save, as in the other two classes.
			base.OnSave();
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted hooks run before base.OnDelete, matching the other two classes.
			if (DeletedMethod != null)
				DeletedMethod(_session, this);

			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				var errorMessages = string.Empty;
				foreach (var validate in ValidationMethod.GetInvocationList().Cast<Func<UseCaseStory, ISession, string>>())
				{
					// Messages are joined by the same rule as in UserProfileRshp.Validate: a line
					// break is inserted only after text already exists.
					errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + validate(this, _session);
				}
				if (!string.IsNullOrEmpty(errorMessages))
					throw new ValidationFailure(errorMessages);
			}
		}

		/// <summary>
		/// Builds a fresh list on every read: owned elements that are UseCaseFlowRshp are kept in
		/// enumeration order and all others are skipped; a null OwnedElements gives an empty
		/// collection, not null.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<UseCaseFlowRshp> ChildUseCaseFlowRshps
		{
			get
			{
				IList<UseCaseFlowRshp> list = new List<UseCaseFlowRshp>();
				if (OwnedElements != null)
				{
					foreach (var child in OwnedElements)
					{
						var childAs = child as UseCaseFlowRshp;
						if (childAs != null)
							list.Add(childAs);
					}
				}
				// The wrapper holds a new local list, so later changes to OwnedElements do not
				// appear in a collection already returned.
				return new ReadOnlyCollection<UseCaseFlowRshp>(list);
			}
				
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IUseCase UseCase
		{
			get
			{
				IElement element = InternalGetOwner();
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// The owner is loaded through the IUseCase interface, so any owner
					// implementing it is returned once unproxied.
					element = _session.Get<IUseCase>(element.Id);
					if (element != null)
						element = (IUseCase)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as IUseCase;
			}
			set
			{
				// Writes Owner only when it differs from the new value; setting null clears an
				// owner that is set.
				if (this.Owner == null || !this.Owner.Equals(value))
				{
					this.Owner = value;
				}
			}
		}

		/// <summary>
		/// Same type filter and snapshot as ChildUseCaseFlowRshps, applied to Servers instead of
		/// OwnedElements.
		/// </summary>
		[Subsets(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<UseCaseFlowRshp> UseCaseFlowRshps
		{
			get
			{
				IList<UseCaseFlowRshp> list = new List<UseCaseFlowRshp>();
				if (Servers != null)
				{
					foreach (var child in Servers)
					{
						var childAs = child as UseCaseFlowRshp;
						if (childAs != null)
							list.Add(childAs);
					}
				}
				return new ReadOnlyCollection<UseCaseFlowRshp>(list);
			}
				
		}
		/// <summary>
		/// Backing field for the RTF text; it changes only through the Note setter.
		/// </summary>
		private string _note;
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get { return _note; }
			set
			{
				_note = value;
				// Update hooks fire after _note is set but before NoteAsPlainText is recomputed,
				// so a hook reading NoteAsPlainText during the "Note" notification sees the old
				// plain text.
				InvokeUpdatedMethods("Note");
				// The plain-text copy is recomputed from the new value on every assignment,
				// keeping the two properties in step.
				NoteAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
				
			}
		}
		
		private string _noteAsPlainText;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string NoteAsPlainText
		{
			get { return _noteAsPlainText; }
			// The protected setter means outside code cannot set the plain text directly; it
			// follows from Note.
			protected set { _noteAsPlainText = value; }
			
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Hooks run before the base notification, as in the relationship classes.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
	
	}

	/// <summary>
	/// Relationship owned by a UseCaseStory, with a UseCaseStory as client element and a
	/// UseCaseFlow as server element.
	/// </summary>
	[SemanticEntityName("UseCaseFlowRshp")]
	public class UseCaseFlowRshp : IDependsRelationship
	{
		/// <summary>
		/// Hook lists typed to UseCaseFlowRshp; they are separate from the lists of the other two
		/// classes.
		/// </summary>
		private static Func<UseCaseFlowRshp, ISession, string> _validationMethod;
		private static Action<ISession, UseCaseFlowRshp> _deletedMethod;
		private static Action<ISession, UseCaseFlowRshp, string> _updatedMethod;
		private static Action<ISession, UseCaseFlowRshp> _savedMethod;

		/// <summary>
		/// Access last generated validation method.
		/// </summary>
		public static Func<UseCaseFlowRshp, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds a validation method.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void AddValidationMethod(Func<UseCaseFlowRshp, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<UseCaseFlowRshp, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a validation method.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void RemoveValidationMethod(Func<UseCaseFlowRshp, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<UseCaseFlowRshp, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Access last generated Deleted method.
		/// </summary>
		public static Action<ISession, UseCaseFlowRshp> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds a Deleted method.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void AddDeletedMethod(Action<ISession, UseCaseFlowRshp> deletedMethod)
		{
			DeletedMethod = (Action<ISession, UseCaseFlowRshp>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes a Deleted method.
		/// </summary>
		/// <param name="deletedMethod"></param>
		public static void RemoveDeletedMethod(Action<ISession, UseCaseFlowRshp> deletedMethod)
		{
			DeletedMethod = (Action<ISession, UseCaseFlowRshp>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Access last generated Updated method.
		/// </summary>
		public static Action<ISession, UseCaseFlowRshp, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Adds a Updated method.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void AddUpdatedMethod(Action<ISession, UseCaseFlowRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, UseCaseFlowRshp, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a Updated method.
		/// </summary>
		/// <param name="updatedMethod"></param>
		public static void RemoveUpdatedMethod(Action<ISession, UseCaseFlowRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, UseCaseFlowRshp, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Access last generated Saved method.
		/// </summary>
		public static Action<ISession, UseCaseFlowRshp> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds a saved method.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void AddSavedMethod(Action<ISession, UseCaseFlowRshp> savedMethod)
		{
			SavedMethod = (Action<ISession, UseCaseFlowRshp>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a saved method.
		/// </summary>
		/// <param name="savedMethod"></param>
		public static void RemoveSavedMethod(Action<ISession, UseCaseFlowRshp> savedMethod)
		{
			SavedMethod = (Action<ISession, UseCaseFlowRshp>)Delegate.Remove(SavedMethod, savedMethod);
		}

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// Base save first, then any registered saved hooks.
			base.OnSave();
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Deleted hooks run before the base delete step.
			if (DeletedMethod != null)
				DeletedMethod(_session, this);

			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				var errorMessages = string.Empty;
				foreach (var validate in ValidationMethod.GetInvocationList().Cast<Func<UseCaseFlowRshp, ISession, string>>())
				{
					// Non-empty validator results are joined with line breaks and thrown together
					// in one ValidationFailure below.
					errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + validate(this, _session);
				}
				if (!string.IsNullOrEmpty(errorMessages))
					throw new ValidationFailure(errorMessages);
			}
		}

		/// <summary>
		/// Owner read as UseCaseStory; an owner of another type reads as null.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual UseCaseStory ParentUseCaseStory
		{
			get
			{
				IElement element = InternalGetOwner();
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// With a session attached, a proxied owner is reloaded by Id and unproxied so
					// the as-cast sees the concrete object.
					element = _session.Get<UseCaseStory>(element.Id);
					if (element != null)
						element = (UseCaseStory)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as UseCaseStory;
			}
			set
			{
				if (this.Owner == null || !this.Owner.Equals(value))
				{
					this.Owner = value;
				}
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual UseCaseStory UseCaseStory
		{
			get
			{
				// Client slot read as UseCaseStory, resolved the same way as the owner.
				IElement element = InternalGetClientElement();
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					element = _session.Get<UseCaseStory>(element.Id);
					if (element != null)
						element = (UseCaseStory)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as UseCaseStory;
			}
			set
			{
				if (this.ClientElement == null || !this.ClientElement.Equals(value))
				{
					this.ClientElement = value;
				}
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual UseCaseFlow UseCaseFlow
		{
			get
			{
				// Server slot read as UseCaseFlow; a missing row or another type yields null.
				IElement element = InternalGetServerElement();
				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					element = _session.Get<UseCaseFlow>(element.Id);
					if (element != null)
						element = (UseCaseFlow)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
				}
				return element as UseCaseFlow;
			}
			set
			{
				// Skips the write when ServerElement already equals the new value; null clears a
				// set server.
				if (this.ServerElement == null || !this.ServerElement.Equals(value))
				{
					this.ServerElement = value;
				}
			}
		}
		
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Class hooks get the session, the entity and the property name before the base
			// notification runs.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
	
	}

}
