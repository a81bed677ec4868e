/*
 * Presents a domain dependency as a typed relationship owned by a StandardPort, with a
 * StandardPort as its client element and a BlockInterface as its server element. Reads and writes
 * pass through to the wrapped IDomainDependency. As in the link wrapper, lifecycle handlers live
 * in static delegate chains shared by all instances; they are registered through the Add/Remove
 * methods and run by the overrides with the instance's session. Navigation getters wrap a related
 * entity only when its SubtypeName matches the expected wrapper's full name. Description is kept
 * as a named RTF entry in the dependency's property list, and that entry is created on the first
 * write.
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
	/// Wraps a domain entity of type 'StandardPortUsesRelationship' (the live counterpart of StandardPortUsesRelationshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class StandardPortUsesRelationship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session passed to the handlers and to each wrapper the navigation getters create.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// 0 when no dependency is wrapped; Version below does the same.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public StandardPortUsesRelationship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Keeps the unproxied form returned by EntityService, which is not necessarily the
			// passed reference.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public StandardPortUsesRelationship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// This tag is the exact string that StandardPortUsesLink's relationship getter checks,
			// so a dependency created here is recognised there as its semantic element. Changing
			// the string breaks that match.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship";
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
		/// One chain per kind, static across all instances, and null until the first handler is
		/// added.
		/// </summary>
		private static Func<RiaSession, StandardPortUsesRelationship, string> _validationMethod;
		private static Action<RiaSession, StandardPortUsesRelationship, string> _updatedMethod;
		private static Action<RiaSession, StandardPortUsesRelationship> _savedMethod;
		private static Action<RiaSession, StandardPortUsesRelationship> _deletedMethod;
		private static Action<RiaSession, StandardPortUsesRelationship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, StandardPortUsesRelationship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter swaps the whole delegate reference. Since delegates are
			// immutable, code already holding the previous chain keeps running that chain.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesRelationship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesRelationship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesRelationship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, StandardPortUsesRelationship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, StandardPortUsesRelationship, string> validationMethod)
		{
			// Combining with a null chain yields the new handler alone. Duplicates are kept, and
			// each runs once per registration.
			ValidationMethod = (Func<RiaSession, StandardPortUsesRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, StandardPortUsesRelationship, string> validationMethod)
		{
			// Remove takes out the last matching occurrence and returns null once nothing is left,
			// which the invoke sites read as no handlers.
			ValidationMethod = (Func<RiaSession, StandardPortUsesRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, StandardPortUsesRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StandardPortUsesRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StandardPortUsesRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StandardPortUsesRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, StandardPortUsesRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StandardPortUsesRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, StandardPortUsesRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StandardPortUsesRelationship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, StandardPortUsesRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StandardPortUsesRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StandardPortUsesRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StandardPortUsesRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortUsesRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPortUsesRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortUsesRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPortUsesRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Walks the invocation list so that every validator's string is kept; calling the Func
			// chain directly would return only the last one.
			foreach (Func<RiaSession, StandardPortUsesRelationship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// Example: messages "x" then "y" give "x" + NewLine + "y". An empty first message
				// leaves result empty, so the next one is appended without a separator.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs every updated handler in order with the changed property's name; the
			// Description setter calls this. InvokeUpdatedMethods does the same.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			// Each lifecycle override runs its chain only when a handler exists. A handler that
			// throws stops the remaining handlers in that chain.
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
			// Plain pass-through to the dependency's Name; no handlers are notified from here.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets( typeof( IElement ), "StereoType" )]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			// Reads and writes the dependency's own stereotype directly, without any notification.
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets( typeof( IElement ), "AllProperties" )]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			// Exposed exactly as the dependency supplies it; this wrapper offers no way to change
			// the collection.
			get { return Instance.AllProperties; }
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets( typeof( IElement ), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort" )]
		public virtual StandardPort ParentStandardPort
		{
			get
			{
				// The parent is read as an IDomainElement and wrapped only when its SubtypeName
				// names StandardPort; any other owner yields null. A new wrapper is made on every
				// read.
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort" ? new StandardPort(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Null detaches the owner. Otherwise Parent is reassigned only when it differs
				// from the port's instance.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets( typeof( IDependsRelationship ), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort" )]
		public virtual StandardPort StandardPort
		{
			get
			{
				// The client end is matched against StandardPort in the same way as the owner.
				// ParentStandardPort and StandardPort are separate slots on the dependency, so
				// they can refer to different ports.
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort" ? new StandardPort(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets( typeof( IDependsRelationship ), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface" )]
		public virtual BlockInterface BlockInterface
		{
			get
			{
				// The server end is wrapped only when its SubtypeName names BlockInterface.
				// Setting it follows the same rule: null clears it, and it is replaced only when
				// different.
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface" ? new BlockInterface(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.Instance;
			}
		}

		[DomainElementPropertyAttribute]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{ string ds = ""; var p = Instance.DomainDependencyProperties.FirstOrDefault( dp => dp.PropertyName == "Description"); if ( p != null && p.ValueAsRtf != null ) { ds = p.ValueAsRtf; }; return ds; }
			set
			{
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				// The first write creates the entry and ties it to this dependency through its
				// DomainDependency reference.
				if (property == null)
				{
					property = new IDomainDependencyProperty();
					property.PropertyName = "Description";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				property.ValueAsRtf = value;
				// Update handlers run with "Description" before Instance.Touch() is called, and
				// they see the new text already set on the entry.
				EntityUpdated("Description");
				Instance.Touch();
			}
		}
	}
}
