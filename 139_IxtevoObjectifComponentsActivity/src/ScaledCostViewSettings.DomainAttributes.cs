/*
 * Presents a generic domain element as a typed scaled-cost view settings entity. The wrapper holds
 * one element and forwards identity, state, name, stereotype and property-list calls to it, and
 * stores each typed setting as a named entry in the element's DomainElementProperties. Static
 * delegate slots, filled through the Add/Remove methods, are shared by every wrapper instance and
 * session; the overrides for validation, update, save, delete and lifecycle changes call them.
 * Each setting setter writes the value first, then fires EntityUpdated, then calls Touch on the
 * element. The owning ProjectUser is kept as the element's parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    [QueryAccessRestrictionAttribute(queryAccessRestrictionKind: QueryAccessRestrictionKind.NoAccess)]
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
    public class ScaledCostViewSettings : AbstractDomainEntityWrapper
    {
        #region  -----------------------  Instance management methods   ---------------------
        /// <summary>
        /// Session given to the constructor; it is passed as the first argument to every static
        /// handler this wrapper invokes.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Wrapped element that every forwarded member and stored setting reads or writes; only the
        /// constructors set it.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        public override bool IsEntityTransient
        {
            get { return this.Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty]
        public long Id
        {
            // A missing element yields 0 instead of an exception, and Version below does the same.
            get { return (this.Instance == null) ? 0L : this.Instance.Id; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return (this.Instance == null) ? 0L : this.Instance.Version; }
        }

        #endregion  -----------------   Instance management methods   ---------------------

        #region  -----------------------  Validation, EntityUpdated, Saved and Deleted   ---------------------
        //
        //  Validation
        //
        static Func<RiaSession, ScaledCostViewSettings, string> _validationMethod = null;
        /// <summary>
        /// Calls each handler in the combined delegate's invocation list, in the order it was
        /// added, and joins the messages. A newline is inserted only when the text gathered so far
        /// is non-empty. Handlers returning "A" then "B" give "A", a newline, then "B". Handlers
        /// returning "" then "B" give just "B". With no handlers registered the result is
        /// string.Empty.
        /// </summary>
        public override string Validate()
        {
            if (ScaledCostViewSettings.ValidationMethod != null)
            {
                string message =  string.Empty;
                // GetInvocationList is walked instead of invoking the delegate directly, because a
                // direct call of a multicast Func returns only the last handler's result.
                foreach (var item in ScaledCostViewSettings.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ScaledCostViewSettings, string>>())
                {
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + item(this.RiaSession, this);
                }
                return message; 
            }
            else
            {
                return string.Empty;
            }
        } //Method Validate()

        /// <summary>
        /// One slot per class, not per instance: a handler added here runs for every
        /// ScaledCostViewSettings in every session.
        /// </summary>
        public static Func<RiaSession, ScaledCostViewSettings, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange swaps the whole delegate reference in one step, so readers
                // see either the old list or the new one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }


        public static void AddValidationMethod(Func<RiaSession, ScaledCostViewSettings, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first handler added
            // becomes the whole list. Adding the same handler twice makes it run twice.
            ScaledCostViewSettings.ValidationMethod = (Func<RiaSession, ScaledCostViewSettings, string>)Delegate.Combine(ScaledCostViewSettings.ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, ScaledCostViewSettings, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
            // null, which Validate treats as "no handlers".
            ScaledCostViewSettings.ValidationMethod = (Func<RiaSession, ScaledCostViewSettings, string>)Delegate.Remove(ScaledCostViewSettings.ValidationMethod, validationMethod);
        }


        //
        //  EntityUpdated
        //
        public override void EntityUpdated(string propertyName)
        {
            // The null check is needed because the slot is null until a handler is added and again
            // after the last one is removed.
            if (ScaledCostViewSettings.UpdatedMethod != null)
            {
                // The setting setters below call this after the new value is written, so handlers
                // already see the updated property.
                ScaledCostViewSettings.UpdatedMethod(this.RiaSession, this, propertyName);
            }  
        }

        /// <summary>
        /// Backing field for the update handlers; like the other slots it is static and starts
        /// empty.
        /// </summary>
        static Action<RiaSession, ScaledCostViewSettings, string> _updatedMethod = null;
        public static Action<RiaSession, ScaledCostViewSettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, ScaledCostViewSettings, string> updatedMethod)
        {
            // Combining with null works the same way as for validation handlers: the first handler
            // added becomes the whole list.
            ScaledCostViewSettings.UpdatedMethod = (Action<RiaSession, ScaledCostViewSettings, string>)Delegate.Combine(ScaledCostViewSettings.UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ScaledCostViewSettings, string> updatedMethod)
        {
            ScaledCostViewSettings.UpdatedMethod = (Action<RiaSession, ScaledCostViewSettings, string>)Delegate.Remove(ScaledCostViewSettings.UpdatedMethod, updatedMethod);
        }


        //
        //  Entity saved
        //
        public override void EntitySaved()
        {
            // Unlike Validate, a multicast Action is invoked directly here, because no results
            // need collecting.
            if (ScaledCostViewSettings.SavedMethod != null)
            {
                ScaledCostViewSettings.SavedMethod(this.RiaSession, this);
            }
        }

        static Action<RiaSession, ScaledCostViewSettings> _savedMethod = null;
        public static Action<RiaSession, ScaledCostViewSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Handlers run in the order they were added each time EntitySaved is called on any
        /// instance.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ScaledCostViewSettings> savedMethod)
        {
            ScaledCostViewSettings.SavedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Combine(ScaledCostViewSettings.SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ScaledCostViewSettings> savedMethod)
        {
            ScaledCostViewSettings.SavedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Remove(ScaledCostViewSettings.SavedMethod, savedMethod);
        }


        //
        //  Entity deleted
        //
        public override void EntityDeleted()
        {
            if (ScaledCostViewSettings.DeletedMethod != null)
            {
                ScaledCostViewSettings.DeletedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Backing field for the delete handlers, shared by all instances.
        /// </summary>
        static Action<RiaSession, ScaledCostViewSettings> _deletedMethod = null;
        public static Action<RiaSession, ScaledCostViewSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Handlers run when EntityDeleted is called on any instance; it hands them this wrapper,
        /// not the bare element.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, ScaledCostViewSettings> deletedMethod)
        {
            ScaledCostViewSettings.DeletedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Combine(ScaledCostViewSettings.DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ScaledCostViewSettings> deletedMethod)
        {
            ScaledCostViewSettings.DeletedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Remove(ScaledCostViewSettings.DeletedMethod, deletedMethod);
        }


        //
        // Entity lifecycle updated
        //
        static Action<RiaSession, ScaledCostViewSettings> _entityLifecycleUpdatedMethod = null;
        /// <summary>
        /// Lifecycle handlers get only the session and the wrapper, with no property name, unlike
        /// the update handlers.
        /// </summary>
        public static Action<RiaSession, ScaledCostViewSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ScaledCostViewSettings> entityLifecycleUpdatedMethod)
        {
            ScaledCostViewSettings.EntityLifecycleUpdatedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Combine(ScaledCostViewSettings.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ScaledCostViewSettings> entityLifecycleUpdatedMethod)
        {
            ScaledCostViewSettings.EntityLifecycleUpdatedMethod = (Action<RiaSession, ScaledCostViewSettings>)Delegate.Remove(ScaledCostViewSettings.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            // Read once for the check and once for the call; a concurrent removal between the two
            // could leave it null.
            if (ScaledCostViewSettings.EntityLifecycleUpdatedMethod != null)
            {
                ScaledCostViewSettings.EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
        #endregion -------------  Validation, EntityUpdated, Saved and Deleted   ---------------------

        #region  -----------------------  Properties   ---------------------
        [DomainElementInstanceProperty]
        public string Name
        {
            // Name, StereoType and the property list below forward to the element without a null
            // check on Instance.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }
        

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }

        /// <summary>
        /// The wrapper stores nothing itself; adding and removing items is left entirely to the
        /// element.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion  ----------------   Properties   ---------------------

        #region  -----------------------  Constructors         ---------------------
        /// <summary>
        /// Creates a new element and records this wrapper's full type name on it as SubtypeName. A
        /// null session is rejected before anything is created.
        /// </summary>
        public ScaledCostViewSettings(RiaSession session)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ScaledCostViewSettings";
        }

        /// <summary>
        /// Wraps an existing element. It keeps whatever EntityService.UnproxyEntity returns for it,
        /// not the argument itself, and leaves SubtypeName unchanged. A null session or instance
        /// throws ArgumentNullException.
        /// </summary>
        public ScaledCostViewSettings(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        #endregion --------------------    Constructors         ---------------------

        #region  -----------------------  Relations           ---------------------

        #endregion -------------------    Relations           ---------------------

        #region  -----------------------  Relation methods     ---------------------

        #endregion -------------------    Relation methods     ---------------------

        #region  -----------------------  EntityAttributes     ---------------------

        #endregion -------------------    EntityAttributes     ---------------------

        #region  -----------------------  Domain attributes    ---------------------
        /// <summary>
        /// Stored as the "IntervalStartDate" entry's ValueAsDateTime.
        /// </summary>
        [DomainElementProperty]
        public DateTime? IntervalStartDate
        {
            get
            {
                DateTime? val = default(DateTime?);
                // Looks up the first entry with this exact name. When none exists, or it holds no
                // date, the getter returns null.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "IntervalStartDate");
                if (prop != null)
                {
                    if (prop.ValueAsDateTime.HasValue)
                    {
                        val = prop.ValueAsDateTime;
                    }
                }
	            return val;
            }
            set
            {
                // The setter looks up the entry by the same name the getter uses, so the two stay
                // paired.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "IntervalStartDate");
                if (prop == null)
                {
                    // With no entry yet, a new one is created and linked to the element through
                    // its DomainElement property. The value is written and the update and Touch
                    // run unconditionally, even when the value is null.
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "IntervalStartDate";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsDateTime = value;
                    this.EntityUpdated("IntervalStartDate");
                    this.Instance.Touch();
                    return;
                }

                // Lifted nullable comparison: null against a date counts as different, and two
                // nulls count as equal, so assigning null to a null entry does nothing.
                if (prop.ValueAsDateTime != value)
                {
                    prop.ValueAsDateTime = value;
                    this.EntityUpdated("IntervalStartDate");
                    this.Instance.Touch();
                }
            }
        } // IntervalStartDate


        /// <summary>
        /// Same storage scheme as IntervalStartDate, under the entry name "IntervalEndDate".
        /// </summary>
        [DomainElementProperty]
        public DateTime? IntervalEndDate
        {
            get
            {
                DateTime? val = default(DateTime?);
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "IntervalEndDate");
                if (prop != null)
                {
                    if (prop.ValueAsDateTime.HasValue)
                    {
                        val = prop.ValueAsDateTime;
                    }
                }
	            return val;
            }
            set
            {
                // Creating the entry and comparing values follow the same rules as the
                // IntervalStartDate setter.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "IntervalEndDate");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "IntervalEndDate";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsDateTime = value;
                    this.EntityUpdated("IntervalEndDate");
                    this.Instance.Touch();
                    return;
                }

                if (prop.ValueAsDateTime != value)
                {
                    prop.ValueAsDateTime = value;
                    this.EntityUpdated("IntervalEndDate");
                    this.Instance.Touch();
                }
            }
        } // IntervalEndDate


        /// <summary>
        /// Stored as the "TimeScaleUnit" entry's ValueAsLong. The getter returns 0 when the entry
        /// is missing or its value is null.
        /// </summary>
        [DomainElementProperty]
        public long TimeScaleUnit
        {
            get
            {
                long val = 0;
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "TimeScaleUnit");
                if (prop != null)
                {
                    if (prop.ValueAsLong.HasValue)
                    {
                        val = prop.ValueAsLong.Value;
                    }
                }
	            return val;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "TimeScaleUnit");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "TimeScaleUnit";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsLong = value;
                    this.EntityUpdated("TimeScaleUnit");
                    this.Instance.Touch();
                    return;
                }

                // ValueAsLong is nullable, so a stored null counts as different from 0. Assigning
                // 0 when the getter already reports 0 from a null entry still writes 0, fires
                // EntityUpdated and calls Touch.
                if (prop.ValueAsLong != value)
                {
                    prop.ValueAsLong = value;
                    this.EntityUpdated("TimeScaleUnit");
                    this.Instance.Touch();
                }
            }
        } // TimeScaleUnit


        /// <summary>
        /// Stored as the "ViewUuid" entry's ValueAsString. The getter never returns null: a missing
        /// entry or a null string both read as "".
        /// </summary>
        [DomainElementProperty]
        public string ViewUuid
        {
            get
            {
                string val = "";
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "ViewUuid");
                if (prop != null && prop.ValueAsString != null)
                {
                    val = prop.ValueAsString;
                }
	            return val;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementProperty p) => p.PropertyName == "ViewUuid");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "ViewUuid";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    this.EntityUpdated("ViewUuid");
                    this.Instance.Touch();
                    return;
                }

                // String != is an ordinal, case-sensitive comparison. Assigning "" to an entry
                // holding null counts as a change even though the getter already returned "".
                if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    this.EntityUpdated("ViewUuid");
                    this.Instance.Touch();
                }
            }
        } // ViewUuid

        #region -------------------------  Relation with ProjectUser --------------------------------------
        /// <summary>
        /// The owning user is the element's parent. It is read through
        /// GetParentAs&lt;ProjectUser&gt;, and the getter returns null when no element is wrapped.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual ProjectUser ProjectUser
        {
            get
	        {
                if (this.Instance == null)
                {
		            return null;
                }
                return this.Instance.GetParentAs<ProjectUser>();
	        }
            set
	        {
                if (this.Instance == null)
                {
                    return;
                }
                // Assigning null always clears the parent, even when it is already null.
                if (value == null)
                {
                    this.Instance.Parent = null;
                }
                else if ((this.Instance.Parent == null) || (!this.Instance.Parent.Equals(value)))
                {
                    // A non-null user is assigned only when the parent is unset or differs by
                    // Equals, so setting the current owner again changes nothing.
                    this.Instance.Parent = value;
                }
	        }
        }
        #endregion ----------------------  Relation with ProjectUser ------------------------------------

        #endregion ---------------------    Domain attributes    ------------------------

        #region  -----------------------  Domain methods       ------------------------
        /// <summary>
        /// Runs the update handlers just as EntityUpdated does; the null-conditional call skips
        /// them when none are registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            ScaledCostViewSettings.UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        #endregion ---------------------    Domain methods       ------------------------
    }
}
