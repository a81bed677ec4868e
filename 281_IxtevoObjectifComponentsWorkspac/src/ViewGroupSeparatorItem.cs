/*
 * Wraps a generic IDomainElement as a view-group separator item and lets the rest of the program
 * attach behaviour to it. A new item stamps the element's SubtypeName with this class's full name,
 * while an existing element is passed through EntityService.UnproxyEntity before being held. Name,
 * StereoType, the property collection and the owning ViewGroup all read and write straight through
 * to that element. Validation, update, save, delete and lifecycle notifications go through static
 * multicast delegates that callers register with the Add and Remove methods. One registration
 * therefore serves every instance, and each handler receives the item's RiaSession and the item
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [GuaranteedAcceessKindAttribute(AccessKind.Create | AccessKind.Read)]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public class ViewGroupSeparatorItem : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These fields are static, so a handler added once runs for items in every session. A null
        /// field means no handlers are registered, which is how each caller below detects an empty
        /// list.
        /// </summary>
        private static Func<RiaSession, ViewGroupSeparatorItem, string> _validationMethod;
        private static Action<RiaSession, ViewGroupSeparatorItem, string> _updatedMethod;
        private static Action<RiaSession, ViewGroupSeparatorItem> _savedMethod;
        private static Action<RiaSession, ViewGroupSeparatorItem> _deletedMethod;
        private static Action<RiaSession, ViewGroupSeparatorItem> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The constructor sets this once, and it is handed to every hook so handlers work in the
        /// item's own session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The three state flags read Instance with no null check, unlike Id and Version below;
        /// both constructors assign Instance.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override Boolean IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override Boolean IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

		/// <summary>
		/// Falls back to 0 instead of throwing when Instance is null; Version below does the same.
		/// </summary>
		[DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            }
        }

		[DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
		/// <summary>
		/// Each validator runs on its own via GetInvocationList, because invoking a multicast Func
		/// directly would return only the last handler's message. Non-empty messages are joined
		/// with Environment.NewLine, so validators returning "A", "" and "B" give "A" + NewLine +
		/// "B". An empty string comes back both when no validator is registered and when none
		/// reported anything.
		/// </summary>
		public override String Validate()
        {
            if (ValidationMethod != null)
            {
                String result = string.Empty;
                foreach (Func<RiaSession, ViewGroupSeparatorItem, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ViewGroupSeparatorItem, string>>())
                {
                    string message = method.Invoke(this.RiaSession, this);
                    if (!string.IsNullOrEmpty(message))
                    {
                        result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + message;
                    }
                }
                return result;
            }
            return string.Empty;
        }

        public static Func<RiaSession, ViewGroupSeparatorItem, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange publishes the new delegate as one atomic reference swap.
                // The Add and Remove helpers build the replacement from the current value first.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<RiaSession, ViewGroupSeparatorItem, String> validationMethod)
        {
            // Delegate.Combine appends to the invocation list, so validators run in registration
            // order, and adding the same delegate twice makes it run twice.
            ValidationMethod = (Func<RiaSession, ViewGroupSeparatorItem, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, ViewGroupSeparatorItem, String> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence and yields null once the list is
            // empty, which Validate treats as no validators.
            ValidationMethod = (Func<RiaSession, ViewGroupSeparatorItem, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Handlers run in registration order with the changed property's name, and an exception
        /// from one stops the ones after it.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ViewGroupSeparatorItem, String> UpdatedMethod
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

        /// <summary>
        /// This has the same body as EntityUpdated, so either entry point notifies the same
        /// registered handlers.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static void AddUpdatedMethod(Action<RiaSession, ViewGroupSeparatorItem, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ViewGroupSeparatorItem, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ViewGroupSeparatorItem, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ViewGroupSeparatorItem, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// The save, delete and lifecycle hooks follow the update pattern: one multicast call with
        /// the session and item, skipped when nothing is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, ViewGroupSeparatorItem> SavedMethod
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

        public static void AddSavedMethod(Action<RiaSession, ViewGroupSeparatorItem> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ViewGroupSeparatorItem>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ViewGroupSeparatorItem> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ViewGroupSeparatorItem>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, ViewGroupSeparatorItem> DeletedMethod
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

        public static void AddDeletedMethod(Action<RiaSession, ViewGroupSeparatorItem> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ViewGroupSeparatorItem>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ViewGroupSeparatorItem> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ViewGroupSeparatorItem>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<RiaSession, ViewGroupSeparatorItem> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupSeparatorItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewGroupSeparatorItem>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupSeparatorItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewGroupSeparatorItem>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Lifecycle handlers fire here. They are registered through the same Combine and Remove
        /// helpers as the other hooks.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// The wrapper keeps no copy of the name, so reads and writes go straight to Instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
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

        [Subsets(typeof(IElement), "StereoType")]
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
        /// Returns the element's own read-only collection; membership changes go through the Add
        /// and Remove methods below, which also act directly on the element.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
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

        /// <summary>
        /// The SubtypeName literal matches this class's namespace and name. Renaming either without
        /// updating the literal would make the stamped subtype differ from the class's full name.
        /// </summary>
        public ViewGroupSeparatorItem(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupSeparatorItem";
        }

        /// <summary>
        /// Both arguments are required. Instance is whatever EntityService.UnproxyEntity returns
        /// for the given element.
        /// </summary>
        public ViewGroupSeparatorItem(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

		/// <summary>
		/// The owning ViewGroup is stored as the element's Parent. The getter converts it with
		/// GetParentAs and returns null when no element is held.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
        public virtual ViewGroup ViewGroup
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                else
                {
                    return Instance.GetParentAs<ViewGroup>();
                }
            }
            // Setting null detaches the element from its parent. Otherwise Parent is assigned only
            // when it differs by Equals, so setting the current owner again leaves Parent
            // untouched.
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
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
    }
}
