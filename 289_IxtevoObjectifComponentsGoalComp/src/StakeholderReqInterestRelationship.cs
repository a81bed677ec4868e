/*
 * Gives typed access to a domain dependency whose SubtypeName marks it as a stakeholder's interest
 * in a requirement. The client end is the stakeholder, the server end is the target element or
 * requirement, and the owner is a stakeholder. Weight and Description are not fields of the
 * dependency but named entries in its DomainDependencyProperties, found by name on each read and
 * created on first write. Writing either one runs the update handlers and then touches the
 * instance. The diagram links that draw the relationship are gathered from its DiagramElements by
 * subtype name, and handler chains are static and shared by every instance.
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
	/// Wraps a domain entity of type 'StakeholderReqInterestRelationship' (the live counterpart of StakeholderReqInterestRelationshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class StakeholderReqInterestRelationship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// This session is passed to handlers and to the Stakeholder, link and requirement wrappers
		/// built by the getters.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version read as 0 when no instance is held.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public StakeholderReqInterestRelationship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance holds whatever UnproxyEntity returns for the dependency passed in.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public StakeholderReqInterestRelationship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			// A new dependency has no Weight or Description entries yet, so they read as 0 and as
			// an empty string until first written.
			Instance = new IDomainDependency();
			// This subtype name is what lets other wrappers recognise the dependency as this
			// relationship.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestRelationship";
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
		/// One static chain per event is shared by all relationships, so handlers must tell
		/// instances apart through the wrapper they receive.
		/// </summary>
		private static Func<RiaSession, StakeholderReqInterestRelationship, string> _validationMethod;
		private static Action<RiaSession, StakeholderReqInterestRelationship, string> _updatedMethod;
		private static Action<RiaSession, StakeholderReqInterestRelationship> _savedMethod;
		private static Action<RiaSession, StakeholderReqInterestRelationship> _deletedMethod;
		private static Action<RiaSession, StakeholderReqInterestRelationship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, StakeholderReqInterestRelationship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Each assignment replaces the chain reference as a whole.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestRelationship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestRelationship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestRelationship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, StakeholderReqInterestRelationship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, StakeholderReqInterestRelationship, string> validationMethod)
		{
			// The new handler is appended, and null counts as an empty chain.
			ValidationMethod = (Func<RiaSession, StakeholderReqInterestRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, StakeholderReqInterestRelationship, string> validationMethod)
		{
			// Removal yields null after the last handler goes, so later calls find no handlers.
			ValidationMethod = (Func<RiaSession, StakeholderReqInterestRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, StakeholderReqInterestRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StakeholderReqInterestRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StakeholderReqInterestRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StakeholderReqInterestRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, StakeholderReqInterestRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StakeholderReqInterestRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, StakeholderReqInterestRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StakeholderReqInterestRelationship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, StakeholderReqInterestRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StakeholderReqInterestRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StakeholderReqInterestRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StakeholderReqInterestRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StakeholderReqInterestRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StakeholderReqInterestRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StakeholderReqInterestRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StakeholderReqInterestRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator runs on its own so that every message is kept.
			foreach (Func<RiaSession, StakeholderReqInterestRelationship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A single validator returning "Weight missing" gives exactly that text. Two
				// validators returning "a" and "b" give "a", a newline, then "b".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// The Weight and Description setters call this with their property name, so update
			// handlers hear of those writes.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Save handlers receive this wrapper together with its session.
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		public override void EntityLifecycleUpdated()
		{
			// Lifecycle handlers run only when at least one has been registered.
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			// Unlike Weight and Description, Name writes straight to the instance without
			// notifying handlers or touching the instance.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[DomainElementProperty()]
		public long Weight
		{
			get
			{
                long result = 0;
                // The first property named "Weight" wins. A missing property or a null value both
                // read as 0, so 0 does not tell "unset" apart from an explicit zero.
                IDomainDependencyProperty? baseproperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Weight");

                if (baseproperty != null)
                {
                    if (baseproperty.ValueAsLong != null)
                    {
                        result = (long)baseproperty.ValueAsLong;
                    }
                }

                return result;
            }
			set
			{
				// The setter picks the first entry named "Weight", the same one the getter reads.
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Weight");
				if (property == null)
				{
					property = new IDomainDependencyProperty();
					property.PropertyName = "Weight";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsLong == value) return;
				// An existing entry already holding the value returned early above. Setting 5 over
				// 5 therefore raises nothing, while setting 7 over 5 writes and notifies.
				property.ValueAsLong = value;
				// Update handlers receive "Weight" before Touch is called on the instance.
				EntityUpdated("Weight");
				Instance.Touch();
			}
		}

		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink")]
		public virtual IList<StakeholderReqInterestLink> StakeholderReqInterestLinks
		{
			get
			{
				// A fresh list is built on every read, so adding to or removing from it changes no
				// entity. Without an instance the list is empty.
				IList<StakeholderReqInterestLink> result = new List<StakeholderReqInterestLink>();
				if (Instance == null) return result;
				// Only edges whose subtype name matches the link wrapper's are included. Other
				// diagram elements of this dependency are skipped.
				foreach (IAbstractDiagramEdge item in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink"))
				{
					result.Add(new StakeholderReqInterestLink(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder ParentStakeholder
		{
			get
			{
				// ParentStakeholder uses the Parent slot, while Stakeholder below uses
				// ClientElement. The two can point to different stakeholders.
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ? new Stakeholder(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
		public virtual Stakeholder Stakeholder
		{
			get
			{
				// The client element becomes a Stakeholder wrapper only when its subtype name
				// matches, and a new wrapper is built on each read.
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ? new Stakeholder(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// Null clears the client end. A stakeholder is written only when its instance
				// differs from the current client.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual IElement TargetElement
		{
			// Unlike Requirement, TargetElement returns the server element of any kind without
			// wrapping it. Both properties write the same ServerElement slot.
			get { return Instance == null ? null : Instance.GetServerElementAs<IElement>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// The value is already an IElement, so it is compared and assigned as is.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value)) Instance.ServerElement = value;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual IDomainEntityWrapper Requirement
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				// The server element is wrapped through EntityService by its requirement type
				// name, and only when its subtype matches. Otherwise the result is null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// If the value's instance is not an IElement, the as cast yields null and the
				// server end is cleared.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.GetInstance() as IElement;
			}
		}

		[DomainElementProperty]
        [LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
                string result = "";
                // A missing property or a null RTF value reads as an empty string, never null.
                IDomainDependencyProperty? baseproperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");

                if (baseproperty != null)
                {
                    if (baseproperty.ValueAsRtf != null)
                    {
                        result = baseproperty.ValueAsRtf;
                    }
                }

                return result;
            }
			set
			{
				// The setter updates the first "Description" entry, which is the one the getter
				// reads.
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					property = new IDomainDependencyProperty();
					property.PropertyName = "Description";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				// An existing entry with an equal string returned early above, so rewriting the
				// same text raises no update.
				property.ValueAsRtf = value;
				// Update handlers receive "Description" before the instance is touched.
				EntityUpdated("Description");
				Instance.Touch();
			}
		}
	}
}
