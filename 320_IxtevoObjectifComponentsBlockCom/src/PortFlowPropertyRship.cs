/*
 * Presents an IDomainDependency as a typed link that ties a Port, held as the client element, to a
 * FlowProperty, held as the server element; ParentPort reads its parent as a Port. A wrapper is
 * built around a loaded, unproxied entity or around a new dependency stamped with this class's
 * full name. Validation and the save, delete and update events go to static delegate chains that
 * are registered through the Add and Remove methods and shared by all instances. Each navigation
 * property wraps the linked entity only when its SubtypeName matches the expected full name
 * exactly.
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

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'PortFlowPropertyRship' (the live counterpart of PortFlowPropertyRshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class PortFlowPropertyRship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed unchanged to every handler and to the Port and FlowProperty wrappers that the
		/// getters create; both constructors refuse a null session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The entity is a dependency rather than a diagram node. It carries Parent, ClientElement
		/// and ServerElement links, and the properties below map these to typed wrappers.
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reads 0 when Instance is null instead of throwing.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public PortFlowPropertyRship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores what UnproxyEntity returns, so the wrapper holds the unproxied entity rather
			// than the argument itself.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public PortFlowPropertyRship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// Other wrappers identify this relationship by comparing SubtypeName with this exact
			// string, so the two must stay in step.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship";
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
		/// These hook chains are static: registering a handler on this class affects every
		/// PortFlowPropertyRship instance in every session, and an unset chain is null.
		/// </summary>
		private static Func<RiaSession, PortFlowPropertyRship, string> _validationMethod;
		private static Action<RiaSession, PortFlowPropertyRship, string> _updatedMethod;
		private static Action<RiaSession, PortFlowPropertyRship> _savedMethod;
		private static Action<RiaSession, PortFlowPropertyRship> _deletedMethod;
		private static Action<RiaSession, PortFlowPropertyRship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, PortFlowPropertyRship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange swaps in a complete new chain in one atomic write. Delegates
			// are immutable, so a chain that is being invoked is never altered underneath.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, PortFlowPropertyRship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, PortFlowPropertyRship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, PortFlowPropertyRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, PortFlowPropertyRship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, PortFlowPropertyRship, string> validationMethod)
		{
			// Combine with a null chain returns just the new handler; with an existing chain it
			// appends, so the order of registration is the order of execution.
			ValidationMethod = (Func<RiaSession, PortFlowPropertyRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, PortFlowPropertyRship, string> validationMethod)
		{
			// Remove takes out only the last occurrence of the handler, so a handler registered
			// twice still runs once afterwards.
			ValidationMethod = (Func<RiaSession, PortFlowPropertyRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, PortFlowPropertyRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PortFlowPropertyRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, PortFlowPropertyRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PortFlowPropertyRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, PortFlowPropertyRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PortFlowPropertyRship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, PortFlowPropertyRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PortFlowPropertyRship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, PortFlowPropertyRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PortFlowPropertyRship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, PortFlowPropertyRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PortFlowPropertyRship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PortFlowPropertyRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PortFlowPropertyRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PortFlowPropertyRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, PortFlowPropertyRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Calling each validator on its own collects all the messages. Example: three
			// validators returning "a", "b" and "c" yield "a", a line break, "b", a line break,
			// "c"; if the first returns an empty string, the second message starts the result with
			// no leading break.
			foreach (Func<RiaSession, PortFlowPropertyRship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Passes the property name to every handler in order; an exception from one handler
			// skips the remaining handlers and propagates to the caller.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// The saved and deleted hooks receive only the session and this wrapper, with no
			// property name.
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

		public virtual BlockEntityWrappers.Port ParentPort
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				// Reads Parent, which is a different link from the one Port reads, so ParentPort
				// and Port can name different ports; an element of another subtype reads as null.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port" ? new BlockEntityWrappers.Port(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Only Parent is written; ClientElement and ServerElement stay as they are.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		public virtual Port Port
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				// Port is taken from ClientElement, and a new Port wrapper is made on each read,
				// so two reads give different wrapper objects.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port" ? new Port(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// Setting null removes the client element; otherwise the client element is
				// replaced only when it differs from the value's instance.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		public virtual FlowProperty FlowProperty
		{
			get
			{
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				// FlowProperty is taken from ServerElement and is wrapped only for the exact
				// FlowProperty subtype name.
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty" ? new FlowProperty(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// Follows the same write rule as Port, applied to ServerElement.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.Instance;
			}
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			// Name and StereoType pass straight to the entity, without the null check that Id and
			// Version have and without running the updated handlers.
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
	}
}
