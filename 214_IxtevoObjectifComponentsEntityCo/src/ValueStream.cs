/*
 * Defines a ValueStream entity, built on the IElement base class, with text fields, a one-to-one
 * link to a Project, and collections of ProjectBudget and AssignedResourcePool items. The public
 * Add and Remove methods work by setting the item's own reference, whose setter calls back into
 * the Internal add and remove methods, so both sides stay consistent. The Internal remove methods
 * do nothing once this stream is deleted. The Identifier and Description setters raise
 * UpdatedMethod notifications, and the lifecycle overrides chain to the base class while calling
 * static Saved, Deleted and Validation delegates shared by every instance. Deleting runs the
 * Deleted handlers, then detaches each budget, each resource pool and the project before the base
 * cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    // Default implementation for the ValueStream type.
    [SemanticEntityName("ValueStream")]
[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public class ValueStream : IElement
    {
        private string _identifier;
        private string _description;
        /// <summary>
        /// Plain-text copy of Description, rewritten each time the Description setter runs.
        /// </summary>
        private string _descriptionAsPlainText;
        private Project _valueStreamProject;
        private static Func<ValueStream, ISession, string> _validationMethod;
        private static Action<ISession, ValueStream> _deletedMethod;
        private static Action<ISession, ValueStream, string> _updatedMethod;
        private static Action<ISession, ValueStream> _savedMethod;
        /// <summary>
        /// Backing list that is exposed only as read-only snapshots and changed only through
        /// InternalAddItemToBudgets and InternalRemoveItemFromBudgets.
        /// </summary>
        private IList<ProjectBudget> _budgets = new List<ProjectBudget>();
        private IList<AssignedResourcePool> _assignedResourcePools = new List<AssignedResourcePool>();
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string Identifier
        {
            get { return _identifier; }
            // Notifies on every assignment, even when the value is unchanged, because the setter
            // does no equality check.
            set
            {
                _identifier = value;
                InvokeUpdatedMethods("Identifier");
            }
        }
        
        [LargeTextFormat("RTF")]
        public virtual string Description
        {
            get { return _description; }
            set
            {
                // Handlers are called before the plain-text copy is refreshed, so during the
                // notification DescriptionAsPlainText still holds the text derived from the
                // previous Description.
                _description = value;
                InvokeUpdatedMethods("Description");
                // Keeps the plain-text copy in step with the RTF description on every set.
                DescriptionAsPlainText = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string DescriptionAsPlainText
        {
            get
            {
                return _descriptionAsPlainText;
            }
            protected set
            {
                _descriptionAsPlainText = value;
            }
        }
        
        public virtual Project ValueStreamProject
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _valueStreamProject as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) { initializer.Initialize(); }
                    return (Project)initializer.GetImplementation();
                }
                return _valueStreamProject;
            }
            set
            {
                // Ignored once this stream is deleted, or when the same project is assigned again.
                if (!this.IsEntityDeleted && _valueStreamProject != value)
                {
                    // Clears the old project's back-reference first, then stores the new project
                    // and tells it that this stream contains it.
                    if (_valueStreamProject != null) { _valueStreamProject.SetContainedInValueStream(null); }
                    _valueStreamProject = value;
                    if (value != null) { value.SetContainedInValueStream(this); }
                }
            }
        }
        
        ///<summary>
        /// A collection containing all project budgets that are assigned to this value stream.
        ///</summary>
        public virtual ReadOnlyCollection<ProjectBudget> Budgets
        {
            get
            {
                // Builds a fresh list on each read and unwraps any lazy proxies, so callers get a
                // read-only snapshot that later list changes do not affect.
                IList<ProjectBudget> items = new List<ProjectBudget>();
                for (int i = 0; i < _budgets.Count; i++)
                {
                    ProjectBudget item = _budgets[i];
                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) { initializer.Initialize(); }
                        item = (ProjectBudget)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<ProjectBudget>(items);
            }
        }
        
        ///<summary>
        /// A collection containing all resource allocations that are active for resources 
        ///</summary>
        public virtual ReadOnlyCollection<AssignedResourcePool> AssignedResourcePools
        {
            get
            {
                // Returning a snapshot lets OnDelete clear each item's AssignedValueStream, which
                // calls back into InternalRemoveItemFromAssignedResourcePools, while it loops.
                IList<AssignedResourcePool> items = new List<AssignedResourcePool>();
                for (int i = 0; i < _assignedResourcePools.Count; i++)
                {
                    AssignedResourcePool item = _assignedResourcePools[i];
                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized) { initializer.Initialize(); }
                        item = (AssignedResourcePool)initializer.GetImplementation();
                    }
                    items.Add(item);
                }
                return new ReadOnlyCollection<AssignedResourcePool>(items);
            }
        }
        
        [Subsets(typeof(IElement), "Owner")]
        public virtual Project Container
        {
            get
            {
                // The owner comes from the base class. A proxied owner is reloaded as a Project
                // through the session and unproxied; without a session, the owner is returned as
                // it is.
                IElement owner = InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    owner = _session.Get<Project>(owner.Id);
                    if (owner != null) { owner = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner); }
                }

                // Null when the owner is not a Project.
                return owner as Project;
            }
            set
            {
                // Assigns Owner only when it differs, so setting the same project again does
                // nothing.
                if (Owner == null || !Owner.Equals(value)) { this.Owner = value; }
            }
        }

        /// <summary>
        /// Provides a method for iterating over assigned ValidationMethod delegates.
        ///</summary> 
        public static Func<ValueStream, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Atomic swap of the shared delegate field; every ValueStream instance sees the same
            // handlers.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<ValueStream, ISession, string> validationMethod)
        {
            // Combine appends the delegate; when no handlers are registered yet, the result is the
            // new delegate alone.
            ValidationMethod = (Func<ValueStream, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<ValueStream, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<ValueStream, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Provides a method for iterating over assigned DeletedMethod delegates.
        /// </summary> 
        public static Action<ISession, ValueStream> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, ValueStream> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ValueStream>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, ValueStream> deletedMethod)
        {
            DeletedMethod = (Action<ISession, ValueStream>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Provides a method for iterating over assigned UpdatedMethod delegates.
        /// </summary>
        public static Action<ISession, ValueStream, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Add a <see cref="Action{ISession,ValueStream,String}"/> delegate to property updates.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, ValueStream, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ValueStream, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove a <see cref="Action{ISession,ValueStream,String}"/> delegate from property updates.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, ValueStream, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, ValueStream, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Provides a method for iterating over assigned SavedMethod delegates.
        /// </summary> 
        public static Action<ISession, ValueStream> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, ValueStream> savedMethod)
        {
            SavedMethod = (Action<ISession, ValueStream>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, ValueStream> savedMethod)
        {
            SavedMethod = (Action<ISession, ValueStream>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        
        
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        protected override void OnSave()
        {
            // The base save logic runs before this type's SavedMethod handlers.
            base.OnSave();
            if (SavedMethod != null) { SavedMethod(_session, this); }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // Deleted handlers run first, while the budgets, resource pools and project are still
            // attached.
            if (DeletedMethod != null) { DeletedMethod(_session, this); }
            // Budgets returns a snapshot, so each budget's ValueStream can be cleared while
            // iterating.
            foreach (var item in  Budgets) { item.ValueStream = null; }
            // Each setter calls InternalRemoveItemFromAssignedResourcePools on this stream, which
            // leaves the list unchanged if this stream is already marked deleted.
            foreach (var item in AssignedResourcePools) { item.AssignedValueStream = null; }
            
            // A project that is itself deleted is not told to unlink; the field is cleared in
            // either case.
            if (_valueStreamProject != null && !_valueStreamProject.IsEntityDeleted)
            {
                _valueStreamProject.SetContainedInValueStream(null);
            }
            _valueStreamProject = null;
                
            // The base cleanup runs last, after all associations are released.
            base.OnDelete();
        }

        public override void Validate()
        {
            // The base checks run first; if they throw, this type's handlers never run.
            base.Validate();
            if (ValidationMethod != null)
            {
                string validationResult = string.Empty;
                foreach (Func<ValueStream, ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<ValueStream, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    validationResult += (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + item(this, _session);
                }
                // Throws one ValidationFailure holding every message. For example, results "A" and
                // "B" become "A", a line break and "B".
                if (!string.IsNullOrEmpty(validationResult))
                {
                    throw new NHibernate.Classic.ValidationFailure(validationResult);
                }

            }
        }
        
        /// <summary>
        /// Sets the association from the budget's side; nothing happens if the budget already
        /// points to this stream.
        /// </summary>
        public virtual void AddItemToBudgets(ProjectBudget item)
        {
            if (item.ValueStream != this)
            {
                item.ValueStream = this;
            }
        }
        
        /// <summary>
        /// Internal add item to collection. Ment for internal use only. Will not add any references.
        /// </summary>
        /// <param name="item">the item to add to this collection</param>
        protected internal virtual void InternalAddItemToBudgets(ProjectBudget item)
        {
            _budgets.Add(item);
        }
        
        
        public virtual void RemoveItemFromBudgets(ProjectBudget item)
        {
            // A deleted stream ignores removal requests.
            if (IsEntityDeleted) return;
            // A deleted item is dropped from the list directly, without resetting its reference.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromBudgets(item);
                return;
            }
            
            // Otherwise the budget's own reference is cleared, but only if it actually points to
            // this stream.
            if (item.ValueStream == this) { item.ValueStream = null; }
        }
        
        /// <summary>
        /// Internal remove item from collection. Ment for internal use only. Will not remove any references.
        /// </summary>
        /// <param name="item">the item to remove from this collection</param>
        protected internal virtual void InternalRemoveItemFromBudgets(ProjectBudget item)
        {
            // Skipped while this stream is deleted, so the list keeps its contents.
            if(!IsEntityDeleted) { _budgets.Remove(item); }
        }
        
        
        public virtual void AddItemToAssignedResourcePools(AssignedResourcePool item)
        {
            if (item.AssignedValueStream != this)
            {
                // Example: for an item pointing at stream A, the setter removes it from A's list
                // and then calls InternalAddItemToAssignedResourcePools here, which appends it.
                item.AssignedValueStream = this;
            }
        }
        
        /// <summary>
        /// Internal add item to collection. Ment for internal use only. Will not add any references.
        /// </summary>
        /// <param name="item">the item to add to this collection</param>
        protected internal virtual void InternalAddItemToAssignedResourcePools(AssignedResourcePool item)
        {
            // No duplicate check here: AssignedResourcePool's setter calls this only after its own
            // inequality test, which keeps an item from being listed twice.
            _assignedResourcePools.Add(item);
        }
        
        
        public virtual void RemoveItemFromAssignedResourcePools(AssignedResourcePool item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromAssignedResourcePools(item);
                return;
            }
            
            // Setting null runs the item's setter, which calls
            // InternalRemoveItemFromAssignedResourcePools on this stream.
            if (item.AssignedValueStream == this) { item.AssignedValueStream = null; }
        }
        
        /// <summary>
        /// Internal remove item from collection. Ment for internal use only. Will not remove any references.
        /// </summary>
        /// <param name="item">the item to remove from this collection</param>
        protected internal virtual void InternalRemoveItemFromAssignedResourcePools(AssignedResourcePool item)
        {
            // Skipped while this stream is deleted, matching the budget list.
            if(!IsEntityDeleted) { _assignedResourcePools.Remove(item); }
        }
        

        /// <summary>
        /// Sets the link from the project's side without calling back into the new project; a null
        /// item only clears the field and does not notify the previous project.
        /// </summary>
        protected internal virtual void SetValueStreamProject(Project item)
        {
            if (item == null)
            {
              // valueStreamProject is set to null
              _valueStreamProject = null;
              return;
            }
            // assigning same objects will do nothing
            if (item == _valueStreamProject) return;

            // remove the "other side" of the association. It was a ref to this object.
            // ReSharper disable once InconsistentNaming
            Project oldValueStreamProject = _valueStreamProject;
            // set the ValueStreamProject property to point to the new object
            _valueStreamProject = item;
            
            // if it already referenced another item, remove our reference to the other one
            if (oldValueStreamProject != null && !oldValueStreamProject.IsEntityDeleted)
            {
                // Unlinks the old project only if it still names this stream and is not deleted,
                // so a project that has already moved elsewhere is left alone.
                if (Equals(oldValueStreamProject.ContainedInValueStream))
                {
                    oldValueStreamProject.SetContainedInValueStream(null);
                }
            }
        }

        #region Other methods
        
        /// <summary>
        /// This type's handlers run before the base class's handlers, and each receives the same
        /// property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if ( UpdatedMethod != null )
            {
                UpdatedMethod(_session, this, propertyName);
            }
            
            base.InvokeUpdatedMethods(propertyName);
        }
        
        #endregion
    }
    
}
