using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Engine;
using NHibernate.Persister.Entity;
using NHibernate.Proxy;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;
using NHibernate.Type;
using NHModel = Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Link between two classes. Each end has a class, optionally a property or an attribute, a
	/// cardinality, a role name and flags. The attributes require the Admin access kind for insert
	/// and delete.
	/// </summary>
	[SemanticEntityName( "Association" )]
	[Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForInsert(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
	[Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForDelete(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.All)]
	public class IAssociation : IElement
{
	#region Class implementor

	private NHModel.IClassProperty _firstProperty;
	private NHModel.IClassProperty _secondProperty;
	private NHModel.IClass _firstClass;
	private NHModel.IClass _secondClass;
	private NHModel.IAttribute _firstAttribute;
	private NHModel.IAttribute _secondAttribute;
	private System.String _firstCardinality;
	private System.String _secondCardinality;
	private System.String _firstRoleName;
	private System.String _secondRoleName;
	private System.String _constraints;
	private System.String _note;
	private static Func<NHModel.IAssociation, NHibernate.ISession, string> _validationMethod;
	private System.Boolean _firstIsOrdered;
	private System.Boolean _firstIsUnique;
	private System.Boolean _secondIsOrdered;
	private System.Boolean _secondIsUnique;
	private System.Boolean _firstIsStandard;
	private System.Boolean _secondIsStandard;
	private static Action<NHibernate.ISession, NHModel.IAssociation> _deletedMethod;
	private static Action<NHibernate.ISession, NHModel.IAssociation, string> _updatedMethod;
	private static Action<NHibernate.ISession, NHModel.IAssociation> _savedMethod;
	private System.String _noteAsPlainText;
	
	/// <summary>
	/// Gets or sets the related object that is referenced by this instance. 
	/// </summary>
	public virtual NHModel.IClassProperty FirstProperty
	{
		get 
		{
			// Uninitialized proxies are loaded and unwrapped, so the getter always returns the
			// real object or null.
			INHibernateProxy proxy = _firstProperty as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
				if (lazyLoader.IsUninitialized) lazyLoader.Initialize();
				return (IClassProperty)lazyLoader.GetImplementation(); 
			}
			return _firstProperty; 
		}
        
		set
		{
			// Ignored on a deleted association. The old property's back-reference is cleared
			// before the new one is set, so a property points to at most one association through
			// this end. The first end pairs with the property's ImplementedSecondAssociation.
			if (!IsEntityDeleted && _firstProperty != value)
			{
				if (_firstProperty != null)
				{
					_firstProperty.SetImplementedSecondAssociation(null);
				}
				_firstProperty = value;
				if (value != null)
					value.SetImplementedSecondAssociation(this);
			}
		}
	}

	/// <summary>
	/// Gets or sets the related object that is referenced by this instance. 
	/// </summary>
	public virtual NHModel.IClassProperty SecondProperty
	{
		get 
		{
			INHibernateProxy proxy = _secondProperty as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
				if (lazyLoader.IsUninitialized) lazyLoader.Initialize();
				return (IClassProperty)lazyLoader.GetImplementation(); 
			}
			return _secondProperty; 
		}
        
		set
		{
			// Mirror of FirstProperty. The second end pairs with the property's
			// ImplementedFirstAssociation.
			if (!IsEntityDeleted && _secondProperty != value)
			{
				if (_secondProperty != null)
				{
					_secondProperty.SetImplementedFirstAssociation(null);
				}
				_secondProperty = value;
				if (value != null)
					value.SetImplementedFirstAssociation(this);
			}
		}
	}

	/// <summary>
	/// Gets or sets the related object that is referenced by this instance. 
	/// </summary>
	public virtual NHModel.IClass FirstClass
	{
		get 
		{
			INHibernateProxy proxy = _firstClass as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
				if (lazyLoader.IsUninitialized) lazyLoader.Initialize();
				return (IClass)lazyLoader.GetImplementation(); 
			}
			return _firstClass; 
		}
        
		set
		{
			// Unlike the property and attribute setters, this has no deleted guard, so OnDelete
			// can still detach the class through it. The first class lists this association in its
			// SecondClasses collection.
			if (_firstClass != value)
			{
				if (_firstClass != null)
				{
					_firstClass.InternalRemoveItemFromSecondClasses(this);
				}
				_firstClass = value;
				if (_firstClass != null)
				{
					_firstClass.InternalAddItemToSecondClasses(this);

				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the related object that is referenced by this instance. 
	/// </summary>
	public virtual NHModel.IClass SecondClass
	{
		get 
		{
			INHibernateProxy proxy = _secondClass as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
				if (lazyLoader.IsUninitialized) lazyLoader.Initialize();
				return (IClass)lazyLoader.GetImplementation(); 
			}
			return _secondClass; 
		}
        
		set
		{
			// The second class lists this association in its FirstClasses collection. There is no
			// deleted guard here either, for the same reason.
			if (_secondClass != value)
			{
				if (_secondClass != null)
				{
					_secondClass.InternalRemoveItemFromFirstClasses(this);
				}
				_secondClass = value;
				if (_secondClass != null)
				{
					_secondClass.InternalAddItemToFirstClasses(this);

				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the related object that is referenced by this instance. 
	/// </summary>
	public virtual NHModel.IAttribute FirstAttribute
	{
		get 
		{
			INHibernateProxy proxy = _firstAttribute as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
				if (lazyLoader.IsUninitialized) lazyLoader.Initialize();
				return (IAttribute)lazyLoader.GetImplementation(); 
			}
			return _firstAttribute; 
		}
        
		set
		{
			// Same pairing as FirstProperty: the first attribute links back through
			// ImplementedSecondAssociation.
			if (!IsEntityDeleted && _firstAttribute != value)
			{
				if (_firstAttribute != null)
				{
					_firstAttribute.SetImplementedSecondAssociation(null);
				}
				_firstAttribute = value;
				if (value != null)
					value.SetImplementedSecondAssociation(this);
			}
		}
	}

	/// <summary>
	/// Gets or sets the related object that is referenced by this instance. 
	/// </summary>
	public virtual NHModel.IAttribute SecondAttribute
	{
		get 
		{
			INHibernateProxy proxy = _secondAttribute as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
				if (lazyLoader.IsUninitialized) lazyLoader.Initialize();
				return (IAttribute)lazyLoader.GetImplementation(); 
			}
			return _secondAttribute; 
		}
        
		set
		{
			// The second attribute links back through ImplementedFirstAssociation.
			if (!IsEntityDeleted && _secondAttribute != value)
			{
				if (_secondAttribute != null)
				{
					_secondAttribute.SetImplementedFirstAssociation(null);
				}
				_secondAttribute = value;
				if (value != null)
					value.SetImplementedFirstAssociation(this);
			}
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="NHModel.IClass"/> of this object.
	/// </summary>
	[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute( typeof(NHModel.IElement), "Owner" )]
	public virtual IClass Parent
	{
		get
		{
			IElement owner = InternalGetOwner();
			// A proxied owner is reloaded through the session and unproxied. Without a session,
			// the owner is returned as it is. An owner that is not an IClass comes back as null.
			if (owner is INHibernateProxy && this._session != null)
			{
				owner = this._session.Get<IClass>(owner.Id);
				if(owner != null)
					owner = (IClass)this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
			}
			
			return owner as IClass;
		}
        
		set
		{
			// Owner is assigned only when the value differs, which avoids a redundant write.
			if (this.Owner == null || !Owner.Equals(value))
			{
				this.Owner = value;   
			}
		}
	}
#region By design
        #region User validation 
        #endregion User validation By design
#endregion By design

	/// <summary>
	/// Gets or sets the firstCardinality property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// Required.<br/>
	/// </value>
    /// <remarks> Administrator and Owning Administrator</remarks>
	[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction( Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly )]
	public virtual System.String FirstCardinality 
	{
		get 
		{ 
			return _firstCardinality; 
		}
		set 
		{ 
			_firstCardinality = value; 
		}
	}

	/// <summary>
	/// Gets or sets the secondCardinality property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// Required.<br/>
	/// </value>
    /// <remarks> Administrator and Owning Administrator</remarks>
	[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction( Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly )]
	public virtual System.String SecondCardinality 
	{
		get 
		{ 
			return _secondCardinality; 
		}
		set 
		{ 
			_secondCardinality = value; 
		}
	}

	/// <summary>
	/// Gets or sets the firstRoleName property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// Maximum length: 50.<br/>
	/// No nulls allowed.<br/>
	/// </value>
    /// <remarks> Any</remarks>
	public virtual System.String FirstRoleName 
	{
		get 
		{ 
			return _firstRoleName; 
		}
		set 
		{ 
			_firstRoleName = value; 
		}
	}

	/// <summary>
	/// Gets or sets the secondRoleName property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// Maximum length: 50.<br/>
	/// No nulls allowed.<br/>
	/// </value>
    /// <remarks> Any</remarks>
	public virtual System.String SecondRoleName 
	{
		get 
		{ 
			return _secondRoleName; 
		}
		set 
		{ 
			_secondRoleName = value; 
		}
	}

	/// <summary>
	/// Gets or sets the constraints property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// No nulls allowed.<br/>
	/// Default value:''.<br/>
	/// </value>
    /// <remarks> Any</remarks>
	public virtual System.String Constraints 
	{
		get 
		{ 
			return _constraints; 
		}
		set 
		{ 
			_constraints = value; 
		}
	}

	/// <summary>
	/// Gets or sets the note property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// Any nulls allowed.<br/>
	/// </value>
    /// <remarks> Any</remarks>
	[Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat( "RTF" )]
	public virtual System.String Note 
	{
		get 
		{ 
			return _note; 
		}
		set 
		{ 
			_note = value;
			// NoteAsPlainText is recomputed on every Note assignment. Its setter is protected, so
			// this is the route that keeps the two in step.
			NoteAsPlainText = Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
		}
	}


        #region Events

	

		#region OnLoad calls -------------------------------------------------------------

        /// <summary>
		/// This method will be called when an entity is loaded into a session.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		#endregion OnLoad calls

		#region OnSave calls -------------------------------------------------------------

		/// <summary>
		/// This method will be called when an entity is saved to a session.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			if (SavedMethod != null)
				SavedMethod(this._session, this);
           
		}
		#endregion OnSave calls


		#region OnUpdate calls -----------------------------------------------------------
		   
		/// <summary>
		/// This method will be called when an entity is updated to a session.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();

                    
		}
		#endregion OnUpdate calls

	
		#region OnDelete calls -----------------------------------------------------------

        /// <summary>
		/// This method will be called when an entity is deleted from a session.
		/// </summary>
		protected override void OnDelete()
		{
			// The order matters. Hooks run first while all links are intact. The ends are then
			// removed or detached according to the IsStandard flags. After that, back-references
			// are cleared only on partners that are not already deleted and the fields are nulled.
			// The classes are detached through their setters, and base.OnDelete runs last.
			if (DeletedMethod != null)
				DeletedMethod(this._session, this);
             	
            // Must run before the fields are nulled, because it reads the ends through the
            // getters.
            this.RemoveFirstAttributeOrProperty();
                               
            this.RemoveSecondAttributeOrProperty();
                   
			if (_firstProperty != null && !_firstProperty.IsEntityDeleted)
				_firstProperty.SetImplementedSecondAssociation(null);
			
			_firstProperty = null;
			
			if (_secondProperty != null && !_secondProperty.IsEntityDeleted)
				_secondProperty.SetImplementedFirstAssociation(null);
			
			_secondProperty = null;

			this.FirstClass = null;

			this.SecondClass = null;

			if (_firstAttribute != null && !_firstAttribute.IsEntityDeleted)
				_firstAttribute.SetImplementedSecondAssociation(null);
			
			_firstAttribute = null;
			
			if (_secondAttribute != null && !_secondAttribute.IsEntityDeleted)
				_secondAttribute.SetImplementedFirstAssociation(null);
			
			_secondAttribute = null;

			base.OnDelete();
		}
                
        private void RemoveFirstAttributeOrProperty()
        {
            // For a standard end, the attribute or property itself is removed. Otherwise only its
            // link back to this association is cleared and the element survives.
            if (this.FirstAttribute != null) 
            {
                if (this.FirstIsStandard) 
                {
                    this.FirstAttribute.Remove();
                }
                else 
                {
                    this.FirstAttribute.ImplementedSecondAssociation = null;
                }
            }
            if (this.FirstProperty != null) 
            {
                if (this.FirstIsStandard) 
                {
                    this.FirstProperty.Remove();
                }
                else 
                {
                    this.FirstProperty.ImplementedSecondAssociation = null;
                }
            }
        }
        
        private void RemoveSecondAttributeOrProperty()
        {
            // Same rule for the second end, which uses ImplementedFirstAssociation.
            if (this.SecondAttribute != null) 
            {
                if (this.SecondIsStandard) 
                {
                    this.SecondAttribute.Remove();
                }
                else 
                {
                    this.SecondAttribute.ImplementedFirstAssociation = null;
                }
            }
            if (this.SecondProperty != null) 
            {
                if (this.SecondIsStandard) 
                {
                    this.SecondProperty.Remove();
                }
                else 
                {
                    this.SecondProperty.ImplementedFirstAssociation = null;
                }
            }
        }
		#endregion OnDelete calls

		#endregion Events

		/// <summary>
		/// Implementation of NHibernate's object's validation interface. This method is called the creation of new objects.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			// Validate delegates if any
			if (ValidationMethod != null)
			{
				string messages = string.Empty;
				// Same collection rule as the other Validate: every check runs and any non-empty
				// text throws ValidationFailure.
				foreach (Func<NHModel.IAssociation, NHibernate.ISession, string> check in ValidationMethod.GetInvocationList().Cast<Func<NHModel.IAssociation, NHibernate.ISession, string>>())
				{
					messages += (check(this, _session) + (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine));
				}
				if (!string.IsNullOrEmpty(messages))
					throw new NHibernate.Classic.ValidationFailure(messages);
			}
            
		}
		               

		/// <summary>
		/// Gets or sets the firstIsOrdered property. If already set, the old value is replaced.
		/// </summary>
		/// <value>
		/// Type: System.Boolean<br/>
		/// No nulls allowed.<br/>
		/// Default value:false.<br/>
		/// </value>
        /// <remarks> Any</remarks>
		public virtual System.Boolean FirstIsOrdered 
		{
			get 
			{ 
				return _firstIsOrdered; 
			}
			set 
			{ 
				_firstIsOrdered = value; 
			}
		}

		/// <summary>
		/// Gets or sets the firstIsUnique property. If already set, the old value is replaced.
		/// </summary>
		/// <value>
		/// Type: System.Boolean<br/>
		/// No nulls allowed.<br/>
		/// Default value:true.<br/>
		/// </value>
        /// <remarks> Any</remarks>
		public virtual System.Boolean FirstIsUnique 
		{
			get 
			{ 
				return _firstIsUnique; 
			}
			set 
			{ 
				_firstIsUnique = value; 
			}
		}

		/// <summary>
		/// Gets or sets the secondIsOrdered property. If already set, the old value is replaced.
		/// </summary>
		/// <value>
		/// Type: System.Boolean<br/>
		/// No nulls allowed.<br/>
		/// Default value:false.<br/>
		/// </value>
        /// <remarks> Any</remarks>
		public virtual System.Boolean SecondIsOrdered 
		{
			get 
			{ 
				return _secondIsOrdered; 
			}
			set 
			{ 
				_secondIsOrdered = value; 
			}
		}

		/// <summary>
		/// Gets or sets the secondIsUnique property. If already set, the old value is replaced.
		/// </summary>
		/// <value>
		/// Type: System.Boolean<br/>
		/// No nulls allowed.<br/>
		/// Default value:true.<br/>
		/// </value>
        /// <remarks> Any</remarks>
		public virtual System.Boolean SecondIsUnique 
		{
			get 
			{ 
				return _secondIsUnique; 
			}
			set 
			{ 
				_secondIsUnique = value; 
			}
		}

		/// <summary>
		/// Gets or sets the firstIsStandard property. If already set, the old value is replaced.
		/// </summary>
		/// <value>
		/// Type: System.Boolean<br/>
		/// No nulls allowed.<br/>
		/// Default value:true.<br/>
		/// </value>
        /// <remarks> Administrator and Owning Administrator</remarks>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction( Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly )]
		public virtual System.Boolean FirstIsStandard 
		{
			get 
			{ 
				return _firstIsStandard; 
			}
			set 
			{ 
				_firstIsStandard = value; 
			}
		}

		/// <summary>
		/// Gets or sets the secondIsStandard property. If already set, the old value is replaced.
		/// </summary>
		/// <value>
		/// Type: System.Boolean<br/>
		/// No nulls allowed.<br/>
		/// Default value:true.<br/>
		/// </value>
        /// <remarks> Administrator and Owning Administrator</remarks>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction( Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly )]
		public virtual System.Boolean SecondIsStandard 
		{
			get 
			{ 
				return _secondIsStandard; 
			}
			set 
			{ 
				_secondIsStandard = value; 
			}
		}
		
		#region Validate callback

		/// <summary> 
		/// Callback methods for <see cref="Validate"/>. 
		/// </summary>
		/// <remarks>
		/// The purpose of the callback methods is to extend <see cref="Validate"/> with more functionality.
		/// Add delegate (methods) to this property to get validation. Use methods <see cref="AddValidationMethod"/>
		/// and <see cref="RemoveValidationMethod"/> to add or remove delegates. When composing validations the 
		/// order of invokations cannot be known. If message is returned from any of the validation methods an 
		/// <see cref="NHibernate.Classic.ValidationFailure"/> will be thrown with the returned message.
		/// </remarks>
		public static Func<NHModel.IAssociation, NHibernate.ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

        
		/// <summary>
		/// Adds a function to the collection that will be called when creating a new instance. 
		/// </summary>
		/// <param name="validationMethod">  The function that will be called when creating new instances.</param>
		public static void AddValidationMethod(Func<NHModel.IAssociation, NHibernate.ISession, string> validationMethod)
		{
			// Registering twice runs the check twice. Removing an unknown delegate leaves the list
			// unchanged.
			Interlocked.Exchange(ref _validationMethod, (Func<NHModel.IAssociation, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod));
		}
		/// <summary>
		/// Removes a function from the callback collection. This method must not be called whilst objects may be created. 
		/// </summary>
		/// <param name="validationMethod">  The function that will not be called when creating new instances.</param>
		public static void RemoveValidationMethod(Func<NHModel.IAssociation, NHibernate.ISession, string> validationMethod)
		{
			Interlocked.Exchange(ref _validationMethod, (Func<NHModel.IAssociation, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod));
		}

		#endregion
		
		#region Set and Get Methods
		
		protected internal virtual void SetFirstProperty(NHModel.IClassProperty item)
		{
			// Called from the other side of the link. A null argument clears only the field and
			// does not notify the previous partner, which keeps the two sides from calling each
			// other back and forth.
			if (item == null)
			{
				_firstProperty = null;
				return;
			}
			else if (item != this._firstProperty)
			{
				var prevValue = _firstProperty;
				_firstProperty = item;
				// The previous partner is unlinked only while it still points to this association,
				// so a link that has already moved elsewhere is not cleared.
				if (prevValue != null && !prevValue.IsEntityDeleted && Equals(prevValue.ImplementedSecondAssociation))
				{
					prevValue.SetImplementedSecondAssociation(null);
				}
			}
		}
		protected internal virtual void SetSecondProperty(NHModel.IClassProperty item)
		{
			if (item == null)
			{
				_secondProperty = null;
				return;
			}
			else if (item != this._secondProperty)
			{
				var prevValue = _secondProperty;
				_secondProperty = item;
				// Same rule for the second property, using ImplementedFirstAssociation.
				if (prevValue != null && !prevValue.IsEntityDeleted && Equals(prevValue.ImplementedFirstAssociation))
				{
					prevValue.SetImplementedFirstAssociation(null);
				}
			}
		}
		protected internal virtual void SetFirstAttribute(NHModel.IAttribute item)
		{
			if (item == null)
			{
				_firstAttribute = null;
				return;
			}
			else if (item != this._firstAttribute)
			{
				var prevValue = _firstAttribute;
				_firstAttribute = item;
				// Same rule for the first attribute, using ImplementedSecondAssociation.
				if (prevValue != null && !prevValue.IsEntityDeleted && Equals(prevValue.ImplementedSecondAssociation))
				{
					prevValue.SetImplementedSecondAssociation(null);
				}
			}
		}
		protected internal virtual void SetSecondAttribute(NHModel.IAttribute item)
		{
			if (item == null)
			{
				_secondAttribute = null;
				return;
			}
			else if (item != this._secondAttribute)
			{
				var prevValue = _secondAttribute;
				_secondAttribute = item;
				// Same rule for the second attribute, using ImplementedFirstAssociation.
				if (prevValue != null && !prevValue.IsEntityDeleted && Equals(prevValue.ImplementedFirstAssociation))
				{
					prevValue.SetImplementedFirstAssociation(null);
				}
			}
		}
		#endregion Set and Get methods


		#region DeletedMethodCallbacks

		/// <summary> 
		/// Callback methods for <see cref="OnDelete"/>. 
		/// </summary>
		/// <remarks>
		/// The purpose of the callback methods is to extend <see cref="OnDelete"/> with more functionality.
		/// Use methods <see cref="AddDeletedMethod"/> and <see cref="RemoveDeletedMethod"/> to add or remove methods. 
		/// </remarks>
		public static Action<NHibernate.ISession, NHModel.IAssociation> DeletedMethod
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
		/// Adds a method to the callback collection. 
		/// </summary>
		/// <param name="deletedMethod"> The method to add.</param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, NHModel.IAssociation> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, NHModel.IAssociation>) Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Removes a method from the callback collection. 
		/// </summary>
		/// <param name="deletedMethod"> The method to remove.</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, NHModel.IAssociation> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, NHModel.IAssociation>) Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#endregion


		#region UpdatedMethodCallbacks

		/// <summary> 
		/// Callback methods for <see cref="InvokeUpdatedMethods"/>. 
		/// </summary>
		/// <remarks>
		/// The purpose of the callback methods is to extend <see cref="InvokeUpdatedMethods"/> with more functionality.
		/// The code will only be executed after a successful database update instruction.
		/// Use methods <see cref="AddUpdatedMethod"/> and <see cref="RemoveUpdatedMethod"/> to add or remove methods.
		/// </remarks>
		public static Action<NHibernate.ISession, NHModel.IAssociation, string> UpdatedMethod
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
		/// Adds a method to the callback collection. 
		/// </summary>
		/// <param name="updatedMethod"> The method to add.</param>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, NHModel.IAssociation, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, NHModel.IAssociation, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes a method from the callback collection. 
		/// </summary>
		/// <param name="updatedMethod"> The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, NHModel.IAssociation, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, NHModel.IAssociation, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

	
        



		#endregion
		

		
		#region SavedMethodCallbacks

		/// <summary> 
		/// Callback methods for <see cref="OnSave"/>. 
		/// </summary>
		/// <remarks>
		/// The purpose of the callback methods is to extend <see cref="OnSave"/> with more functionality.
		/// Use methods <see cref="AddSavedMethod"/> and <see cref="RemoveSavedMethod"/> to add or remove methods. 
		/// </remarks>
		public static Action<NHibernate.ISession, NHModel.IAssociation> SavedMethod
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
		/// Adds a method to the callback collection. 
		/// </summary>
		/// <param name="savedMethod"> The method to add.</param>
		public static void AddSavedMethod(Action<NHibernate.ISession, NHModel.IAssociation> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, NHModel.IAssociation>) Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Removes a method from the callback collection. 
		/// </summary>
		/// <param name="savedMethod"> The method to remove.</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, NHModel.IAssociation> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, NHModel.IAssociation>) Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion
		


		
		


	/// <summary>
	/// Gets or sets the noteAsPlainText property. If already set, the old value is replaced.
	/// </summary>
	/// <value>
	/// Type: System.String<br/>
	/// Any nulls allowed.<br/>
	/// </value>
    /// <remarks> Any</remarks>
	[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction( Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite )]
	public virtual System.String NoteAsPlainText 
	{
		get 
		{ 
			return _noteAsPlainText; 
		}
		protected set 
		{ 
			_noteAsPlainText = value; 
		}
	}

		#region InvokeUpdatedMethods

		/// <summary> 
		/// Called after a property is changed and the database has been updated, i.e. a successful update to the  database instruction.
		/// </summary>
		/// <param name="propertyName"> Name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The delegate is copied to a local so a concurrent removal cannot null it between the
			// check and the call. Hooks run before the base implementation.
			Action<ISession, IAssociation, string> method = UpdatedMethod;
			if (method != null)
				method(this._session, this, propertyName);
			
			base.InvokeUpdatedMethods(propertyName);
		}
		#endregion


		
			

			

	
		#endregion
	}	
}
