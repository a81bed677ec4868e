/*
 * Typed wrapper for ScaledCostViewSettings records, each stored as a generic IDomainElement owned
 * by a ProjectUser and found through the ProjectUser extension method by its SubtypeName. It
 * carries no custom fields of its own: apart from identity, Name, StereoType and AllProperties, it
 * only exposes the owner link. Validation, update, save, delete and lifecycle handlers are static
 * delegate chains shared by every instance, replaced atomically on each Add or Remove.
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
	[DomainEntityWrapper(typeof (IDomainElement))]
	[RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
	[QueryAccessRestriction]
	public partial class ScaledCostViewSettings: AbstractDomainEntityWrapper
	{

        #region WrapperProperties
		protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The underlying element; all identity, state and ownership reads go through it.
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
			// Falls back to 0 when no element is present; Version below does the same.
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
        /// Collects messages from every registered validator, or returns an empty string when the
        /// chain is null.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var returnValue = string.Empty;
                // Iterating the invocation list is what makes each validator's return value
                // visible; a direct multicast call would keep only the last result.
                foreach (Func<RiaSession, ScaledCostViewSettings, string> o in ValidationMethod.GetInvocationList())
                {
                    // Messages are joined with NewLine only after some text has been collected, so
                    // an empty first result adds no leading line break.
                    returnValue += (string.IsNullOrEmpty(returnValue) ? "" : Environment.NewLine) + o(this.RiaSession, this);
                }
                return returnValue;
            }
            return string.Empty;
        }


		public static Func<RiaSession, ScaledCostViewSettings, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Atomic reference swap; the combined delegate is a new object, so callers iterating
			// the old chain are unaffected.
			private set { System.Threading.Interlocked.Exchange<Func<RiaSession, ScaledCostViewSettings, string>>(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, ScaledCostViewSettings, string> validationMethod)
		{
			// Combining with a null chain yields just the new handler.
			ValidationMethod = (Func<RiaSession, ScaledCostViewSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, ScaledCostViewSettings, string> validationMethod)
		{
			// Removing the last handler leaves the chain null, which the null checks in the
			// invoking methods rely on.
			ValidationMethod = (Func<RiaSession, ScaledCostViewSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

        #endregion

        #region Updated
        /// <summary>
        /// Forwards the changed property's name to every update handler; does nothing when none are
        /// registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
			if (UpdatedMethod != null)
			{
                UpdatedMethod(RiaSession, this, propertyName);
			}
        }

        public static Action<RiaSession, ScaledCostViewSettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ScaledCostViewSettings, string>>(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, ScaledCostViewSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ScaledCostViewSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ScaledCostViewSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ScaledCostViewSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region Saved
        /// <summary>
        /// Runs the save handlers with this instance's session; skipped when the chain is null.
        /// </summary>
        public override void EntitySaved()
        {
			if (SavedMethod != null)
			{
                SavedMethod(RiaSession, this);
			}
        }

        public static Action<RiaSession, ScaledCostViewSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ScaledCostViewSettings>>(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ScaledCostViewSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ScaledCostViewSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Deleted
        /// <summary>
        /// Runs the delete handlers with this instance's session; skipped when the chain is null.
        /// </summary>
        public override void EntityDeleted()
        {
			if (DeletedMethod != null)
			{
                DeletedMethod(RiaSession, this);
			}
        }

        public static Action<RiaSession, ScaledCostViewSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ScaledCostViewSettings>>(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, ScaledCostViewSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ScaledCostViewSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

		#region DomainElementProperties

		#region Inherited Properties (from Element)

		/// <summary>
		/// Direct pass-through to the element, with no update notification.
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
		/// Read-only; items are added or removed through the two methods below, which delegate to
		/// the element.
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
        /// Starts a new record on a fresh element; session must not be null.
        /// </summary>
        public ScaledCostViewSettings(RiaSession session)
        {
			if ( session == null)
			{
				throw new ArgumentNullException( "session");
			}
            RiaSession = session;

            Instance = new IDomainElement();
			// Must equal the string the ProjectUser extension method compares against, or the
			// record will not be found there.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ScaledCostViewSettings";
        }

        /// <summary>
        /// Wraps an element that already exists; throws ArgumentNullException for a null session or
        /// instance.
        /// </summary>
        public ScaledCostViewSettings(RiaSession session, IDomainElement instance)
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
            // Keeps the unproxied form of the entity as resolved through the session.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}


		#region DomainElementReferences
		/// <summary>
		/// Owner link stored as the element's parent; a null value clears it.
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
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
				// Skips the assignment when the parent already equals the new owner.
				if (Instance.Parent  == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
        }
		#endregion

		/// <summary>
		/// Lifecycle handler chain, changed only through the Add and Remove methods below.
		/// </summary>
		public static Action<RiaSession, ScaledCostViewSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ScaledCostViewSettings>>(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ScaledCostViewSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ScaledCostViewSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Notifies the lifecycle handlers of this instance; does nothing when none are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
			if ( EntityLifecycleUpdatedMethod != null)
			{
                EntityLifecycleUpdatedMethod(RiaSession, this);
			}
        }

        /// <summary>
        /// Runs the same update chain as EntityUpdated.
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
