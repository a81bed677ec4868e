/*
 * Wraps a generic IDomainElement as a ReqIfExchangeReference and exposes its name, stereotype and
 * property list, plus two links. One is a single ReferencedElement slot, read as a Specification,
 * RelationGroup or Requirement depending on the target's SubtypeName string. The other is the
 * Parent slot, read as a ReqIfExchange. Lifecycle callbacks (validate, updated, saved, deleted,
 * lifecycle updated) dispatch to static multicast delegates that all instances share and that
 * callers register through the Add/Remove methods. Extension classes on IDomainDependency, Project
 * and DatabaseUser pick their related elements by SubtypeName and wrap each match with the
 * caller's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

#region Namespace ReqIfSupportEntityWrappers

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
	#region Entity ReqIfExchangeReference

	/// <summary>
	/// The wrapper keeps no entity data of its own beyond the session and the wrapped element;
	/// every entity property reads or writes through Instance.
	/// </summary>
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	public class ReqIfExchangeReference : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		#region Fields

		///<summary>
		/// The reference to the RiaSession that contains this wrapper instance.
		///</summary>
		protected RiaSession RiaSession { get; private set; }

		#endregion

		#region Properties

		/// <summary>
		/// read only property to access the wrapped instance
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

		/// <summary>
		/// Returns the wrapped element as object, which is how the Requirement setter reaches the
		/// element behind a wrapper it only knows through IDomainEntityWrapper.
		/// </summary>
		public override Object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// These state flags forward straight to Instance with no null guard, unlike Id and Version
		/// below.
		/// </summary>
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

		#endregion

		#region Property Id

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Yields 0 instead of throwing when no element is wrapped.
				return Instance != null ? Instance.Id : 0;
			}
		}

		#endregion

		#region Property Version

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				// Same null guard as Id: a missing Instance reads as version 0.
				return Instance != null ? Instance.Version : 0;
			}
		}

		#endregion

		#region Validation

		public override string Validate()
		{
			// With no validator registered the result is the empty string.
			if (ValidationMethod != null)
			{
				string messages = string.Empty;
				// Each delegate in the chain is called separately because invoking a multicast
				// Func directly returns only the last delegate's result. For example, validators
				// returning "A" then "B" give "A" + NewLine + "B".
				foreach (Func<RiaSession, ReqIfExchangeReference, string> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ReqIfExchangeReference, string>>())
				{
					// The separator is added only once the accumulated text is non-empty, so empty
					// results from earlier validators add no leading newline.
					messages += (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine) + validationDelegate(RiaSession, this);
				}
				return messages;
			}
			return string.Empty;
		}

		/// <summary>
		/// Static, so one validator chain serves every ReqIfExchangeReference in every session; the
		/// session is passed to each delegate so it can tell them apart.
		/// </summary>
		public static Func<RiaSession, ReqIfExchangeReference, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange stores the new delegate chain reference atomically.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		private static Func<RiaSession, ReqIfExchangeReference, string> _validationMethod = null;

		/// <summary>
		/// Delegate.Combine with a null chain returns just the new delegate, and otherwise appends
		/// it, so validators run in registration order; adding the same delegate twice makes it run
		/// twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ReqIfExchangeReference, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ReqIfExchangeReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ReqIfExchangeReference, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if
			// the delegate is absent; removing the only one leaves null, so Validate returns the
			// empty string again.
			ValidationMethod = (Func<RiaSession, ReqIfExchangeReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		#endregion

		#region Updated

		/// <summary>
		/// Runs every registered updated handler in registration order with the changed property
		/// name; if one throws, the rest of the chain is not called.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, ReqIfExchangeReference, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		private static Action<RiaSession, ReqIfExchangeReference, string> _updatedMethod = null;

		public static void AddUpdatedMethod(Action<RiaSession, ReqIfExchangeReference, string> updatedMethod)
		{
			// Same Combine/Remove rules as the validator chain: registration order, duplicates run
			// twice, and the chain is null when empty.
			UpdatedMethod = (Action<RiaSession, ReqIfExchangeReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ReqIfExchangeReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ReqIfExchangeReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion

		#region Saved

		/// <summary>
		/// Calls the static saved chain with this wrapper and its session; nothing happens when no
		/// handler is registered.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ReqIfExchangeReference> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		private static Action<RiaSession, ReqIfExchangeReference> _savedMethod = null;

		public static void AddSavedMethod(Action<RiaSession, ReqIfExchangeReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ReqIfExchangeReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ReqIfExchangeReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ReqIfExchangeReference>)Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion

		#region Deleted

		/// <summary>
		/// Calls the static deleted chain the same way the saved chain is called.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, ReqIfExchangeReference> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		private static Action<RiaSession, ReqIfExchangeReference> _deletedMethod = null;

		public static void AddDeletedMethod(Action<RiaSession, ReqIfExchangeReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ReqIfExchangeReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ReqIfExchangeReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ReqIfExchangeReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion

		#region Attribute Name (Name)

		/// <summary>
		/// Name has no null guard and goes straight to Instance.Name.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}
		}

		#endregion

		#region Attribute StereoType

		/// <summary>
		/// StereoType is stored on the wrapped element itself; the wrapper adds no checks.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get
			{
				return Instance.StereoType;
			}
			set
			{
				Instance.StereoType = value;
			}
		}

		#endregion

		#region Relation AllProperties

		/// <summary>
		/// The collection is read-only, so changes must go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to the wrapped element.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion

		#region Constructor

		///<summary>
		/// Create a new Instance
		///</summary>
		///<param name="session">the RiaSession to be used for creating the Instance</param>
		public ReqIfExchangeReference(RiaSession session)
		{
			// The session is required because every relation getter passes it on to the wrappers
			// it creates.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// A fresh IDomainElement is created here, so this constructor always produces a new
			// element rather than finding an existing one.
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			// Tags the new element with the full wrapper type name. The getters and extension
			// methods here select elements by exact string comparison on SubtypeName, so this text
			// must match what readers compare against.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference";
		}

		///<summary>
		/// Create a wrapper around an instance.
		///</summary>
		///<param name="session">the RiaSession to be used with the instance</param>
		///<param name="instance">the IDomainElement instance to wrap</param>
		public ReqIfExchangeReference(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			// Both arguments are checked before either field is assigned, so a failed call leaves
			// no half-built wrapper.
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			// The element is passed through EntityService.UnproxyEntity with the session before it
			// is stored. Its SubtypeName is not touched, so wrapping an existing element does not
			// retag it.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
		}

		#endregion

		#region Relation Specification


		/// <summary>
		/// Specification, RelationGroup and Requirement all share the single ReferencedElement
		/// slot, and the target's SubtypeName decides which getter returns it. After RelationGroup
		/// is set, for example, Specification reads null, and setting any one of them replaces the
		/// others.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
		public virtual Specification Specification
		{
			get
			{
				if (Instance == null) return null;
				var specificationInstance = Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				// A referenced element of any other subtype yields null instead of a wrapper of
				// the wrong kind.
				if (specificationInstance != null && specificationInstance.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")
				{
					// A new wrapper is built on every read, so two reads give distinct objects
					// around the same element.
					return new Specification(RiaSession, specificationInstance);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;

				// Assigning null clears the shared slot, which also empties the RelationGroup and
				// Requirement views.
				if (value == null)
				{
					Instance.ReferencedElement = null;
				}
				else
				{
					// Writes only when the target differs, so assigning the element already
					// referenced leaves ReferencedElement untouched.
					if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance))
					{
						Instance.ReferencedElement = value.Instance;
					}
				}
			}
		}

		#endregion
        #region Relation RelationGroup


        /// <summary>
        /// Same pattern as Specification, on the same ReferencedElement slot, but selected by the
        /// RelationGroup subtype name.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
        public virtual RelationGroup RelationGroup
        {
            get
            {
                if (Instance == null) return null;
                var relationGroupInstance = Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (relationGroupInstance != null && relationGroupInstance.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")
                {
                    return new RelationGroup(RiaSession, relationGroupInstance);
                }
                return null;
            }
            set
            {
                if (Instance == null) return;

                if (value == null)
                {
                    Instance.ReferencedElement = null;
                }
                else
                {
                    if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance))
                    {
                        Instance.ReferencedElement = value.Instance;
                    }
                }
            }
        }

        #endregion
        #region Relation Requirement


        /// <summary>
        /// Typed as IDomainEntityWrapper and resolved by name through
        /// EntityService.GetWrapperInstance, so the getter returns the requirement wrapper without
        /// naming its class in code.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual IDomainEntityWrapper Requirement
		{
			get
			{
				if (Instance == null) return null;
				var requirementInstance = Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				if (requirementInstance != null && requirementInstance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
				{
					return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", requirementInstance);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;

				if (value == null)
				{
					Instance.ReferencedElement = null;
				}
				else
				{
					// The target element is taken from value.GetInstance(), because the interface
					// type offers no typed Instance property.
					if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))
					{
						Instance.ReferencedElement = (value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement);
					}
				}
			}
		}

		#endregion

        #region Relation ReqIfExchange


        /// <summary>
        /// Uses Parent rather than ReferencedElement, so setting or clearing the exchange does not
        /// affect the three reference relations above.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
		public virtual ReqIfExchange ReqIfExchange
		{
			get
			{
				if (Instance == null) return null;
				// The parent is read as an IDomainElement and wrapped only if its SubtypeName is
				// the ReqIfExchange name; any other parent reads as null.
				var reqIfExchangeInstance = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				if (reqIfExchangeInstance != null && reqIfExchangeInstance.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")
				{
					return new ReqIfExchange(RiaSession, reqIfExchangeInstance);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;

				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					// As with the reference slot, Parent is reassigned only when it differs from
					// the new exchange's element.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// A fifth static chain, for lifecycle changes, with the same atomic store and
		/// Combine/Remove rules as the other callbacks.
		/// </summary>
		public static Action<RiaSession, ReqIfExchangeReference> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		private static Action<RiaSession, ReqIfExchangeReference> _entityLifecycleUpdatedMethod = null;

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfExchangeReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReqIfExchangeReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfExchangeReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReqIfExchangeReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Called without a property name, unlike EntityUpdated; each handler receives only the
		/// session and the wrapper.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		#endregion
		/// <summary>
		/// Fires the same UpdatedMethod chain as EntityUpdated; the null-conditional call does
		/// nothing when no handler is registered.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
    }

    #endregion
}

#endregion Namespace ReqIfSupportEntityWrappers

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
	#region Extended IDomainDependency

	/// <summary>
	/// Adds ReqIf-specific navigation to IDomainDependency without changing that entity type.
	/// </summary>
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
	public static class ReqIfSupportEntityWrappersDomainDependencyExt
	{
		[ExtensionMethodWrapperType(typeof(SpecRelationReference))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients")]
		public static IList<SpecRelationReference> GetIncomingSpecRelationReferences(this Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency iDomainDependency, RiaSession session)
		{
			IList<SpecRelationReference> returnValue = new List<SpecRelationReference>();

			// Keeps only clients that are IDomainDependency and carry the SpecRelationReference
			// subtype name, ignoring all others. The result is an empty list, never null, when
			// nothing matches.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency p in iDomainDependency.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference"))
			{
				// Each match gets a new wrapper bound to the session passed in, not one taken from
				// the dependency.
				returnValue.Add(new SpecRelationReference(session, p));
			}

			return returnValue;
		}
	}

	#endregion

	#region Extended Project

	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Project))]
	public static class ReqIfSupportEntityWrappersProjectExt
	{
		/// <summary>
		/// The mappings the project owns (ReqIfMapping.Project is their parent).
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ReqIfMapping))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
		public static IList<ReqIfMapping> GetReqIfMappings(this Ixtevo.Objectif.Components.EntityComponent.Entities.Project project, RiaSession session)
		{
			IList<ReqIfMapping> returnValue = new List<ReqIfMapping>();
			// Filters the project's DomainElements by the ReqIfMapping subtype name; the list
			// keeps their enumeration order and is built anew on every call.
			foreach (var item in project.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfMapping"))
			{
				returnValue.Add(new ReqIfMapping(session, item));
			}

			return returnValue;
		}
	}

	#endregion

	#region Extended DatabaseUser

	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser))]
	public static class ReqIfSupportEntityWrappersDatabaseUserExt
	{
		/// <summary>
		/// The export settings the user owns (ReqIfExportSettings.DatabaseUser is their parent).
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ReqIfExportSettings))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
		public static IList<ReqIfExportSettings> GetReqIfExportSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser, RiaSession session)
		{
			IList<ReqIfExportSettings> returnValue = new List<ReqIfExportSettings>();
			// Same filtering as GetReqIfMappings, applied to the user's DomainElements with the
			// export settings subtype name.
			foreach (var item in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExportSettings"))
			{
				returnValue.Add(new ReqIfExportSettings(session, item));
			}

			return returnValue;
		}

		/// <summary>
		/// The import settings the user owns (ReqIfImportSettings.DatabaseUser is their parent).
		/// </summary>
		[ExtensionMethodWrapperType(typeof(ReqIfImportSettings))]
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
		public static IList<ReqIfImportSettings> GetReqIfImportSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser, RiaSession session)
		{
			IList<ReqIfImportSettings> returnValue = new List<ReqIfImportSettings>();
			// Uses the same DomainElements source as the export settings and tells them apart only
			// by the subtype string.
			foreach (var item in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfImportSettings"))
			{
				returnValue.Add(new ReqIfImportSettings(session, item));
			}

			return returnValue;
		}
	}

	#endregion
}
