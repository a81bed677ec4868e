using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
	/// Entity for an enumeration property type, owning a list of value entities. The validation,
	/// save, update and delete hooks are static, so they apply to every instance of this type in
	/// the process.
	/// </summary>
	[SemanticEntityName( "EnumPropertyType" )]
	public class IEnumPropertyType : IPropertyType
{
	#region Class implementor

	private static Func<NHModel.IEnumPropertyType, NHibernate.ISession, string> _validationMethod;
	private static Action<NHibernate.ISession, NHModel.IEnumPropertyType> _deletedMethod;
	private static Action<NHibernate.ISession, NHModel.IEnumPropertyType, string> _updatedMethod;
	private static Action<NHibernate.ISession, NHModel.IEnumPropertyType> _savedMethod;
	/// <summary>
	/// Backing list for Values. Only InternalAddItemToValues and InternalRemoveItemFromValues
	/// change it. The public add and remove methods go through the item's Parent instead.
	/// </summary>
	private IList<IEnumPropertyTypeValue> _values = new List<IEnumPropertyTypeValue>();
	
	/// <summary>
	/// Gets the collection of related <see cref="NHModel.IEnumPropertyTypeValue"/>. 
	/// </summary>
	public virtual ReadOnlyCollection<IEnumPropertyTypeValue> Values
	{
		get
		{
			// Builds a new list on every read, so callers get a snapshot that later changes to
			// _values do not affect.
			IList<IEnumPropertyTypeValue> valueList = new List<IEnumPropertyTypeValue>();
			foreach (IEnumPropertyTypeValue value in _values)
			{
				IEnumPropertyTypeValue entity = value;
				// Uninitialized proxies are loaded and replaced by their real objects, so callers
				// never receive a proxy. Reading Values can therefore hit the database once for
				// each entry that is not yet loaded.
				INHibernateProxy proxy = entity as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer lazyLoader = proxy.HibernateLazyInitializer;
					if (lazyLoader.IsUninitialized)
						lazyLoader.Initialize();
					entity = (IEnumPropertyTypeValue) lazyLoader.GetImplementation();
				}
				valueList.Add(entity);
			}

			return new ReadOnlyCollection<IEnumPropertyTypeValue>(valueList);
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

		#region By design
		#region End:Custom code OnLoad
		
		#endregion End:Custom code OnLoad
		#endregion By design

		#endregion OnLoad calls

		#region OnSave calls -------------------------------------------------------------

		/// <summary>
		/// This method will be called when an entity is saved to a session.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			// Save hooks run after the base save logic. Nothing runs when no hook is registered.
			if (SavedMethod != null)
				SavedMethod(this._session, this);
           
			#region By design
			#region End:Custom code OnSave
			
			#endregion End:Custom code OnSave
			#endregion By design
		}
		#endregion OnSave calls


		#region OnUpdate calls -----------------------------------------------------------
		   
		/// <summary>
		/// This method will be called when an entity is updated to a session.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();

                    
			#region By design
			#region End:Custom code OnUpdate
			
