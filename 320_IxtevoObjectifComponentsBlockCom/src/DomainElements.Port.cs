/*
 * Presents a generic IDomainElement entity, together with the RiaSession it belongs to, as a typed
 * Port object. Simple values such as Name and StereoType are read and written directly on the
 * wrapped entity. The Port-specific flags and the Description are kept as name-keyed rows in the
 * entity's DomainElementProperties collection, and each row is created on its first write. Related
 * elements are found by scanning the entity's diagram elements, dependencies, servers, clients and
 * parent for a matching SubtypeName string, and each match is wrapped in a new wrapper object.
 * Validation, update, save, delete and lifecycle hooks are static delegate chains shared by every
 * Port, and the overridden lifecycle methods invoke them with the session and the current wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{

    [DomainEntityWrapper(typeof(IDomainElement))]
    public partial class Port : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The first constructor writes this same text as a literal into SubtypeName. Changing one
        /// without the other would give new Ports a tag that differs from FullName.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port";
        /// <summary>
        /// This session is handed to every wrapper built by the collection getters and passed as
        /// the first argument to every registered hook. It is set in the constructors, which reject
        /// null.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Every property below reads from or writes to this entity. Id, Version, Type, Block and
        /// the collection getters treat a null entity as empty, but the entity-state flags, Name,
        /// StereoType, AllProperties and the stored-value properties dereference it directly and so
        /// need it to be non-null.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        /// <summary>
        /// Returns the wrapped entity itself, as an untyped object, rather than this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// This and the two state flags below are forwarded unchanged from the wrapped entity, and
        /// the wrapper adds nothing of its own to them.
        /// </summary>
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

        /// <summary>
        /// Reports 0 instead of throwing when no entity is wrapped, and Version below follows the
        /// same rule.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (Instance != null)
                    return Instance.Id;
                else
                    return 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Should Validate a single instance.
        /// 
        /// Will run a ValidationMethod assigned via AddValidationMethod. Or top down along the inheritance line for abstract entities.
        /// To use, create a declaration line in C#:
		///   Port.AddValidationMethod(Port_Validation);
		/// And then create a method body in the C# section for the entity.
		///   public static string Port_Validation(RiaSession session, Port instance)
		///   {
		///       string retVal;
		///       retVal = "";
		///       return retVal;
		///   }
        /// /// </summary>

        public override string Validate()
        {
            // With no handler registered the result is the empty string. Otherwise each handler
            // runs in registration order and its message is appended, with Environment.NewLine
            // inserted only once the text gathered so far is non-empty. For handlers returning
            // Name missing and No type, the result is Name missing, a newline, then No type. A
            // first handler that returns empty adds no leading newline.
            if ( ValidationMethod != null )
            {
                string retVal = string.Empty;
                // GetInvocationList splits the combined delegate so each handler's returned string
                // can be collected. Invoking the chain directly would keep only the last handler's
                // return value.
                foreach (Func<RiaSession, Port, string> validationMethodItem in ValidationMethod.GetInvocationList())
                {
                    retVal += (string.IsNullOrEmpty(retVal) ? "" : Environment.NewLine) + validationMethodItem(RiaSession, this);
                }
                return retVal;
            }

            return string.Empty;
        }

        /// <summary>
        /// Backing field for the validation chain. Because it is static, it is shared by every Port
        /// instance, and the setter swaps it through Interlocked.Exchange.
        /// </summary>
        private static Func<RiaSession, Port, string> _validationMethod;
        public static Func<RiaSession, Port, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        /// <summary>
        /// Appends the handler by delegate combination, so registering the same method twice makes
        /// it run twice per Validate call.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, Port, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }
        /// <summary>
        /// Delegate removal drops the last registered occurrence of the handler, and removing one
        /// that was never added leaves the chain unchanged. Removing the only handler leaves the
        /// chain null, so Validate then returns the empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, Port, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Should Invoke the UpdatedMethod.
        /// 
        /// Will run an UpdatedMethod assigned via AddUpdatedMethod. Or top down along the inheritance line for abstract entities.
        /// To use, create a declaration line in C#:
        ///		Port.AddUpdatedMethod(Port_EntityUpdated);
        /// And then create a method body in the C# section for the entity.
        ///		public static void Port_EntityUpdated(RiaSession session, Port instance, string propertyName)
        ///		{
        ///			// Implement Action         
        ///		}
        /// </summary>

        public override void EntityUpdated(String propertyName)
        {
            // Raises the shared update chain with the changed property name. The setters of
            // IsAtomic, Description, In, Out and IsConjugated call this before touching the
            // entity, passing their own property name.
            if ( UpdatedMethod != null )
                UpdatedMethod(RiaSession, this, propertyName);

        }

        /// <summary>
        /// Update hooks receive the session, the Port wrapper and the name of the changed property.
        /// The same chain is also run by InvokeUpdatedMethods.
        /// </summary>
        private static Action<RiaSession, Port, String> _updatedMethod;
        public static Action<RiaSession, Port, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// As with validation, combining keeps duplicates, so each added copy runs once per update.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, Port, String> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, Port, String> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Should Invoke the SavedMethod.
        /// 
        /// Will run an SavedMethod assigned via AddSavedMethod. Or top down along the inheritance line for abstract entities.
        /// To use, create a declaration line in C#:
        ///		Port.AddSavedMethod(Port_EntitySaved);
        /// And then create a method body in the C# section for the entity.
        ///		public static void Port_EntitySaved(RiaSession session, Port instance)
        ///		{
        ///			// Implement Action         
        ///		}
        /// </summary>

        public override void EntitySaved()
        {
            // Runs the shared save chain with the session and this wrapper. Nothing happens when
            // no handler is registered.
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        /// <summary>
        /// The save, delete and lifecycle chains follow the same static pattern as the update
        /// chain, except that their handlers receive no property name.
        /// </summary>
        private static Action<RiaSession, Port> _savedMethod;
        public static Action<RiaSession, Port> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<RiaSession, Port> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, Port> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Should Invoke the DeletedMethod.
        /// 
        /// Will run an DeletedMethod assigned via AddDeletedMethod. Or top down along the inheritance line for abstract entities.
        /// To use, create a declaration line in C#:
        ///		Port.AddDeletedMethod(Port_EntityDeleted);
        /// And then create a method body in the C# section for the entity.
        ///		public static void Port_EntityDeleted(RiaSession session, Port instance)
        ///		{
        ///			// Implement Action         
        ///		}
        /// </summary>

        public override void EntityDeleted()
        {
            // Runs the delete hooks. As with any multicast delegate, an exception thrown by one
            // handler stops the handlers after it from running.
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        private static Action<RiaSession, Port> _deletedMethod;
        public static Action<RiaSession, Port> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<RiaSession, Port> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, Port> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Lifecycle chain run by EntityLifecycleUpdated. Its handlers take only the session and
        /// the Port, like the save and delete chains.
        /// </summary>
        private static Action<RiaSession, Port> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, Port> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Port> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Port> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }


        /// <summary>
        /// Invokes the lifecycle chain only when a handler is registered. The null check keeps an
        /// empty chain from throwing.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// Name goes straight to the wrapped entity. Unlike the stored-value properties further
        /// down, setting it here raises no update hook and does not call Touch.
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

        /// <summary>
        /// StereoType and AllProperties are likewise plain pass-throughs to the entity.
        /// </summary>
        [Subsets(typeof(IElement), @"StereoType")]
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

        [Subsets(typeof(IElement), @"AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds and removes are delegated to the entity, because AllProperties itself is exposed as
        /// read-only.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Creates a new entity for a fresh Port. Stamping SubtypeName with the Port's full type
        /// name lets filters that compare SubtypeName, like those in this file, recognise the
        /// element as a Port later. The null check guarantees that every hook receives a non-null
        /// session.
        /// </summary>
        public Port(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port";
        }

        /// <summary>
        /// Wraps an existing entity after passing it through EntityService.UnproxyEntity. Unlike
        /// the first constructor, it leaves SubtypeName as the entity already has it.
        /// </summary>
        public Port(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }



        /// <summary>
        /// The getter reads false both when no row named IsAtomic exists and when the row holds a
        /// null ValueAsBool, so callers cannot tell an unset flag from a false one.
        /// </summary>
        [DomainElementProperty]
        public bool IsAtomic
        {
            get
            {
                bool retVal = false;
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsAtomic");
                if (pDomainElementProperty != null)
                {
                    if (pDomainElementProperty.ValueAsBool != null)
                        retVal = pDomainElementProperty.ValueAsBool.Value;
                }
                return retVal;
            }
            set
            {
        
                // Looks up the row by name. If several rows share the name, FirstOrDefault means
                // only the first one is read or changed.
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsAtomic");
                if (pDomainElementProperty == null)
                {
                    // When no row exists yet, a new one is created and linked to the entity
                    // through its DomainElement reference, then the update hook runs and the
                    // entity is touched. This happens even when the value is false, so a first
                    // write of false still reports IsAtomic as changed, although the getter
                    // already returned false.
                    pDomainElementProperty = new IDomainElementProperty();
                    pDomainElementProperty.PropertyName = "IsAtomic";
                    pDomainElementProperty.DomainElement = this.Instance;
                    pDomainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("IsAtomic");
                    this.Instance.Touch();
                }
                else
                {
                    // The test writes whenever the stored value is null or differs. For stored
                    // null and value false, GetValueOrDefault gives false, which equals false, but
                    // HasValue is false, so the conjunction is false and its negation true; the
                    // row is set to false and the hook is raised. For stored true and value true,
                    // the conjunction is true and nothing happens.
                    bool? pValueAsBool = pDomainElementProperty.ValueAsBool;
                    bool pf = value;
                    if (!(pValueAsBool.GetValueOrDefault() == pf & pValueAsBool.HasValue))
                    {
                        pDomainElementProperty.ValueAsBool = value;
                        this.EntityUpdated("IsAtomic");
                        this.Instance.Touch();
                    }

                }

            }
        }

        /// <summary>
        /// Description is held in the row's ValueAsRtf field, which the LargeTextFormat attribute
        /// marks as RTF. The getter turns a missing row or a null value into the empty string, so
        /// this property returns a string rather than null.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string retVal = "";
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (pDomainElementProperty != null &&
                    pDomainElementProperty.ValueAsRtf != null)
                {
                    retVal = pDomainElementProperty.ValueAsRtf;
                }
                return retVal;
            }
            set
            {
                
                // Same create-or-update pattern as IsAtomic, with ValueAsRtf as the stored field.
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (pDomainElementProperty == null)
                {
                    pDomainElementProperty = new IDomainElementProperty();
                    pDomainElementProperty.PropertyName = "Description";
                    pDomainElementProperty.DomainElement = this.Instance;
                    pDomainElementProperty.ValueAsRtf = value;
                    this.EntityUpdated("Description");
                    this.Instance.Touch();
                }
                else
                {
                    // String inequality compares content, so assigning equal text raises no hook.
                    // Assigning null to a row whose value is already null also does nothing, while
                    // assigning null over existing text clears it and raises the hook.
                    if (pDomainElementProperty.ValueAsRtf != value)
                    {
                        pDomainElementProperty.ValueAsRtf = value;
                        this.EntityUpdated("Description");
                        this.Instance.Touch();
                    }
                }

            }
        }

        /// <summary>
        /// In, Out and IsConjugated repeat IsAtomic's getter and setter logic exactly, each keyed
        /// by its own property name. A change to one of these four bodies must be repeated in the
        /// other three to keep them behaving alike.
        /// </summary>
        [DomainElementProperty]
        public bool In
        {
            get
            {
                bool retVal = false;
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
                if (pDomainElementProperty != null)
                {
                    if (pDomainElementProperty.ValueAsBool != null)
                        retVal = pDomainElementProperty.ValueAsBool.Value;
                }
                return retVal;
            }
            set
            {
        
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
                if (pDomainElementProperty == null)
                {
                    pDomainElementProperty = new IDomainElementProperty();
                    pDomainElementProperty.PropertyName = "In";
                    pDomainElementProperty.DomainElement = this.Instance;
                    pDomainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("In");
                    this.Instance.Touch();
                }
                else
                {
                    bool? pValueAsBool = pDomainElementProperty.ValueAsBool;
                    bool pf = value;
                    // For stored false and value true, GetValueOrDefault gives false, which
                    // differs from true, so the conjunction is false and the new value is written.
                    if (!(pValueAsBool.GetValueOrDefault() == pf & pValueAsBool.HasValue))
                    {
                        pDomainElementProperty.ValueAsBool = value;
                        this.EntityUpdated("In");
                        this.Instance.Touch();
                    }

                }

            }
        }

        /// <summary>
        /// Out is read and written as a separate row from In, so the two flags are set
        /// independently.
        /// </summary>
        [DomainElementProperty]
        public bool Out
        {
            get
            {
                bool retVal = false;
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
                if (pDomainElementProperty != null)
                {
                    if (pDomainElementProperty.ValueAsBool != null)
                        retVal = pDomainElementProperty.ValueAsBool.Value;
                }
                return retVal;
            }
            set
            {
        
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
                if (pDomainElementProperty == null)
                {
                    pDomainElementProperty = new IDomainElementProperty();
                    pDomainElementProperty.PropertyName = "Out";
                    pDomainElementProperty.DomainElement = this.Instance;
                    pDomainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("Out");
                    this.Instance.Touch();
                }
                else
                {
                    bool? pValueAsBool = pDomainElementProperty.ValueAsBool;
                    bool pf = value;
                    if (!(pValueAsBool.GetValueOrDefault() == pf & pValueAsBool.HasValue))
                    {
                        pDomainElementProperty.ValueAsBool = value;
                        this.EntityUpdated("Out");
                        this.Instance.Touch();
                    }

                }

            }
        }

        /// <summary>
        /// IsConjugated uses the same one-row-per-flag storage.
        /// </summary>
        [DomainElementProperty]
        public bool IsConjugated
        {
            get
            {
                bool retVal = false;
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConjugated");
                if (pDomainElementProperty != null)
                {
                    if (pDomainElementProperty.ValueAsBool != null)
                        retVal = pDomainElementProperty.ValueAsBool.Value;
                }
                return retVal;
            }
            set
            {
        
                IDomainElementProperty pDomainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsConjugated");
                if (pDomainElementProperty == null)
                {
                    pDomainElementProperty = new IDomainElementProperty();
                    pDomainElementProperty.PropertyName = "IsConjugated";
                    pDomainElementProperty.DomainElement = this.Instance;
                    pDomainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("IsConjugated");
                    this.Instance.Touch();
                }
                else
                {
                    bool? pValueAsBool = pDomainElementProperty.ValueAsBool;
                    bool pf = value;
                    if (!(pValueAsBool.GetValueOrDefault() == pf & pValueAsBool.HasValue))
                    {
                        pDomainElementProperty.ValueAsBool = value;
                        this.EntityUpdated("IsConjugated");
                        this.Instance.Touch();
                    }

                }

            }
        }

        /// <summary>
        /// Builds a new list on every read. The entity's diagram elements are narrowed to
        /// IAbstractDiagramNode items whose SubtypeName equals the PortNode full name, and each one
        /// is wrapped in a fresh PortNode with this wrapper's session. Adding to or removing from
        /// the returned list does not change the entity.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")]
        public virtual IList<PortNode> PortNodes
        {
            get
            {
                var retVal = new List<PortNode>();
                // Returns an empty list rather than null when no entity is wrapped, and the other
                // collection getters follow the same rule.
                if (this.Instance == null)
                    return retVal;
                foreach (var cDiagramElementItem in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode"))
                {
                    retVal.Add(new PortNode(RiaSession, cDiagramElementItem));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Unlike the other collections, PortParts are found by asking the entity for elements that
        /// reference it, filtered by the PortPart subtype name and looked up through the session.
        /// This property carries no Subsets attribute.
        /// </summary>
        public virtual IList<PortPart> PortParts
        {
            get
            {
                var retVal = new List<PortPart>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cReferencingDomainElementItem in this.Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart", RiaSession))
                {
                    retVal.Add(new PortPart(RiaSession, cReferencingDomainElementItem));
                }
                return retVal;
            }
        }

        /// <summary>
        /// The getter converts the entity's referenced element to IDomainElement. The setter clears
        /// the reference on null; otherwise it assigns only when the current reference is null or
        /// not equal to the new one, so repeating the same value performs no write. Neither path
        /// raises the update hook or touches the entity.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual IDomainElement Type
        {
            get
            {
                if (Instance == null)
                    return null;
                return Instance.GetReferencedElementAs<IDomainElement>();
            }
            set
            {
                if (Instance == null)
                    return;
                if (value == null)
                {
                    Instance.ReferencedElement = null;
                }
                else
                {
                    if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
                        Instance.ReferencedElement = value;
                }
            }
        }



        /// <summary>
        /// Lists dependency entries whose SubtypeName matches PortFlowPropertyRship.
        /// PortFlowPropertyRships below draws the same wrapper type from Servers instead, so the
        /// two lists can differ for the same Port.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship")]
        public virtual IList<PortFlowPropertyRship> ChildPortFlowPropertyRships
        {
            get
            {
                var retVal = new List<PortFlowPropertyRship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cDependenciesItem in Instance.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship"))
                {
                    retVal.Add(new PortFlowPropertyRship(RiaSession, cDependenciesItem));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Applies the same filtering over Dependencies, this time for ItemFlowRelationship
        /// entries.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
        public virtual IList<ItemFlowRelationship> ChildItemFlowRelationships
        {
            get
            {
                var retVal = new List<ItemFlowRelationship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cDependenciesItem in Instance.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
                {
                    retVal.Add(new ItemFlowRelationship(RiaSession, cDependenciesItem));
                }
                return retVal;
            }
        }



        /// <summary>
        /// Reads the parent entity and wraps it as a Block only when its SubtypeName is the Block
        /// full name. A parent of any other subtype, or no parent, yields null, and each read
        /// returns a new Block wrapper.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block Block
        {
            get
            {
                if (this.Instance == null)
                    return null;
                var parent = Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                    return new Block(RiaSession, parent);
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Assigning null detaches the entity from its parent. A non-null Block stores the
                // Block's wrapped entity rather than the wrapper, and the write is skipped when
                // that entity is already the parent.
                if (value == null)
                {
                    this.Instance.Parent = null;
                }
                else
                {
                    if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))

                        this.Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Lists Servers entries of the PortFlowPropertyRship subtype.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship")]
        public virtual IList<PortFlowPropertyRship> PortFlowPropertyRships
        {
            get
            {
                var retVal = new List<PortFlowPropertyRship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cServersItem in Instance.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship"))
                {
                    retVal.Add(new PortFlowPropertyRship(RiaSession, cServersItem));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Outgoing and incoming item flows differ only in their source collection: Servers here,
        /// and Clients for IncomingItemFlowRelationships. Each is filtered by the
        /// ItemFlowRelationship subtype name.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
        public virtual IList<ItemFlowRelationship> OutgoingItemFlowRelationships
        {
            get
            {
                var retVal = new List<ItemFlowRelationship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cServersItem in Instance.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
                {
                    retVal.Add(new ItemFlowRelationship(RiaSession, cServersItem));
                }
                return retVal;
            }
        }

        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
        public virtual IList<ItemFlowRelationship> IncomingItemFlowRelationships
        {
            get
            {
                var retVal = new List<ItemFlowRelationship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cClientsItem in Instance.Clients.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
                {
                    retVal.Add(new ItemFlowRelationship(RiaSession, cClientsItem));
                }
                return retVal;
            }
        }

        /// <summary>
        /// PortBlockOperationRship entries are listed twice, from Dependencies here and from
        /// Servers below, mirroring the split used for PortFlowPropertyRship.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship")]
        public virtual IList<PortBlockOperationRship> ChildPortBlockOperationRships
        {
            get
            {
                var retVal = new List<PortBlockOperationRship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cDependenciesItem in Instance.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
                {
                    retVal.Add(new PortBlockOperationRship(RiaSession, cDependenciesItem));
                }
                return retVal;
            }
        }

        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship")]
        public virtual IList<PortBlockOperationRship> PortBlockOperationRships
        {
            get
            {
                var retVal = new List<PortBlockOperationRship>();
                if (this.Instance == null)
                    return retVal;
                foreach (var cServersItem in Instance.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
                {
                    retVal.Add(new PortBlockOperationRship(RiaSession, cServersItem));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Runs the same update chain as EntityUpdated, using a null-conditional call instead of an
        /// explicit check. Both pass this wrapper and its session.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    
        /// <summary>
        /// Plain-text view of Description, fetched from the entity under the same property name,
        /// Description. It yields null when no entity is wrapped, whereas Description itself
        /// returns the empty string for a missing value.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText
        {
            get
            {
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
}
