using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// Domain element wrapper for element type 'Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency'
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
	public partial class OwnsRelationship : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>Name element</summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
		public string Name
		{
			// The cast reaches the IElement members of the instance. With no instance this throws,
			// unlike the null-guarded relation getters.
			get {return Instance.Name;}
			set { Instance.Name = value;}
		}

		/// <summary>StereoType element</summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get {return Instance.StereoType;}
			set { Instance.StereoType = value;}
		}

		/// <summary>AllProperties element</summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get {return Instance.AllProperties;}
		}

		/// <summary>
		/// Adds an instance of IProperty type to the AllProperties element
		/// </summary>
		/// <param name="item">IProperty instance to add to the AllProperties element</param>
		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes an instance of IProperty type to the AllProperties element
		/// </summary>
		/// <param name="item">IProperty instance to remove from the AllProperties element</param>
		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>Hook for adding methods that should be invoked when validating</summary>
		public static Func<RiaSession, OwnsRelationship, string> ValidationMethod
		{
			get
			{
				return OwnsRelationship._validationMethod;
			}
			private set
			{
				// Interlocked.Exchange makes the stored delegate swap atomic. The
				// read-modify-write in the += of AddValidationMethod is still two steps, so
				// concurrent adds can lose one another.
				global::System.Threading.Interlocked.Exchange(ref OwnsRelationship._validationMethod, value);
			}
		}
		/// <summary>Backing store for the ValidationMethod hook</summary>
		private static Func<RiaSession, OwnsRelationship, string> _validationMethod;

		/// <summary>Hook for adding methods that should be invoked when updating an element</summary>
		public static Action<RiaSession, OwnsRelationship, string> UpdatedMethod
		{
			get
			{
				return OwnsRelationship._updatedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref OwnsRelationship._updatedMethod, value);
			}
		}
		/// <summary>Backing store for the UpdatedMethod hook</summary>
		private static Action<RiaSession, OwnsRelationship, string> _updatedMethod;

		/// <summary>Hook for adding methods that should be invoked when deleting an element</summary>
		public static Action<RiaSession, OwnsRelationship> DeletedMethod
		{
			get
			{
				return OwnsRelationship._deletedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref OwnsRelationship._deletedMethod, value);
			}
		}
		/// <summary>Backing store for the DeletedMethod hook</summary>
		private static Action<RiaSession, OwnsRelationship> _deletedMethod;

		/// <summary>Hook for adding methods that should be invoked when saving an element</summary>
		public static Action<RiaSession, OwnsRelationship> SavedMethod
		{
			get
			{
				return OwnsRelationship._savedMethod;
			}
			private set
			{
				global::System.Threading.Interlocked.Exchange(ref OwnsRelationship._savedMethod, value);
			}
		}
		/// <summary>Backing store for the SavedMethod hook</summary>
		private static Action<RiaSession, OwnsRelationship> _savedMethod;

		/// <summary>Gets the RiaSession related to this wrapper</summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>Gets the instance of the wrapped domain instance</summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency Instance { get; private set; }
		/// <summary>Gets the instance of the wrapped domain instance</summary>
		/// <returns>The wrapped instance</returns>
		public override object GetInstance()
		{
			return this.Instance;
		}

		/// <summary>Gets if the wrapped domain instance has not been persisted yet</summary>
		public override bool IsEntityTransient {get {return this.Instance.IsEntityTransient;}}

		/// <summary>Gets if the wrapped domain instance has been persisted in the database</summary>
		public override bool IsEntityPersistent {get {return this.Instance.IsEntityPersistent;}}

		/// <summary>Gets if the wrapped domain instance is deleted</summary>
		public override bool IsEntityDeleted {get {return this.Instance.IsEntityDeleted;}}

		/// <summary>
		/// Constructs a new instance of the described domain entity using an existing IDomainDependency instance
		/// </summary>
		/// <param name="session">the session containing the instance to wrap</param>
		/// <param name="instance">the IDomainDependency instance to wrap</param>
		public OwnsRelationship(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
		{
			if (session == null) throw new System.ArgumentNullException("session");
			if (instance == null) throw new System.ArgumentNullException("instance");

			this.RiaSession = session;
			// The stored instance is whatever UnproxyEntity returns for this session, not
			// necessarily the reference that was passed in.
			this.Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Constructs a new instance of the described domain entity
		/// </summary>
		/// <param name="session">the session containing the new instance</param>
		public OwnsRelationship(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			if (session == null) throw new System.ArgumentNullException("session");

			this.RiaSession = session;
			// A new instance starts with this subtype name. The other wrappers' getters filter by
			// subtype names like this one, so changing the string hides these relationships from
			// them.
			this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship";
		}

		/// <summary>Gets the Id of the domain element</summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
		public long Id
		{
			get 
			{
				// The constructors never leave Instance null, since both assign it, so this branch
				// only guards against state set some other way.
				if (this.Instance == null) 
				{
					// A missing instance reports Id 0, the same value as a default long.
					return 0;
				}
				else 
				{
					return this.Instance.Id;
				}
			}
		}

		/// <summary>Gets the Version of the domain element</summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
		public long Version
		{
			get 
			{
				if (this.Instance == null) 
				{
					return 0;
				}
				else 
				{
					return this.Instance.Version;
				}
			}
		}

		/// <summary>
		/// Runs all hooked validation methods and returns the gathered validation errors.
		/// </summary>
		/// <remarks>Any number of methods can be added as validation methods, which all will run in consequent order. The signature of such methods has to match the signature of the ValidationMethod hook.</remarks>
		public override string Validate()
		{
			// Reading the property once and then again in the loop means a hook removed in between
			// may still run.
			if (OwnsRelationship.ValidationMethod != null) 
			{
				string errors = string.Empty;
				// Every delegate in the chain is invoked separately so that each message is kept.
				// Invoking the chain directly would return only the last result.
				foreach (var validateMethod in OwnsRelationship.ValidationMethod.GetInvocationList().Cast<Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship, string>>())
				{
					// A separator goes in only after a non-empty result. If the first two hooks
					// return "" and "x", errors ends as "x". If they return "a" and "", it ends as
					// "a" plus a newline.
					errors += (string.IsNullOrEmpty(errors) ? "" : System.Environment.NewLine) + validateMethod(this.RiaSession, this);
				}
				return errors;
			}
			return string.Empty;
		}

		/// <summary>
		/// Adds a method to be called when validating, which has the signature method(RiaSession, OwnsRelationship)
		/// </summary>
		/// <param name="validationMethod">Method to be added when validating, which has the signature method(RiaSession, OwnsRelationship)</param>
		public static void AddValidationMethod(Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship, string> validationMethod)
		{
			// Adding the same method twice makes it run twice. Removing it once drops only one
			// copy.
			OwnsRelationship.ValidationMethod += validationMethod;
		}

		/// <summary>
		/// Removes a validation method
		/// </summary>
		/// <param name="validationMethod">Validation method to remove</param>
		/// <remarks>By removing an invalid validation method in application assembly extensions, and then adding a corrected validation method, it is possible to correct faulty validation methods added by internal assemblies</remarks>
		public static void RemoveValidationMethod(Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship, string> validationMethod)
		{
			OwnsRelationship.ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// This method will always be called when an element has been updated, and can be used to hook additional methods that should be invoked when an element has been updated.
		/// </summary>
		/// <remarks>Any number of methods can be added as updated methods, which all will run in consequent order. The signature of such methods has to match the signature of the UpdatedMethod hook, which is void EntityUpdated(RiaSession, OwnsRelationship, string).</remarks>
		public override void EntityUpdated(string propertyName)
		{
			if (OwnsRelationship.UpdatedMethod != null) 
			{
				// The whole chain runs in order. An exception from one hook stops the hooks after
				// it.
				OwnsRelationship.UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Adds a method to be called when an element has been updated, which has the signature method(RiaSession, OwnsRelationship, string)
		/// </summary>
		/// <param name="updatedMethod">Method to be added when updating, which has the signature method(RiaSession, OwnsRelationship, string)</param>
		public static void AddUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship, string> updatedMethod)
		{
			OwnsRelationship.UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// Removes an updated method
		/// </summary>
		/// <param name="updatedMethod">Updated method to remove</param>
		/// <remarks>By removing a faulty updated method in application assembly extensions, and then adding a corrected updated method, it is possible to correct faulty updated methods added by internal assemblies</remarks>
		public static void RemoveUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship, string> updatedMethod)
		{
			OwnsRelationship.UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// This method will always be called when an element is deleted, and can be used to hook additional methods that should be invoked when a element is deleted.
		/// </summary>
		/// <remarks>Any number of methods can be added as deleted methods, which all will run in consequent order. The signature of such methods has to match the signature of the DeletedMethod hook, which is void EntityDeleted(RiaSession, OwnsRelationship).</remarks>
		public override void EntityDeleted()
		{
			if (OwnsRelationship.DeletedMethod != null) 
			{
				OwnsRelationship.DeletedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Adds a method to be called when an element is deleted, which has the signature method(RiaSession, OwnsRelationship)
		/// </summary>
		/// <param name="deletedMethod">Method to be added when deleting, which has the signature method(RiaSession, OwnsRelationship)</param>
		public static void AddDeletedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> deletedMethod)
		{
			OwnsRelationship.DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Removes an deleted method
		/// </summary>
		/// <param name="deletedMethod">Deleted method to remove</param>
		/// <remarks>By removing a faulty deleted method in application assembly extensions, and then adding a corrected deleted method, it is possible to correct faulty deleted methods added by internal assemblies</remarks>
		public static void RemoveDeletedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> deletedMethod)
		{
			OwnsRelationship.DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// This method will always be called when an element has been saved, and can be used to hook additional methods that should be invoked when an element has been saved.
		/// </summary>
		/// <remarks>Any number of methods can be added as saved methods, which all will run in consequent order. The signature of such methods has to match the signature of the SavedMethod hook, which is void EntitySaved(RiaSession, OwnsRelationship).</remarks>
		public override void EntitySaved()
		{
			if (OwnsRelationship.SavedMethod != null) 
			{
				OwnsRelationship.SavedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Adds a method to be called when an element has been saved, which has the signature method(RiaSession, OwnsRelationship)
		/// </summary>
		/// <param name="savedMethod">Method to be added when saving, which has the signature method(RiaSession, OwnsRelationship)</param>
		public static void AddSavedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> savedMethod)
		{
			OwnsRelationship.SavedMethod += savedMethod;
		}

		/// <summary>
		/// Removes an saved method
		/// </summary>
		/// <param name="savedMethod">Saved method to remove</param>
		/// <remarks>By removing a faulty saved method in application assembly extensions, and then adding a corrected saved method, it is possible to correct faulty saved methods added by internal assemblies</remarks>
		public static void RemoveSavedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> savedMethod)
		{
			OwnsRelationship.SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Hook for adding methods that should be invoked when the underlying entity lifecycle has been updated from outside this wrapper
		/// </summary>
		public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> EntityLifecycleUpdatedMethod
		{ 
			get
			{
				return OwnsRelationship._entityLifecycleUpdatedMethod;
			}
			private set 
			{
				global::System.Threading.Interlocked.Exchange(ref OwnsRelationship._entityLifecycleUpdatedMethod, value);
			} 
		}
		/// <summary>
		/// Backing store for the EntityLifecycleUpdatedMethod Method hook
		/// </summary>
		private static System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> _entityLifecycleUpdatedMethod;


		/// <summary>
		/// Adds a method to be called when an underlying domain instance lifecycle has been updated from outside this wrapper, which has the signature method(RiaSession, OwnsRelationship)
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Method to be added when an underlying entity lifecycle has been updated from outside this wrapper, which has the signature method(RiaSession, OwnsRelationship)</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> entityLifecycleUpdatedMethod)
		{
			OwnsRelationship.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Removes an entity lifecycle updated method which are invoked when an underlying domain instance lifecycle has been updated from outside this wrapper
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Entity lifecycle updated method to remove</param>
		/// <remarks>By removing a faulty entity lifecycle updated method in application assembly extensions, and then adding a corrected entity lifecycle updated method, it is possible to correct faulty entity lifecycle updated methods added by internal assemblies</remarks>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, OwnsRelationship> entityLifecycleUpdatedMethod)
		{
			OwnsRelationship.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// This method will always be called when an underlying domain instance lifecycle has been updated from outside this wrapper, and hook additional methods that should be invoked when an underlying entity lifecycle has been updated from outside this wrapper.
		/// </summary>
		/// <remarks>Any number of methods can be added as entity lifecycle updated methods, which all will run in consequent order. The signature of such methods has to match the signature of the EntityLifecycleUpdatedMethod hook, which is void EntityLifecycleUpdated(RiaSession, OwnsRelationship).</remarks>
		public override void EntityLifecycleUpdated()
		{
			if (OwnsRelationship.EntityLifecycleUpdatedMethod != null) 
			{
				OwnsRelationship.EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		/// <summary>Invokes any 'updated' methods that are hooked to the 'updated method' hooks</summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This has the same effect as EntityUpdated but uses the null-conditional form, which
			// reads the hook only once.
			OwnsRelationship.UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
		}
	}
}
