/*
 * Wraps an IDomainElement whose subtype name marks it as a guideline link, forwarding identity,
 * state and name to that element and keeping the Url in a named domain element property.
 * Validation, update, save, delete and lifecycle hooks live in static multicast delegates shared
 * by every instance; the Add and Remove methods swap those chains, and the override methods invoke
 * them with the session and this wrapper. Chapter maps the element's parent to a GuidelineChapter
 * wrapper only when that parent's subtype name matches.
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
	/// Wraps a domain entity of type 'GuidelineLink' (the live counterpart of GuidelineLinkRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	public class GuidelineLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Kept for the hooks and for the chapter wrappers this class creates, so they share the
		/// caller's session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainElement Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reads 0 instead of throwing when no instance is set; Version follows the same rule.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public GuidelineLink(RiaSession session, IDomainElement instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance holds the result of EntityService.UnproxyEntity for the argument, and every
			// member below reads and writes through it.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public GuidelineLink(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			// A new element starts with only its subtype name set here.
			Instance = new IDomainElement();
			// This exact string is the link's type marker; code that recognises wrapped elements
			// compares subtype names to such full names, as Chapter does for chapters.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineLink";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			// The three state flags are read from the wrapped instance each time, with no cached
			// copy.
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
		/// Static, so a hook registered once runs for every GuidelineLink in the process, whatever
		/// session it holds; the session is passed to the hook instead.
		/// </summary>
		private static Func<RiaSession, GuidelineLink, string> _validationMethod;
		private static Action<RiaSession, GuidelineLink, string> _updatedMethod;
		private static Action<RiaSession, GuidelineLink> _savedMethod;
		private static Action<RiaSession, GuidelineLink> _deletedMethod;
		private static Action<RiaSession, GuidelineLink> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, GuidelineLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes each new delegate chain atomically, so readers get
			// either the old chain or the new one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, GuidelineLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, GuidelineLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, GuidelineLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, GuidelineLink> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, GuidelineLink, string> validationMethod)
		{
			// Delegate.Combine with a null chain returns the new delegate, so the first
			// registration needs no special case; registering the same delegate twice makes it run
			// twice.
			ValidationMethod = (Func<RiaSession, GuidelineLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, GuidelineLink, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence, returns the chain unchanged if
			// there is none, and yields null once the chain is empty.
			ValidationMethod = (Func<RiaSession, GuidelineLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, GuidelineLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GuidelineLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, GuidelineLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, GuidelineLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, GuidelineLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GuidelineLink>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, GuidelineLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, GuidelineLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, GuidelineLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GuidelineLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, GuidelineLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, GuidelineLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GuidelineLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GuidelineLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GuidelineLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GuidelineLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called on its own, because invoking the multicast Func directly
			// would return only the last message. Messages "A" then "B" give "A", a line break,
			// "B"; if the first returns an empty string, the second gets no leading break.
			foreach (Func<RiaSession, GuidelineLink, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// A multicast call runs every handler in registration order, and an exception from one
			// stops those after it.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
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
			// Name goes straight to the instance without raising update hooks, unlike Url.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof (IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof (IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[DomainElementProperty]
		public string Url
		{
			get
			{
                var result = "";
                // A missing Url property or a null value gives "", so callers get an empty string
                // rather than null for an unset address.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Url");
                if (property != null)
                    if (property.ValueAsString != null) 
                        result = property.ValueAsString;

                return result;
            }
			set
			{
				// An existing property with an equal value returns early, so hooks do not run and
				// the instance is not touched; without one, a property is built with its name and
				// owning element.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Url");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "Url";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsString == value) return;
				property.ValueAsString = value;
				// Hooks run after the value is stored, so they read the new Url; Touch runs after
				// them.
				EntityUpdated("Url");
				Instance.Touch();
			}
		}

		[Subsets(typeof (IElement), "Owner", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter")]
		public virtual GuidelineChapter Chapter
		{
			get
			{
				// Only a parent whose subtype name is exactly GuidelineChapter is wrapped; any
				// other parent or none gives null, and each read builds a new wrapper.
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter" ? new GuidelineChapter(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null detaches the link from any parent.
				if (value == null) { Instance.Parent = null; return; }
				// The write is skipped when the parent already equals the chapter's instance.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}
	}
}
