/*
 * Wraps an IAbstractDiagramNode entity as a UnitNode: the wrapper keeps a RiaSession and the
 * entity, and forwards name, stereotype and property access to the entity. Typed navigation to a
 * semantic Unit, an owning BlockDiagram and lane references works by comparing each related
 * entity's SubtypeName with a wrapper type's full name, and builds a new wrapper on every read.
 * Lifecycle callbacks (validate, updated, deleted, saved, lifecycle updated) run static delegate
 * chains shared by all UnitNode instances. Handlers join or leave a chain only through the static
 * Add and Remove methods.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public partial class UnitNode : AbstractDomainEntityWrapper
    {
        #region Constructors

        /// <summary>
        /// Wraps an existing entity. Both arguments are required. The stored Instance is whatever
        /// EntityService.UnproxyEntity returns for the given entity, not necessarily the same
        /// object that was passed in.
        /// </summary>
        public UnitNode(RiaSession session, IAbstractDiagramNode instance)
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
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);

        }

        /// <summary>
        /// Creates a new entity and stamps its SubtypeName with UnitNode's full name. That is the
        /// same tag convention the Unit, BlockDiagram and lane reference getters below use to pick
        /// out their own wrapper types.
        /// </summary>
        public UnitNode(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            this.Instance = new IAbstractDiagramNode();
            this.Instance.SubtypeName = typeof(UnitNode).FullName;
        }

        #endregion

        #region Properties

        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNode Instance { get; private set; }

        public override object GetInstance()
        { 
           return this.Instance;
        }

        /// <summary>
        /// The entity state flags are read straight from the wrapped entity, with no caching in the
        /// wrapper.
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

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (this.Instance == null)
                {
                    return 0;
                }
                else
                {
                    return this.Instance.Id;
                }
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (this.Instance == null)
                {
                    return 0;
                }
                else
                {
                    return this.Instance.Version;
                }
            }
        }

        [DomainElementInstanceProperty]
        public String Name
        {
            get
            {
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }

        /// <summary>
        /// The Subsets attribute maps this property onto IElement's StereoType.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
            set
            {
                this.Instance.StereoType = value;
            }
        }

        /// <summary>
        /// A read-only view. Changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion

        #region Subsets

        /// <summary>
        /// Read side: returns a new Unit wrapper only if the semantic element's SubtypeName equals
        /// typeof(Unit).FullName. For example, a semantic element stamped with UnitNode's name
        /// gives null even though a semantic element is set.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")]
        public virtual Unit Unit
        {
            get
            {
               if(this.Instance == null)
               {
                    return null;
               }

               IDomainElement parentInstance = this.Instance.GetSemanticElementAs<IDomainElement>();
               if(parentInstance != null && parentInstance.SubtypeName == typeof(Unit).FullName)
               {
                    return new Unit(this.RiaSession, parentInstance);
               }

               return null;
            }
            set
            {
               if(this.Instance == null)
               {
                    return;
               }

               // Assigning null clears the entity's semantic element.
               if(value == null)
               {
                    this.Instance.SemanticElement = null;
                
               }
               else
               {
                // Writes only when the current semantic element is null or not Equals to the new
                // one, so assigning the same Unit again sets nothing on the entity.
                if(this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value.Instance))
                  {
                       this.Instance.SemanticElement = value.Instance;
                  }
                }  
            }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual BlockDiagram BlockDiagram
        {
            get
            {
               if(this.Instance == null)
               {
                    return null;
               }

               // Same tag check as Unit, but on the parent read as IAbstractDiagram. It yields
               // null unless the parent's SubtypeName equals typeof(BlockDiagram).FullName.
               IAbstractDiagram parentInstance = this.Instance.GetParentAs<IAbstractDiagram>();
               if(parentInstance != null && parentInstance.SubtypeName == typeof(BlockDiagram).FullName)
               {
                    return new BlockDiagram(this.RiaSession, parentInstance);
               }

               return null;
            }
            set
            {
               if(this.Instance == null)
               {
                    return;
               }

               if(value == null)
               {
                    this.Instance.Parent = null;
                
               }
               else
               {
                // Writes Parent only when it is unset or differs from the new diagram's entity.
                // Null clears the parent above.
                if(this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                  {
                       this.Instance.Parent = value.Instance;
                  }
                }  
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Runs each validation handler separately and joins the non-first results with a newline.
        /// Handlers returning "A" and "B" give "A" then "A\nB". If the first returns "" and the
        /// second "B", no newline is added and the result is "B". With no handlers the result is
        /// String.Empty.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {
                String errors = String.Empty;
                // Walks GetInvocationList because calling a multicast Func directly returns only
                // the last handler's result.
                foreach (Func<RiaSession, UnitNode, String> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UnitNode, String>>())
                {
                    errors += (String.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + method(this.RiaSession, this);
                }
                return errors;
            }
            return String.Empty;
        }

        /// <summary>
        /// A single chain shared by every UnitNode. The private setter leaves AddValidationMethod
        /// and RemoveValidationMethod as the only ways to change it.
        /// </summary>
        public static Func<RiaSession, UnitNode, String> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // The new chain is stored with Interlocked.Exchange.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        private static Func<RiaSession, UnitNode, String> _validationMethod;
        #endregion

        #region Updated

        /// <summary>
        /// Passes the changed property name to every handler in the updated chain. It does nothing
        /// when the chain is empty.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, UnitNode, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        private static Action<RiaSession, UnitNode, String> _updatedMethod;

        #endregion

        #region Deleted
        /// <summary>
        /// Runs the deleted chain with this session and wrapper. It does nothing when no handler is
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, UnitNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        private static Action<RiaSession, UnitNode> _deletedMethod;


        /// <summary>
        /// Delegate.Combine on a null chain returns the handler itself. Adding the same handler
        /// twice makes it run twice. Delegate.Remove drops the last matching occurrence, and
        /// removing the final handler sets the chain back to null, so the null checks skip the
        /// call.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, UnitNode, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, UnitNode, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, UnitNode, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, UnitNode, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion

        #region Updated

        /// <summary>
        /// Same Combine and Remove behaviour as the validation chain, applied to the updated
        /// handlers that EntityUpdated and InvokeUpdatedMethods run.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, UnitNode, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UnitNode, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, UnitNode, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UnitNode, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion

        #region Saved
        /// <summary>
        /// Runs the saved chain. It does nothing when no handler is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, UnitNode> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        private static Action<RiaSession, UnitNode> _savedMethod;

        /// <summary>
        /// Adds or removes saved handlers with the same Delegate.Combine and Delegate.Remove rules
        /// as the other chains.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, UnitNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UnitNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, UnitNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UnitNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion

        #region Deleted

        /// <summary>
        /// Manages the deleted chain that EntityDeleted runs.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, UnitNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UnitNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, UnitNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UnitNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// A separate static chain for lifecycle changes. It is run only by EntityLifecycleUpdated.
        /// </summary>
        public static Action<RiaSession, UnitNode> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        private static Action<RiaSession, UnitNode> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Combine and Remove for the lifecycle chain, with the same duplicate and removal rules as
        /// the other chains.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UnitNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UnitNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UnitNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UnitNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs every lifecycle handler with this session and wrapper. It does nothing when the
        /// chain is null.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
 
        #endregion

        #region Subset Wrapper list access
        
        /// <summary>
        /// Builds a new list on every read. It keeps only lane references of type
        /// IAbstractDiagramLaneNodeReference whose SubtypeName matches
        /// BlockDiagramLaneNodeReference, and wraps each one. Adding to or removing from the
        /// returned list does not change the entity's LaneReferences.
        /// </summary>
        public virtual IList<BlockDiagramLaneNodeReference> BlockDiagramLaneNodeReferences
        {
            get
            {
                IList<BlockDiagramLaneNodeReference> coll = new List<BlockDiagramLaneNodeReference>();
                if(this.Instance == null)
                {
                    return coll;
                }
                
                foreach (IAbstractDiagramLaneNodeReference child in this.Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference).FullName))
                {
                    coll.Add(new BlockDiagramLaneNodeReference(this.RiaSession, child));
                }
                return coll;      
            } 
        }
        
        #endregion

        /// <summary>
        /// Same effect as EntityUpdated: it runs the updated chain with the property name, and the
        /// null-conditional call skips it when no handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
}
