/*
 * Presents a generic domain element as a Guideline. It forwards identity, name, stereotype,
 * properties and owner to the wrapped instance and exposes matching children as GuidelineChapter
 * wrappers. The lifecycle hooks are static multicast delegates shared by every Guideline. Other
 * code registers validators and update, save, delete and lifecycle handlers through the Add and
 * Remove methods, and the override methods invoke them with this wrapper and its session. A
 * Guideline is built either from an existing element or from a new element stamped with the
 * Guideline subtype name, the same kind of tag that Chapters filters on.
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
	/// Wraps a domain entity of type 'Guideline' (the live counterpart of GuidelineRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	public class Guideline : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The session that every hook call and every chapter wrapper receives.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainElement Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version both read 0 when there is no instance.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public Guideline(RiaSession session, IDomainElement instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance holds whatever EntityService.UnproxyEntity returns for the given element,
			// not necessarily the object the caller passed.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public Guideline(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainElement();
			// Stamps the subtype name that marks the element as a Guideline; Chapters matches
			// children by the same kind of string.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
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
		/// These fields are static, so a handler registered once applies to every Guideline
		/// instance in the process.
		/// </summary>
		private static Func<RiaSession, Guideline, string> _validationMethod;
		private static Action<RiaSession, Guideline, string> _updatedMethod;
		private static Action<RiaSession, Guideline> _savedMethod;
		private static Action<RiaSession, Guideline> _deletedMethod;
		private static Action<RiaSession, Guideline> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, Guideline, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The field is swapped with Interlocked.Exchange. Delegates are immutable, so Combine
			// and Remove build a new list, and a caller already holding the old list keeps running
			// it unchanged.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, Guideline, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, Guideline> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, Guideline> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, Guideline> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, Guideline, string> validationMethod)
		{
			// When the current value is null, Delegate.Combine returns the new delegate alone, and
			// adding the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, Guideline, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, Guideline, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching entry, and removing a delegate that was
			// never added leaves the list as it was. Removing the only entry sets the property to
			// null.
			ValidationMethod = (Func<RiaSession, Guideline, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, Guideline, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, Guideline, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, Guideline, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, Guideline, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, Guideline> savedMethod)
		{
			SavedMethod = (Action<RiaSession, Guideline>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, Guideline> savedMethod)
		{
			SavedMethod = (Action<RiaSession, Guideline>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, Guideline> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, Guideline>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, Guideline> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, Guideline>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Guideline> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, Guideline>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Guideline> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, Guideline>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called separately so that every message is kept; invoking the
			// multicast delegate directly would return only the last result.
			foreach (Func<RiaSession, Guideline, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A line break goes before a message only when something has already been
				// collected. Tracing validators that return "A", "" and "B": the result is "A",
				// then "A" plus a break, then that plus another break and "B", so a blank line
				// sits between A and B.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Every registered handler is called in registration order with the name of the
			// changed property.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Invokes the same handlers as EntityUpdated.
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

		[Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter")]
		public virtual IList<GuidelineChapter> Chapters
		{
			get
			{
				// A new list of new wrappers is built on every read. Changing the returned list
				// does not change the element, and two reads never return the same wrapper
				// objects.
				IList<GuidelineChapter> result = new List<GuidelineChapter>();
				if (Instance == null) return result;
				// Only children whose SubtypeName equals the chapter type name are included, and
				// all other domain elements are skipped.
				foreach (IDomainElement item in Instance.DomainElements.OfType<IDomainElement>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.GuidelineChapter"))
				{
					result.Add(new GuidelineChapter(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof (IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
		{
			get { return Instance == null ? null : Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>(); }
			set
			{
				// Both owner properties write the same Instance.Parent, so setting one replaces
				// the other. Setting either to null clears the parent, whatever kind of owner it
				// was.
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Assigns only when the parent actually differs, so an equal parent is left
				// untouched.
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[Subsets(typeof (IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Organization Organization
		{
			get { return Instance == null ? null : Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>(); }
			set
			{
				if (Instance == null) return;
				// Follows the same rules as the Project setter.
				if (value == null) { Instance.Parent = null; return; }
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}
	}
}
