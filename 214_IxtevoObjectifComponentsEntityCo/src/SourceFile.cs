/*
 * Models a source file entity that holds a list of file items and is owned by a package. The items
 * live in a private list that changes only through the protected internal Internal* methods. The
 * public add and remove methods instead set or clear each item's SourceFile, except when the item
 * is already deleted. The SourceFileItems and UninterpretedTextFields getters build fresh
 * read-only snapshots, and the first also initializes lazy proxies. Static delegate chains
 * registered through the Add/Remove methods are called from Validate, OnSave, OnDelete and
 * InvokeUpdatedMethods, and OnEntityUpdate is overridden to do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region Class SourceFile

    [SemanticEntityName("SourceFile")]
    public class SourceFile : IElement
    {
        public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> SourceFileItems
        {
            get
            {
                // Builds a new list on every read, so the result is a snapshot that later changes
                // to _sourceFileItems do not reach.
                IList<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> result = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem>();
                for (var i = 0; i < _sourceFileItems.Count; i++)
                {
                    var item = _sourceFileItems[i];
                    
                    // initialize the item if it is a proxy
                    if(item is INHibernateProxy proxy) {
                        // Uninitialized proxies are loaded here, which may read from the database.
                        // Each proxy is replaced in the result by its real FileItem, so callers
                        // get the implementation rather than the proxy.
                        var init = proxy.HibernateLazyInitializer;
                        if(init.IsUninitialized) init.Initialize();
                        item = (Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem)init.GetImplementation();
                    }
                    
                    result.Add(item);
                }
                return new ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem>(result);
            }
        }

        public virtual void AddItemToSourceFileItems(Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem item)
        {

            // Only links the item to this file by setting its SourceFile; _sourceFileItems is not
            // changed here. An item already pointing here is left alone, and a null item throws on
            // the property read.
            if (item.SourceFile != this)
            {
                item.SourceFile = this;
            }
        }

        public virtual void RemoveItemFromSourceFileItems(Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem item)
        {
            // A deleted source file ignores removals, leaving its list as it was.
            if (IsEntityDeleted)
            {
                return;
            }

            // A deleted item is dropped from the list directly rather than through its SourceFile
            // property.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromSourceFileItems(item);
                return;
            }

            // Only an item that belongs to this file is detached; an item owned by another file
            // keeps its owner.
            if (item.SourceFile == this)
            {
                item.SourceFile = null;
            }
        }

        /// <summary>
        /// Starts empty, so the item getter and the internal add and remove methods work on a new
        /// entity.
        /// </summary>
        private IList<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> _sourceFileItems = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem>();


        /// <summary>
        /// The setter stores any value directly, without a change check or SetTimeStamp.
        /// </summary>
        private long _codePage;

        /// <summary>
        /// **NON-SERIALIZABLE**
        /// The code page of an added source file
        /// </summary>		
        public virtual long CodePage
        {
            get
            {
                return _codePage;
            }
            set
            {
                _codePage = value;
            }
        }
    
        #region interceptors
        /// <summary>
        /// Static validator chain shared by every SourceFile, written through Interlocked.Exchange.
        /// </summary>
        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, ISession, string> _validationMethod;
        public static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, ISession, string> ValidationMethod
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
        
            // If base.OnSave throws, the saved handlers are not called.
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
            // Deleted handlers run before base.OnDelete; this entity stamps no owner on deletion.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            base.OnDelete();
        }

        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                var arg = string.Empty;
                // Each validator is called separately so all messages survive. Non-empty ones are
                // joined by newlines and thrown together as one ValidationFailure; if there are
                // none, Validate returns.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, ISession, string>>())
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
        /// This property contains a list of UninterpretedTextField reachable from this SourceFile
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> UninterpretedTextFields
        {
            get
            {
                // Filters OwnedElements down to IUninterpretedTextField instances in enumeration
                // order; a null OwnedElements gives an empty collection. The result is a new
                // read-only snapshot.
                IList<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField> list = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField>();
                if (OwnedElements != null)
                {
                    foreach (var elem in OwnedElements)
                    {
                        var entity = elem as Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField;
                        if (entity != null)
                        {
                            list.Add(entity);
                        }
                    }
                }
                return new ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IUninterpretedTextField>(list);
            }
        }

        /// <summary>
        /// **NON-SERIALIZABLE**
        /// SourceFile is related to at mostly one Package
        /// </summary>		
        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ParentAsPackage
        {
            get
            {
                // When a session is attached, a proxied owner is re-read as IPackage by its Id and
                // unwrapped. A missing row, or an owner of another type, ends as null.
                var element = InternalGetOwner();
                
                // if this is a proxy we need to load the implementation since 
                // session.Get will not load a proxies implementation
                if(element is INHibernateProxy && _session != null) {
                    element = _session.Get<IPackage>(element.Id);
                    
                    if (element != null) {
                        element = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                
                return element as Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;
            }
            set
            {
                // Writes Owner only when it differs from the new package; assigning null clears
                // the parent.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, ISession, string> validationMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, ISession, string> validationMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.ValidationMethod -= validationMethod;
        }

        protected internal virtual void InternalAddItemToSourceFileItems(Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem item)
        {
            // No duplicate check: adding the same item twice lists it twice, and SourceFileItems
            // then returns it twice.
            _sourceFileItems.Add(item);
        }

        protected internal virtual void InternalRemoveItemFromSourceFileItems(Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem item)
        {
            // Skipped once this file is deleted. List.Remove drops only the first equal entry and
            // does nothing if the item is absent.
            if(!IsEntityDeleted)
            {
                _sourceFileItems.Remove(item);
            }
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> _deletedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> deletedMethod)
        {
            // Combined onto the chain shared by all SourceFile instances; handlers run in
            // registration order.
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> deletedMethod)
        {
            // Removes the last matching registration; an unregistered delegate is a no-op.
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.DeletedMethod -= deletedMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, string> _updatedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, string> updatedMethod)
        {
            // Updated handlers receive the session, this file and the changed property's name.
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile, string> updatedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.UpdatedMethod -= updatedMethod;
        }

        private static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> _savedMethod;

        public static Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> savedMethod)
        {
            // Saved handlers run from OnSave after base.OnSave.
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile> savedMethod)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile.SavedMethod -= savedMethod;
        }

        #endregion
        /// <summary>
        /// Empty override: the base implementation is not called for SourceFile.
        /// </summary>
        public override void OnEntityUpdate()
        {
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's handlers run before the base class handlers for the same property name.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }

    }
    #endregion
}
