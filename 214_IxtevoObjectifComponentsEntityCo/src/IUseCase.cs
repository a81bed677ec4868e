/*
 * Keeps a persisted model element that stores four RTF text fields together with plain-text
 * copies, and offers typed read-only views of the elements linked to it. Some views are snapshots
 * of private lists, with NHibernate proxies unwrapped; others are type filters over the base
 * class's OwnedElements, Servers or Clients. Links to other entities are changed by setting the
 * reference on the other entity, and the protected internal Internal* methods are the only members
 * here that change the private lists. Static multicast delegates for validation, save, delete and
 * property updates are shared by every instance, and the lifecycle overrides, Validate and the
 * tracked setters call them.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


    using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

	


    using System.Collections.ObjectModel;





	using NHibernate;



using System.Linq;

using System.Collections.Generic;
	using System;
	using System.Threading;
	
    
    
    [SemanticEntityNameAttribute("UseCase"), AllowedCopyMoveActionAttribute(CopyMoveAction.Move, false)]
    public class IUseCase : IElement
    {
        /// <summary>
        /// Holds the namespace-qualified type name as a compile-time constant, so it has to be
        /// changed by hand if the class or namespace is ever renamed.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        
        #region Domain Generated Properties
        
        
        private bool _abstract;
       
        /// <summary>
        /// Plain flag: unlike Identifier, PlannedWorkload and IsFixed, its setter doesn't call
        /// InvokeUpdatedMethods, so UpdatedMethod handlers never hear of changes to it.
        /// </summary>
        public virtual bool Abstract
        {
            get
            {
                return this._abstract;
            }
            
            set
            {
                this._abstract = value;
            }
        }
        
        private string _shortDescription;
        
        /// <summary>
        /// The setter stores the raw RTF and then recomputes ShortDescriptionAsPlainText, so the
        /// two stay in step only while writes go through this property; writing _shortDescription
        /// directly would leave the plain text stale. No update handlers are called.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
		public virtual string ShortDescription
        {
            get
            {
                return _shortDescription;
            }
            
            set
            {
                _shortDescription = value;
                ShortDescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// One delegate chain shared by all instances. Each handler returns an error message for
        /// the given entity and session, and Validate gathers the messages from every handler.
        /// </summary>
        private static Func<IUseCase, ISession, string> _validationMethod;
            
        public static Func<IUseCase, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod, and Interlocked.Exchange publishes each new chain as a
            // single reference swap.
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Starts as an empty list, so the getter's loop also works on an instance that was never
        /// loaded; only InternalAddItemToCommunicatesRelationships and
        /// InternalRemoveItemFromCommunicatesRelationships change it.
        /// </summary>
        private IList<ICommunicatesRelationship> _communicatesRelationships = new List<ICommunicatesRelationship>();
        
        /// <summary>
        /// Returns relationships whose UseCase points at this entity, as
        /// AddItemToCommunicatesRelationships sets it. A new list is built on each call, so callers
        /// can't change the private list and later changes to it don't show in a snapshot they
        /// already hold.
        /// </summary>
        public virtual ReadOnlyCollection<ICommunicatesRelationship> CommunicatesRelationships
        {
            get
            {
                IList<ICommunicatesRelationship> subsetItems = new List<ICommunicatesRelationship>();
                
                for(int i = 0; i < this._communicatesRelationships.Count; i++)
                {
                    var item = this._communicatesRelationships[i];
                    // A lazily loaded entry may still be an NHibernate proxy rather than the real
                    // object.
                    var proxy = item as NHibernate.Proxy.INHibernateProxy;

                    if (proxy != null)
                    {
                        var lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            // Initializing an uninitialized proxy loads the entity through its
                            // session, so reading this property can go to the database once for
                            // each entry not yet loaded.
                            lazyInitializer.Initialize();
                        }
                        // Hands out the real implementation instead of the proxy, so callers' type
                        // checks and casts work on the concrete object. For example, with three
                        // entries where the second is an unloaded proxy, that one is loaded and
                        // all three real objects are returned.
                        item = (ICommunicatesRelationship)lazyInitializer.GetImplementation();
                    }
                    
                    subsetItems.Add(item);
                }
                
                return new ReadOnlyCollection<ICommunicatesRelationship>(subsetItems);
            }
            
        }
        
        private IList<IExtendsRelationship> _extendingRelationships = new List<IExtendsRelationship>();
        
        /// <summary>
        /// Same snapshot-and-unproxy pattern as CommunicatesRelationships, for relationships whose
        /// ExtendedUseCase is this entity. These are different from ExtendedRelationships, which is
        /// filtered from OwnedElements.
        /// </summary>
        public virtual ReadOnlyCollection<IExtendsRelationship> ExtendingRelationships
        {
            get
            {
                IList<IExtendsRelationship> subsetItems = new List<IExtendsRelationship>();
                
                for(int i = 0; i < this._extendingRelationships.Count; i++)
                {
                    var item = this._extendingRelationships[i];
                    var proxy = item as NHibernate.Proxy.INHibernateProxy;

                    if (proxy != null)
                    {
                        var lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        item = (IExtendsRelationship)lazyInitializer.GetImplementation();
                    }
                    
                    subsetItems.Add(item);
                }
                
                return new ReadOnlyCollection<IExtendsRelationship>(subsetItems);
            }
            
        }
        
        private IList<IUseCaseGeneralization> _specializations = new List<IUseCaseGeneralization>();
        
        /// <summary>
        /// Same snapshot-and-unproxy pattern, for generalizations whose GeneralizedUseCase is this
        /// entity. Generalizations, by contrast, lists the ones this entity owns.
        /// </summary>
        public virtual ReadOnlyCollection<IUseCaseGeneralization> Specializations
        {
            get
            {
                IList<IUseCaseGeneralization> subsetItems = new List<IUseCaseGeneralization>();
                
                for(int i = 0; i < this._specializations.Count; i++)
                {
                    var item = this._specializations[i];
                    var proxy = item as NHibernate.Proxy.INHibernateProxy;

                    if (proxy != null)
                    {
                        var lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        item = (IUseCaseGeneralization)lazyInitializer.GetImplementation();
                    }
                    
                    subsetItems.Add(item);
                }
                
                return new ReadOnlyCollection<IUseCaseGeneralization>(subsetItems);
            }
            
        }
        
        
        /// <summary>
        /// Filters OwnedElements down to generalizations; a null OwnedElements gives an empty
        /// collection. Entries are tested with `as` and proxies aren't unwrapped, so only elements
        /// whose runtime type implements IUseCaseGeneralization are included.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IUseCaseGeneralization> Generalizations
        {
            get
            {
                IList<IUseCaseGeneralization> subsetItems = new List<IUseCaseGeneralization>();
                
                if(this.OwnedElements != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element in this.OwnedElements )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCaseGeneralization item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCaseGeneralization;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<IUseCaseGeneralization>(subsetItems);
            }
            
        }
        
        
        /// <summary>
        /// Uses relationships owned by this entity, found by type in OwnedElements.
        /// IncludingRelationships lists the other direction, where IncludedUseCase points here.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IUsesRelationship> IncludedRelationships
        {
            get
            {
                IList<IUsesRelationship> subsetItems = new List<IUsesRelationship>();
                
                if(this.OwnedElements != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element in this.OwnedElements )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IUsesRelationship item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.IUsesRelationship;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<IUsesRelationship>(subsetItems);
            }
            
        }
        
        
        /// <summary>
        /// Extends relationships owned by this entity, found by type in OwnedElements;
        /// ExtendingRelationships holds those whose ExtendedUseCase is this entity.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IExtendsRelationship> ExtendedRelationships
        {
            get
            {
                IList<IExtendsRelationship> subsetItems = new List<IExtendsRelationship>();
                
                if(this.OwnedElements != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element in this.OwnedElements )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IExtendsRelationship item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.IExtendsRelationship;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<IExtendsRelationship>(subsetItems);
            }
            
        }
        
        
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual IPackage Parent
        {
            // When the owner is a proxy and a session is present, it is fetched again by Id as an
            // IPackage and unproxied through the persistence context, so the final `as` tests the
            // real object. With no session, the proxy itself is tested. The result is null when
            // the owner isn't a package or the fetch finds nothing.
            get
            {
                IElement owner = InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                   owner = _session.Get<IPackage>(owner.Id);
                   if (owner != null)
                   {
                       owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                   }
                }
                return owner as IPackage;
            }
            // Owner is written only when it differs from value. When Owner is null, it is written
            // even if value is also null, and a null value with a non-null Owner clears it.
            set
            {
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        
        
        private IList<IUsesRelationship> _includingRelationships = new List<IUsesRelationship>();
        
        /// <summary>
        /// Same snapshot-and-unproxy pattern, for relationships whose IncludedUseCase is this
        /// entity.
        /// </summary>
        public virtual ReadOnlyCollection<IUsesRelationship> IncludingRelationships
        {
            get
            {
                IList<IUsesRelationship> subsetItems = new List<IUsesRelationship>();
                
                for(int i = 0; i < this._includingRelationships.Count; i++)
                {
                    var item = this._includingRelationships[i];
                    var proxy = item as NHibernate.Proxy.INHibernateProxy;

                    if (proxy != null)
                    {
                        var lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        item = (IUsesRelationship)lazyInitializer.GetImplementation();
                    }
                    
                    subsetItems.Add(item);
                }
                
                return new ReadOnlyCollection<IUsesRelationship>(subsetItems);
            }
            
        }
        
        private string _preCondition;
        
        /// <summary>
        /// Like ShortDescription: it stores the RTF, then recomputes PreConditionAsPlainText from
        /// it.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
		public virtual string PreCondition
        {
            get
            {
                return _preCondition;
            }
            
            set
            {
                _preCondition = value;
                PreConditionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        
        private string _successGuarantee;
        
        /// <summary>
        /// Stores the RTF and refreshes SuccessGuaranteeAsPlainText, using the same conversion call
        /// as the other RTF fields.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
		public virtual string SuccessGuarantee
        {
            get
            {
                return _successGuarantee;
            }
            
            set
            {
                _successGuarantee = value;
                SuccessGuaranteeAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        
        private string _minimalGuarantee;
        
        /// <summary>
        /// Stores the RTF and refreshes MinimalGuaranteeAsPlainText; like the other RTF setters, it
        /// doesn't notify update handlers.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
		public virtual string MinimalGuarantee
        {
            get
            {
                return _minimalGuarantee;
            }
            
            set
            {
                _minimalGuarantee = value;
                MinimalGuaranteeAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        
        
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual UseCaseFlow BasicUseCaseFlow
        {
            // Collects every UseCaseFlow in OwnedElements but returns only the first in
            // enumeration order, or null if there is none. Any further flows are ignored by this
            // property.
            get
            {
                var subsetItems = new List<UseCaseFlow>();
                    	
                if (OwnedElements != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element in this.OwnedElements )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                     
                }
                
                if (subsetItems.Count > 0)
                {
                    return subsetItems[0];
                }
                else
                {
                    return null;
                }
            }
            // Each read of BasicUseCaseFlow scans OwnedElements again. When value differs from the
            // current flow, the old flow's Remove is called and the new flow is attached by making
            // this entity its Owner. Because the getter returns only the first UseCaseFlow found,
            // the old one is dealt with before the new one is attached.
            set
            {
                if (value != this.BasicUseCaseFlow)
                {
                    // remove old basic abstract use_case_flow
                    if (BasicUseCaseFlow != null)
                    {
                        BasicUseCaseFlow.Remove();
                    }
                    
                    // add new intance of basic abstract use_case_flow
                    if (value != null)
                    {
                        value.Owner = this;
                    }
                }
            }
        }
        
        /// <summary>
        /// Changed only by InternalAddItemToModelActivityReferences and
        /// InternalRemoveItemFromModelActivityReferences; it starts empty.
        /// </summary>
        private IList<ModelActivityUseCaseReference> _modelActivityReferences = new List<ModelActivityUseCaseReference>();
        
        /// <summary>
        /// Same snapshot-and-unproxy pattern, for references whose UseCase is this entity.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityUseCaseReference> ModelActivityReferences
        {
            get
            {
                IList<ModelActivityUseCaseReference> subsetItems = new List<ModelActivityUseCaseReference>();
                
                for(int i = 0; i < this._modelActivityReferences.Count; i++)
                {
                    var item = this._modelActivityReferences[i];
                    var proxy = item as NHibernate.Proxy.INHibernateProxy;

                    if (proxy != null)
                    {
                        var lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        item = (ModelActivityUseCaseReference)lazyInitializer.GetImplementation();
                    }
                    
                    subsetItems.Add(item);
                }
                
                return new ReadOnlyCollection<ModelActivityUseCaseReference>(subsetItems);
            }
            
        }
        
        #endregion
        
        #region Domain Generated Methods
        
        /// <summary>
        /// Sets only the relationship's own UseCase reference and leaves the private list alone.
        /// The check keeps a repeated call from running that setter again when the link already
        /// points here.
        /// </summary>
        public virtual void AddItemToCommunicatesRelationships(ICommunicatesRelationship item)
        {
            if (item.UseCase != this)
            {
                item.UseCase = this;
            }
        }
        
        /// <summary>
        /// When the item is being deleted, this side drops it from its own list directly. Otherwise
        /// the item's UseCase is cleared only if it still points here, so an item already moved to
        /// another entity isn't detached from it.
        /// </summary>
        public virtual void RemoveItemFromCommunicatesRelationships(ICommunicatesRelationship item)
        {
            if (IsEntityDeleted) // if this entity is being deleted, don't bother updating the other side
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromCommunicatesRelationships(item);
            }
            else
            {
                if (item.UseCase == this)
                {
                    item.UseCase = null;
                }
            }
        }
        
        /// <summary>
        /// Links by setting ExtendedUseCase, and only when it doesn't already point here.
        /// </summary>
        public virtual void AddItemToExtendingRelationships(IExtendsRelationship item)
        {
            if (item.ExtendedUseCase != this)
            {
                item.ExtendedUseCase = this;
            }
        }
        
        /// <summary>
        /// Same three cases as RemoveItemFromCommunicatesRelationships: skip if this entity is
        /// deleted, drop a deleted item locally, or clear ExtendedUseCase if it still points here.
        /// </summary>
        public virtual void RemoveItemFromExtendingRelationships(IExtendsRelationship item)
        {
            if (IsEntityDeleted) // if this entity is being deleted, don't bother updating the other side
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromExtendingRelationships(item);
            }
            else
            {
                if (item.ExtendedUseCase == this)
                {
                    item.ExtendedUseCase = null;
                }
            }
        }
        
        /// <summary>
        /// Links by setting GeneralizedUseCase; the list change is left to
        /// InternalAddItemToSpecializations.
        /// </summary>
        public virtual void AddItemToSpecializations(IUseCaseGeneralization item)
        {
            if (item.GeneralizedUseCase != this)
            {
                item.GeneralizedUseCase = this;
            }
        }
        
        /// <summary>
        /// A deleted item is removed from _specializations directly. A live one has its
        /// GeneralizedUseCase cleared, but only while it still names this entity.
        /// </summary>
        public virtual void RemoveItemFromSpecializations(IUseCaseGeneralization item)
        {
            if (IsEntityDeleted) // if this entity is being deleted, don't bother updating the other side
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromSpecializations(item);
            }
            else
            {
                if (item.GeneralizedUseCase == this)
                {
                    item.GeneralizedUseCase = null;
                }
            }
        }
        
        /// <summary>
        /// Delegate.Combine appends to the invocation list and accepts a null starting chain.
        /// Adding the same delegate twice makes it run twice in Validate.
        /// </summary>
        public static void AddValidationMethod(Func<IUseCase, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IUseCase, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Delegate.Remove takes out the last matching occurrence, does nothing for a delegate that
        /// isn't registered, and leaves null once the final handler is removed.
        /// </summary>
        public static void RemoveValidationMethod(Func<IUseCase, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IUseCase, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Links by setting IncludedUseCase when it isn't already this entity.
        /// </summary>
        public virtual void AddItemToIncludingRelationships(IUsesRelationship item)
        {
            if (item.IncludedUseCase != this)
            {
                item.IncludedUseCase = this;
            }
        }
        
        /// <summary>
        /// Skipped while this entity is deleted. A deleted item leaves _includingRelationships
        /// directly; a live one has its IncludedUseCase cleared if it points here.
        /// </summary>
        public virtual void RemoveItemFromIncludingRelationships(IUsesRelationship item)
        {
            if (IsEntityDeleted) // if this entity is being deleted, don't bother updating the other side
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromIncludingRelationships(item);
            }
            else
            {
                if (item.IncludedUseCase == this)
                {
                    item.IncludedUseCase = null;
                }
            }
        }
        
        /// <summary>
        /// Links by setting the reference's UseCase, and only when it isn't already this entity.
        /// </summary>
        public virtual void AddItemToModelActivityReferences(ModelActivityUseCaseReference item)
        {
            if (item.UseCase != this)
            {
                item.UseCase = this;
            }
        }
        
        /// <summary>
        /// Same pattern: a deleted item is dropped locally, and a live one has UseCase cleared only
        /// while it still points here.
        /// </summary>
        public virtual void RemoveItemFromModelActivityReferences(ModelActivityUseCaseReference item)
        {
            if (IsEntityDeleted) // if this entity is being deleted, don't bother updating the other side
            {
                return;
            }
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromModelActivityReferences(item);
            }
            else
            {
                if (item.UseCase == this)
                {
                    item.UseCase = null;
                }
            }
        }
        
        /// <summary>
        /// Appends with no duplicate check, so adding the same item twice makes it appear twice in
        /// Specializations.
        /// </summary>
        protected internal virtual void InternalAddItemToSpecializations(IUseCaseGeneralization item)
        {
            
            _specializations.Add(item);
            
        }
        

        /// <summary>
        /// Does nothing while this entity is deleted. List.Remove drops only the first matching
        /// entry and ignores items that aren't present.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromSpecializations(IUseCaseGeneralization item)
        {
            
            if (IsEntityDeleted) // if this entity is being deleted, don't bother doing it again
            {
                return;
            }
            _specializations.Remove(item);
            
        }
        

        /// <summary>
        /// Appends unconditionally; callers are expected not to add an item that is already listed.
        /// </summary>
        protected internal virtual void InternalAddItemToCommunicatesRelationships(ICommunicatesRelationship item)
        {
            
            _communicatesRelationships.Add(item);
            
        }
        

        /// <summary>
        /// Skipped for a deleted entity; otherwise it removes the first matching entry, if there is
        /// one.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromCommunicatesRelationships(ICommunicatesRelationship item)
        {
            
            if (IsEntityDeleted) // if this entity is being deleted, don't bother doing it again
            {
                return;
            }
            _communicatesRelationships.Remove(item);
            
        }
        

        /// <summary>
        /// Appends to _includingRelationships with no duplicate check.
        /// </summary>
        protected internal virtual void InternalAddItemToIncludingRelationships(IUsesRelationship item)
        {
            
            _includingRelationships.Add(item);
            
        }
        

        /// <summary>
        /// Skipped when deleted; otherwise it removes one occurrence of the item.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromIncludingRelationships(IUsesRelationship item)
        {
            
            if (IsEntityDeleted) // if this entity is being deleted, don't bother doing it again
            {
                return;
            }
            _includingRelationships.Remove(item);
            
        }
        

        /// <summary>
        /// Appends to _extendingRelationships with no duplicate check.
        /// </summary>
        protected internal virtual void InternalAddItemToExtendingRelationships(IExtendsRelationship item)
        {
            
            _extendingRelationships.Add(item);
            
        }
        

        /// <summary>
        /// Skipped when deleted; otherwise it removes one occurrence of the item.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromExtendingRelationships(IExtendsRelationship item)
        {
            
            if (IsEntityDeleted) // if this entity is being deleted, don't bother doing it again
            {
                return;
            }
            _extendingRelationships.Remove(item);
            
        }
        

        /// <summary>
        /// Appends to _modelActivityReferences with no duplicate check.
        /// </summary>
        protected internal virtual void InternalAddItemToModelActivityReferences(ModelActivityUseCaseReference item)
        {
            
            _modelActivityReferences.Add(item);
            
        }
        

        /// <summary>
        /// Skipped when deleted; otherwise it removes one occurrence of the item.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromModelActivityReferences(ModelActivityUseCaseReference item)
        {
            
            if (IsEntityDeleted) // if this entity is being deleted, don't bother doing it again
            {
                return;
            }
            _modelActivityReferences.Remove(item);
            
        }
        
        protected override void OnLoad()
        {
            base.OnLoad();
            
            
        }
        
        /// <summary>
        /// The base save runs first, then every SavedMethod handler receives the session and this
        /// entity.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            
            
            
            if (SavedMethod != null)
            {
            	SavedMethod(_session, this);
            }
        }
        
        protected override void OnUpdate()
        {
            base.OnUpdate();
            
        }
        
        /// <summary>
        /// DeletedMethod handlers run before ArchitectureComponent is cleared and before the base
        /// delete, so they still see the entity's package link. Clearing the link through the
        /// property makes the old package drop this entity from its specifications.
        /// </summary>
        protected override void OnDelete()
        {
            
            if (DeletedMethod != null)
            {
            	DeletedMethod(_session, this);
            }
            
            ArchitectureComponent = null;
            
            base.OnDelete();
        }
        
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            // Same resolution as Parent, but for a Pattern owner. Parent and ParentAsPattern read
            // the same Owner and differ only in the type they fetch and test.
            get
            {
                IElement owner = InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                   owner = _session.Get<Pattern>(owner.Id);
                   if (owner != null)
                   {
                       owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                   }
                }
                return owner as Pattern;
            }
            // Writes Owner under the same rule as Parent's setter: only when Owner is null or
            // differs from value.
            set
            {
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        /// <summary>
        /// Class-wide chain of handlers called from OnDelete with the session and the entity being
        /// deleted.
        /// </summary>
        private static Action<ISession, IUseCase> _deletedMethod;
            
        public static Action<ISession, IUseCase> DeletedMethod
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
        
        
        /// <summary>
        /// Appends a delete handler, using the same Combine and Exchange steps as
        /// AddValidationMethod.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, IUseCase> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IUseCase>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Removes the last registered occurrence of the handler from the delete chain.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, IUseCase> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IUseCase>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Class-wide chain called from InvokeUpdatedMethods with the session, the entity and the
        /// changed property's name.
        /// </summary>
        private static Action<ISession, IUseCase, string> _updatedMethod;
            
        public static Action<ISession, IUseCase, string> UpdatedMethod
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
        
        
        /// <summary>
        /// Appends an update handler to the shared chain.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, IUseCase, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IUseCase, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Takes one occurrence of the handler out of the update chain.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, IUseCase, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IUseCase, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        
        /// <summary>
        /// Class-wide chain of handlers called from OnSave after the base save.
        /// </summary>
        private static Action<ISession, IUseCase> _savedMethod;
            
        public static Action<ISession, IUseCase> SavedMethod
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
        
        
        /// <summary>
        /// Appends a save handler to the shared chain.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, IUseCase> savedMethod)
        {
            SavedMethod = (Action<ISession, IUseCase>)Delegate.Combine(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Takes one occurrence of the handler out of the save chain.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, IUseCase> savedMethod)
        {
            SavedMethod = (Action<ISession, IUseCase>)Delegate.Remove(SavedMethod, savedMethod);
        }
        
        #endregion
        
        /// <summary>
        /// The base validation runs first and may throw before any handler runs.
        /// </summary>
        public override void Validate()
        {
            
            base.Validate();
            
            
            
            #region Call Validation Methods
            if (ValidationMethod != null)
            {
                string errorMessage = string.Empty;
                
                // Each handler is called on its own, because invoking a multicast Func directly
                // returns only the last handler's result. A line break is put in front of every
                // result after the first non-empty text. For example, results null then "B" give
                // "B", while "A" then "" give "A" plus a line break, which is still non-empty and
                // fails validation.
                foreach (Func<IUseCase, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<IUseCase, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : System.Environment.NewLine) + validationMethod(this, _session);
                }
                
                // Validation fails only if the joined text isn't empty; if every handler returns
                // null or an empty string, it passes.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    throw new NHibernate.Classic.ValidationFailure(errorMessage);
                }

            }
            #endregion
        }
        
        #region Domain Generated Properties
        
        /// <summary>
        /// Backing field for Identifier.
        /// </summary>
        private string _identifier;
        
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string Identifier
        {
            get
            {
                return _identifier;
            }
            
            // Stores the value first, so update handlers read the new value. They are called on
            // every assignment, even when the value hasn't changed.
            set
            {
                _identifier = value;
                InvokeUpdatedMethods("Identifier");
            }
        }

        /// <summary>
        /// UseCaseStory elements owned by this entity, filtered by type from OwnedElements.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<UseCaseStory> UseCaseStories
        {
            get
            {
                IList<UseCaseStory> subsetItems = new List<UseCaseStory>();
                
                if(this.OwnedElements != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element in this.OwnedElements )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseStory item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseStory;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<UseCaseStory>(subsetItems);
            }
            
        }
        
        /// <summary>
        /// UseCaseAttachRship elements owned by this entity. UseCaseAttachRships returns the same
        /// type taken from Servers instead.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<UseCaseAttachRship> ChildUseCaseAttachRships
        {
            get
            {
                IList<UseCaseAttachRship> subsetItems = new List<UseCaseAttachRship>();
                
                if(this.OwnedElements != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement element in this.OwnedElements )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseAttachRship item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseAttachRship;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<UseCaseAttachRship>(subsetItems);
            }
            
        }
        
        /// <summary>
        /// Filtered from Servers, not OwnedElements. The foreach casts each entry to
        /// IDependsRelationship before the `as` test for UseCaseAttachRship.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Servers")]
        public virtual ReadOnlyCollection<UseCaseAttachRship> UseCaseAttachRships
        {
            get
            {
                IList<UseCaseAttachRship> subsetItems = new List<UseCaseAttachRship>();
                
                if(this.Servers != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship element in this.Servers )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseAttachRship item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseAttachRship;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<UseCaseAttachRship>(subsetItems);
            }
            
        }
        
        /// <summary>
        /// Plain-text copy that only the ShortDescription setter keeps current; the protected
        /// setter keeps outside code from making it disagree with the RTF.
        /// </summary>
        private string _shortDescriptionAsPlainText;
        
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ShortDescriptionAsPlainText
        {
            get
            {
                return _shortDescriptionAsPlainText;
            }
            
            protected set
            {
                _shortDescriptionAsPlainText = value;
            }
        }
        
        /// <summary>
        /// Plain-text copy kept in step by the PreCondition setter.
        /// </summary>
        private string _preConditionAsPlainText;
        
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string PreConditionAsPlainText
        {
            get
            {
                return _preConditionAsPlainText;
            }
            
            protected set
            {
                _preConditionAsPlainText = value;
            }
        }
        
        /// <summary>
        /// Plain-text copy kept in step by the SuccessGuarantee setter.
        /// </summary>
        private string _successGuaranteeAsPlainText;
        
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string SuccessGuaranteeAsPlainText
        {
            get
            {
                return _successGuaranteeAsPlainText;
            }
            
            protected set
            {
                _successGuaranteeAsPlainText = value;
            }
        }
        
        /// <summary>
        /// Plain-text copy kept in step by the MinimalGuarantee setter.
        /// </summary>
        private string _minimalGuaranteeAsPlainText;
        
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string MinimalGuaranteeAsPlainText
        {
            get
            {
                return _minimalGuaranteeAsPlainText;
            }
            
            protected set
            {
                _minimalGuaranteeAsPlainText = value;
            }
        }
        
        private long _plannedWorkload;
        
        // Annotation RelatedUnitAttribute(WorkloadUnit)
        [RelatedUnitAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit))]
		public virtual long PlannedWorkload
        {
            get
            {
                return _plannedWorkload;
            }
            
            // The value is a raw long in the WorkloadUnit named by the attribute. Update handlers
            // are told "PlannedWorkload" after each assignment.
            set
            {
                _plannedWorkload = value;
                InvokeUpdatedMethods("PlannedWorkload");
            }
        }
        
        private bool _isFixed;
        
        public virtual bool IsFixed
        {
            get
            {
                return _isFixed;
            }
            
            // Notifies update handlers with "IsFixed" after storing, on every assignment.
            set
            {
                _isFixed = value;
                InvokeUpdatedMethods("IsFixed");
            }
        }
        
        /// <summary>
        /// Filtered from the base Clients collection; entries that aren't
        /// ActivityRealizeUseCaseRship are skipped.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients")]
        public virtual ReadOnlyCollection<ActivityRealizeUseCaseRship> ActivityRealizeUseCaseRships
        {
            get
            {
                IList<ActivityRealizeUseCaseRship> subsetItems = new List<ActivityRealizeUseCaseRship>();
                
                if(this.Clients != null)
                {
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship element in this.Clients )
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityRealizeUseCaseRship item =  element as Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityRealizeUseCaseRship;
                        if ((item != null))
                        {
                            subsetItems.Add(item);
                        }
                    }
                    
                }
                
                return new ReadOnlyCollection<ActivityRealizeUseCaseRship>(subsetItems);
            }
            
        }
        
        private IPackage _architectureComponent;
            
        public virtual IPackage ArchitectureComponent
        {
            // Returns the loaded implementation when the field holds a proxy, initializing the
            // proxy first if needed. The field itself keeps the proxy.
            get
            {
                var proxy = _architectureComponent as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                    {
                        if (lazyInitializer.IsUninitialized)
                        {
                            lazyInitializer.Initialize();
                        }
                        
                        return (IPackage)lazyInitializer.GetImplementation();
                    }
                }
                
                return _architectureComponent;
            }
            
            
            // The comparison is against the raw field, which may be a proxy. On a change, this
            // entity leaves the old package's specifications before the field is overwritten,
            // because afterwards the old package can no longer be reached. It then joins the new
            // package, and null just detaches. Assigning the current value does nothing, so the
            // package never gets a duplicate entry.
            set
            {
                if (_architectureComponent != value)
                {
                    if (_architectureComponent != null)
                    {
                    	_architectureComponent.InternalRemoveItemFromSpecifications(this);
                    }
                    
                    _architectureComponent = value;
                    
                    if (_architectureComponent != null)
                    {
                       _architectureComponent.InternalAddItemToSpecifications(this);
                    }
                }
            }
        }
        
        #endregion
        
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Copies the chain into a local, so a handler removed between the null check and the
            // call can't leave a null delegate to invoke.
            var method = UpdatedMethod;
            if(method != null)
            {
                method(this._session, this, propertyName);
            }
            
            // Handlers for this type run before the base class's notification for the same
            // property.
            base.InvokeUpdatedMethods(propertyName);
        }
    }
    
    
}
