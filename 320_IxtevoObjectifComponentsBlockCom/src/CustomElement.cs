/*
 * Wraps an IDomainElement entity held for a RiaSession and exposes its id, version, name,
 * stereotype and property list, plus named domain values stored as IDomainElementProperty rows
 * found by PropertyName. Validation, update, save, delete and lifecycle hooks dispatch to static
 * delegate chains shared by every CustomElement, which callers register through the Add and Remove
 * methods. The Description, TagName and SourceCode setters call EntityUpdated and Instance.Touch
 * only when the stored value actually changes, so registered update handlers receive the name of
 * each changed property. The link to a parent Block goes through Instance.Parent, and the getter
 * returns a Block only when the parent's SubtypeName names the Block wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class CustomElement : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These handler chains are static, so a handler registered once runs for every
        /// CustomElement. Each field is null while no handler is registered and may hold a
        /// multicast chain of several handlers.
        /// </summary>
        private static Func<RiaSession, CustomElement, string> _validationMethod;
        private static Action<RiaSession, CustomElement, string> _updatedMethod;
        private static Action<RiaSession, CustomElement> _savedMethod;
        private static Action<RiaSession, CustomElement> _deletedMethod;
        private static Action<RiaSession, CustomElement> _entityLifecycleUpdatedMethod;

        #region Infrastructure
        /// <summary>
        /// Set once by a constructor and passed as the first argument to every registered handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainElement Instance { get; private set; }
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// These three flags report the wrapped entity's state directly; the wrapper keeps no
        /// persistence state of its own.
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

        #region Instance Element properties

        /// <summary>
        /// Returns 0 when no entity is wrapped, so a missing instance reads as id 0 and version 0.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;

        #endregion

        #region Validate
        /// <summary>
        /// Runs each validation handler separately and joins their messages, adding a newline only
        /// when both the text so far and the new result are non-empty. For results "A", "" and "B"
        /// the message goes "A", then "A", then "A" + newline + "B". With no handlers the result is
        /// an empty string.
        /// </summary>
        public override string Validate()
        {
            // The cast to object makes this a plain reference null check, bypassing the delegate
            // equality operators.
            if ((object)ValidationMethod != null)
            {
                // Invoking a multicast Func directly returns only the last handler's result, so
                // the chain is split to collect every message.
                var delegates = from del in ValidationMethod.GetInvocationList()
                                               let d = del as Func<RiaSession, CustomElement, string>
                                               select d;
                var message = string.Empty;
                foreach (var vm in delegates)
                {
                    var result = vm(RiaSession, this);
                    message = message + (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + result;
                }
                return message;
            }
            return string.Empty;
        }

        public static Func<RiaSession, CustomElement, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Delegates are immutable, so each change stores a whole new chain, and a caller
            // already holding the old chain keeps invoking it unchanged.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Combining with a null chain yields the new handler alone. Adding the same handler twice
        /// makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, CustomElement, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, CustomElement, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
        /// null, and Validate then returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, CustomElement, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, CustomElement, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region OnEntityUpdated
        /// <summary>
        /// Called by the property setters below with the changed property's name. Handlers run in
        /// registration order, and an exception from one stops the later ones.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if ((object)UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, CustomElement, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, CustomElement, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, CustomElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, CustomElement, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, CustomElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region OnEntitySaved
        /// <summary>
        /// Runs every registered save handler in registration order with this wrapper and its
        /// session.
        /// </summary>
        public override void EntitySaved()
        {
            if ((object)SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, CustomElement> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, CustomElement> savedMethod)
        {
            SavedMethod = (Action<RiaSession, CustomElement>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, CustomElement> savedMethod)
        {
            SavedMethod = (Action<RiaSession, CustomElement>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        #region OnEntityDeleted
        public override void EntityDeleted()
        {
            if ((object)DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, CustomElement> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, CustomElement> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, CustomElement>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, CustomElement> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, CustomElement>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region OnEntityLCUpdated


        public static Action<RiaSession, CustomElement> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, CustomElement> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, CustomElement>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, CustomElement> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, CustomElement>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        #endregion

        #region Basic Element properties

        /// <summary>
        /// Dispatches to the handlers registered through AddEntityLifecycleUpdatedMethod above, in
        /// the same way as the other hooks.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if ((object)EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Name and StereoType pass straight through to the entity and, unlike the domain
        /// properties below, raise no EntityUpdated call and no Touch.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get => Instance.Name; set => Instance.Name = value; }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType { get => Instance.StereoType; set => Instance.StereoType = value; }

        /// <summary>
        /// This is a read-only view; changes go through the Add and Remove methods below, which
        /// forward to the entity.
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
        /// Creates a fresh entity. SubtypeName records the wrapper type as a string, the same kind
        /// of string the Block getter below checks on a parent.
        /// </summary>
        public CustomElement(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement";
        }

        /// <summary>
        /// Wraps an existing entity and leaves its SubtypeName as it is.
        /// </summary>
        public CustomElement(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        #endregion

        #region Domain properties
        /// <summary>
        /// Stored as RTF in the row named "Description". The getter returns "" when the row is
        /// missing or its value is null.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public String Description
        {
            get
            {
                string value = "";

                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property != null && property.ValueAsRtf != null)
                {
                    value = property.ValueAsRtf;
                }
                return value;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property == null)
                {
                    // The new row is tied to the entity only through DomainElement. The update is
                    // reported even for a null value, because no row existed before.
                    property = new IDomainElementProperty { PropertyName = "Description", DomainElement = Instance, ValueAsRtf = value };
                    this.EntityUpdated("Description");
                    Instance.Touch();
                }
                else
                {
                    // An unchanged value skips the notification and the Touch, so handlers see
                    // only real changes.
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        this.EntityUpdated("Description");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Follows the same lookup, create and compare pattern as Description, but uses
        /// ValueAsString.
        /// </summary>
        [DomainElementProperty]
        public String TagName
        {
            get
            {
                string value = "";

                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TagName");
                if (property != null && property.ValueAsString != null)
                {
                    value = property.ValueAsString;
                }
                return value;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TagName");
                if (property == null)
                {
                    property = new IDomainElementProperty { PropertyName = "TagName", DomainElement = Instance, ValueAsString = value };
                    this.EntityUpdated("TagName");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        this.EntityUpdated("TagName");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion

        #region Domain Element Relations
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block Block
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var val = Instance.GetParentAs<IDomainElement>();
                // A parent that carries another wrapper's SubtypeName yields null even though the
                // entity has a parent. Each read builds a new Block, so two reads return different
                // wrapper objects.
                if (val != null && val.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Block(RiaSession, val);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // Null clears the parent. The Equals check skips reassigning the parent that is
                // already set. Unlike the domain properties, this setter sends no update
                // notification.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }
        #endregion

        #region Domain Element Associations

        [DomainElementProperty(typeof(IDomainElementProperty))]
        public virtual FileProduct SourceCode
        {
            get
            {
                if (Instance == null)
                    return null;

                // The as cast turns a missing row, or a reference that is not a FileProduct, into
                // null.
                FileProduct val = Instance.GetDomainProperty("SourceCode")?.ValueAsReference as FileProduct;
                if (val != null)
                    return val;
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                IDomainElementProperty prop = Instance.GetDomainProperty("SourceCode");
                IElement new_value = value;

                // Null clears the association by removing the row. If no row exists, nothing
                // changes and no notification is sent.
                if (new_value == null)
                {
                    if (prop != null)
                    {
                        prop.Remove();
                        this.EntityUpdated("SourceCode");
                        Instance.Touch();
                    }
                    return;
                }
                else if (prop == null)
                {
                    prop = new IDomainElementProperty { PropertyName = "SourceCode", DomainElement = Instance };
                }

                // Setting the reference already stored returns early, with no notification and no
                // Touch.
                if (prop.ValueAsReference != null && prop.ValueAsReference.Equals(new_value))
                {
                    return;
                }
                prop.ValueAsReference = new_value;
                this.EntityUpdated("SourceCode");
                Instance.Touch();
            }
        }
     

        #endregion

        /// <summary>
        /// Performs the same dispatch as EntityUpdated, passing the given property name to every
        /// registered update handler.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Returns the Description value as plain text, or null when no entity is wrapped.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public String DescriptionAsPlainText
        {
            get
            {
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
}
