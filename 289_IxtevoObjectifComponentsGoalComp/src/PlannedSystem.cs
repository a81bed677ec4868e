/*
 * Gives a typed view of a generic IDomainElement whose SubtypeName marks it as a PlannedSystem.
 * Every property reads or writes the wrapped Instance, and the collection getters pick related
 * elements out of Instance.DiagramElements and Instance.Clients by exact SubtypeName, wrapping
 * each one in its own wrapper type. Five static delegate chains hold the handlers that the Add and
 * Remove methods register, and every PlannedSystem in the process shares them. The override hooks,
 * such as Validate, EntityUpdated and EntitySaved, call those chains with this wrapper's session.
 * Setters that store text in named property records call EntityUpdated and then Instance.Touch, so
 * update handlers run inside the assignment.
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
	/// Wraps a domain entity of type 'PlannedSystem' (the live counterpart of PlannedSystemRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	public class PlannedSystem : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every registered handler and to each wrapper this class creates, so related
		/// wrappers share the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainElement Instance { get; private set; }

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

		public PlannedSystem(RiaSession session, IDomainElement instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores whatever EntityService.UnproxyEntity returns for the given instance rather
			// than the argument itself, and every member below works on that object.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public PlannedSystem(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainElement();
			// SubtypeName is the only thing that marks this generic element as a PlannedSystem,
			// and the getters in these wrappers identify subtypes by exact comparison of that
			// string.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem";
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
		/// These fields are static, so a handler registered once applies to every PlannedSystem
		/// instance. Each field holds a multicast delegate, or null while nothing is registered.
		/// </summary>
		private static Func<RiaSession, PlannedSystem, string> _validationMethod;
		private static Action<RiaSession, PlannedSystem, string> _updatedMethod;
		private static Action<RiaSession, PlannedSystem> _savedMethod;
		private static Action<RiaSession, PlannedSystem> _deletedMethod;
		private static Action<RiaSession, PlannedSystem> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, PlannedSystem, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new chain as a single reference swap. Delegates
			// are immutable, so a caller that already read the old chain keeps invoking the old
			// one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, PlannedSystem, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, PlannedSystem> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, PlannedSystem> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, PlannedSystem> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, PlannedSystem, string> validationMethod)
		{
			// Delegate.Combine appends to the end of the chain and returns the argument alone when
			// the chain is null. Adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, PlannedSystem, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, PlannedSystem, string> validationMethod)
		{
			// Delegate.Remove drops only the last matching occurrence and leaves the chain
			// unchanged when the handler is absent. Removing the last handler yields null, which
			// the hooks' null checks rely on.
			ValidationMethod = (Func<RiaSession, PlannedSystem, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, PlannedSystem, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PlannedSystem, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PlannedSystem, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PlannedSystem, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, PlannedSystem> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PlannedSystem>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PlannedSystem> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PlannedSystem>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, PlannedSystem> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PlannedSystem>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PlannedSystem> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PlannedSystem>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PlannedSystem> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PlannedSystem>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PlannedSystem> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PlannedSystem>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Invoking a multicast Func would return only the last validator's string, so each
			// validator is called separately through GetInvocationList, in registration order.
			foreach (Func<RiaSession, PlannedSystem, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// The separator depends on the text gathered so far. Messages "A" then "B" give
				// "A", a newline, then "B". An empty first message adds nothing, so "B" follows
				// with no separator, while an empty message after "A" still appends a newline.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs every update handler with the property name. If one handler throws, the later
			// handlers do not run and the exception reaches the caller, for example a property
			// setter.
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
		public System.String Name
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
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof (IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode")]
		public virtual IList<PlannedSystemNode> PlannedSystemNodes
		{
			get
			{
				IList<PlannedSystemNode> result = new List<PlannedSystemNode>();
				if (Instance == null) return result;
				// Builds a new list on every read, keeping only IAbstractDiagramNode items whose
				// SubtypeName equals the PlannedSystemNode name and wrapping each anew. Changing
				// the returned list leaves the entity as it was, and two reads give different
				// wrapper objects.
				foreach (IAbstractDiagramNode item in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"))
				{
					result.Add(new PlannedSystemNode(RiaSession, item));
				}
				return result;
			}
		}

		/// <summary>
		/// Parent and ParentAsPattern both read and write the same Instance.Parent, so assigning
		/// one replaces what the other returns.
		/// </summary>
		[Subsets(typeof (IElement), "Owner")]
		public virtual IPackage Parent
		{
			get { return Instance == null ? null : Instance.GetParentAs<IPackage>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Assigns only when the owner differs, so setting the current parent again leaves
				// Instance.Parent untouched. Null clears it.
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[Subsets(typeof (IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get { return Instance == null ? null : Instance.GetParentAs<Pattern>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[DomainElementProperty, LargeTextFormat("RTF")]
		public System.String Description
		{
			get
			{
				// The description lives in a named property record, not a field of the element. A
				// missing record or a null ValueAsRtf reads as the empty string.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				return property != null && property.ValueAsRtf != null ? property.ValueAsRtf : "";
			}
			set
			{
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// The first write creates a record and links it through its DomainElement
				// reference. A later write of the text already stored returns early, so no update
				// handler runs and Touch is not called.
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "Description";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				// The value is stored before EntityUpdated, so handlers that read Description see
				// the new text. Touch runs after the handlers return.
				property.ValueAsRtf = value;
				EntityUpdated("Description");
				Instance.Touch();
			}
		}

		[Subsets(typeof (IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship")]
		public virtual IList<ContextElementRelationship> ContextRelationships
		{
			get
			{
				IList<ContextElementRelationship> result = new List<ContextElementRelationship>();
				if (Instance == null) return result;
				// Scans Instance.Clients for IDomainDependency items tagged as
				// ContextElementRelationship. RuleApplications scans the same collection for a
				// different subtype, so a dependency appears in at most one of the two lists.
				foreach (IDomainDependency item in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"))
				{
					result.Add(new ContextElementRelationship(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof (IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication")]
		public virtual IList<ContextRuleApplication> RuleApplications
		{
			get
			{
				IList<ContextRuleApplication> result = new List<ContextRuleApplication>();
				if (Instance == null) return result;
				// Same scan as ContextRelationships, with the ContextRuleApplication subtype. An
				// empty list, never null, comes back when nothing matches or Instance is null.
				foreach (IDomainDependency item in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
				{
					result.Add(new ContextRuleApplication(RiaSession, item));
				}
				return result;
			}
		}
	}
}
