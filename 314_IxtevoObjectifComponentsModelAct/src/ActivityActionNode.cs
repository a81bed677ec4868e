// **************************************************************************************************

// THIS IS A GENERATED FILE. DO NOT MODIFY

// **************************************************************************************************

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    /// <summary>
    /// Presents a generic diagram node entity as an activity action node, passing state, name,
    /// stereotype and properties through to the wrapped entity held in Instance. A node's role is
    /// marked by a SubtypeName string. The session-only constructor stamps that string on a new
    /// entity. The navigation getters keep only parents, lane references and edges whose
    /// SubtypeName matches the wrapper they build, and they create fresh wrappers on every read.
    /// Lifecycle hooks (validate, updated, saved, deleted, lifecycle updated) dispatch to static
    /// multicast delegates that callers register through the Add and Remove methods. Each
    /// registered handler is therefore shared by all instances and receives the session and the
    /// node on each call.
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
    public class ActivityActionNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Session handed on to every wrapper this node creates for related entities and to each
        /// registered handler.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Underlying entity. All data properties read and write through it, so a change made
        /// through this wrapper lands directly on the entity.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }
        
        /// <summary>
        /// Returns the wrapped entity itself, not this wrapper.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The three state flags read the entity with no null check, unlike Id and Version below.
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
        /// Returns 0 instead of dereferencing when no entity is wrapped. Version follows the same
        /// rule.
        /// </summary>
        [DomainElementInstanceProperty()]
        public Int64 Id
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }
                else
                {
                    return 0;
                }
            }
        }

        [DomainElementInstanceProperty()]
        public Int64 Version
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Name has no null guard, so it reads and writes the entity directly.
        /// </summary>
        [DomainElementInstanceProperty()]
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
        /// The Subsets attribute ties this property to the StereoType property declared on
        /// IElement.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
        /// Exposes the entity's read-only collection. Changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the entity.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }




        /// <summary>
        /// Wraps an existing node. Both arguments are required, and the entity is passed through
        /// EntityService.UnproxyEntity with this session before being stored. SubtypeName is
        /// neither checked nor set here.
        /// </summary>
        public ActivityActionNode(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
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
            Instance = RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }

        public ActivityActionNode(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // Builds a new entity and tags it with this wrapper's full type name. This is the kind
            // of exact SubtypeName string the getters below match on, so the tag decides which
            // wrapper later recognises the node.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode"; 
        }

        /// <summary>
        /// Maps this property onto IElement's Owner, narrowed to the ActivityDiagram subtype.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual ActivityDiagram ActivityDiagram
        {
        	get
			{
                if (this.Instance == null)
                {
                    return null;
                }

				// The parent is fetched as IAbstractDiagram and is wrapped only when its
				// SubtypeName names ActivityDiagram. A parent of any other diagram subtype, or no
				// parent at all, reads as null. Each read returns a new ActivityDiagram wrapper,
				// so two reads are separate objects.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram p = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();          
				if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
				{
                     return new ActivityDiagram(RiaSession, p);
				}
				return null;
			}
			set
			{
                if (this.Instance == null)
                {
                    return;
                }

				// Null detaches the node from its parent. Otherwise the parent is written only
				// when it differs from value.Instance by Equals, so assigning the diagram already
				// set leaves Instance.Parent untouched.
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

        public virtual System.Collections.Generic.IList<ActivityLaneNodeReference> ActivityLaneReferences
        {
            get
			{
                // A new list is built on each read. Adding to or removing from it does not change
                // the entity's lane references.
                var result = new List<ActivityLaneNodeReference>();

                if (this.Instance == null)
                {
                    return result;
                }

				// LaneReferences is filtered first by type and then by exact SubtypeName. A lane
				// reference with any other subtype string is skipped, and each match gets a new
				// wrapper.
				foreach (var objectInstance in Instance.LaneReferences.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
				{
                     result.Add(new ActivityLaneNodeReference(RiaSession, objectInstance));
				}
				return result;
			}
        }

        /// <summary>
        /// Bound to IDiagramElement's SemanticElement. The getter reads it back typed as
        /// ModelActivityElement.
        /// </summary>
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement ActivityElement
        {
        	get
			{
                if (this.Instance == null)
                {
                    return null;
                }

				return Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement>();
			}
			set
			{
                if (this.Instance == null)
                {
                    return;
                }

				// Follows the same rule as the ActivityDiagram setter: null clears the element,
				// and otherwise it is written only when Equals reports a different element.
				if (value == null)
				{
					Instance.SemanticElement = null;
				}
				else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
				{
					Instance.SemanticElement = value;
				}
			}
		}

        public virtual System.Collections.Generic.IList<ActivityObjectLink> OutgoingControlLinks
        {
            get
			{
                var result = new List<ActivityObjectLink>();

                if (this.Instance == null)
                {
                    return result;
                }

				// Keeps only outgoing simple edges tagged as ActivityObjectLink. The list is
				// rebuilt and every edge is rewrapped on each read, so the result is a snapshot.
				foreach (var objectInstance in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"))
				{
                     result.Add(new ActivityObjectLink(RiaSession, objectInstance));
				}
				return result;
			}
        }

        public virtual System.Collections.Generic.IList<ActivityObjectLink> IncomingControlLinks
        {
            get
			{
                var result = new List<ActivityObjectLink>();

                if (this.Instance == null)
                {
                    return result;
                }

				// Mirrors OutgoingControlLinks, but over IncomingSimpleEdges with the same
				// SubtypeName filter.
				foreach (var objectInstance in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"))
				{
                     result.Add(new ActivityObjectLink(RiaSession, objectInstance));
				}
				return result;
			}
        }


        /// <summary>
        /// Returns an empty string when no validator is registered. Otherwise each validator is
        /// called in the order it was added, with the session and this node, and their messages are
        /// joined into one string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var errorMessage = string.Empty;
                // GetInvocationList splits the multicast delegate so that every validator's return
                // value is kept. Invoking the combined Func directly would yield only the last
                // validator's message.
                foreach (Func<RiaSession, ActivityActionNode, String> d in ValidationMethod.GetInvocationList())
                {
                    errorMessage = errorMessage + d(RiaSession, this) + ((string.IsNullOrEmpty(errorMessage)) ? "" : Environment.NewLine);
                }
                return errorMessage;
            }

            return string.Empty;
        }
        /// <summary>
        /// Static, so the validators registered here apply to every ActivityActionNode regardless
        /// of session.
        /// </summary>
        private static Func<RiaSession, ActivityActionNode, String> _validationMethod;

        /// <summary>
        /// The setter is private, so changes go through AddValidationMethod and
        /// RemoveValidationMethod. Each new chain is stored with Interlocked.Exchange.
        /// </summary>
        public static Func<RiaSession, ActivityActionNode, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Calls every registered updated handler with the changed property's name. As with any
        /// multicast delegate, a handler that throws stops the handlers after it.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        private static Action<RiaSession, ActivityActionNode, String> _updatedMethod;

        public static Action<RiaSession, ActivityActionNode, String> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }


        /// <summary>
        /// Runs the registered delete handlers, if any, for this node. The null check lets the hook
        /// be called safely when the chain is empty.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, ActivityActionNode> _deletedMethod;

        public static Action<RiaSession, ActivityActionNode> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine returns validationMethod itself when nothing is registered yet and
        /// otherwise appends it, so handlers run in registration order. Adding the same delegate
        /// twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ActivityActionNode, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ActivityActionNode, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, ActivityActionNode, String> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing a delegate that was
            // never added leaves the chain unchanged. Removing the only one sets the chain to
            // null, which Validate treats as no validators.
            ValidationMethod = (Func<RiaSession, ActivityActionNode, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Updated handlers follow the same Combine and Remove rules as the validators.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ActivityActionNode, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityActionNode, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityActionNode, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityActionNode, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Invokes the saved handlers with the session and this node. Nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, ActivityActionNode> _savedMethod;

        public static Action<RiaSession, ActivityActionNode> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Saved and deleted handlers are registered with the same Combine and Remove rules as the
        /// validators.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ActivityActionNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityActionNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ActivityActionNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityActionNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ActivityActionNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityActionNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ActivityActionNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityActionNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Separate from UpdatedMethod: these handlers receive no property name and run only from
        /// EntityLifecycleUpdated.
        /// </summary>
        private static Action<RiaSession, ActivityActionNode> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, ActivityActionNode> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityActionNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityActionNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityActionNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityActionNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the lifecycle handlers with the session and this node, and skips the call when the
        /// chain is null.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the same UpdatedMethod chain as EntityUpdated, with the same arguments. A
        /// handler registered once is therefore reached through either entry point.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null )
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}
