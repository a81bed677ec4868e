/*
 * Presents a generic IDomainDependency whose SubtypeName marks it as a stakeholder correlation. It
 * exposes the dependency's owner, client and server elements as Stakeholder wrappers, and its
 * Content and Effect texts as RTF strings. The three relationship properties map to three separate
 * references on Instance (Parent, ClientElement and ServerElement), and each reads as a
 * Stakeholder only when the referenced element's SubtypeName matches. Content and Effect live in
 * named IDomainDependencyProperty records; their setters store the text, raise the shared static
 * UpdatedMethod chain and then call Instance.Touch. StakeholderCorrelationLink reaches this type
 * through its semantic element.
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

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// Wraps a domain entity of type 'StakeholderCorrelationRship' (the live counterpart of StakeholderCorrelationRshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class StakeholderCorrelationRship : AbstractDomainEntityWrapper
	{
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public StakeholderCorrelationRship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Every getter reads from what EntityService.UnproxyEntity returned here, not from the
			// argument.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public StakeholderCorrelationRship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// StakeholderCorrelationLink compares a semantic element's SubtypeName with this exact
			// string before wrapping it as this type. A new dependency is therefore recognised
			// only after this assignment.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship";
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
		/// These fields are static, so one handler registration affects every
		/// StakeholderCorrelationRship. Each field stays null until a handler is added.
		/// </summary>
		private static Func<RiaSession, StakeholderCorrelationRship, string> _validationMethod;
		private static Action<RiaSession, StakeholderCorrelationRship, string> _updatedMethod;
		private static Action<RiaSession, StakeholderCorrelationRship> _savedMethod;
		private static Action<RiaSession, StakeholderCorrelationRship> _deletedMethod;
		private static Action<RiaSession, StakeholderCorrelationRship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, StakeholderCorrelationRship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so handlers change only through the Add and Remove methods.
			// Those methods build a new immutable chain and swap it in with Interlocked.Exchange.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, StakeholderCorrelationRship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, StakeholderCorrelationRship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, StakeholderCorrelationRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, StakeholderCorrelationRship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, StakeholderCorrelationRship, string> validationMethod)
		{
			// Combine with a null chain returns the new handler alone. Removing the last handler
			// returns null, so the hooks see null again.
			ValidationMethod = (Func<RiaSession, StakeholderCorrelationRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, StakeholderCorrelationRship, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, StakeholderCorrelationRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, StakeholderCorrelationRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StakeholderCorrelationRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StakeholderCorrelationRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StakeholderCorrelationRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, StakeholderCorrelationRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StakeholderCorrelationRship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, StakeholderCorrelationRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StakeholderCorrelationRship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, StakeholderCorrelationRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StakeholderCorrelationRship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StakeholderCorrelationRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StakeholderCorrelationRship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StakeholderCorrelationRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StakeholderCorrelationRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StakeholderCorrelationRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StakeholderCorrelationRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Validators run in registration order, each called separately so every message is
			// kept. An empty string from the first validator is followed by the next message with
			// no line break, but an empty string after a message still adds one.
			foreach (Func<RiaSession, StakeholderCorrelationRship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// The Content and Effect setters reach this call when given a new value. Every update
			// handler therefore runs synchronously inside the property assignment, receiving the
			// property name.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Calls the same chain as EntityUpdated.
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

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder ParentCorrelationFromStakeholder
		{
			get
			{
				// The owner counts as a Stakeholder only if its SubtypeName matches. An owner of
				// any other subtype reads as null even though Parent is set.
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ? new Stakeholder(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Null clears the owner. Otherwise Parent is assigned only when it differs from
				// the stakeholder's instance.
				if (value == null) Instance.Parent = null;
				else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) Instance.Parent = value.Instance;
			}
		}

		/// <summary>
		/// Client and server are separate references. A dependency whose client is a Stakeholder
		/// but whose server is some other element gives a wrapper from CorrelationFromStakeholder
		/// and null from CorrelationToStakeholder.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder CorrelationFromStakeholder
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ? new Stakeholder(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				// Same assign-only-when-different rule as the owner, applied to ClientElement.
				if (value == null) Instance.ClientElement = null;
				else if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance)) Instance.ClientElement = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder CorrelationToStakeholder
		{
			get
			{
				// Reads ServerElement through GetServerElementAs and applies the same Stakeholder
				// subtype check.
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ? new Stakeholder(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) Instance.ServerElement = null;
				else if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance)) Instance.ServerElement = value.Instance;
			}
		}

		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[DomainElementProperty, LargeTextFormat("RTF")]
		public string Content
		{
			get
			{
                // A missing record and a null ValueAsRtf both read as the empty string, so this
                // getter never returns null.
                string value = "";
                // FirstOrDefault takes the first match, so if more than one property has this
                // name, the later ones are ignored.
                IDomainDependencyProperty domainPropertyDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Content");
                if (domainPropertyDomainDependencyProperty != null)
                {
                    if (domainPropertyDomainDependencyProperty.ValueAsRtf != null)
                    {
                        value = domainPropertyDomainDependencyProperty.ValueAsRtf;
                    }
                }
                return value;
            }
			set
			{
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Content");
				// The first write creates a record named Content and links it to this dependency
				// through DomainDependency. Later writes reuse the first record found by that
				// name.
				if (property == null)
				{
					property = new IDomainDependencyProperty();
					property.PropertyName = "Content";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				property.ValueAsRtf = value;
				// The text is stored before EntityUpdated, so handlers that read Content see the
				// new value. Touch runs after all handlers have returned.
				EntityUpdated("Content");
				Instance.Touch();
			}
		}

		[DomainElementProperty, LargeTextFormat("RTF")]
		public string Effect
		{
			get
			{
                string value = "";
                // Effect uses its own record, found by the name Effect, and reads as the empty
                // string when that record is absent, just like Content.
                IDomainDependencyProperty domainPropertyDomainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Effect");
                if (domainPropertyDomainDependencyProperty != null)
                {
                    if (domainPropertyDomainDependencyProperty.ValueAsRtf != null)
                    {
                        value = domainPropertyDomainDependencyProperty.ValueAsRtf;
                    }
                }
                return value;
            }
			set
			{
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Effect");
				// Same create-or-reuse rule as Content. A new record is linked through
				// DomainDependency, and an unchanged value returns before any handler or Touch
				// runs.
				if (property == null)
				{
					property = new IDomainDependencyProperty();
					property.PropertyName = "Effect";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				property.ValueAsRtf = value;
				// Raises the update chain with the name Effect, so a single handler can tell the
				// two texts apart by its propertyName argument.
				EntityUpdated("Effect");
				Instance.Touch();
			}
		}
	}
}
