using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// <para>An object of type ProjectGroup is a hierarchical group of users with a set of
    /// functionalities and roles from the object of type Project or Pattern.</para>
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("ProjectGroup")]
    [global::Ixtevo.RiaFramework.RiaServices.AccessScope.GuaranteedAcceessKind((global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read | global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write))]
    public partial class ProjectGroup : IElement
    {
        #region Attributes
        /// <summary>
        /// Backing fields for scalar values. The setters in this file report changes to _groupId,
        /// _notifyOnIncomingMails, _eMail and _lDAPPath through InvokeUpdatedMethods; the setters
        /// for _isDisabled, _isProjectAdministrator and _rights do not.
        /// </summary>
        private System.Guid _groupId;
        private global::System.Boolean _notifyOnIncomingMails;
        private global::System.Boolean _isDisabled;
        private global::System.Boolean _isProjectAdministrator;
        private global::System.String _eMail;
        private global::System.Int64 _rights;
        private global::System.String _lDAPPath;

        #endregion

        #region Relations
        /// <summary>
        /// Relation lists start empty, so an unsaved group can be read and added to without null
        /// checks. Each list is read only through its snapshot property and changed only through
        /// its Internal* add/remove pair.
        /// </summary>
        private IList<ActivityResource> _activityResources = new List<ActivityResource>();
        private IList<ViewGroupProjectGroup> _viewGroupProjectGroups = new List<ViewGroupProjectGroup>();
        /// <summary>
        /// Holds ProjectGroupMember rows whose MemberProjectGroup points at this group, so the
        /// group appears there as the member.
        /// </summary>
        private IList<ProjectGroupMember> _memberOfGroup = new List<ProjectGroupMember>();
        /// <summary>
        /// Holds ProjectGroupMember rows whose ProjectGroup points at this group. These share a
        /// type with _memberOfGroup but are linked through the other end.
        /// </summary>
        private IList<ProjectGroupMember> _childProjectGroupMembers = new List<ProjectGroupMember>();
        private IList<ElementHierarchyAccess> _assignedElementHierarchyAccess = new List<ElementHierarchyAccess>();
        private IList<HourlyRate> _hourlyRates = new List<HourlyRate>();
        private IList<ProjectGroupFunctionalScopeAssignment> _functionalScopeAssignments = new List<ProjectGroupFunctionalScopeAssignment>();
        private IList<StateAccess> _assignedStateAccess = new List<StateAccess>();
        private IList<ProjectGroupTransitionTypeAvailibility> _transitionTypeAvailabilities = new List<ProjectGroupTransitionTypeAvailibility>();
        #endregion
        /// <summary>
        /// Static, so one chain of each kind applies to every ProjectGroup instance in the process.
        /// A null field means no handler is registered.
        /// </summary>
        static global::System.Func<ProjectGroup, global::NHibernate.ISession, global::System.String> _validationMethod;
        static global::System.Action<global::NHibernate.ISession, ProjectGroup> _deletedMethod;
        static global::System.Action<global::NHibernate.ISession, ProjectGroup, global::System.String> _updatedMethod;
        static global::System.Action<global::NHibernate.ISession, ProjectGroup> _savedMethod;


        #region Relations

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
        {
            get
            {
                // Project and ParentAsPattern both read and write the same Owner, so setting one
                // changes what the other returns.
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement result = InternalGetOwner();
                // An owner loaded lazily may be a proxy typed to the declared element type, which
                // a plain cast to Project would not see through. The owner is therefore fetched
                // again by id through the session when one is attached.
                if (result is global::NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    // Get returns null when no Project row has this id, and the property then
                    // returns null.
                    result = _session.Get<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project>(result.Id);
                    if (result != null)
                    {
                        // Get can hand back the proxy already held in the persistence context, so
                        // it is unwrapped here to get the real Project instance.
                        result = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                    }
                }
                // Returns null when the owner is missing or is not a Project, for example when the
                // group hangs under a Pattern.
                return result as global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project;
            }
            set
            {
                // Owner is assigned only when it actually changes. A null owner is always
                // overwritten, even with null, and comparing an existing owner uses the owner's
                // own Equals.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        public virtual ReadOnlyCollection<ViewGroupProjectGroup> ViewGroupProjectGroups
        {
            get
            {
                // Builds a new list on every call. Callers get a snapshot, and changes to it or to
                // the underlying list after the call do not reach each other.
                IList<ViewGroupProjectGroup> result = new List<ViewGroupProjectGroup>();
                for (int index = 0; index < this._viewGroupProjectGroups.Count; index++)
                {
                    ViewGroupProjectGroup item = this._viewGroupProjectGroups[index];
                    // Items not yet loaded are lazy proxies, and callers are meant to receive real
                    // entity instances instead.
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        // Initializing loads the entity's state. This needs the proxy's session to
                        // still be usable, or NHibernate throws a lazy initialization error.
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        // GetImplementation returns the underlying entity, which is what ends up
                        // in the snapshot in place of the proxy.
                        item = (ViewGroupProjectGroup)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ViewGroupProjectGroup>(result);
            }
        }

        /// <summary>
        /// Only sets the item's back-reference; the list is not touched here. An item that already
        /// points at this group is left alone, so a repeated call does nothing.
        /// </summary>
        public virtual void AddItemToViewGroupProjectGroups(ViewGroupProjectGroup item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so calling it twice for one item leaves the item in
        /// the list twice.
        /// </summary>
        protected internal virtual void InternalAddItemToViewGroupProjectGroups(ViewGroupProjectGroup item)
        {
            this._viewGroupProjectGroups.Add(item);
        }

        public virtual void RemoveItemFromViewGroupProjectGroups(ViewGroupProjectGroup item)
        {
            // Once this group is marked deleted, removals are ignored, leaving its list as it was
            // at deletion time.
            if (IsEntityDeleted) return;
            // A deleted item is dropped from the list directly rather than by clearing its
            // back-reference.
            if (item.IsEntityDeleted)
                InternalRemoveItemFromViewGroupProjectGroups(item);
            else if (item.ProjectGroup == this)
            {
                // Clears the back-reference only if it points here. An item attached to another
                // group is left unchanged, and nothing is removed from this list in that case.
                item.ProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromViewGroupProjectGroups(ViewGroupProjectGroup item)
        {
            if (!IsEntityDeleted)
            {
                // List.Remove drops the first matching entry and is a no-op when the item is
                // absent. For a duplicated item, one copy stays behind.
                this._viewGroupProjectGroups.Remove(item);
            }
        }
        #endregion
        /// <summary>
        /// <para>
        /// A delegate that allows to execute additional code after ProjectGroup has been deleted.
        /// </para>
        /// </summary>
        public static global::System.Action<global::NHibernate.ISession, ProjectGroup> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Exchange swaps in the new chain as a single atomic write. Readers see either the
                // old chain or the new one.
                global::System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// <para>
        /// This methods allows to add an additional method to the static method DeletedMethod.
        /// </para>
        /// </summary>
        /// <param name="deletedMethod">This is the method that is to be added to DeletedMethod.
        /// </param>
        public static void AddDeletedMethod(Action<ISession, ProjectGroup> deletedMethod)
        {
            // Combine with a null chain returns the other delegate. Registering handler H on an
            // empty chain therefore gives exactly H, and registering H again gives H, H, which
            // runs twice.
            DeletedMethod = (Action<ISession, ProjectGroup>)Delegate.Combine(DeletedMethod, deletedMethod); ;
        }

        /// <summary>
        /// <para>
        /// This methods allows to remove an additional method from the static method DeletedMethod.
        /// </para>
        /// </summary>
        /// <param name="deletedMethod">This is the method that is to be removed from DeletedMethod.
        /// </param>
        public static void RemoveDeletedMethod(Action<ISession, ProjectGroup> deletedMethod)
        {
            // Delegate.Remove takes out the last matching occurrence. For chain H, G, H, removing
            // H gives H, G; removing the only remaining handler leaves null, and removing an
            // unregistered handler leaves the chain unchanged.
            DeletedMethod = (Action<ISession, ProjectGroup>)Delegate.Remove(DeletedMethod, deletedMethod); ;
        }
        /// <summary>
        /// <para>
        /// A delegate that allows to execute additional code whenever any property is updated in ProjectGroup.
        /// </para>
        /// </summary>
        public static global::System.Action<global::NHibernate.ISession, ProjectGroup, global::System.String> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                // Same atomic swap as DeletedMethod, applied to the update chain that
                // InvokeUpdatedMethods reads.
                global::System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// <para>
        /// This methods allows to add an additional method to the static method UpdatedMethod.
        /// </para>
        /// </summary>
        /// <param name="updatedMethod">This is the method that is to be added to UpdatedMethod.
        /// </param>
        public static void AddUpdatedMethod(Action<ISession, ProjectGroup, string> updatedMethod)
        {
            // Handlers receive the session, the group and the name of the property that was set.
            // Registering the same handler twice makes it see each change twice.
            UpdatedMethod = (Action<ISession, ProjectGroup, string>)Delegate.Combine(UpdatedMethod, updatedMethod); ;
        }

        /// <summary>
        /// <para>
        /// This methods allows to remove an additional method from the static method UpdatedMethod.
        /// </para>
        /// </summary>
        /// <param name="updatedMethod">This is the method that is to be removed from UpdatedMethod.
        /// </param>
        public static void RemoveUpdatedMethod(Action<ISession, ProjectGroup, string> updatedMethod)
        {
            // Removes the last occurrence of the handler; the chain becomes null when nothing is
            // left.
            UpdatedMethod = (Action<ISession, ProjectGroup, string>)Delegate.Remove(UpdatedMethod, updatedMethod); ;
        }
        /// <summary>
        /// <para>
        /// A delegate that allows to execute additional code after ProjectGroup has been saved.
        /// </para>
        /// </summary>
        public static global::System.Action<global::NHibernate.ISession, ProjectGroup> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                // Same atomic swap pattern; OnSave in the other part of this class reads this
                // chain.
                global::System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// <para>
        /// This methods allows to add an additional method to the static method SavedMethod.
        /// </para>
        /// </summary>
        /// <param name="savedMethod">This is the method that is to be added to SavedMethod.
        /// </param>
        public static void AddSavedMethod(Action<ISession, ProjectGroup> savedMethod)
        {
            // Combine appends, so saved handlers run in registration order.
            SavedMethod = (Action<ISession, ProjectGroup>)Delegate.Combine(SavedMethod, savedMethod); ;
        }

        /// <summary>
        /// <para>
        /// This methods allows to remove an additional method from the static method SavedMethod.
        /// </para>
        /// </summary>
        /// <param name="savedMethod">This is the method that is to be removed from SavedMethod.
        /// </param>
        public static void RemoveSavedMethod(Action<ISession, ProjectGroup> savedMethod)
        {
            // Removing a handler that was never added leaves SavedMethod unchanged.
            SavedMethod = (Action<ISession, ProjectGroup>)Delegate.Remove(SavedMethod, savedMethod); ;
        }

        /// <summary>
        /// Same snapshot-and-unproxy pattern as ViewGroupProjectGroups, over the rows where this
        /// group is the member.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectGroupMember> MemberOfGroup
        {
            get
            {
                IList<ProjectGroupMember> result = new List<ProjectGroupMember>();
                for (int index = 0; index < this._memberOfGroup.Count; index++)
                {
                    ProjectGroupMember item = this._memberOfGroup[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ProjectGroupMember)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ProjectGroupMember>(result);
            }
        }
        /// <summary>
        /// Snapshot of the rows whose ProjectGroup end points here, unwrapped from proxies the same
        /// way.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectGroupMember> ChildProjectGroupMembers
        {
            get
            {
                IList<ProjectGroupMember> result = new List<ProjectGroupMember>();
                for (int index = 0; index < this._childProjectGroupMembers.Count; index++)
                {
                    ProjectGroupMember item = this._childProjectGroupMembers[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ProjectGroupMember)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ProjectGroupMember>(result);
            }
        }

        /// <summary>
        /// Links through item.ProjectGroup, which is the end that identifies rows belonging in
        /// _childProjectGroupMembers.
        /// </summary>
        public virtual void AddItemToChildProjectGroupMembers(ProjectGroupMember item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToChildProjectGroupMembers(ProjectGroupMember item)
        {
            this._childProjectGroupMembers.Add(item);
        }

        public virtual void RemoveItemFromChildProjectGroupMembers(ProjectGroupMember item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromChildProjectGroupMembers(item);
            else if (item.ProjectGroup == this)
            {
                item.ProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromChildProjectGroupMembers(ProjectGroupMember item)
        {
            if (!IsEntityDeleted)
            {
                this._childProjectGroupMembers.Remove(item);
            }
        }


        /// <summary>
        /// Links through item.MemberProjectGroup instead of ProjectGroup, so the same row type
        /// lands in _memberOfGroup instead.
        /// </summary>
        public virtual void AddItemToMemberOfGroup(ProjectGroupMember item)
        {
            if (item.MemberProjectGroup != this)
            {
                item.MemberProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToMemberOfGroup(ProjectGroupMember item)
        {
            this._memberOfGroup.Add(item);
        }

        /// <summary>
        /// Same guard order as the other remove methods, but it checks and clears
        /// MemberProjectGroup.
        /// </summary>
        public virtual void RemoveItemFromMemberOfGroup(ProjectGroupMember item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromMemberOfGroup(item);
            else if (item.MemberProjectGroup == this)
            {
                item.MemberProjectGroup = null;
            }
        }


        protected override void OnDelete()
        {
            // The chain is read through the property each time, so a handler added or removed
            // concurrently may or may not be seen by this call.
            if (DeletedMethod != null)
            {
                // Handlers run before base.OnDelete with this group's current session. An
                // exception from a handler stops the base delete logic from running.
                DeletedMethod(this._session, this);
            }
            base.OnDelete();
        }

        /// <summary>
        /// Skips the removal for a deleted group, matching the guard in
        /// RemoveItemFromMemberOfGroup.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromMemberOfGroup(ProjectGroupMember item)
        {
            if (!IsEntityDeleted)
            {
                this._memberOfGroup.Remove(item);
            }
        }
        #region Helperproperties
        /// <summary>
        /// Filters OwnedElements by type. Elements of other types are skipped, and a null
        /// OwnedElements yields an empty collection rather than null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"OwnedElements")]
        public virtual ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp> ChildProjectGroupProfileRshps
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp> result = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp>();
                if (OwnedElements != null)
                {
                    foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement item in OwnedElements)
                    {
                        // The as cast yields null for other element types, which the next check
                        // then drops.
                        global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp converted = item as global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp;
                        if (converted != null)
                        {
                            result.Add(converted);
                        }
                    }
                }
                return new ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp>(result);
            }
        }

        /// <summary>
        /// Same fetch-and-unwrap logic as Project, but typed to Pattern. It returns null when the
        /// owner is a Project or anything else.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern ParentAsPattern
        {
            get
            {
                global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement result = InternalGetOwner();
                if (result is global::NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    result = _session.Get<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern>(result.Id);
                    if (result != null)
                    {
                        result = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                    }
                }
                return result as global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern;
            }
            set
            {
                // Same change-only assignment as the Project setter, on the shared Owner.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// <para>The unique Identifier for a ProjectGroup.</para>
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid GroupId
        {
            get
            {
                return this._groupId;
            }
            set
            {
                // Assigns first, then notifies, so update handlers already see the new value. The
                // notification fires even when the value is unchanged.
                this._groupId = value;
                InvokeUpdatedMethods(@"GroupId");

            }
        }

        /// <summary>
        /// Filters the Servers relationships down to ProjectGroupProfileRshp instances. A null
        /// Servers gives an empty collection.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), @"Servers")]
        public virtual ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp> ProjectGroupProfileRshps
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp> result = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp>();
                if (Servers != null)
                {
                    foreach (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship item in Servers)
                    {
                        global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp converted = item as global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp;
                        if (converted != null)
                        {
                            result.Add(converted);
                        }
                    }
                }
                return new ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupProfileRshp>(result);
            }
        }

        /// <summary>
        /// <para>This attribute is used as an indicator, if the responsible project
        /// group wants to receive notification mails for activities.</para>
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Boolean NotifyOnIncomingMails
        {
            get
            {
                return this._notifyOnIncomingMails;
            }
            set
            {
                // Handlers are told the property name through a verbatim literal that must match
                // the property name exactly.
                this._notifyOnIncomingMails = value;
                InvokeUpdatedMethods(@"NotifyOnIncomingMails");

            }
        }

        #endregion
        #region Relations

        /// <summary>
        /// Snapshot with proxies resolved. Reading it can trigger loads from the database for items
        /// not yet initialized.
        /// </summary>
        public virtual ReadOnlyCollection<ElementHierarchyAccess> AssignedElementHierarchyAccess
        {
            get
            {
                IList<ElementHierarchyAccess> result = new List<ElementHierarchyAccess>();
                for (int index = 0; index < this._assignedElementHierarchyAccess.Count; index++)
                {
                    ElementHierarchyAccess item = this._assignedElementHierarchyAccess[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ElementHierarchyAccess)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ElementHierarchyAccess>(result);
            }
        }

        /// <summary>
        /// Sets item.ProjectGroup only when it differs; the list change is left to
        /// InternalAddItemToAssignedElementHierarchyAccess.
        /// </summary>
        public virtual void AddItemToAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            this._assignedElementHierarchyAccess.Add(item);
        }

        /// <summary>
        /// Ignored for a deleted group; deleted items are dropped directly and live items only lose
        /// their back-reference.
        /// </summary>
        public virtual void RemoveItemFromAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromAssignedElementHierarchyAccess(item);
            else if (item.ProjectGroup == this)
            {
                item.ProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromAssignedElementHierarchyAccess(ElementHierarchyAccess item)
        {
            if (!IsEntityDeleted)
            {
                this._assignedElementHierarchyAccess.Remove(item);
            }
        }
        /// <summary>
        /// Same snapshot-and-unproxy pattern for hourly rates.
        /// </summary>
        public virtual ReadOnlyCollection<HourlyRate> HourlyRates
        {
            get
            {
                IList<HourlyRate> result = new List<HourlyRate>();
                for (int index = 0; index < this._hourlyRates.Count; index++)
                {
                    HourlyRate item = this._hourlyRates[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (HourlyRate)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<HourlyRate>(result);
            }
        }

        /// <summary>
        /// Calling this for a rate already attached here does nothing.
        /// </summary>
        public virtual void AddItemToHourlyRates(HourlyRate item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToHourlyRates(HourlyRate item)
        {
            this._hourlyRates.Add(item);
        }

        /// <summary>
        /// A rate attached to another group is left untouched.
        /// </summary>
        public virtual void RemoveItemFromHourlyRates(HourlyRate item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromHourlyRates(item);
            else if (item.ProjectGroup == this)
            {
                item.ProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromHourlyRates(HourlyRate item)
        {
            if (!IsEntityDeleted)
            {
                this._hourlyRates.Remove(item);
            }
        }
        /// <summary>
        /// Snapshot of functional scope assignments with proxies resolved.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignment> FunctionalScopeAssignments
        {
            get
            {
                IList<ProjectGroupFunctionalScopeAssignment> result = new List<ProjectGroupFunctionalScopeAssignment>();
                for (int index = 0; index < this._functionalScopeAssignments.Count; index++)
                {
                    ProjectGroupFunctionalScopeAssignment item = this._functionalScopeAssignments[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ProjectGroupFunctionalScopeAssignment)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ProjectGroupFunctionalScopeAssignment>(result);
            }
        }

        /// <summary>
        /// This relation links through ParentProjectGroup rather than ProjectGroup.
        /// </summary>
        public virtual void AddItemToFunctionalScopeAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            if (item.ParentProjectGroup != this)
            {
                item.ParentProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToFunctionalScopeAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            this._functionalScopeAssignments.Add(item);
        }

        /// <summary>
        /// Checks and clears ParentProjectGroup, matching the end used by
        /// AddItemToFunctionalScopeAssignments.
        /// </summary>
        public virtual void RemoveItemFromFunctionalScopeAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromFunctionalScopeAssignments(item);
            else if (item.ParentProjectGroup == this)
            {
                item.ParentProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromFunctionalScopeAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            if (!IsEntityDeleted)
            {
                this._functionalScopeAssignments.Remove(item);
            }
        }
        /// <summary>
        /// Snapshot of state access entries with proxies resolved.
        /// </summary>
        public virtual ReadOnlyCollection<StateAccess> AssignedStateAccess
        {
            get
            {
                IList<StateAccess> result = new List<StateAccess>();
                for (int index = 0; index < this._assignedStateAccess.Count; index++)
                {
                    StateAccess item = this._assignedStateAccess[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (StateAccess)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<StateAccess>(result);
            }
        }

        /// <summary>
        /// Sets the back-reference only when it is not already this group.
        /// </summary>
        public virtual void AddItemToAssignedStateAccess(StateAccess item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToAssignedStateAccess(StateAccess item)
        {
            this._assignedStateAccess.Add(item);
        }

        public virtual void RemoveItemFromAssignedStateAccess(StateAccess item)
        {
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromAssignedStateAccess(item);
            else if (item.ProjectGroup == this)
            {
                item.ProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromAssignedStateAccess(StateAccess item)
        {
            if (!IsEntityDeleted)
            {
                this._assignedStateAccess.Remove(item);
            }
        }
        /// <summary>
        /// Snapshot of transition type availabilities with proxies resolved.
        /// </summary>
        public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibility> TransitionTypeAvailabilities
        {
            get
            {
                IList<ProjectGroupTransitionTypeAvailibility> result = new List<ProjectGroupTransitionTypeAvailibility>();
                for (int index = 0; index < this._transitionTypeAvailabilities.Count; index++)
                {
                    ProjectGroupTransitionTypeAvailibility item = this._transitionTypeAvailabilities[index];
                    global::NHibernate.Proxy.INHibernateProxy proxy = item as global::NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        global::NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ProjectGroupTransitionTypeAvailibility)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new ReadOnlyCollection<ProjectGroupTransitionTypeAvailibility>(result);
            }
        }

        /// <summary>
        /// Setting item.ProjectGroup is the only effect here.
        /// </summary>
        public virtual void AddItemToTransitionTypeAvailabilities(ProjectGroupTransitionTypeAvailibility item)
        {
            if (item.ProjectGroup != this)
            {
                item.ProjectGroup = this;
            }
        }

        protected internal virtual void InternalAddItemToTransitionTypeAvailabilities(ProjectGroupTransitionTypeAvailibility item)
        {
            this._transitionTypeAvailabilities.Add(item);
        }

        public virtual void RemoveItemFromTransitionTypeAvailabilities(ProjectGroupTransitionTypeAvailibility item)
        {
            // The deleted-group guard comes first, so even a deleted item is not removed from a
            // deleted group's list.
            if (IsEntityDeleted) return;
            if (item.IsEntityDeleted)
                InternalRemoveItemFromTransitionTypeAvailabilities(item);
            else if (item.ProjectGroup == this)
            {
                item.ProjectGroup = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromTransitionTypeAvailabilities(ProjectGroupTransitionTypeAvailibility item)
        {
            if (!IsEntityDeleted)
            {
                this._transitionTypeAvailabilities.Remove(item);
            }
        }
        #endregion

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The field is read once by the null-conditional call, so the chain checked for null
            // is the one invoked. Handlers run before the base update logic.
            _updatedMethod?.Invoke(_session, this, propertyName);
            // The base logic runs after this class's handlers. An exception from a handler stops
            // it from running.
            base.InvokeUpdatedMethods(propertyName);
        }
        #region properties

        /// <summary>
        /// <para>This attribute holds the email address of responsible project group.</para>
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual global::System.String EMail
        {
            get
            {
                return this._eMail;
            }
            set
            {
                // Every assignment notifies, including a reassignment of the same string or null.
                this._eMail = value;
                InvokeUpdatedMethods(@"EMail");
            }
        }


        /// <summary>
        /// <para>This attribute holds the LDAP path definition, which can be used to assign project group members automatically.</para>
        /// </summary>
        public virtual global::System.String LDAPPath
        {
            get
            {
                return this._lDAPPath;
            }
            set
            {
                // Notifies under the name LDAPPath after storing the value.
                this._lDAPPath = value;
                InvokeUpdatedMethods(@"LDAPPath");
            }
        }


        #endregion
    }
}
