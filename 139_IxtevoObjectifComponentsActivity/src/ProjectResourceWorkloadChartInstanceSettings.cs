/*
 * Exposes two kinds of settings records, ProjectResourceWorkloadChartInstanceSettings and
 * ScaledCostViewSettings, as typed wrappers over generic IDomainElement rows owned by a
 * ProjectUser. The extension methods pick out a user's DomainElements by their SubtypeName string
 * and wrap each match. ProjectResourceWorkloadChartInstanceSettings keeps its fields (ViewUuid and
 * two window doubles) as named IDomainElementProperty entries on the element instead of as
 * columns. Every setter that changes a value calls EntityUpdated and then Instance.Touch().
 * Validation, update, save, delete and lifecycle hooks are static delegate chains, so handlers
 * registered once apply to every instance of the type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	#region EntityWrapperExtension
	/// <summary>
	/// Adds query helpers to ProjectUser that return its owned domain elements as typed settings
	/// wrappers.
	/// </summary>
	[EntityWrapperExtension(typeof (ProjectUser))]
	public static class ActivityEntityWrappersProjectUserExt
	{

        /// <summary>
        /// Returns a new list with a fresh wrapper for each matching element on every call, or an
        /// empty list when the user owns no such element.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProjectResourceWorkloadChartInstanceSettings))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<ProjectResourceWorkloadChartInstanceSettings> GetProjectResourceWorkloadChartInstanceSettings( this ProjectUser projectUser, RiaSession session)
		{
			var returnValue = new List<ProjectResourceWorkloadChartInstanceSettings>();
			// Matching is exact, case-sensitive string equality with the SubtypeName that the
			// single-argument constructor stamps, so elements of any other subtype are skipped.
			foreach( var element in projectUser.DomainElements.Where( p=>p.SubtypeName=="Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings"))
			{
				// The two-argument constructor throws ArgumentNullException when session is null,
				// so a null session fails on the first match and not on an empty result.
				returnValue.Add( new ProjectResourceWorkloadChartInstanceSettings( session, element));
			}
			return returnValue;
		}

        /// <summary>
        /// Same selection as above, keyed on the ScaledCostViewSettings subtype string.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ScaledCostViewSettings))]
		[Subsets(typeof (IElement), "DomainElements")]
		public static IList<ScaledCostViewSettings> GetScaledCostViewSettings( this ProjectUser projectUser, RiaSession session)
		{
			var returnValue = new List<ScaledCostViewSettings>();
			foreach( var element in projectUser.DomainElements.Where( p=>p.SubtypeName=="Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ScaledCostViewSettings"))
			{
				returnValue.Add( new ScaledCostViewSettings( session, element));
			}
			return returnValue;
		}

	}
	#endregion
}

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
	/// <summary>
	/// Typed view of one IDomainElement: identity and state come from the element, custom fields
	/// live in its DomainElementProperties, and the owning ProjectUser is the element's parent.
	/// </summary>
	[DomainEntityWrapper(typeof (IDomainElement))]
	[RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
	[QueryAccessRestriction]
	public class ProjectResourceWorkloadChartInstanceSettings: AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static handler chains shared by all instances of this type; each is null until a handler
		/// is added and becomes null again when the last one is removed.
		/// </summary>
		private static Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> _validationMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> _updatedMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> _savedMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> _deletedMethod;
		private static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> _entityLifecycleUpdatedMethod;

        #region WrapperProperties
		protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped element that every property reads from and writes to; both constructors set
        /// it.
        /// </summary>
        public IDomainElement Instance { get; private set; }
		
		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}

        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 when there is no element instead of throwing; Version below follows the
			// same rule.
			get { return (Instance != null) ? Instance.Id:0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return (Instance != null) ? Instance.Version:0; }
		}
        #endregion

        #region Validation
        /// <summary>
        /// Runs each registered validator and joins their messages; returns an empty string when
        /// none are registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var returnValue = string.Empty;
                // Walks the invocation list because calling a multicast Func directly would return
                // only the last handler's result.
                foreach (Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> o in ValidationMethod.GetInvocationList())
                {
                    // A newline is put in only once some text has been collected: validators
                    // returning "A" then "B" give "A" + NewLine + "B", while "" then "B" gives
                    // just "B".
                    returnValue += (string.IsNullOrEmpty(returnValue) ? "" : Environment.NewLine) + o(this.RiaSession, this);
                }
                return returnValue;
            }
            return string.Empty;
        }


		/// <summary>
		/// The setter is private, so the chain changes only through AddValidationMethod and
		/// RemoveValidationMethod.
		/// </summary>
		public static Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange swaps the delegate reference atomically; since delegates are
			// immutable, each Add or Remove produces a new chain and never edits the old one.
			private set { System.Threading.Interlocked.Exchange<Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string>>(ref _validationMethod, value); }
		}

		/// <summary>
		/// Delegate.Combine treats a null chain as empty, so the first handler becomes the whole
		/// chain.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove takes out the last matching occurrence; removing a handler that is not
		/// registered leaves the chain unchanged.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

        #endregion

        #region Updated
        /// <summary>
        /// Called by the property setters after a value changes, passing the property's name to
        /// every update handler.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
			if (UpdatedMethod != null)
			{
                UpdatedMethod(RiaSession, this, propertyName);
			}
        }

        public static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string>>(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region Saved
        /// <summary>
        /// Fires the save handlers for this instance; does nothing when none are registered.
        /// </summary>
        public override void EntitySaved()
        {
			if (SavedMethod != null)
			{
                SavedMethod(RiaSession, this);
			}
        }

        public static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>>(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Deleted
        /// <summary>
        /// Fires the delete handlers for this instance; does nothing when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
			if (DeletedMethod != null)
			{
                DeletedMethod(RiaSession, this);
			}
        }

        public static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>>(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

		#region DomainElementProperties

		#region Inherited Properties (from Element)

		/// <summary>
		/// Passes straight through to the element and raises no update notification, unlike the
		/// property-backed fields below.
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

        [Subsets(typeof (IElement), "StereoType")]
		public IStereoType StereoType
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

		/// <summary>
		/// Read-only view; changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which call the element directly.
		/// </summary>
		[Subsets(typeof (IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}

		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion
		#endregion


        /// <summary>
        /// Creates a wrapper around a new, empty element for a record that does not exist yet.
        /// </summary>
        public ProjectResourceWorkloadChartInstanceSettings(RiaSession session)
        {
			if ( session == null)
			{
				throw new ArgumentNullException( "session");
			}
            RiaSession = session;

            Instance = new IDomainElement();
			// This exact string is what the ProjectUser extension method filters on, so it must
			// stay identical to that string.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings";
        }

        /// <summary>
        /// Wraps an existing element; both arguments are required.
        /// </summary>
        public ProjectResourceWorkloadChartInstanceSettings(RiaSession session, IDomainElement instance)
        {
			if ( session == null)
			{
				throw new ArgumentNullException( "session");
			}
			if ( instance == null)
			{
				throw new ArgumentNullException( "instance");
			}
			RiaSession = session;
            // Stores the unproxied entity returned by the session's EntityService, not necessarily
            // the object that was passed in.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		#region DomainElementProperties

		/// <summary>
		/// Stored as a string-valued domain property named "ViewUuid".
		/// </summary>
		[DomainElementProperty]
		[RemovableEntityIdentifierReference(typeof (IDomainElement),  typeof (ProjectResourceWorkloadChartInstance),  false, true)]
		public string ViewUuid
		{
			get
			{
				var returnValue = "";
				// Looks the property up by name; if several share the name, the first one wins.
				var domainProp = Instance.DomainElementProperties.FirstOrDefault( p=>p.PropertyName=="ViewUuid");
				// A missing property and a null value both read as "", so callers cannot tell them
				// apart.
				if (domainProp != null && domainProp.ValueAsString != null)
				{
					returnValue = domainProp.ValueAsString;
				}
				return returnValue;
			}
			set
			{
				var domainProp = Instance.DomainElementProperties.FirstOrDefault( p=>p.PropertyName=="ViewUuid");
				// First write: creates the property and ties it to this element through
				// DomainElement, then reports the change even when the value is null or empty.
				if (domainProp == null)
				{
					domainProp = new IDomainElementProperty();
					domainProp.PropertyName = "ViewUuid";
					domainProp.DomainElement = Instance;

					domainProp.ValueAsString = value;
                    // Handlers run after the new value is stored, so they read the updated value;
                    // Touch follows the notification.
                    EntityUpdated("ViewUuid");

					Instance.Touch();
					return;
				}
                // Ordinal string comparison: writing the current value again raises no
                // notification and no Touch.
                if (domainProp.ValueAsString != value)
				{
					domainProp.ValueAsString = value;
                    EntityUpdated("ViewUuid");

					Instance.Touch();
				}
            }
		}
 
		/// <summary>
		/// Double-valued domain property; a missing property or a null ValueAsDouble reads as 0.
		/// </summary>
		[DomainElementProperty]
		public double WindowPositionHorizontal
		{
			get
			{
				var returnValue = (double) 0;
				var domainProp = Instance.DomainElementProperties.FirstOrDefault( p=>p.PropertyName=="WindowPositionHorizontal");
				if (domainProp != null)
				{
					if (domainProp.ValueAsDouble != null)
					{
						returnValue = (double) domainProp.ValueAsDouble;
					}
				}
				return returnValue;
			}
			set
			{
				var domainProp = Instance.DomainElementProperties.FirstOrDefault( p=>p.PropertyName=="WindowPositionHorizontal");
				if (domainProp == null)
				{
					domainProp = new IDomainElementProperty();
					domainProp.PropertyName = "WindowPositionHorizontal";
					domainProp.DomainElement = Instance;

					domainProp.ValueAsDouble = value;
                    EntityUpdated("WindowPositionHorizontal");

					Instance.Touch();
					return;
				}
                // ValueAsDouble is nullable, so a stored null compares as different from any value
                // and the write always goes through.
                if (domainProp.ValueAsDouble != value)
				{
					domainProp.ValueAsDouble = value;
                    EntityUpdated("WindowPositionHorizontal");

					Instance.Touch();
				}
            }
		}
 
		/// <summary>
		/// Same storage and change-detection scheme as WindowPositionHorizontal.
		/// </summary>
		[DomainElementProperty]
		public double WindowScaleHorizontal
		{
			get
			{
				var returnValue = (double) 0;
				var domainProp = Instance.DomainElementProperties.FirstOrDefault( p=>p.PropertyName=="WindowScaleHorizontal");
				if (domainProp != null)
				{
					if (domainProp.ValueAsDouble != null)
					{
						returnValue = (double) domainProp.ValueAsDouble;
					}
				}
				return returnValue;
			}
			set
			{
				var domainProp = Instance.DomainElementProperties.FirstOrDefault( p=>p.PropertyName=="WindowScaleHorizontal");
				if (domainProp == null)
				{
					domainProp = new IDomainElementProperty();
					domainProp.PropertyName = "WindowScaleHorizontal";
					domainProp.DomainElement = Instance;

					domainProp.ValueAsDouble = value;
                    EntityUpdated("WindowScaleHorizontal");

					Instance.Touch();
					return;
				}
                if (domainProp.ValueAsDouble != value)
				{
					domainProp.ValueAsDouble = value;
                    EntityUpdated("WindowScaleHorizontal");

					Instance.Touch();
				}
            }
		}
 
		#endregion
		#region DomainElementReferences
		/// <summary>
		/// The owning user is the element's parent; the getter returns it through
		/// GetParentAs&lt;ProjectUser&gt;.
		/// </summary>
		[Subsets(typeof (IElement), "Owner")]
		public virtual ProjectUser ProjectUser
		{
			get
			{
                if (Instance == null)
                {
                    return null;
                }
				
					return Instance.GetParentAs<ProjectUser>();
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }
                // Passing null detaches the element from its owner.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
				// Assigns only when the parent differs by Equals, so setting the same owner again
				// does nothing.
				if (Instance.Parent  == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
        }
		#endregion

		/// <summary>
		/// Static chain fired by EntityLifecycleUpdated; it is managed in the same way as the other
		/// handler chains.
		/// </summary>
		public static Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>>(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectResourceWorkloadChartInstanceSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
			if ( EntityLifecycleUpdatedMethod != null)
			{
                EntityLifecycleUpdatedMethod(RiaSession, this);
			}
        }

        /// <summary>
        /// Invokes the same update chain as EntityUpdated, for callers that trigger the
        /// notification from outside a setter.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
	}
}
