/*
 * Wraps an IAbstractDiagramNode entity as a typed node of a system context diagram, and forwards
 * its state flags and element properties to the entity held in Instance. The association
 * properties read the entity's semantic element, parent and simple edges. They keep only entries
 * whose SubtypeName matches a fixed type string and wrap each match in a new wrapper object on
 * every read. Lifecycle hooks (validate, updated, deleted, saved, lifecycle updated) go to static
 * multicast delegates that are shared by every instance and filled through the paired Add/Remove
 * methods. The session-only constructor creates a new entity and stamps it with this class's
 * subtype string, which is the same kind of string the association getters filter on.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    [DomainEntityWrapper(typeof (IAbstractDiagramNode))]
    public class SystemContextElementNode : AbstractDomainEntityWrapper
    {
        #region Methods
        /// <summary>
        /// Static hook fields shared by all instances of this wrapper; each stays null until a
        /// handler is registered, and the dispatch methods check for that before invoking.
        /// </summary>
        private static Func<RiaSession, SystemContextElementNode, string> _validationMethod;
        private static Action<RiaSession, SystemContextElementNode, string> _updatedMethod;
        private static Action<RiaSession, SystemContextElementNode> _deletedMethod;
        private static Action<RiaSession, SystemContextElementNode> _savedMethod;
        /// <summary>
        /// The session is handed to every hook invocation and to every wrapper the association
        /// getters construct.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        #endregion

        #region Instance
        /// <summary>
        /// Set only by the constructors; every member below reads or writes through it.
        /// </summary>
        public IAbstractDiagramNode Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// These state flags forward directly to Instance without the null check that Id and
        /// Version use.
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

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Reports 0 instead of throwing when there is no underlying entity.
                return Instance == null ? 0 : Instance.Id;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance == null ? 0 : Instance.Version;
            }
        }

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

        [Subsets(typeof(IElement), nameof(IElement.StereoType))]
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

        [Subsets(typeof(IElement), nameof(IElement.AllProperties))]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// AllProperties is read-only, so the collection is changed only through this pair, which
        /// forwards to the entity.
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

        #region Constructor
        public SystemContextElementNode(RiaSession session, IAbstractDiagramNode instance)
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
            // The argument is passed through EntityService.UnproxyEntity first, so Instance holds
            // what that call returns rather than the caller's reference.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        public SystemContextElementNode(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            this.Instance = new IAbstractDiagramNode();
            // The subtype string is what marks this generic diagram node as a
            // SystemContextElementNode; the getters in this class test SubtypeName against strings
            // of this form.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode";
        }
        #endregion

        #region Associations
        [Subsets(typeof(IDiagramElement), nameof(IDiagramElement.SemanticElement), "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")]
        public virtual SystemContextElement SystemContextElement
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // A semantic element of any other subtype yields null here, the same result as
                // having no semantic element at all; each successful read builds a fresh
                // SystemContextElement wrapper.
                var semanticElement = Instance.GetSemanticElementAs<IDomainElement>();
                if (semanticElement != null && semanticElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")
                {
                    return new SystemContextElement(RiaSession, semanticElement);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.SemanticElement = null;
                }
                else
                {
                    // Assigns only when the stored element differs from value.Instance, so setting
                    // the same element again leaves the entity unchanged.
                    if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                    {
                        Instance.SemanticElement = (value.Instance);
                    }
                }
            }
        }

        [Subsets(typeof(IElement), nameof(IElement.Owner), "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
        public virtual SystemContextDiagram SystemContextDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Same pattern as the semantic element getter: a parent diagram whose SubtypeName
                // differs is reported as null.
                var owner = Instance.GetParentAs<IAbstractDiagram>();
                if (owner != null && owner.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    return new SystemContextDiagram(RiaSession, owner);
                }
                return null;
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
                }
                else
                {
                    // Assigns the parent only when it differs from the diagram's entity, so
                    // repeated sets with the same diagram leave the entity unchanged.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = (value.Instance);
                    }
                }
            }
        }

        public virtual IList<ContextElementLink> OutgoingContextElementLinks
        {
            get
            {
                // A new list is built on each read, so adding to or removing from it does not
                // change the entity's edges.
                IList<ContextElementLink> links = new List<ContextElementLink>();
                if (Instance == null)
                {
                    return links;
                }
                // Only outgoing simple edges whose SubtypeName is the ContextElementLink string
                // are wrapped; other outgoing edges are skipped.
                foreach (var connection in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))
                {
                    links.Add(new ContextElementLink(RiaSession, connection));
                }
                return links;
            }
        }

        public virtual IList<ContextElementRuleApplicationLink> ContextElementRuleApplicationLinks
        {
            get
            {
                IList<ContextElementRuleApplicationLink> links = new List<ContextElementRuleApplicationLink>();
                if (Instance == null)
                {
                    return links;
                }
                // Unlike the getter above, this one reads incoming edges, keeping those whose
                // subtype is ContextElementRuleApplicationLink.
                foreach (var connection in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))
                {
                    links.Add(new ContextElementRuleApplicationLink(RiaSession, connection));
                }
                return links;
            }
        }

        #endregion

        #region Actions

        #region Validation of business rules

        /// <summary>
        /// Each handler in the invocation list is called separately, because invoking a multicast
        /// Func directly would return only the last handler's string. Empty results add no
        /// separator: handlers returning "A", "", "B" give "A", then "A", then "A" + newline + "B".
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                foreach (var validationFunction in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemContextElementNode, string>>())
                {
                    string error = validationFunction(RiaSession, this);
                    errors = errors + (String.IsNullOrEmpty(errors) || String.IsNullOrEmpty(error) ? "" : Environment.NewLine) + error;
                }
                return errors;
            }
            // With no handlers registered, validation reports no errors as an empty string.
            return string.Empty;
        }

        public static Func<RiaSession, SystemContextElementNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            // The setter is private, so the hook can only change through AddValidationMethod and
            // RemoveValidationMethod; Interlocked.Exchange swaps the field reference atomically.
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        #endregion

        #region EntityUpdated action

        /// <summary>
        /// All registered update handlers run in registration order with the changed property's
        /// name.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, SystemContextElementNode, string> UpdatedMethod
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

        #endregion

        #region EntityDeleted action

        /// <summary>
        /// Runs every registered delete handler; nothing happens when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, SystemContextElementNode> DeletedMethod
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

        #endregion

        #region Validation and update registration

        public static void AddValidationMethod(Func<RiaSession, SystemContextElementNode, string> validationMethod)
        {
            // Delegate.Combine with a null current value returns the new handler alone, and
            // registering the same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, SystemContextElementNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, SystemContextElementNode, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration, leaves the list unchanged if
            // the handler is absent, and returns null once the last handler is removed.
            ValidationMethod = (Func<RiaSession, SystemContextElementNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, SystemContextElementNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SystemContextElementNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextElementNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SystemContextElementNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region EntitySaved action

        /// <summary>
        /// Runs every registered save handler with the session and this wrapper.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, SystemContextElementNode> SavedMethod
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

        public static void AddSavedMethod(Action<RiaSession, SystemContextElementNode> savedMethod)
        {
            // Same combine rules as the validation hook: the first registration replaces null,
            // duplicates run once per registration.
            SavedMethod = (Action<RiaSession, SystemContextElementNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, SystemContextElementNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SystemContextElementNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Deletion registration

        public static void AddDeletedMethod(Action<RiaSession, SystemContextElementNode> deletedMethod)
        {
            // Registers a handler that EntityDeleted invokes; removal follows the same
            // Delegate.Remove rules as the other hooks.
            DeletedMethod = (Action<RiaSession, SystemContextElementNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, SystemContextElementNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SystemContextElementNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region EntityLifecycleUpdated action

        /// <summary>
        /// Declared here rather than with the other hook fields, but it follows the same
        /// null-means-none convention.
        /// </summary>
        private static Action<RiaSession, SystemContextElementNode> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, SystemContextElementNode> EntityLifecycleUpdatedMethod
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
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextElementNode> entityLifecycleUpdatedMethod)
        {
            // Combining onto the current value keeps earlier lifecycle handlers and appends this
            // one.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextElementNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextElementNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextElementNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes the lifecycle handlers only when at least one is registered.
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
        /// Dispatches to the same UpdatedMethod handlers as EntityUpdated, with the same arguments.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        #endregion
    }
}
