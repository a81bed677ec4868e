/*
 * Stores an inheritance link between two IClass entities: the owning element is the subclass, and
 * SuperClass is the parent, with both sides kept in step with the superclass's subtype collection.
 * Static hook lists for validation, save, update and delete are shared by every instance. They are
 * built with the Add/Remove methods and run from the NHibernate lifecycle overrides and from
 * Validate. On delete the hooks run first, then the subclass is timestamped, obsolete relationship
 * parts are cleaned up and the superclass link is cleared before the base delete runs. Setting
 * Note also derives a plain-text copy for NoteAsPlainText.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;

using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{

	[SemanticEntityName("Generalization")]

	[DeviatingRequiredAccessKindForInsert(AccessKind.List)]
	[DeviatingRequiredAccessKindForDelete(AccessKind.List)]

    public class IGeneralisation : IElement
    {

    private AccessRight _accessType;
    private long _virtual;
    private bool _isImplementsRelationship;
    /// <summary>
    /// Shared by all instances; null means no validation hook is registered.
    /// </summary>
    private static Func<IGeneralisation, ISession, string> _validationMethod;
    private IClass _superClass;
    private string _note;
    private static Action<NHibernate.ISession, IGeneralisation> _deletedMethod;
    private static Action<NHibernate.ISession, IGeneralisation, string> _updatedMethod;
    private static Action<NHibernate.ISession, IGeneralisation> _savedMethod;

    public virtual AccessRight AccessType 
    {
		
		get {return _accessType;}
        set 
        {
			// SetTimeStamp runs only on an actual change, so assigning the current value leaves
			// the timestamp untouched.
			if( _accessType != value )
			{
                _accessType = value;
            
                    SetTimeStamp();
                
            }
        }
    }

    public virtual long Virtual 
    {
		
		get {return _virtual;}
        set 
        {
			if( _virtual != value )
			{
                _virtual = value;
            
                    SetTimeStamp();
                
            }
        }
    }

    public virtual bool IsImplementsRelationship 
    {
		
	    get {return _isImplementsRelationship;}
	    set { _isImplementsRelationship = value; }
    }


    public static Func<IGeneralisation, ISession, string>  ValidationMethod 
    {
        get { return _validationMethod; }
        private set
        {
            // Replaces the whole delegate reference in one atomic step; the combining and removing
            // are done beforehand by the Add/Remove methods, which read the current value first.
            System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    protected override void OnLoad()
    {
        base.OnLoad();
    }

    protected override void OnSave()
    {
        // Base save logic runs before the saved hooks, so the hooks see the entity after the base
        // class has handled it.
        base.OnSave();
        if( SavedMethod != null)
            SavedMethod(_session, this);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }
		
    /// <summary>
    /// This method is called from with the NHibernate framework
    /// </summary>
    
    protected override void OnDelete()
    {
        // Delete hooks run while SuperClass and SubClass are still set, so they can still inspect
        // both ends of the link.
        if (DeletedMethod != null)
            DeletedMethod(_session, this);
        if (SubClass != null) 
        {
            SubClass.SetTimeStamp();
        }
        MultiLinkMerger.RemoveObsoleteUniquePartsOfRelationship(_session, this);
        // Clearing through the property removes this link from the old superclass's subtype
        // collection before the base delete runs.
        SuperClass = null;
        base.OnDelete();
    }

    public override void Validate()
    {
        base.Validate();

        if (ValidationMethod != null)
        {
            var result = string.Empty;
            // Each hook is called separately so every message is collected, and a line break is
            // added only after a non-empty result. Example: hooks returning "" then "Missing name"
            // give "Missing name"; hooks returning "A" then "" give "A" plus a trailing line
            // break, which still counts as a failure.
            foreach (var function in ValidationMethod.GetInvocationList().Cast<Func<IGeneralisation, ISession, string>>() )
            {
                result += ( string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + function(this, _session);
            }

            if (!string.IsNullOrEmpty(result) )
            {
                throw new ValidationFailure(result);
            }
        }
    }

    public virtual IClass SuperClass 

    {
        get 
        {
			// A lazy NHibernate proxy is initialized on first access and the real IClass is
			// returned in place of the proxy.
			NHibernate.Proxy.INHibernateProxy proxy = _superClass as NHibernate.Proxy.INHibernateProxy;
			if (proxy != null)
			{
				NHibernate.Proxy.ILazyInitializer li = proxy.HibernateLazyInitializer;
				if (li.IsUninitialized) li.Initialize();
				return li.GetImplementation() as IClass;
			}
			else	
                return _superClass; 
		}
		 
	    set 
        { 
            // Skipping an equal value stops this link from being added twice to the same subtype
            // collection; the old superclass is detached before the new one attaches.
            if( _superClass != value )
            {
                if (_superClass != null)
                {
                    _superClass.InternalRemoveItemFromSubTypes(this);                        
                }


                _superClass = value;

                if (_superClass != null)
                {
                    _superClass.InternalAddItemToSubTypes(this);
                }
            }
        }        
    }

	[Subsets(typeof(IElement), "Owner")] 
    public virtual IClass SubClass 
    {
    	get
    	{
            // The subclass is the owner held by the base element. A proxied owner is reloaded
            // through the session by Id and unwrapped, so callers get the real IClass; without a
            // session the proxy is returned as is, and an owner that is not an IClass yields null.
            var owner = InternalGetOwner();
            if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                owner = _session.Get<IClass>(owner.Id);
                if(owner != null)
                    owner = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
            }
            return owner as IClass;
        }
        set 
    	{
    		// Owner is reassigned only when it differs from value by Equals, so repeated
    		// assignment of the same class does nothing.
    		if( Owner == null || !Owner.Equals(value) )
        	{
            	Owner = value;
            }
						
		}
	}

    /// <summary>
    /// Add a validation method for checking the validity of the object
    /// </summary>
    /// <param name="validationMethod"></param>
    public static void AddValidationMethod(Func<IGeneralisation, ISession, string> validationMethod )
    {
        // Delegate.Combine appends the hook to the list; when nothing is registered yet it returns
        // the new hook alone.
        ValidationMethod = (Func<IGeneralisation, ISession, string> ) Delegate.Combine( ValidationMethod, validationMethod );
    }

    /// <summary>
    /// Remove a validation method for checking the validity of the object
    /// </summary>
    /// <param name="validationMethod"></param>
    public static void RemoveValidationMethod(Func<IGeneralisation, ISession, string> validationMethod )
    {
        // Delegate.Remove drops the last matching occurrence; removing the only hook leaves the
        // property null, and removing one that is not registered changes nothing.
        ValidationMethod = (Func<IGeneralisation, ISession, string> ) Delegate.Remove( ValidationMethod, validationMethod );
    }
	

    public static Action<NHibernate.ISession, IGeneralisation> DeletedMethod
    {
        get { return _deletedMethod; }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _deletedMethod , value);
        }
    }

    public static void AddDeletedMethod(Action<NHibernate.ISession, IGeneralisation> deletedMethod)
    {
        DeletedMethod = (Action<NHibernate.ISession, IGeneralisation>)Delegate.Combine(DeletedMethod, deletedMethod);            
    }

    public static void RemoveDeletedMethod(Action<NHibernate.ISession, IGeneralisation> deletedMethod)
    {
        DeletedMethod = (Action<NHibernate.ISession, IGeneralisation>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    public static Action<NHibernate.ISession, IGeneralisation, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
    }

    public static void AddUpdatedMethod(Action<NHibernate.ISession, IGeneralisation, string> updatedMethod)
    {
        UpdatedMethod = (Action<NHibernate.ISession, IGeneralisation, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<NHibernate.ISession, IGeneralisation, string> updatedMethod)
    {
        UpdatedMethod = (Action<NHibernate.ISession, IGeneralisation, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    public static Action<NHibernate.ISession, IGeneralisation> SavedMethod
    {
        get { return _savedMethod; }
        private set
        {
            System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }
    }

    public static void AddSavedMethod(Action<NHibernate.ISession, IGeneralisation> savedMethod)
    {
        SavedMethod = (Action<NHibernate.ISession, IGeneralisation>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<NHibernate.ISession, IGeneralisation> savedMethod)
    {
        SavedMethod = (Action<NHibernate.ISession, IGeneralisation>)Delegate.Remove(SavedMethod, savedMethod);
    }
    /// <summary>
    /// <see cref="Note"/>
    /// </summary>
    [LargeTextFormat("RTF")]
    public virtual string Note 
    {
	    get {return _note;}
	    set
	    {
	        _note = value;	        
	        // Every assignment refreshes the plain-text copy from the RTF, and NoteAsPlainText has
	        // only a protected setter, so outside callers change it only through Note.
	        NoteAsPlainText = RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
	    }
    }
    
    private string _noteAsPlainText;

    /// <summary>
    /// <see cref="Note"/>
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual string NoteAsPlainText
    {
	    get { return _noteAsPlainText; }
	    protected set { _noteAsPlainText = value; }
    }

    public override void InvokeUpdatedMethods(string propertyName)
    {
        // This class's update hooks run before those of the base class.
        UpdatedMethod?.Invoke(this._session,this, propertyName);
        base.InvokeUpdatedMethods(propertyName);
    }
    
}

}
