/*
 * Presents a generic domain element as a Kanban board, forwarding name, stereotype, properties,
 * referenced activity and owning package to the element it holds. The board's column groups live
 * in a separate named property row of that element, which StateGroups finds by name, creates on
 * the first write and updates only when the text changes. Any real change to StateGroups runs the
 * static update handlers with "StateGroups" and then touches the element. Validation and the
 * saved, deleted and lifecycle notifications use static multicast delegates shared by every
 * KanbanBoard wrapper, each called with the wrapper's session and the wrapper.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Wraps a domain element of type 'KanbanBoard' (the live counterpart of KanbanBoardRevision): a
    /// board owned by a package that shows the requirements of the activity it references, its
    /// column groups kept as XML in StateGroups.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    public class KanbanBoard : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static delegates shared by every KanbanBoard wrapper; a null field means no handler of
        /// that kind is registered.
        /// </summary>
        private static Func<RiaSession, KanbanBoard, string> _validationMethod;
        private static Action<RiaSession, KanbanBoard, string> _updatedMethod;
        private static Action<RiaSession, KanbanBoard> _savedMethod;
        private static Action<RiaSession, KanbanBoard> _deletedMethod;
        private static Action<RiaSession, KanbanBoard> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Kept from construction and handed to every validator and handler together with the
        /// wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The element behind every property, StateGroups included; it is assigned only in the
        /// constructors.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// These flags read Instance with no null check, whereas Id and Version fall back to a
        /// default.
        /// </summary>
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

        [DomainElementInstancePropertyAttribute()]
        public long Id
        {
            // Returns 0 rather than throwing when Instance is null; Version below does the same.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }

        /// <summary>
        /// Builds a board around a new element; a null session throws ArgumentNullException.
        /// </summary>
        public KanbanBoard(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IDomainElement();
            // The subtype name is what the package and activity lookups and KanbanBoardRevision
            // match on.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard";
        }

        /// <summary>
        /// Both arguments must be non-null; the element kept is whatever
        /// EntityService.UnproxyEntity returns for the one given.
        /// </summary>
        public KanbanBoard(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Runs every registered validator in registration order; their messages are joined with a
        /// line break between them. With none registered the result is an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Each validator is invoked on its own, since calling the multicast Func directly
                // would return only the last result.
                foreach (Func<RiaSession, KanbanBoard, string> validationMethod in ValidationMethod.GetInvocationList())
                    errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                return errors;
            }
            return string.Empty;
        }

        public static Func<RiaSession, KanbanBoard, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The private setter swaps the delegate with one atomic exchange; the Add and Remove
            // methods are its only writers.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, KanbanBoard, string> validationMethod)
        {
            // Appends to the end of the invocation list; a duplicate registration runs twice, and
            // adding null changes nothing.
            ValidationMethod = (Func<RiaSession, KanbanBoard, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, KanbanBoard, string> validationMethod)
        {
            // Drops the last matching registration; an unknown delegate is ignored, and removing
            // the last one leaves null.
            ValidationMethod = (Func<RiaSession, KanbanBoard, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public override void EntityUpdated(string propertyName)
        {
            // Called by the StateGroups setter as well as from outside; handlers run in order, and
            // an exception from one stops the rest.
            if (UpdatedMethod != null)
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Invokes the same handlers with the same arguments as EntityUpdated.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        public static Action<RiaSession, KanbanBoard, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, KanbanBoard, string> updatedMethod)
        {
            // Combines handlers the same way AddValidationMethod combines validators.
            UpdatedMethod = (Action<RiaSession, KanbanBoard, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, KanbanBoard, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, KanbanBoard, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            // Saved, deleted and lifecycle handlers receive only the session and the wrapper.
            if (SavedMethod != null)
                SavedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, KanbanBoard> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, KanbanBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, KanbanBoard>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, KanbanBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, KanbanBoard>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, KanbanBoard> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, KanbanBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, KanbanBoard>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, KanbanBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, KanbanBoard>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, KanbanBoard> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, KanbanBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, KanbanBoard>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, KanbanBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, KanbanBoard>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        [DomainElementInstancePropertyAttribute()]
        public string Name
        {
            // Name, StereoType and AllProperties go straight to Instance, unchecked for null.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }

        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }

        [SubsetsAttribute(typeof(IElement), "ReferencedElement")]
        public virtual Activity Activity
        {
            get
            {
                // With no element, the getter gives null and the setter does nothing.
                if (this.Instance == null)
                    return null;
                return this.Instance.GetReferencedElementAs<Activity>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // Null clears the referenced activity without any comparison.
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // Reassigns only when the reference is empty or the new activity is not Equal to
                // it, so repeating the same activity writes nothing.
                if (this.Instance.ReferencedElement == null || this.Instance.ReferencedElement.Equals(value) == false)
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // The owning package is the element's Parent, read as IPackage.
                return this.Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }
                // Follows the Activity pattern on Parent: null clears it, and an Equal package is
                // skipped.
                if (this.Instance.Parent == null || this.Instance.Parent.Equals(value) == false)
                {
                    this.Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// The board's column groups as XML. A missing row or a stored null reads as an empty
        /// string; the first write creates the row.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string StateGroups
        {
            get
            {
                // Starts as "" so that both a missing row and a row holding null give an empty
                // string.
                string resultValue = "";
                // Takes the first row named exactly "StateGroups"; this name must match the one
                // the setter writes, or reads and writes would use different rows.
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateGroups");
                if (foundProperty != null && foundProperty.ValueAsString != null)
                {
                    resultValue = foundProperty.ValueAsString;
                }
                return resultValue;
            }
            set
            {
                // Looks up the row the same way the getter does, so writes land on the row that
                // reads see first.
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateGroups");
                if (foundProperty == null)
                {
                    // First write: a new row is named, tied to Instance through DomainElement and
                    // given the value, even when that value is null or empty.
                    foundProperty = new IDomainElementProperty();
                    foundProperty.PropertyName = "StateGroups";
                    foundProperty.DomainElement = Instance;
                    foundProperty.ValueAsString = value;
                    // Handlers run after the value is stored, so they already see the new text,
                    // and before Instance.Touch.
                    EntityUpdated("StateGroups");
                    Instance.Touch();
                }
                else if (foundProperty.ValueAsString != value)
                {
                    foundProperty.ValueAsString = value;
                    // Keeps the same order as on creation: store, notify, then touch.
                    EntityUpdated("StateGroups");
                    Instance.Touch();
                }
            }
        }
    }
}
