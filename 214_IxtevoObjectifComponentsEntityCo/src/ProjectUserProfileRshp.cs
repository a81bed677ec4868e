/*
 * Links a ProjectUser to a Profile as a relationship entity built on a base relationship type. Its
 * ServerElement, ClientElement and Owner slots are exposed here as typed properties. Each
 * lifecycle override chains to the base class and adds this type's own static saved, deleted,
 * updated and validation hooks, and the order of base and own steps differs from hook to hook. The
 * typed getters turn NHibernate proxies into real entities through the session held in _session.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>
/// The declared relationship between ProjectUser and a Profile.
/// </summary>
    [SemanticEntityName("ProjectUserProfileRshp")]
    [GuaranteedAcceessKind(AccessKind.Write)]
    public class ProjectUserProfileRshp: IDependsRelationship
    {
        /// <summary>
        /// Static, so these validators apply to every instance of this relationship and run in
        /// addition to the base class's validation.
        /// </summary>
        private static Func<ProjectUserProfileRshp, ISession, string> _validationMethod;
        private static Action<ISession, ProjectUserProfileRshp> _deletedMethod;
        private static Action<ISession, ProjectUserProfileRshp, string> _updatedMethod;
        private static Action<ISession, ProjectUserProfileRshp> _savedMethod;
        public static Func<ProjectUserProfileRshp, ISession, string> ValidationMethod 
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange<Func<ProjectUserProfileRshp, ISession, string>> (ref _validationMethod, value); }
        }
        public static void AddValidationMethod(Func<ProjectUserProfileRshp, ISession, string> validationMethod)
        {
            ProjectUserProfileRshp.ValidationMethod = (Func<ProjectUserProfileRshp, ISession, string>)Delegate.Combine(ProjectUserProfileRshp.ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<ProjectUserProfileRshp, ISession, string> validationMethod)
        {
            ProjectUserProfileRshp.ValidationMethod = (Func<ProjectUserProfileRshp, ISession, string>)Delegate.Remove(ProjectUserProfileRshp.ValidationMethod, validationMethod);
        }
        protected override void OnLoad()
        {
            base.OnLoad();
        }
       protected override void OnSave()
       {
            // Base save logic runs first, so the hooks here see whatever the base has already
            // done.
            base.OnSave();
            if (ProjectUserProfileRshp.SavedMethod != null)
                ProjectUserProfileRshp.SavedMethod(this._session, this);
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        protected override void OnDelete()
        {
            // This type's deleted hooks run before the base OnDelete, the reverse of the order in
            // OnSave.
            if (ProjectUserProfileRshp.DeletedMethod != null)
                ProjectUserProfileRshp.DeletedMethod(this._session, this);
            base.OnDelete();
        }
        public override void Validate()
        {
            // Base validation runs first; if it throws, this type's validators are never called.
            base.Validate();
            if (ProjectUserProfileRshp.ValidationMethod != null)
            {
                string result = string.Empty;
                // The messages are joined with a line break between them.
                foreach (Func<ProjectUserProfileRshp, ISession, string> d in ProjectUserProfileRshp.ValidationMethod.GetInvocationList().Cast<Func<ProjectUserProfileRshp, ISession, string>>())
                    result = result + (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + d(this, this._session);
                if (!String.IsNullOrEmpty(result))
			        throw new ValidationFailure(result);
            }
        }
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Profile TargetProfile
        {
            get
            {
                // A proxy is reloaded with Get by its Id and unwrapped through the persistence
                // context, so callers receive the concrete Profile instead of a lazy proxy.
                IElement element = InternalGetServerElement();
                // Without a session the element is not resolved, and the as cast yields null for
                // anything that is not a Profile.
                if (element is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    element = this._session.Get<Profile>(element.Id);
                    if (element != null)
                        element = (Profile) _session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                }
                return element as Profile;
            }
            set
            {
               // The base setter is reached only when the slot is empty or holds a different
               // element. An equal value is skipped, and assigning null over an existing element
               // clears it.
               if (ServerElement == null || !ServerElement.Equals(value))
                    ServerElement = value;
             }
        }
        public static Action<ISession, ProjectUserProfileRshp> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, ProjectUserProfileRshp>> (ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<ISession, ProjectUserProfileRshp> deletedMethod)
        {
            ProjectUserProfileRshp.DeletedMethod = (Action<ISession, ProjectUserProfileRshp>)Delegate.Combine(ProjectUserProfileRshp.DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<ISession, ProjectUserProfileRshp> deletedMethod)
        {
            ProjectUserProfileRshp.DeletedMethod = (Action<ISession, ProjectUserProfileRshp>)Delegate.Remove(ProjectUserProfileRshp.DeletedMethod, deletedMethod);
        }
        public static Action<ISession, ProjectUserProfileRshp, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, ProjectUserProfileRshp, string>> (ref _updatedMethod, value); }
        }
        public static void AddUpdatedMethod(Action<ISession, ProjectUserProfileRshp, string> updatedMethod)
        {
            ProjectUserProfileRshp.UpdatedMethod = (Action<ISession, ProjectUserProfileRshp, string>)Delegate.Combine(ProjectUserProfileRshp.UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<ISession, ProjectUserProfileRshp, string> updatedMethod)
        {
            ProjectUserProfileRshp.UpdatedMethod = (Action<ISession, ProjectUserProfileRshp, string>)Delegate.Remove(ProjectUserProfileRshp.UpdatedMethod, updatedMethod);
        }
        public static Action<ISession, ProjectUserProfileRshp> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<ISession, ProjectUserProfileRshp>> (ref _savedMethod, value); }
        }
        [Subsets(typeof(IElement), "Owner")]
        public virtual ProjectUser ParentProjectUser
        {
            get
            {
                // Applies the same proxy resolution to the owner slot and loads the result as a
                // ProjectUser.
                IElement element = InternalGetOwner();
                if (element is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    element = this._session.Get<ProjectUser>(element.Id);
                    if (element != null)
                        element = (ProjectUser) _session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                }
                return element as ProjectUser;
            }
            set
            {
               // As with TargetProfile, Owner is reassigned only when it is empty or differs from
               // the new value.
               if (Owner == null || !Owner.Equals(value))
                    Owner = value;
             }
        }
        public static void AddSavedMethod(Action<ISession, ProjectUserProfileRshp> savedMethod)
        {
            ProjectUserProfileRshp.SavedMethod = (Action<ISession, ProjectUserProfileRshp>)Delegate.Combine(ProjectUserProfileRshp.SavedMethod, savedMethod);
        }
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual ProjectUser ProjectUser
        {
            get
            {
                // Reads the client slot and resolves a proxy into a ProjectUser the same way the
                // other typed getters do.
                IElement element = InternalGetClientElement();
                if (element is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    element = this._session.Get<ProjectUser>(element.Id);
                    if (element != null)
                        element = (ProjectUser) _session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                }
                return element as ProjectUser;
            }
            set
            {
               // Skips the assignment when ClientElement already equals the value.
               if (ClientElement == null || !ClientElement.Equals(value))
                    ClientElement = value;
             }
        }
        public static void RemoveSavedMethod(Action<ISession, ProjectUserProfileRshp> savedMethod)
        {
            ProjectUserProfileRshp.SavedMethod = (Action<ISession, ProjectUserProfileRshp>)Delegate.Remove(ProjectUserProfileRshp.SavedMethod, savedMethod);
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's update hooks run before the base ones, and both receive the same
            // property name.
            if (ProjectUserProfileRshp.UpdatedMethod != null)
                ProjectUserProfileRshp.UpdatedMethod(this._session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