			#endregion End:Custom code OnUpdate
			#endregion By design
		}
		#endregion OnUpdate calls

	
		#region OnDelete calls -----------------------------------------------------------

        /// <summary>
		/// This method will be called when an entity is deleted from a session.
		/// </summary>
		protected override void OnDelete()
		{
			// Delete hooks run before base.OnDelete, so they see the entity while its links are
			// still in place.
			if (DeletedMethod != null)
				DeletedMethod(this._session, this);

			base.OnDelete();

			#region By design
			#region End:Custom code OnDelete
			
			#endregion End:Custom code OnDelete
			#endregion By design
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
				// Each delegate in the invocation list is called on its own. Every check runs and
				// every returned message is kept; invoking the combined delegate directly would
				// yield only the last return value.
				foreach (Func<NHModel.IEnumPropertyType, NHibernate.ISession, string> check in ValidationMethod.GetInvocationList().Cast<Func<NHModel.IEnumPropertyType, NHibernate.ISession, string>>())
				{
					messages += (check(this, _session) + (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine));
				}
				// Any non-empty collected text aborts with ValidationFailure. Checks that return
				// null or empty add no text of their own.
				if (!string.IsNullOrEmpty(messages))
					throw new NHibernate.Classic.ValidationFailure(messages);
			}
            
		}
		      
		/// <summary>
		/// Adds object to the Values collection. The added object's parent will be set to this object.
		/// </summary>
		/// <param name="item"> The item that will be added to the collection.</param>
		public virtual void AddItemToValues(NHModel.IEnumPropertyTypeValue item)
		{
			// Does not touch _values directly. Membership follows from assigning Parent, and
			// nothing is assigned when the item already belongs here.
			if (item.Parent != this)
				item.Parent = this;
		}

		/// <summary>
		/// Removes object from the Values collection. 
		/// </summary>
		/// <param name="item"> The item that will be removed from the collection.</param>
		public virtual void RemoveItemFromValues(NHModel.IEnumPropertyTypeValue item)
		{
			// Does nothing once this entity is deleted.
			if (this.IsEntityDeleted) return;
           
            // For a deleted item, only the local list entry is dropped and its Parent is left as
            // it is.
            if (item.IsEntityDeleted) {
                this.InternalRemoveItemFromValues(item);
                return;
            }

			// Parent is cleared only when it points here, so an item that belongs to another
			// parent is left untouched.
			if (item.Parent == this)
				item.Parent = null;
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
		public static Func<NHModel.IEnumPropertyType, NHibernate.ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The exchange makes the store atomic, so readers see either the old delegate or
				// the new one.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

        
		/// <summary>
		/// Adds a function to the collection that will be called when creating a new instance. 
		/// </summary>
		/// <param name="validationMethod">  The function that will be called when creating new instances.</param>
		public static void AddValidationMethod(Func<NHModel.IEnumPropertyType, NHibernate.ISession, string> validationMethod)
		{
			// Registering the same delegate twice makes it run twice. Delegate.Remove takes out
			// one occurrence per call.
			Interlocked.Exchange(ref _validationMethod, (Func<NHModel.IEnumPropertyType, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod));
		}
		/// <summary>
		/// Removes a function from the callback collection. This method must not be called whilst objects may be created. 
		/// </summary>
		/// <param name="validationMethod">  The function that will not be called when creating new instances.</param>
		public static void RemoveValidationMethod(Func<NHModel.IEnumPropertyType, NHibernate.ISession, string> validationMethod)
		{
			// Removing a delegate that is not registered leaves the list unchanged. Removing the
			// last one leaves the field null.
			Interlocked.Exchange(ref _validationMethod, (Func<NHModel.IEnumPropertyType, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod));
		}

		#endregion
		
		/// <summary>
		/// Changes the list only and does not set the item's Parent. List semantics apply, so
		/// adding the same item twice stores it twice.
		/// </summary>
		protected internal virtual void InternalAddItemToValues(NHModel.IEnumPropertyTypeValue item)
		{
			_values.Add(item);
		}
		protected internal virtual void InternalRemoveItemFromValues(NHModel.IEnumPropertyTypeValue item)
		{
            // Does nothing after this entity is deleted, so the list keeps its contents.
            if (IsEntityDeleted) return;
            
			_values.Remove(item);
		}
		

		#region DeletedMethodCallbacks

		/// <summary> 
		/// Callback methods for <see cref="OnDelete"/>. 
		/// </summary>
		/// <remarks>
		/// The purpose of the callback methods is to extend <see cref="OnDelete"/> with more functionality.
		/// Use methods <see cref="AddDeletedMethod"/> and <see cref="RemoveDeletedMethod"/> to add or remove methods. 
		/// </remarks>
		public static Action<NHibernate.ISession, NHModel.IEnumPropertyType> DeletedMethod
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
		public static void AddDeletedMethod(Action<NHibernate.ISession, NHModel.IEnumPropertyType> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, NHModel.IEnumPropertyType>) Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Removes a method from the callback collection. 
		/// </summary>
		/// <param name="deletedMethod"> The method to remove.</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, NHModel.IEnumPropertyType> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, NHModel.IEnumPropertyType>) Delegate.Remove(DeletedMethod, deletedMethod);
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
		public static Action<NHibernate.ISession, NHModel.IEnumPropertyType, string> UpdatedMethod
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
		public static void AddUpdatedMethod(Action<NHibernate.ISession, NHModel.IEnumPropertyType, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, NHModel.IEnumPropertyType, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes a method from the callback collection. 
		/// </summary>
		/// <param name="updatedMethod"> The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, NHModel.IEnumPropertyType, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, NHModel.IEnumPropertyType, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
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
		public static Action<NHibernate.ISession, NHModel.IEnumPropertyType> SavedMethod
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
		public static void AddSavedMethod(Action<NHibernate.ISession, NHModel.IEnumPropertyType> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, NHModel.IEnumPropertyType>) Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Removes a method from the callback collection. 
		/// </summary>
		/// <param name="savedMethod"> The method to remove.</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, NHModel.IEnumPropertyType> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, NHModel.IEnumPropertyType>) Delegate.Remove(SavedMethod, savedMethod);
		}

		#endregion
		

		#region InvokeUpdatedMethods

		/// <summary> 
		/// Called after a property is changed and the database has been updated, i.e. a successful update to the  database instruction.
		/// </summary>
		/// <param name="propertyName"> Name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The delegate is copied to a local first, so a removal on another thread between the
			// null check and the call cannot cause a null invocation. Update hooks run before the
			// base implementation.
			Action<ISession, IEnumPropertyType, string> method = UpdatedMethod;
			if (method != null)
				method(this._session, this, propertyName);
			
			base.InvokeUpdatedMethods(propertyName);
		}
		#endregion


	
		#endregion
	}	
}
