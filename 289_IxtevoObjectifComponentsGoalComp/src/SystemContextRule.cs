/*
 * SystemContextRule wraps a domain element entity and exposes it as a typed model object.
 * Identity, name, stereotype and property-list members delegate straight to the wrapped Instance.
 * The Description, ExternalUri and IsNotWithinContext attributes are stored as named property rows
 * on that element. The association getters build fresh wrapper lists by filtering the element's
 * related entities on their SubtypeName string. Static delegate hooks for validation, updates,
 * deletion, saving and lifecycle changes are shared by every instance; they are registered through
 * the Add/Remove methods and fired by the override methods with the instance's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Runtime.CompilerServices;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.None, false)]
    public class SystemContextRule: AbstractDomainEntityWrapper
    {
        /// <summary>
        /// This string equals the SubtypeName literal written by the session-only constructor; keep
        /// the two identical or the new elements will not carry this wrapper's subtype tag.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule";

        /// <summary>
        /// These hook fields are static, so one registration applies to every SystemContextRule;
        /// they are written only through the private setters, which use Interlocked.Exchange.
        /// </summary>
        static Func<RiaSession, SystemContextRule, string> _validationMethod;

        static Action<RiaSession, SystemContextRule, string> _updatedMethod;

        static Action<RiaSession, SystemContextRule> _deletedMethod;

        static Action<RiaSession, SystemContextRule> _savedMethod;

        static Action<RiaSession, SystemContextRule> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session given to the constructor, passed to each hook and to every wrapper created
        /// by the association getters.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The session-only constructor sets this to a new element; the other constructor stores
        /// what EntityService.UnproxyEntity returns for the given entity.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// These three flags read Instance without a null check, unlike Id and Version, which
        /// return 0 when Instance is null.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override Boolean IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override Boolean IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }


        #region identity properties

        /// <summary>
        /// Yields 0 instead of throwing when there is no wrapped element.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Id;
                }
                else
                {
                    return 0;
                }
            }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region explicit validation
        /// <summary>
        /// Runs each registered validator in registration order and joins the results. A newline is
        /// inserted only once the text so far is non-empty, so validators returning "", "A", "B"
        /// produce "A", then "A" + newline + "B". With no validators registered the result is
        /// String.Empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                String errorString = String.Empty;

                // GetInvocationList is needed because calling a multicast Func directly would
                // return only the last delegate's string, losing the messages of the others.
                foreach (Func<RiaSession, SystemContextRule, String> del in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemContextRule, String>>())
                {
                    errorString = errorString + (String.IsNullOrEmpty(errorString) ? "" : Environment.NewLine) + del(RiaSession, this);
                }

                return errorString;
            }


            return String.Empty;
        }

        /// <summary>
        /// Holds the combined validator delegate; it is null until AddValidationMethod is first
        /// called.
        /// </summary>
        public static Func<RiaSession, SystemContextRule, String> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        #endregion

        #region properties
        /// <summary>
        /// Name, StereoType and the AllProperties members write straight through to Instance
        /// without calling EntityUpdated or Touch, unlike the attribute setters further down.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }


        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adding or removing goes through Instance, because AllProperties is a read-only view.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

        /// <summary>
        /// Both arguments are checked before anything is stored, so a failed construction leaves no
        /// partially set wrapper.
        /// </summary>
        public SystemContextRule(RiaSession session, IDomainElement instance)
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
        /// Creates an element that does not exist yet and tags its SubtypeName, so that filters
        /// elsewhere selecting by this subtype string will match it.
        /// </summary>
        public SystemContextRule(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule";
        }
        #region attributes
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            // Looks up the first property row named "Description" and returns its RTF value. It
            // returns "" when the row is missing or its value is null, so the getter never yields
            // null.
            get
            {
                String returnValue = "";

                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "Description");
                if (p != null)
                {
                    if(p.ValueAsRtf != null)
                    {
                        returnValue = p.ValueAsRtf;
                    }
                }
                return returnValue;
            }
            // Creates the row on first assignment and links it to Instance through DomainElement.
            // Later assignments write, notify and Touch only when the value differs. Setting the
            // same text again therefore fires no UpdatedMethod. Creating the row always notifies,
            // even when the value is "" or null.
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "Description");
                if (p == null)
                {

                    p = new IDomainElementProperty();
                    p.PropertyName = "Description";
                    p.DomainElement = Instance;

                    // The value is stored before EntityUpdated runs, so update handlers are called
                    // after the new text is set.
                    p.ValueAsRtf = value;
                    
                    EntityUpdated("Description");
                    Instance.Touch();
                }
                else
                {
                    if (p.ValueAsRtf != value)
                    {
                    
                        p.ValueAsRtf = value;
                        EntityUpdated("Description");
                        Instance.Touch();
                    }
                }
            }
        }
        [DomainElementProperty]
        public string ExternalUri
        {
            // Same lookup pattern as Description, but on the row's string value; a missing row or
            // null value gives "".
            get
            {
                String returnValue = "";

                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "ExternalUri");
                if (p != null)
                {
                    if(p.ValueAsString != null)
                    {
                        returnValue = p.ValueAsString;
                    }
                }
                return returnValue;
            }
            // Same create-or-compare flow as Description, using ValueAsString; only a changed
            // value or a newly created row calls EntityUpdated and Touch.
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "ExternalUri");
                if (p == null)
                {

                    p = new IDomainElementProperty();
                    p.PropertyName = "ExternalUri";
                    p.DomainElement = Instance;

                    p.ValueAsString = value;
                    
                    EntityUpdated("ExternalUri");
                    Instance.Touch();
                }
                else
                {
                    if (p.ValueAsString != value)
                    {
                    
                        p.ValueAsString = value;
                        EntityUpdated("ExternalUri");
                        Instance.Touch();
                    }
                }
            }
        }
        [DomainElementProperty]
        public bool IsNotWithinContext
        {
            // ValueAsBool is nullable. A missing row or a null stored value both read as false, so
            // the getter cannot tell "never set" from "set to false".
            get
            {
                bool returnValue = default(bool);

                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "IsNotWithinContext");
                if (p != null)
                {
                    if(p.ValueAsBool != null)
                    {
                        returnValue = p.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            // Same create-or-compare flow as the other attributes.
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "IsNotWithinContext");
                if (p == null)
                {

                    p = new IDomainElementProperty();
                    p.PropertyName = "IsNotWithinContext";
                    p.DomainElement = Instance;

                    p.ValueAsBool = value;
                    
                    EntityUpdated("IsNotWithinContext");
                    Instance.Touch();
                }
                else
                {
                    // This is a lifted nullable comparison: a stored null compared with false is
                    // unequal. Assigning false to a row holding null therefore writes the value
                    // and notifies, even though the getter already returned false.
                    if (p.ValueAsBool != value)
                    {
                    
                        p.ValueAsBool = value;
                        EntityUpdated("IsNotWithinContext");
                        Instance.Touch();
                    }
                }
            }
        }

        #endregion

        #region associations and compositions

        /// <summary>
        /// A collection of SystemContextRuleNode
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode")]
        public virtual IList<SystemContextRuleNode> SystemContextRuleNodes
        {
            // Each call builds a new list of newly constructed wrappers, so adding to or removing
            // from the returned list does not change the model. Only diagram elements that are
            // IAbstractDiagramNode and carry the SystemContextRuleNode subtype string are
            // included.
            get 
            {

                IList<SystemContextRuleNode> returnValue = new List<SystemContextRuleNode>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (var realEntity in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode"))
                {
                    returnValue.Add(new SystemContextRuleNode(RiaSession, realEntity));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// The parent as Package.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Parent
        {
            // Returns null when there is no wrapped element; otherwise it reads the owner through
            // GetParentAs with the package type.
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                return Instance.GetParentAs<IPackage>();
            }
            // A null value clears the parent. Any other value is assigned only when it is not
            // already Equal to the current parent, which skips redundant writes. This setter calls
            // neither EntityUpdated nor Touch.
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
                if (!(Instance.Parent != null && Instance.Parent.Equals(value)))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// A collection of ContextRuleApplication
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication")]
        public virtual IList<ContextRuleApplication> RuleApplications
        {
            // Reads the Servers side of the element's dependencies and wraps those tagged as
            // ContextRuleApplication.
            get 
            {

                IList<ContextRuleApplication> returnValue = new List<ContextRuleApplication>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (var realEntity in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
                {
                    returnValue.Add(new ContextRuleApplication(RiaSession, realEntity));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// A collection of ContextElementRuleApplication
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication")]
        public virtual IList<ContextElementRuleApplication> ContextElementRuleApplications
        {
            // Filters the same subtype as ChildContextElementRuleApplications, but over Servers
            // rather than Dependencies, so the two lists come from opposite ends of the
            // dependency.
            get 
            {

                IList<ContextElementRuleApplication> returnValue = new List<ContextElementRuleApplication>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (var realEntity in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication"))
                {
                    returnValue.Add(new ContextElementRuleApplication(RiaSession, realEntity));
                }

                return returnValue;
            }
        }
        /// <summary>
        /// A collection of ContextElementRuleApplication
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication")]
        public virtual IList<ContextElementRuleApplication> ChildContextElementRuleApplications
        {
            // Reads the Dependencies collection, unlike ContextElementRuleApplications, which
            // reads Servers.
            get 
            {

                IList<ContextElementRuleApplication> returnValue = new List<ContextElementRuleApplication>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (var realEntity in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication"))
                {
                    returnValue.Add(new ContextElementRuleApplication(RiaSession, realEntity));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// A collection of ContextRuleApplication
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication")]
        public virtual IList<ContextRuleApplication> ChildContextRuleApplications
        {
            // Dependencies-side counterpart of RuleApplications, selecting the
            // ContextRuleApplication subtype.
            get 
            {

                IList<ContextRuleApplication> returnValue = new List<ContextRuleApplication>();

                if (Instance == null)
                {
                    return returnValue;
                }

                foreach (var realEntity in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
                {
                    returnValue.Add(new ContextRuleApplication(RiaSession, realEntity));
                }

                return returnValue;
            }
        }

        #endregion

        #region delta support

        /// <summary>
        /// Invokes every registered update handler in registration order with this instance and the
        /// changed property name; it does nothing when no handler is registered. The attribute
        /// setters call this.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, SystemContextRule, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        #endregion

        #region deleted support

        /// <summary>
        /// Notifies all registered delete handlers; it does nothing when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, SystemContextRule> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        #endregion

            #region validation support

        /// <summary>
        /// Delegate.Combine with a null current value returns the new delegate alone. Registering
        /// the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, SystemContextRule, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, SystemContextRule, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching registration; removing the only one leaves
        /// null, after which Validate returns String.Empty.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, SystemContextRule, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, SystemContextRule, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region delta support

        // Register this delegate to subscribe on delta events on all instances
        public static void AddUpdatedMethod(Action<RiaSession, SystemContextRule, String> updatedMethod)
        {
            // Combines the new handler into the shared update delegate, so it will be called for
            // changes on all instances.
            UpdatedMethod = (Action<RiaSession, SystemContextRule, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextRule, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SystemContextRule, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region saved support

        /// <summary>
        /// Runs all registered save handlers with this instance's session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, SystemContextRule> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, SystemContextRule> savedMethod)
        {
            // Combines the handler into the shared save delegate; the same handler added twice
            // runs twice on each save.
            SavedMethod = (Action<RiaSession, SystemContextRule>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, SystemContextRule> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SystemContextRule>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion
        #region deleted support

        public static void AddDeletedMethod(Action<RiaSession, SystemContextRule> deletedMethod)
        {
            // Delete handlers follow the same Combine/Remove rules as the other hooks: they are
            // shared by all instances and duplicates run twice.
            DeletedMethod = (Action<RiaSession, SystemContextRule>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, SystemContextRule> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SystemContextRule>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #endregion

        #region entity life cycle update support

        public static Action<RiaSession, SystemContextRule> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextRule> entityLifecycleUpdatedMethod)
        {
            // Lifecycle handlers are kept separate from update handlers; EntityUpdated never calls
            // them, and only EntityLifecycleUpdated does.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextRule>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextRule> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextRule>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Calls every registered lifecycle handler with this instance; it does nothing when none
        /// are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #endregion

        #region Invoke Updated Methods

        /// <summary>
        /// Behaves exactly like EntityUpdated: it fires the same shared UpdatedMethod delegate with
        /// the given property name.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        #endregion
        #region Extensions Section Start

        /// <summary>
        /// The parent as Pattern.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            // Reads the same underlying Instance.Parent as Parent, but through GetParentAs with
            // the Pattern type.
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                return Instance.GetParentAs<Pattern>();
            }
            // Shares Instance.Parent with the Parent property, so assigning here also changes what
            // Parent returns; null clears it, and an Equal value is not reassigned.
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
                if (!(Instance.Parent != null && Instance.Parent.Equals(value)))
                {
                    Instance.Parent = value;
                }
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public String DescriptionAsPlainText { get { return Instance?.GetDomainPropertyValueAsPlainText("Description"); } }

        #endregion Extensions Section End
    }
}
