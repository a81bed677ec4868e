/*
 * Presents a dependency entity as a requirements diagram reference, in which a package is the
 * client and a requirements diagram is the server. The wrapper keeps the unproxied
 * IDomainDependency and forwards state, Name, StereoType and AllProperties to it. Three links are
 * read and written on the entity: the owning package through Parent, the client package through
 * ClientElement, and the diagram through ServerElement. The diagram is wrapped only when its
 * SubtypeName names a requirements diagram. Class-wide handler chains supply the validation and
 * lifecycle callbacks, which the instance hooks invoke with this wrapper's session.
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

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'RequirementsDiagramReference' (the live counterpart of RequirementsDiagramReferenceRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class RequirementsDiagramReference : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Shared with the handlers and with the RequirementsDiagram wrapper that the server getter
		/// builds.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Returns 0 while no entity is held.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public RequirementsDiagramReference(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Keeps the entity returned by UnproxyEntity; the setters compare links against this
			// object.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public RequirementsDiagramReference(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// Getters across these wrappers match SubtypeName against full type names, so this
			// string decides which wrapper a dependency entity is read back as.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference";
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
		/// Static handler chains: one registration covers all instances in all sessions.
		/// </summary>
		private static Func<RiaSession, RequirementsDiagramReference, string> _validationMethod;
		private static Action<RiaSession, RequirementsDiagramReference, string> _updatedMethod;
		private static Action<RiaSession, RequirementsDiagramReference> _savedMethod;
		private static Action<RiaSession, RequirementsDiagramReference> _deletedMethod;
		private static Action<RiaSession, RequirementsDiagramReference> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, RequirementsDiagramReference, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Stores the rebuilt chain with one atomic reference swap.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramReference> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, RequirementsDiagramReference> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, RequirementsDiagramReference, string> validationMethod)
		{
			// Combine on a null chain returns only the new handler; the same handler added twice
			// is called twice.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, RequirementsDiagramReference, string> validationMethod)
		{
			// Remove drops the handler's last occurrence; an empty chain becomes null, and the
			// hooks then do nothing.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RequirementsDiagramReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementsDiagramReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, RequirementsDiagramReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementsDiagramReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramReference>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RequirementsDiagramReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementsDiagramReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			// Returns the empty string when no validator is registered.
			if (ValidationMethod == null) return result;
			// Each validator runs separately, so none of their strings is lost.
			foreach (Func<RiaSession, RequirementsDiagramReference, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A newline goes before a message only when earlier text exists: "p" and "q" give
				// "p", newline, "q".
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Handlers run in order of registration; an exception stops the remaining ones.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Uses the same handlers as EntityUpdated.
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
			// StereoType and AllProperties pass the entity's values through unchanged.
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage ParentPackage
		{
			// The owner is read as an IPackage. No subtype is checked, since the link is a plain
			// entity rather than a wrapper.
			get { return Instance == null ? null : Instance.GetParentAs<IPackage>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The IPackage is compared and stored as it is, without GetInstance, because it is
				// the entity itself; an equal parent is not rewritten.
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual IPackage ClientPackage
		{
			// The client end of the dependency, read as an IPackage.
			get { return Instance == null ? null : Instance.GetClientElementAs<IPackage>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// Null clears the client; an unchanged client is not reassigned.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value)) Instance.ClientElement = value;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual RequirementsDiagram RequirementsDiagram
		{
			get
			{
				// The server end is resolved as an IAbstractDiagram and wrapped only for the
				// requirements diagram subtype; any other server reads as null.
				IAbstractDiagram e = Instance == null ? null : Instance.GetServerElementAs<IAbstractDiagram>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" ? new RequirementsDiagram(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// Compares using the wrapper's entity and stores value.Instance, leaving the link
				// alone when it already points there.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.Instance;
			}
		}
	}
}
