using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

/*  Entity Wrapper class PortBlockOperationRship
 *
 *  From the conceptual model the wrapper is generated for the entity type 'PortBlockOperationRship'.
 */

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Public read/write entity wrapper for entity type PortBlockOperationRship.
	///<br />
	///<b>Description: </b><p>
	/// PortBlockOperationRship owns properties specific for the Port to BlockOperation association like
	/// the IndependentAccesIndex and also if the BlockOperation intends to access only the
	/// local variables of the Port or if the non local variables are accessed.
	/// </p>
	///<br />
	///The wrapper is domain aware and wraps the iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency" />
	///<br />
	///Super type from conceptual model is iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement" />
	///<br />
	///No specific sub type in conceptual model
	/// </summary>
	///
	[DomainEntityWrapper(typeof(IDomainDependency))]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class PortBlockOperationRship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The RIA session used by this instance.
		/// </summary>
		///
		protected RiaSession RiaSession { get; private set; }
	
		/// <summary>
		/// The wrapped domain object.
		/// </summary>
		///
		public new IDomainDependency Instance { get; private set; }
		
		/// <summary>
		/// Gets the wrapped entity instance.
		/// </summary>
		///
		/// <returns>The (unproxied) wrapped entity instance of this public read/write entity wrapper.</returns>
		///
		public override object GetInstance()
		{
			return Instance;
		}
	
		/// <summary>
		/// Gets information whether the wrapped domain object or a proxy of this object instance is transient.
		///</summary>
		///
		/// <returns>
		/// <code>true</code> if the entity is a brand new domain object instance and not 
		///		the proxy of an existing domain object instance.
		/// </returns>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		
		/// <summary>
		/// Gets information whether the wrapped domain object or a proxy of this object instance is persistent.
		///</summary>
		///
		/// <returns>
		/// <code>true</code> if the entity is proxy of an existing persistent object. 
		/// Returns <code>false</code> if the entity is a brand new object or has not been initialized (e.g. entity was constructed 
		///		but no server call has been executed).
		/// </returns>
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		
		/// <summary>
		/// Gets information whether the wrapped domain object or a proxy of this object instance has been deleted.
		///</summary>
		///
		/// <returns>
		/// <code>true</code> if the entity was deleted in the current session.
		/// </returns>
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
		
		/// <summary>
		/// Gets the ID of the wrapped domain object or 0 if <see cref="IsEntityTransient"/> is true.
		/// </summary>
		///
		/// <returns>ID of the wrapped domain object or 0 if <see cref="IsEntityTransient"/> is true</returns>
		///
		[DomainElementInstanceProperty]
		public long Id	
		{
			// Guards a null instance so that the value reads as 0 instead of throwing.
			get { return Instance != null ? Instance.Id : 0; }	
		}
		
		/// <summary>
		/// Gets the version of the wrapped domain object or 0 if <see cref="IsEntityTransient"/> is true.
		/// </summary>
		///
		/// <returns>Version of the wrapped domain object or 0 if <see cref="IsEntityTransient"/> is true</returns>
		///
		[DomainElementInstanceProperty]
		public long Version	
		{
			get { return Instance != null ? Instance.Version : 0; }	
		}
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Backing field for <see cref="ValidationMethod"/>.
		/// </summary>
		private static Func<RiaSession, PortBlockOperationRship, String> _validationMethod;
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Execute all available methods to validate an instance of this type.
		/// </summary>
		///
		/// <returns>A string containing the possible error information or <code>string.Empty</code> if the instance is valid.</returns>
		///
		public override string Validate()
		{
			// With no validator registered, the instance counts as valid and an empty string is
			// returned.
			if (ValidationMethod != null)
			{
				// Starts empty so that the newline test below sees no earlier message on the first
				// pass.
				string errors = string.Empty;
	
				// Each registered validator is invoked separately, so one that returns text does
				// not stop the rest from running; a single combined invoke would return only the
				// last validator's result.
				foreach( Func<RiaSession, PortBlockOperationRship, String> current in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PortBlockOperationRship, String>>() )
				{
					// The messages are joined with a line break between them.
					errors += ( String.IsNullOrEmpty( errors ) ? "" : Environment.NewLine ) + current( RiaSession, this );
				}
	
				return errors;
			}
	
			return String.Empty;
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Gets / sets a method to validate an instance of this type.
		///<br />
		///The method is automatically called in the <see cref="Validate"/> method.
		/// </summary>
		///
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public static Func<RiaSession, PortBlockOperationRship, String> ValidationMethod
		{
			get { return _validationMethod; }
			// The assignment is atomic, but the read-combine-write in the Add and Remove methods
			// is not, so two registrations racing on different threads can lose one of them.
			private set { Interlocked.Exchange( ref _validationMethod, value ); }
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Add a new validation method that will be associated with this wrapper.
		/// <br />
		/// If the method will validate the data, the method should return <code>string.Empty</code> if there are no problems.
		/// Otherwise the method should return a message explaining the problem.
		/// </summary>
		///
		/// <param name="validationMethod">
		/// The new validation method that will be associated with this wrapper.
		/// </param>
		///
		public static void AddValidationMethod(Func<RiaSession, PortBlockOperationRship, String> validationMethod)
		{
			// The delegate is static, so a validator added here applies to every instance of this
			// wrapper in every session until it is removed. Delegate.Combine with a null argument
			// returns the other operand, so the first registration needs no special case.
			ValidationMethod = (Func<RiaSession, PortBlockOperationRship, String>) Delegate.Combine( ValidationMethod, validationMethod );
		}

		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Removes a validation method.
		/// </summary>
		///
		/// <param name="validationMethod">
		/// The validation method to remove from this wrappers.
		/// </param>
		///
		public static void RemoveValidationMethod(Func<RiaSession, PortBlockOperationRship, String> validationMethod)
		{
			// Delegate.Remove drops only the last matching occurrence, and when the last delegate
			// is removed the property becomes null, which the callers check before invoking.
			ValidationMethod = (Func<RiaSession, PortBlockOperationRship, String>) Delegate.Remove( ValidationMethod, validationMethod );
		}
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Indicates whether the instance is changed outside a command execution (outside the call of an operation)
		/// </summary>
		///
		/// <param name="propertyName">
		/// The name of the property that was changed.
		/// </param>
		///
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		public override void EntityUpdated(String propertyName)
		{
			// The handler is checked here but read again for the call, so a removal on another
			// thread between the two reads can leave the call on null.
			if (UpdatedMethod != null)
			{
				UpdatedMethod( RiaSession, this, propertyName );
			}
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Backing field for <see cref="UpdatedMethod"/>.
		/// </summary>
		private static Action<RiaSession, PortBlockOperationRship, String> _updatedMethod;
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Gets / sets a method that is executed when a related entity has been updated.
		/// </summary>
		///
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public static Action<RiaSession, PortBlockOperationRship, String> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange( ref _updatedMethod, value ); }
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Add a new update method that will be associated with this wrapper.
		/// </summary>
		///
		/// <param name="updatedMethod">
		/// The new update method that will be associated with this wrapper.
		/// </param>
		///
		public static void AddUpdatedMethod(Action<RiaSession, PortBlockOperationRship, String> updatedMethod)
		{
			// Handlers are shared by all instances and run in registration order; registering the
			// same delegate twice makes it run twice.
			UpdatedMethod = (Action<RiaSession, PortBlockOperationRship, String>) Delegate.Combine( UpdatedMethod, updatedMethod );
		 }
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Removes an update method.
		/// </summary>
		///
		/// <param name="updatedMethod">
		/// The update method to remove from this wrappers.
		/// </param>
		///
		public static void RemoveUpdatedMethod(Action<RiaSession, PortBlockOperationRship, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, PortBlockOperationRship, String>) Delegate.Remove( UpdatedMethod, updatedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Indicates whether the instance was saved outside a command execution (outside the call of an operation)
		/// </summary>
		///
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod( RiaSession, this );
			}
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Backing field for <see cref="SavedMethod"/>.
		/// </summary>
		private static Action<RiaSession, PortBlockOperationRship> _savedMethod;
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Gets / sets a method that is executed when an update has been saved to the 
		/// database.
		/// </summary>
		///
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public static Action<RiaSession, PortBlockOperationRship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange( ref _savedMethod, value ); }
		}
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Add a new save method that will be associated with this wrapper.
		/// </summary>
		///
		/// <param name="savedMethod">
		/// The new save method that will be associated with this wrapper.
		/// </param>
		///
		public static void AddSavedMethod(Action<RiaSession, PortBlockOperationRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PortBlockOperationRship>) Delegate.Combine( SavedMethod, savedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Removes a save method.
		/// </summary>
		///
		/// <param name="savedMethod">
		/// The save method to remove from this wrappers.
		/// </param>
		///
		public static void RemoveSavedMethod(Action<RiaSession, PortBlockOperationRship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, PortBlockOperationRship>) Delegate.Remove( SavedMethod, savedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Indicates whether the instance was deleted outside a command execution (outside the call of an operation)
		/// </summary>
		///
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod( RiaSession, this );
			}
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Backing field for <see cref="DeletedMethod"/>.
		/// </summary>
		private static Action<RiaSession, PortBlockOperationRship> _deletedMethod;
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Gets / sets a method that is executed when an update has been deleted from 
		/// the database.
		/// </summary>
		///
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public static Action<RiaSession, PortBlockOperationRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange( ref _deletedMethod, value ); }
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Add a new delete method that will be associated with this wrapper.
		/// </summary>
		///
		/// <param name="deletedMethod">
		/// The new delete method that will be associated with this wrapper.
		/// </param>
		///
		public static void AddDeletedMethod(Action<RiaSession, PortBlockOperationRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PortBlockOperationRship>) Delegate.Combine( DeletedMethod, deletedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Removes a delete method.
		/// </summary>
		///
		/// <param name="deletedMethod">
		/// The delete method to remove from this wrappers.
		/// </param>
		///
		public static void RemoveDeletedMethod(Action<RiaSession, PortBlockOperationRship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, PortBlockOperationRship>) Delegate.Remove( DeletedMethod, deletedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Backing field for <see cref="EntityLifecycleUpdatedMethod"/>.
		/// </summary>
		private static Action<RiaSession, PortBlockOperationRship> _entityLifecycleUpdatedMethod;
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Gets a method that is executed when the lifecycle state of an entity has been updated.
		/// </summary>
		///
		public static Action<RiaSession, PortBlockOperationRship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange( ref _entityLifecycleUpdatedMethod, value ); }
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Add a new delegated method for entity lifecycle updated.
		/// </summary>
		///
		/// <param name="entityLifecycleUpdatedMethod">
		/// The new method to add to be executed upon the lifecycle has been updated.
		/// </param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PortBlockOperationRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = ( Action<RiaSession, PortBlockOperationRship> ) Delegate.Combine( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Removes a delegated method for entity lifecycle updated.
		/// </summary>
		///
		/// <param name="entityLifecycleUpdatedMethod">
		/// The method to remove to be executed upon the lifecycle has been updated.
		/// </param>
		///
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PortBlockOperationRship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = ( Action<RiaSession, PortBlockOperationRship> ) Delegate.Remove( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
		}
	
		/// <summary>
		/// <span style="color:#ECB820">partial wrapper</span>
		/// Executes all <see cref="EntityLifecycleUpdatedMethod" /> methods.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod( RiaSession, this );
			}
		}
		/// <summary>
		/// The name of the wrapped domain object.
		/// </summary>
		///
		/// <returns>The name of the wrapped domain object.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property or its mutator is not allowed. Check the the domain's access control concept 
		///		to unterstand the access condition.
		/// </exception>
		///
		[DomainElementInstanceProperty]
		public String Name	 
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		
		/// <summary>
		/// The <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"/> of the wrapped domain object.
		/// </summary>
		///
		/// <returns>The stereotype of the wrapped domain object.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property or its mutator is not allowed. Check the the domain's access control concept 
		///		to understand the access condition.
		/// </exception>
		///
		[Subsets(typeof(IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType	
		{
			get { return Instance.StereoType; }	
			set { Instance.StereoType = value; }
		}
		
		/// <summary>
		/// Read-only list of the all properties relationship <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty"/> of the wrapped domain object.
		/// </summary>
		///
		/// <returns>Read-only list of the all properties relationship <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty"/> of the wrapped domain object</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property or its mutator is not allowed. Check the the domain's access control concept 
		///		to understand the access condition.
		/// </exception>
		///
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties	
		{
			get { return Instance.AllProperties; }	
		}
		
		/// <summary>
		/// Add a new several properties <paramref name="item" /> to <see cref="AllProperties"/>.
		/// </summary>
		///
		/// <param name="item">The property of the AllProperties relationship to add.</param>
		///
		/// <exception cref="DomainException">
		///		Thrown if the isRelationshipUpdateable property of the association AllProperties is set to false.
		///	</exception>
		/// <exception cref="ArgumentNullException">
		///		Thrown if <paramref name="item"/> is <code>null</code>.
		///</exception>
		///
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
	
		/// <summary>
		/// Removes a <paramref name="item" /> from the AllProperties relationship of <see cref="AllProperties"/>.
		/// </summary>
		///
		/// <param name="item">The property of the AllProperties relationship to remove.</param>
		///
		/// <exception cref="DomainException">
		///		Thrown if the isRelationshipUpdateable property of the AllProperties relationship is set to false.
		///	</exception>
		/// <exception cref="ArgumentNullException">
		///		Thrown if <paramref name="item"/> is <code>null</code>.
		///	</exception>
		///
		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		
		/// <summary>
		/// Create a new transient iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency" />
		/// and wraps it with a new wrapper instance.
		/// </summary>
		///
		public PortBlockOperationRship(RiaSession session) 
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
	
			RiaSession = session;
			Instance = new IDomainDependency();
			// The subtype name is the only thing that marks this generic dependency as a
			// PortBlockOperationRship. The navigation getters in related wrappers compare against
			// this exact string, so it must match the full type name.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship";
		 }

		/// <summary>
		/// Instantiate this wrapper for an existing domain object instance.
		/// </summary>
		///
		/// <param name="instance">Instance of iddi.<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency" /> to wrap.</param>
		///
		public PortBlockOperationRship(RiaSession session, IDomainDependency instance) 
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
	
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
	
			RiaSession = session;
			// The instance is stored unproxied so that GetInstance and the Equals checks in the
			// setters work on the real entity and not a proxy.
			Instance =   EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}
		/// <summary>
		/// The <see cref="Port"/> of the wrapped domain object.
		/// </summary>
		///
		/// <returns>The ParentPort of the wrapped domain object.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property or its mutator is not allowed. Check the the domain's access control concept 
		///		to understand the access condition.
		/// </exception>
		///
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
		public virtual Port ParentPort	
		{
			get
			{ 
				if (Instance == null)
				{
					return null;
				}
	
				// The parent is wrapped as a Port only if its subtype name matches exactly. A
				// parent of any other subtype gives null, even though the parent itself is set.
				var instance = Instance.GetParentAs<IDomainElement>();
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
				{
					return new Port(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;
				// Assignment is skipped when the parent is already that entity, so an unchanged
				// value does not write to the entity again.
				if (value == null) Instance.Parent = null;
				else if ( Instance.Parent == null || !Instance.Parent.Equals( value.Instance ) ) Instance.Parent = value.Instance;		
			}
		}
		/// <summary>
		/// The <see cref="Port"/> of the wrapped domain object.
		/// </summary>
		///
		/// <returns>The Port of the wrapped domain object.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property or its mutator is not allowed. Check the the domain's access control concept 
		///		to understand the access condition.
		/// </exception>
		///
		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
		public virtual Port Port	
		{
			get
			{ 
				if (Instance == null)
				{
					return null;
				}
	
				// The Port is the client side of the dependency; the block operation is the server
				// side.
				var instance = Instance.GetClientElementAs<IDomainElement>();
				// Each read builds a new Port wrapper, so two reads give different wrapper objects
				// for the same entity.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
				{
					return new Port(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;
				// Null clears the client element. Any other value is written only when it differs
				// by Equals, which avoids a write when the value is unchanged.
				if (value == null) Instance.ClientElement = null;
				else if ( Instance.ClientElement == null || !Instance.ClientElement.Equals( value.Instance ) ) Instance.ClientElement = value.Instance;		
			}
		}
		/// <summary>
		/// The <see cref="BlockOperation"/> of the wrapped domain object.
		/// </summary>
		///
		/// <returns>The BlockOperation of the wrapped domain object.</returns>
		///
		/// <exception cref="DomainException">
		///		Thrown if access to this property or its mutator is not allowed. Check the the domain's access control concept 
		///		to understand the access condition.
		/// </exception>
		///
		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
		public virtual BlockOperation BlockOperation	
		{
			get
			{ 
				if (Instance == null)
				{
					return null;
				}
	
				var instance = Instance.GetServerElementAs<IDomainElement>();
				// Only a server element whose subtype is exactly BlockOperation is returned; any
				// other server element reads as null.
				if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")
				{
					return new BlockOperation(RiaSession, instance);
				}
				return null;
			}
			set
			{
				if (Instance == null) return;
				// Assigning the same operation again is skipped through the Equals check, so only
				// a real change writes the server element.
				if (value == null) Instance.ServerElement = null;
				else if ( Instance.ServerElement == null || !Instance.ServerElement.Equals( value.Instance ) ) Instance.ServerElement = value.Instance;		
			}
		}
		/// <summary>
		/// <span style="color:#F77200">usercode wrapper</span>
		/// Executes all <see cref="UpdatedMethod" /> methods.
		/// </summary>
		///
		/// <param name="propertyName">
		/// The name of the changed property.
		/// </param>
		///
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// This runs the same handler chain as EntityUpdated, so a handler registered once
				// runs from both paths.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
	}
}
