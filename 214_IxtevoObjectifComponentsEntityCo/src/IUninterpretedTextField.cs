/*
 * Models an uninterpreted text field as a persisted entity whose single owner is reached either as
 * a Class or as a SourceFile. Both parent properties read and write the same inherited Owner, so
 * setting one replaces whatever the other returned. Static delegate chains are registered through
 * the Add/Remove methods and shared by all instances. The lifecycle overrides call them:
 * validators in Validate, saved handlers after base.OnSave, deleted handlers before the owner is
 * stamped, and updated handlers ahead of the base updated methods.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Class IUninterpretedTextField

    [SemanticEntityName("UninterpretedTextField")]
    public class IUninterpretedTextField : IElement
    {
        #region interceptors
        /// <summary>
        /// One validator chain for all instances of this type; the private setter stores it with
        /// Interlocked.Exchange.
        /// </summary>
        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, ISession, string> _validationMethod;
        public static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        protected override void OnLoad()
        {
            base.OnLoad();

        }

        protected override void OnSave()
        {
            base.OnSave();
        
            // If base.OnSave throws, no saved handler runs.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

        }

        protected override void OnDelete()
        {
            // Deleted handlers run before the owner is stamped and before base.OnDelete.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            // Both getters resolve the same Owner, and each returns null when the owner is not of
            // its type, so only the check whose getter returns an element stamps it. Each getter
            // may load the owner through the session if it is a proxy.
            if (ParentAsSourceFile is IElement ownerOwner)
            {
                ownerOwner.SetTimeStamp();
            }
            if (ParentAsClass is IElement ownerOwner2)
            {
                ownerOwner2.SetTimeStamp();
            }
            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                var arg = string.Empty;
                // Calls every validator separately so each message is kept, skipping null or empty
                // ones. Two messages "X" and "Y" become "X", a newline, then "Y", thrown as a
                // single ValidationFailure. With no messages, Validate returns normally.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, ISession, string>>())
                {
                    var message = method(this, _session);
                    if (!string.IsNullOrEmpty(message))
                    {
                        arg += (string.IsNullOrEmpty(arg) ? "" : Environment.NewLine) + message;
                    }
                }
                if (!string.IsNullOrEmpty(arg))
                {
                    throw new ValidationFailure(arg);
                }
            }

        }

        /// <summary>
        /// **NON-SERIALIZABLE**
        /// UninterpretedTextField is related to at mostly one Class
        /// </summary>		
        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IClass ParentAsClass
        {
            get
            {
                // When a session is attached, a proxied owner is fetched again as IClass by its Id
                // and unwrapped; otherwise the owner is used directly. An owner that is not an
                // IClass yields null.
                var element = InternalGetOwner();
                
                // if this is a proxy we need to load the implementation since 
                // session.Get will not load a proxies implementation
                if(element is INHibernateProxy && _session != null) {
                    element = _session.Get<IClass>(element.Id);
                    
                    // Get gives null when no row has the Id, and the getter then returns null.
                    if (element != null) {
                        element = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.IClass;
            }
            set
            {
                // Writes Owner only on a change. Because ParentAsSourceFile writes the same Owner,
                // assigning a class here replaces any source file owner.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
        /// <summary>
        /// **NON-SERIALIZABLE**
        /// UninterpretedTextField is related to at mostly one SourceFile
        /// </summary>		
        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile ParentAsSourceFile
        {
            get
            {
                // Same resolution as ParentAsClass but typed to SourceFile, so an owner that is
                // not a SourceFile yields null here.
                var element = InternalGetOwner();
                
                // if this is a proxy we need to load the implementation since 
                // session.Get will not load a proxies implementation
                if(element is INHibernateProxy && _session != null) {
                    element = _session.Get<SourceFile>(element.Id);
                    
                    if (element != null) {
                        element = (SourceFile)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile;
            }
            set
            {
                // Shares Owner with ParentAsClass: assigning a source file replaces a class owner,
                // and assigning null clears the owner for both properties.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, ISession, string> validationMethod)
        {
            // Adds to the static chain used for every instance; validators run in the order they
            // were added.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, ISession, string> validationMethod)
        {
            // Removes the last equal registration; an unknown delegate leaves the chain as it was.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.ValidationMethod -= validationMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> _deletedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> deletedMethod)
        {
            // Deleted handlers get the session and the entity, and run from OnDelete before the
            // owner is stamped.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> deletedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, string> _updatedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, string> updatedMethod)
        {
            // Updated handlers receive the changed property's name through InvokeUpdatedMethods.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField, string> updatedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> _savedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> savedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> savedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField.SavedMethod -= savedMethod;
        }

        #endregion
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's handlers run first, then the base class handlers with the same property
            // name.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
    }
    #endregion
}
