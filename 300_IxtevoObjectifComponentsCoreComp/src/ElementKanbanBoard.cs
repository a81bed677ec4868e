/*
 * Wraps a generic IDomainElement record as a kanban board entity. Name, stereotype, properties,
 * parent package and referenced element are forwarded to the wrapped element, while five
 * board-specific settings are stored as named entries in the element's DomainElementProperties
 * collection. Each setting is read by searching that collection for its name, and written by
 * updating or creating the matching entry, then calling EntityUpdated and Touch on the element.
 * Callbacks for validate, updated, saved, deleted and lifecycle updated are held in static
 * multicast delegates, so a handler registered through an Add method runs for every board in every
 * session, with the session passed in as the first argument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
    /// <summary>
    /// Declares IDomainElement as the entity type this wrapper sits on; GetInstance returns that
    /// same entity.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Move|CopyMoveAction.Copy, false)]
    public class ElementKanbanBoard : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The session given to the constructor; it is passed as the first argument to each static
        /// handler and to EntityService when related elements are unproxied or wrapped.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructors: the first creates a new element, the second stores the
        /// unproxied form of a supplied one. Nearly every member below reads through it.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance() { return Instance; }

        /// <summary>
        /// The three state flags are read straight from the wrapped element on each call and are
        /// not cached by the wrapper.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        /// <summary>
        /// Id and Version return 0 instead of throwing when no element is wrapped.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public Int64 Id { get { return (Instance != null) ? Instance.Id : 0; } }

        [DomainElementInstancePropertyAttribute]
        public Int64 Version { get { return (Instance != null) ? Instance.Version : 0; } }

        /// <summary>
        /// Backing field for ValidationMethod; because it is static, one chain of validation
        /// handlers is shared by all boards.
        /// </summary>
        static Func<RiaSession, ElementKanbanBoard, String> _validationMethod;

        /// <summary>
        /// Returns an empty string when no validation handler is registered; otherwise it returns
        /// the joined results of every handler in the chain.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                String res = String.Empty;
                // Each handler is called on its own, because invoking a multicast Func directly
                // would return only the last handler's string.
                foreach (Func<RiaSession, ElementKanbanBoard, String> evt in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ElementKanbanBoard, String>>())
                {
                    // A newline is inserted only once res is non-empty. Example: handlers
                    // returning "", "A", "B" give "A", a newline, then "B". Handlers returning
                    // "A", "", "B" give "A", a newline, an empty entry, a second newline, then
                    // "B".
                    res = res + (String.IsNullOrEmpty(res) ? "" : Environment.NewLine) + evt.Invoke(RiaSession , this);
                }
                return res;
            }

            return String.Empty;
        }

        /// <summary>
        /// Gets or sets the validation method.
        /// Warning: Do not use directly, the property is public only for technical requirements
        /// </summary>
        public static Func<RiaSession, ElementKanbanBoard, String> ValidationMethod
        {
            get { return _validationMethod; }
            // The field is swapped with Interlocked.Exchange; outside callers change the chain
            // only through AddValidationMethod and RemoveValidationMethod.
            private set { System.Threading.Interlocked.Exchange<Func<RiaSession, ElementKanbanBoard, String>>(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds the validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void AddValidationMethod(Func<RiaSession, ElementKanbanBoard, String> validationMethod)
        {
            // Delegate.Combine appends the handler to the end of the chain, so handlers run in the
            // order they were added. Adding the same handler twice makes it run twice. Combining
            // with a null chain yields just the new handler.
            ValidationMethod = (Func<RiaSession, ElementKanbanBoard, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void RemoveValidationMethod(Func<RiaSession, ElementKanbanBoard, String> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the handler. Removing a handler that is
            // not in the chain leaves the chain unchanged. Removing the only handler sets the
            // property to null, which Validate treats as no validation.
            ValidationMethod = (Func<RiaSession, ElementKanbanBoard, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        static Action<RiaSession, ElementKanbanBoard, String> _updatedMethod;

        /// <summary>
        /// Runs the shared updated chain with this board and the changed property name. Each
        /// setting setter below calls this after it changes a value. Does nothing when no handler
        /// is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
{
            if (UpdatedMethod != null)
            {
                // All handlers in the chain run in order; an exception thrown by one of them stops
                // the rest and reaches the caller.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the updated method.
        /// Warning: Do not use directly, the property is public only for technical requirements
        /// </summary>
        public static Action<RiaSession, ElementKanbanBoard, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ElementKanbanBoard, String>>(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Adds the updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action<RiaSession, ElementKanbanBoard, String> updatedMethod)
        {
            // Same append rule as AddValidationMethod: registration order is invocation order, and
            // a handler added twice runs twice.
            UpdatedMethod = (Action<RiaSession, ElementKanbanBoard, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ElementKanbanBoard, String> updatedMethod)
        {
            // Removing the last remaining handler sets the chain to null, which EntityUpdated and
            // InvokeUpdatedMethods both treat as nothing to call.
            UpdatedMethod = (Action<RiaSession, ElementKanbanBoard, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        static Action<RiaSession, ElementKanbanBoard> _savedMethod;

        /// <summary>
        /// Raises the saved chain for this board; nothing happens when no handler is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the saved method.
        /// Warning: Do not use directly, the property is public only for technical requirements
        /// </summary>
        public static Action<RiaSession, ElementKanbanBoard> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ElementKanbanBoard>>(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void AddSavedMethod(Action<RiaSession, ElementKanbanBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ElementKanbanBoard>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void RemoveSavedMethod(Action<RiaSession, ElementKanbanBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ElementKanbanBoard>)Delegate.Remove(SavedMethod, savedMethod);
        }

        static Action<RiaSession, ElementKanbanBoard> _deletedMethod;

        /// <summary>
        /// Raises the deleted chain; like the other lifecycle hooks, it passes the session stored
        /// at construction rather than any current one.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the deleted method.
        /// Warning: Do not use directly, the property is public only for technical requirements
        /// </summary>
        public static Action<RiaSession, ElementKanbanBoard> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ElementKanbanBoard>>(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds the deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action<RiaSession, ElementKanbanBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ElementKanbanBoard>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, ElementKanbanBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ElementKanbanBoard>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Backing field for the fifth shared chain, which is raised by EntityLifecycleUpdated.
        /// </summary>
        static Action<RiaSession, ElementKanbanBoard> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets or sets the entity lifecycle updated method.
        /// Warning: Do not use directly, the property is public only for technical requirements
        /// </summary>
        public static Action<RiaSession, ElementKanbanBoard> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ElementKanbanBoard>>(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds the entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ElementKanbanBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ElementKanbanBoard>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ElementKanbanBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ElementKanbanBoard>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Called when [entity life cycle update].
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                // Handlers receive only the session and the board; no property name is passed,
                // unlike the updated chain.
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        [DomainElementInstancePropertyAttribute]
        public String Name
        {
            get
            {
                // Name reads and writes the wrapped element directly. Unlike the settings stored
                // as DomainElementProperties below, it has no change check and makes no
                // EntityUpdated call.
                return Instance.Name;
            }
            set
            {
                 Instance.Name = value;
            }
        }

        /// <summary>
        /// Each Subsets attribute maps a forwarded member to a member of IElement; StereoType here
        /// and AllProperties below pass straight through to the element.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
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

        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // Returns the element's own read-only collection; changes go through
                // AddItemToAllProperties and RemoveItemFromAllProperties, which forward to the
                // element.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds an item to AllProperties.
        /// </summary>
        /// <param name="item">The item to add</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item );
        }

        /// <summary>
        /// Removes an item from AllProperties.
        /// </summary>
        /// <param name="item">The item to remove</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item );
        }

        /// <summary>
        /// Initializes a new instance of ElementKanbanBoard
        /// </summary>
        /// <param name="session">the session</param>
        public ElementKanbanBoard(RiaSession session)
        {
            // A null session is rejected before anything else, since every handler call later
            // passes it on.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // A fresh element is created and stamped with this wrapper's full type name as its
            // subtype name; ViewGroupReferenceItems below selects related elements by a subtype
            // string of the same kind.
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard";
        }

        /// <summary>
        /// Initializes a new instance of ElementKanbanBoard
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="instance">the instance</param>
        public ElementKanbanBoard(RiaSession session, IDomainElement instance)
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
            // An existing element is stored in the unproxied form returned by EntityService; its
            // subtype name is left as it is.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }


         /// <summary>
         /// DomainElementProperty StateGroups
         /// </summary>
        [DomainElementPropertyAttribute()]
        public string StateGroups
        {
            get
            {
                String res = "";
                // Getter: looks up the first entry whose name matches. A missing entry and a null
                // value both read as an empty string, so callers never get null.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateGroups");
                if (prop != null && prop.ValueAsString != null)
                {
                        res = prop.ValueAsString;
                }
                return res;
            }
            set
            {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateGroups");
                // Setter: if there is no entry yet, a new one is created, linked to the element
                // and given the value, and the update and Touch steps run even for an empty or
                // null value. With an existing entry, the write and notifications run only when
                // the strings differ by ordinal comparison; a stored null and a new empty string
                // count as different.
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "StateGroups";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
                        // EntityUpdated runs before Touch, so updated handlers already see the new
                        // value stored in the entry.
                        EntityUpdated("StateGroups");
                    Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("StateGroups");
                    Instance.Touch();
                }
            }
        }


         /// <summary>
         /// DomainElementProperty ElementStereoTypeId
         /// </summary>
        [DomainElementPropertyAttribute()]
        public string ElementStereoTypeId
        {
            get
            {
                String res = "";
                // Same lookup-and-default rule as StateGroups. The name string here must match the
                // one used in the setter, or reads and writes would address different entries.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementStereoTypeId");
                if (prop != null && prop.ValueAsString != null)
                {
                        res = prop.ValueAsString;
                }
                return res;
            }
            set
            {
                // Same create-or-update rule as StateGroups; setting an unchanged value on an
                // existing entry raises no update.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementStereoTypeId");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "ElementStereoTypeId";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
                        EntityUpdated("ElementStereoTypeId");
                    Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("ElementStereoTypeId");
                    Instance.Touch();
                }
            }
        }


         /// <summary>
         /// DomainElementProperty TileShortInfoPropertyName
         /// </summary>
        [DomainElementPropertyAttribute()]
        public string TileShortInfoPropertyName
        {
            get
            {
                String res = "";
                // Same pattern as StateGroups, keyed on TileShortInfoPropertyName.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileShortInfoPropertyName");
                if (prop != null && prop.ValueAsString != null)
                {
                        res = prop.ValueAsString;
                }
                return res;
            }
            set
            {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileShortInfoPropertyName");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "TileShortInfoPropertyName";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
                        EntityUpdated("TileShortInfoPropertyName");
                    Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("TileShortInfoPropertyName");
                    Instance.Touch();
                }
            }
        }


         /// <summary>
         /// DomainElementProperty TileToolTipPropertyName
         /// </summary>
        [DomainElementPropertyAttribute()]
        public string TileToolTipPropertyName
        {
            get
            {
                String res = "";
                // Same pattern as StateGroups, keyed on TileToolTipPropertyName.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileToolTipPropertyName");
                if (prop != null && prop.ValueAsString != null)
                {
                        res = prop.ValueAsString;
                }
                return res;
            }
            set
            {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileToolTipPropertyName");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "TileToolTipPropertyName";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
                        EntityUpdated("TileToolTipPropertyName");
                    Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("TileToolTipPropertyName");
                    Instance.Touch();
                }
            }
        }


         /// <summary>
         /// DomainElementProperty TileUsersPropertyName
         /// </summary>
        [DomainElementPropertyAttribute()]
        public string TileUsersPropertyName
        {
            get
            {
                String res = "";
                // Same pattern as StateGroups, keyed on TileUsersPropertyName.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileUsersPropertyName");
                if (prop != null && prop.ValueAsString != null)
                {
                        res = prop.ValueAsString;
                }
                return res;
            }
            set
            {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileUsersPropertyName");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "TileUsersPropertyName";
                    prop.DomainElement = Instance;
                    prop.ValueAsString = value;
                        EntityUpdated("TileUsersPropertyName");
                    Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("TileUsersPropertyName");
                    Instance.Touch();
                }
            }
        }


        [SubsetsAttribute(typeof(IElement), "ReferencedElement")]
        public virtual IElement ContextElement
        {
            get
            {
                // Returns null when no element is wrapped; otherwise returns the element's
                // referenced element as an IElement.
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetReferencedElementAs<IElement>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Null clears the reference. Any other value is assigned only when it differs by
                // Equals from the current one, so setting the same element again writes nothing.
                // This setter does not call EntityUpdated or Touch.
                if (value == null)
                {
                    Instance.ReferencedElement = null;
                }
                else if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
                {
                    Instance.ReferencedElement = value;
                }
            }
        }


        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // Package maps to the element's parent, which the getter returns as an IPackage.
                return Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Same rule as ContextElement: null clears the parent, and a value equal to the
                // current parent is not written again.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

       [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                // The cast to IElement combined with ?. gives null clients when no element is
                // wrapped, and the empty list is returned in that case.
                ReadOnlyCollection<IDependsRelationship> clients = ((IElement)Instance)?.Clients;     
                if (clients == null)
                {
                    return result;
                }
                // Keeps only client relationships that are IDomainDependency entries whose subtype
                // name is the view group reference item type, and wraps each one through
                // EntityService. A new list is built on every read, so adding to or removing from
                // it does not change the element.
                foreach (IDomainDependency element in clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", element));
                }
                return result;
            }  
        }  

         /// <summary>
         /// DomainElementProperty IsHierarchical
         /// </summary>
        [DomainElementPropertyAttribute()]
        public bool IsHierarchical
        {
            get
            {
                // A missing entry, or an entry with no boolean value, reads as false.
                bool res = false;
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsHierarchical");
                if (prop != null)
                {
                     if (prop.ValueAsBool.HasValue)
                     {
                         res = prop.ValueAsBool.Value;
                     }
                }
                return res;
            }
            set
            {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsHierarchical");
                    if (prop == null)
                    {
                        prop = new IDomainElementProperty();
                        prop.PropertyName = "IsHierarchical";
                        prop.DomainElement = Instance;
                        prop.ValueAsBool = value;
                        EntityUpdated("IsHierarchical");
                        Instance.Touch();
                    }
                else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
                    EntityUpdated("IsHierarchical");
                    Instance.Touch();
                }
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Raises the same updated chain as EntityUpdated; the ?. reads the property once, so
            // the null check and the call use the same delegate.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

    }
}
