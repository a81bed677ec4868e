/*
 * Wraps a diagram edge entity as a typed link that joins two ClassNode wrappers, carries a depends
 * relationship as its semantic element and is owned by a ClassDiagram. Element properties pass
 * straight through to the wrapped edge. Each reference getter builds a fresh wrapper and returns
 * null when the related entity's SubtypeName does not name the expected wrapper type. Static
 * delegate chains for validation, update, delete, save and lifecycle events are shared by every
 * instance. They change only through the Add/Remove methods and run when the matching override is
 * called, each time receiving the instance's session and the wrapper itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using N = Ixtevo.Objectif.Components.EntityComponent.Entities;

using R = Ixtevo.RiaFramework.RiaEntityAttributes;
using S = Ixtevo.RiaFramework.RiaServices;
using W = Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers {
    [W.DomainEntityWrapper(typeof(N.IAbstractDiagramEdge))]
    public class ClassDependsRelationshipLink : S.AbstractDomainEntityWrapper {
        /// <summary>
        /// Static hook chains shared by all instances of this wrapper; each stays null until
        /// something is registered and may hold several delegates combined into one multicast
        /// chain.
        /// </summary>
        private static Func<S.RiaSession, ClassDependsRelationshipLink, string> _validationMethod;
        private static Action<S.RiaSession, ClassDependsRelationshipLink, string> _updatedMethod;
        private static Action<S.RiaSession, ClassDependsRelationshipLink> _deletedMethod;
        private static Action<S.RiaSession, ClassDependsRelationshipLink> _savedMethod;
        private static Action<S.RiaSession, ClassDependsRelationshipLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Every hook receives this session, and the Source and Target getters use it to query node
        /// entities.
        /// </summary>
        protected S.RiaSession RiaSession { get; private set; }
        public N.IAbstractDiagramEdge Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped edge entity, not this wrapper.
        /// </summary>
        public override object GetInstance() => this.Instance;

        /// <summary>
        /// Unlike Id and Version below, these flags read Instance without a null check.
        /// </summary>
        public override bool IsEntityTransient => this.Instance.IsEntityTransient;
        public override bool IsEntityPersistent => this.Instance.IsEntityPersistent;
        public override bool IsEntityDeleted => this.Instance.IsEntityDeleted;

        #region IElement Interface

        /// <summary>
        /// Id and Version yield 0 instead of failing when there is no wrapped instance.
        /// </summary>
        [W.DomainElementInstanceProperty]
        public long Id => this.Instance != null ? this.Instance.Id : 0;

        [W.DomainElementInstanceProperty]
        public long Version => this.Instance != null ? this.Instance.Version : 0;

        [W.DomainElementInstanceProperty]
        public string Name
        {
            // No null guard here, unlike Id and Version.
            get => this.Instance.Name;

            set => this.Instance.Name = value;
        }

        [R.Subsets(typeof(N.IElement), "StereoType")]
        public N.IStereoType StereoType
        {
            get => this.Instance.StereoType;

            set => this.Instance.StereoType = value;
        }
        
        /// <summary>
        /// Read-only view; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the wrapped edge.
        /// </summary>
        [R.Subsets(typeof(N.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<N.IProperty> AllProperties => this.Instance.AllProperties;

        public void AddItemToAllProperties(N.IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(N.IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion

        /// <summary>
        /// Wraps an existing edge. The session is checked before the instance, so a call with both
        /// null reports the session. The stored Instance is whatever UnproxyEntity returns for the
        /// given edge.
        /// </summary>
        public ClassDependsRelationshipLink(S.RiaSession session, N.IAbstractDiagramEdge instance) 
        {
            RiaSession = session ?? throw new ArgumentNullException("session");

            if (instance == null) throw new ArgumentNullException("instance");
            
            Instance = S.EntityService.UnproxyEntity<N.IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a new edge and stamps its SubtypeName with this wrapper's full type name, the
        /// same string that GetClassDependsLinks filters on to recognise edges of this kind.
        /// </summary>
        public ClassDependsRelationshipLink(S.RiaSession session)
        {
            RiaSession = session ?? throw new ArgumentNullException("session");
            
                this.Instance = new N.IAbstractDiagramEdge();

                Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDependsRelationshipLink";
        }

        #region Reference Properties
        #region SemanticElement
        [R.Subsets(typeof(N.IDiagramElement), "SemanticElement")]
        public virtual N.IDependsRelationship DependsRelationship
        {
            // Reads the semantic element through GetSemanticElementAs, typed as a depends
            // relationship.
            get => this.Instance == null ? null : this.Instance.GetSemanticElementAs<N.IDependsRelationship>();
            set
            {
                if (this.Instance == null) return;
                
                if (value == null)
                {
                    this.Instance.SemanticElement = null;
                    return;
                }

                // Assigns only when the value differs by Equals, so setting the current value
                // again leaves the edge untouched; null clears it.
                if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value))
                {
                    this.Instance.SemanticElement = value;
                }
            }
        }
        #endregion

        #region Source
        /// <summary>
        /// Each get builds a new ClassNode, so two reads are distinct wrapper objects; compare
        /// their Instance values, not the wrappers.
        /// </summary>
        public virtual ClassNode SourceNode
        {
            get
            {
                var p = this.Instance?.Source;
                if (p == null) return null;

                var instance = p as N.IAbstractDiagramNode;
                // If Source is not already a diagram node object, it is looked up again by Id
                // through QueryEntity in this session.
                if (instance == null) instance = S.EntityService.QueryEntity<N.IAbstractDiagramNode>(this.RiaSession, p.Id);
                // A node whose SubtypeName names anything other than ClassNode yields null, just
                // as a missing one does.
                return (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" ? new ClassNode(this.RiaSession, instance) : null);
            }
            set
            {
                if (this.Instance == null) return;

                if (value == null)
                {
                    this.Instance.Source = null;
                    return;
                }

                // The comparison and the assignment use the wrapped node entity, value.Instance,
                // not the ClassNode wrapper.
                if (this.Instance.Source == null || !this.Instance.Source.Equals(value.Instance))
                {
                    this.Instance.Source = value.Instance;
                }
            }
        }
        #endregion

        #region Target
        /// <summary>
        /// Mirrors SourceNode for the Target end, including the lookup by Id and the ClassNode
        /// SubtypeName check.
        /// </summary>
        public virtual ClassNode TargetNode
        {
            get
            {
                var p = this.Instance?.Target;
                if (p == null) return null;

                var instance = p as N.IAbstractDiagramNode;
                if (instance == null) instance = S.EntityService.QueryEntity<N.IAbstractDiagramNode>(this.RiaSession, p.Id);
                return (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode" ? new ClassNode(this.RiaSession, instance) : null);
            }
            set
            {
                if (this.Instance == null) return;

                if (value == null)
                {
                    this.Instance.Target = null;
                    return;
                }

                if (this.Instance.Target == null || !this.Instance.Target.Equals(value.Instance))
                {
                    this.Instance.Target = value.Instance;
                }
            }
        }
        #endregion
        #endregion

        #region Parent Property
        [R.Subsets(typeof(N.IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual ClassDiagram ClassDiagram
        {
            get
            {
                if (this.Instance == null) return null;

                // A parent that is not a diagram, or a diagram whose SubtypeName is not
                // ClassDiagram, yields null.
                var p = this.Instance.GetParentAs<N.IAbstractDiagram>();
                return (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram" ? new ClassDiagram(this.RiaSession, p) : null);
            }
            set
            {
                if (this.Instance == null) return;

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                // Stores the wrapped diagram entity as Parent, and only when it differs from the
                // current one.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }
        #endregion

        #region Validate/Update/Delete Methods
        /// <summary>
        /// Runs every registered validator in registration order and joins their messages with line
        /// breaks. A separator is added only when the text so far is non-empty. Validators
        /// returning "A" then "B" give "A", a line break, "B". Returning "" then "B" gives just
        /// "B". Returning "A" then "" gives "A" followed by a trailing line break. With no
        /// validators the result is empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // The chain is walked through GetInvocationList because invoking a multicast Func
                // directly would return only the last delegate's result.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<S.RiaSession, ClassDependsRelationshipLink, string>>())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(this.RiaSession, this);
                }
                return result;
            }

            return string.Empty;
        }

        public static Func<S.RiaSession, ClassDependsRelationshipLink, string> ValidationMethod
        {
            get => _validationMethod;
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Passes the changed property's name to every registered handler in the chain. If one
        /// throws, the handlers after it do not run.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<S.RiaSession, ClassDependsRelationshipLink, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<S.RiaSession, ClassDependsRelationshipLink> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
        #region Add/Remove Validation Methods
        /// <summary>
        /// Combining with a null chain returns the new delegate itself. Registering the same
        /// delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<S.RiaSession, ClassDependsRelationshipLink, string> validationMethod)
        {
            ValidationMethod = (Func<S.RiaSession, ClassDependsRelationshipLink, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing a delegate that is not
        /// registered leaves the chain unchanged, and removing the only one sets it back to null.
        /// </summary>
        public static void RemoveValidationMethod(Func<S.RiaSession, ClassDependsRelationshipLink, string> validationMethod)
        {
            ValidationMethod = (Func<S.RiaSession, ClassDependsRelationshipLink, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region Add/Remove Updated Methods
        public static void AddUpdatedMethod(Action<S.RiaSession, ClassDependsRelationshipLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<S.RiaSession, ClassDependsRelationshipLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region Add/Remove Deleted Methods
        public static void AddDeletedMethod(Action<S.RiaSession, ClassDependsRelationshipLink> deletedMethod)
        {
            DeletedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<S.RiaSession, ClassDependsRelationshipLink> deletedMethod)
        {
            DeletedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink>) Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion
        #endregion

        #region Entity Saved/Lifecycle Methods

        /// <summary>
        /// Runs the whole saved chain with this wrapper's session. Nothing happens when no handler
        /// is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<S.RiaSession, ClassDependsRelationshipLink> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
        #region Add/Remove Save Methods

        public static void AddSavedMethod(Action<S.RiaSession, ClassDependsRelationshipLink> savedMethod)
        {
            SavedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<S.RiaSession, ClassDependsRelationshipLink> savedMethod)
        {
            SavedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        #region Entity Lifecycle Updated Methods

        public static Action<S.RiaSession, ClassDependsRelationshipLink> EntityLifecycleUpdatedMethod
        {
            get => _entityLifecycleUpdatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        #region Add/Remove EntityLifecycleUpdated Methods

        public static void AddEntityLifecycleUpdatedMethod(Action<S.RiaSession, ClassDependsRelationshipLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<S.RiaSession, ClassDependsRelationshipLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<S.RiaSession, ClassDependsRelationshipLink>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        #endregion

        /// <summary>
        /// Runs the lifecycle chain registered through AddEntityLifecycleUpdatedMethod, if any.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
        #endregion
        #endregion

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same effect as EntityUpdated. The null-conditional reads the chain once, so a
            // concurrent removal cannot null it between the check and the call.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
}
