/*
 * Wraps an IDomainDependency whose subtype name marks it as a guideline reference item, linking a
 * guideline chapter on its client side to any element on its server side. Identity, state and name
 * come from the dependency itself; ParentChapter, Chapter and Element map its owner, client
 * element and server element, wrapping the first two as GuidelineChapter only when their subtype
 * name matches. Validation, update, save, delete and lifecycle hooks live in static multicast
 * delegates shared by all instances and are invoked with the session and this wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper
{
	/// <summary>
	/// Wraps a domain entity of type 'GuidelineReferenceItem' (the live counterpart of GuidelineReferenceItemRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class GuidelineReferenceItem : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every hook and to each GuidelineChapter wrapper built by the chapter
		/// properties.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// 0 when no instance is set; Version behaves the same.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GuidelineReferenceItem(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores the dependency returned by EntityService.UnproxyEntity, and all members below
			// read and write that object.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GuidelineReferenceItem(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// The full type name set here is the marker that identifies the dependency as a
			// reference item.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineReferenceItem";
		}

		/// <summary>
		/// Returns the wrapped dependency itself.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// State flags come straight from the dependency.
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
		/// Shared across all GuidelineReferenceItem instances and sessions; each hook receives the
		/// session of the wrapper that fired it.
		/// </summary>
		private static Func<RiaSession, GuidelineReferenceItem, string> _validationMethod;
		private static Action<RiaSession, GuidelineReferenceItem, string> _updatedMethod;
		private static Action<RiaSession, GuidelineReferenceItem> _savedMethod;
		private static Action<RiaSession, GuidelineReferenceItem> _deletedMethod;
		private static Action<RiaSession, GuidelineReferenceItem> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GuidelineReferenceItem, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The new chain is stored with Interlocked.Exchange, an atomic reference swap.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GuidelineReferenceItem, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GuidelineReferenceItem> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GuidelineReferenceItem> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GuidelineReferenceItem> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GuidelineReferenceItem, string> validationMethod)
		{
			// Combining into a null chain returns the added delegate itself; the same delegate
			// added twice is called twice.
			ValidationMethod = (Func<RiaSession, GuidelineReferenceItem, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GuidelineReferenceItem, string> validationMethod)
		{
			// Removes the last occurrence of the delegate; an absent delegate leaves the chain as
			// it was, and removing the final one leaves null.
			ValidationMethod = (Func<RiaSession, GuidelineReferenceItem, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GuidelineReferenceItem, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GuidelineReferenceItem, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GuidelineReferenceItem, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GuidelineReferenceItem, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GuidelineReferenceItem> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GuidelineReferenceItem>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GuidelineReferenceItem> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GuidelineReferenceItem>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GuidelineReferenceItem> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GuidelineReferenceItem>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GuidelineReferenceItem> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GuidelineReferenceItem>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GuidelineReferenceItem> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GuidelineReferenceItem>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GuidelineReferenceItem> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GuidelineReferenceItem>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// The invocation list is walked so every validator's message is kept; for example "x"
			// then "" gives "x" plus a line break, while "" then "x" gives just "x".
			foreach (Func<RiaSession, GuidelineReferenceItem, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs all update handlers in the order added; if one throws, later ones do not run.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Saved, deleted and lifecycle notifications do nothing when no hook is registered.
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
			// Name is read and written on the dependency without raising update hooks.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter")]
		public virtual GuidelineChapter ParentChapter
		{
			get
			{
				// ParentChapter follows the owner: a parent whose subtype name is GuidelineChapter
				// is wrapped in a new GuidelineChapter, anything else reads as null.
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter" ? new GuidelineChapter(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null clears the owner.
				if (value == null) { Instance.Parent = null; return; }
				// The parent is reassigned only if it differs from the chapter's instance.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter")]
		public virtual GuidelineChapter Chapter
		{
			get
			{
				// Chapter follows the client element instead of the owner, so it and ParentChapter
				// are set independently and may name different chapters.
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter" ? new GuidelineChapter(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// Same skip-if-equal rule as ParentChapter, applied to the client element.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		[Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement")]
		public virtual IElement Element
		{
			// The server element is returned as IElement with no subtype check, so any element
			// kind can be the target.
			get { return Instance == null ? null : Instance.GetServerElementAs<IElement>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// The value is compared and stored directly, since Element takes a plain IElement
				// rather than a wrapper.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value)) Instance.ServerElement = value;
			}
		}
	}
}
