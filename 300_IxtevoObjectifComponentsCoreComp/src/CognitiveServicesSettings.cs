using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
	/// <summary>
	/// Wrapper class for CoreEntityDefinition.CognitiveServicesSettings
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement)), QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	public class CognitiveServicesSettings : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Hooks are static, so every handler added here runs for every CognitiveServicesSettings
		/// instance in every session, not just for one entity.
		/// </summary>
		private static Func<RiaSession, CognitiveServicesSettings, string> _validationMethod;
		private static Action<RiaSession, CognitiveServicesSettings, string> _updatedMethod;
		private static Action<RiaSession, CognitiveServicesSettings> _savedMethod;
		private static Action<RiaSession, CognitiveServicesSettings> _deletedMethod;
		private static Action<RiaSession, CognitiveServicesSettings> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Gets or sets the current session.
		/// </summary>
		/// <value>The current session.</value>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Underlying object instance
		/// </summary>
		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// Returns the underlying IElement or IDomainElement instance of the wrapper.
		/// </summary>
		/// <returns>The underlying IElement or IDomainElement instance of the wrapper.</returns>
		public override object GetInstance() => Instance;

		/// <summary>
		/// Returns a value indicating whether the instance represents a new entity.
		/// </summary>
		/// <value><c>True</c>, if the instance represents a new entity; otherwise, <c>false</c>.</value>
		public override bool IsEntityTransient => Instance.IsEntityTransient;

		/// <summary>
		/// Returns a value indicating whether the instance represents a persistent entity.
		/// </summary>
		/// <value><c>True</c>, if the instance represents a persistent entity; otherwise, <c>false</c>.</value>
		public override bool IsEntityPersistent => Instance.IsEntityPersistent;

		/// <summary>
		/// Returns a value indicating whether the instance represents a deleted entity.
		/// </summary>
		/// <value><c>True</c>, if the instance represents a deleted entity; otherwise, <c>false</c>.</value>
		public override bool IsEntityDeleted => Instance.IsEntityDeleted;


		/// <summary>
		/// Gets the element id.
		/// </summary>
		/// <value>The id of the underlying domain element.</value>
		[DomainElementInstanceProperty]
		public long Id => Instance != null ? Instance.Id : 0;

		/// <summary>
		/// Gets the element's version for lock detection.
		/// </summary>
		/// <value>The version.</value>
		[DomainElementInstanceProperty]
		public long Version => Instance != null ? Instance.Version : 0;

		/// <summary>
		/// Validates the entity
		/// </summary>
		/// <returns>An error message, if validation fails; <c>null</c> or an empty <c>string</c>, if validation is OK. </returns>
		public override string Validate()
		{
			// With no validation handler registered, validation always succeeds with an empty
			// string.
			if (ValidationMethod != null)
			{
				var message = string.Empty;

				// Invoking a multicast Func directly would return only the last handler's result,
				// so each handler is called separately and all their messages are kept.
				foreach (var invokedMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, CognitiveServicesSettings, string>>())
				{
					// A newline goes in only once a non-empty message has been collected, so an
					// empty or null result from an early handler adds no blank line. A handler
					// that returns null after a message has been collected still adds a trailing
					// newline, which makes the result non-empty even though nothing failed.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + invokedMethod(RiaSession, this);
				}

				return message;
			}
			return string.Empty;
		}

		/// <summary>
		/// The following method will be invoked, when the entity is validated.
		/// </summary>
		/// <value>The method invoked when the entity is validated.</value>
		public static Func<RiaSession, CognitiveServicesSettings, string> ValidationMethod
		{
			// The getter reads the field without a barrier, so a thread may briefly see the
			// delegate from before a concurrent add or remove.
			get { return _validationMethod; }
			// Interlocked.Exchange makes the write of the delegate reference atomic, but the +=
			// and -= in the add and remove methods still read, combine and write in separate
			// steps. Two registrations racing each other can therefore lose one handler.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds a method for entity validation.
		/// </summary>
		/// <param name="validationMethod">The method to be invoked, when the entity is validated.</param>
		public static void AddValidationMethod(Func<RiaSession, CognitiveServicesSettings, string> validationMethod)
		{
			// Adding the same handler twice makes it run twice. Delegate removal drops only its
			// last occurrence.
			ValidationMethod += validationMethod;
		}

		/// <summary>
		/// Removes a method for entity validation.
		/// </summary>
		/// <param name="validationMethod">The method to be removed from the collection of entity validation methods.</param>
		public static void RemoveValidationMethod(Func<RiaSession, CognitiveServicesSettings, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// Called when a property of the entity has been updated.
		/// </summary>
		/// <param name="propertyName">The name of the property, that has been updated.</param>
		public override void EntityUpdated(string propertyName)
		{
			// Updated handlers are plain Actions, so an exception from one handler stops the later
			// ones and reaches the caller that set the property.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// The following method will be invoked, when a property of the entity has been updated.
		/// </summary>
		/// <value>The method invoked when a property of the entity has been updated.</value>
		public static Action<RiaSession, CognitiveServicesSettings, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Invokes static and dynamically all updated methods.
		/// </summary>
		/// <param name="propertyName">The name of the property, that has been updated.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does exactly what EntityUpdated does, so calling both for the same change runs
			// the update handlers twice.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Adds a method to be invoked, when a property of the entity has been updated.
		/// </summary>
		/// <param name="updatedMethod">The method to be invoked, when a property of the entity has been updated.</param>
		public static void AddUpdatedMethod(Action<RiaSession, CognitiveServicesSettings, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// Removes a method to be invoked, when a property of the entity has been updated.
		/// </summary>
		/// <param name="updatedMethod">The method to be removed from the collection of updated methods.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, CognitiveServicesSettings, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Called when the entity has been saved to the database.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The following method will be invoked, when the entity has been saved to the database.
		/// </summary>
		/// <value>The method invoked when the entity has been saved to.</value>
		public static Action<RiaSession, CognitiveServicesSettings> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds a method to be invoked, when the entity has been saved to the database.
		/// </summary>
		/// <param name="savedMethod">The method to be invoked, when the entity has been saved to.</param>
		public static void AddSavedMethod(Action<RiaSession, CognitiveServicesSettings> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		/// <summary>
		/// Removes a method to be invoked, when the entity has been saved to the database.
		/// </summary>
		/// <param name="savedMethod">The method to be removed from the collection of saved methods.</param>
		public static void RemoveSavedMethod(Action<RiaSession, CognitiveServicesSettings> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Called when the entity has been deleted from the database.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// The following method will be invoked, when the entity has been deleted from the database.
		/// </summary>
		/// <value>The method invoked when entity has been deleted.</value>
		public static Action<RiaSession, CognitiveServicesSettings> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds a method to be invoked, when the entity has been deleted from the database.
		/// </summary>
		/// <param name="deletedMethod">The method to be invoked, when the entity has been deleted from the database.</param>
		public static void AddDeletedMethod(Action<RiaSession, CognitiveServicesSettings> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Removes a method to be invoked, when entity has been deleted from the database.
		/// </summary>
		/// <param name="deletedMethod">The method to be removed from the collection of deleted methods.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, CognitiveServicesSettings> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// Gets the method to be invoked, when the lifecycle state of the entity has been updated.
		/// </summary>
		/// <value>The method to be invoked, when the lifecycle state of entity has been updated.</value>
		public static Action<RiaSession, CognitiveServicesSettings> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds a method to be invoked, when the lifecycle state of the entity has been updated.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The method to be invoked, when the lifecycle state of the entity has been updated.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, CognitiveServicesSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Removes a method to be invoked, when the lifecycle state of the entity has been updated.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The method to be removed from the collection of entity lifecycle updated methods.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, CognitiveServicesSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Invokes the method to be called, when the lifecycle state of the entity has been updated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Gets or sets the name of the .
		/// </summary>
		/// <value>Feature <c>Name</c> as defined in the UML model.</value>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Name, StereoType and AllProperties pass straight through to the underlying element
			// and raise no update handlers here.
			get { return Instance.Name; }
			set { Instance.Name = value;}
		}

		/// <summary>
		/// Gets or sets the StereoType of this .
		/// </summary>
		/// <value>Association Ids <c>StereoType</c> as defined in the UML model.</value>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value;}
		}

		/// <summary>
		/// Gets or sets the AllProperties of this .
		/// </summary>
		/// <value>Association Ids <c>AllProperties</c> as defined in the UML model.</value>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}
		public void AddItemToAllProperties( IProperty item)
		{
			Instance.AddItemToAllProperties(item); 
		}
		public void RemoveItemFromAllProperties( IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item); 
		}

		/// <summary>
		/// Initializes a new instance of the wrapper class with an empty element (new entity).
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> in which the wrapper operates.</param>
		public CognitiveServicesSettings(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			RiaSession = session;

			// The SubtypeName is the only thing marking a generic IDomainElement as this kind of
			// settings. The lookup methods elsewhere filter on this exact string, so it must stay
			// in step with those literals.
			Instance = new IDomainElement
			{
				SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.CognitiveServicesSettings"
			};
		}

		/// <summary>
		/// Initializes a new instance of the wrapper class around an existing instance.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> in which the wrapper operates.</param>
		/// <param name="instance">Instance of the entity to be wrapped.</param>
		public CognitiveServicesSettings(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			if (instance == null)
			{
				throw new ArgumentNullException(nameof(instance));
			}

			RiaSession = session;
			// The element is unproxied so that later reads and writes act on the real element
			// rather than a lazy-loading proxy.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Gets or sets the domain element property 'AutomaticallyOpenQualityAssessmentOutput'.
		/// </summary>
		/// <value>Domain Element Property <c>AutomaticallyOpenQualityAssessmentOutput</c> as defined in the UML model.</value>
		[DomainElementProperty]
		public bool AutomaticallyOpenQualityAssessmentOutput
		{
			get
			{
				bool result = false;
				// The value is kept as a named property row on the element rather than as a
				// column. If there are duplicate rows with this name, only the first one is read
				// or written.
				IDomainElementProperty element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AutomaticallyOpenQualityAssessmentOutput");

				if (element != null)
				{
					if (element.ValueAsBool.HasValue)
					{
						// A missing row or a row with a null value both read as false, so an unset
						// setting behaves like one explicitly turned off.
						result = element.ValueAsBool.Value;
					}
				}

				return result;
			}
			set
			{
				IDomainElementProperty element = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AutomaticallyOpenQualityAssessmentOutput");

				if (element == null)
				{
					// The new row is linked only by setting its DomainElement. Whether that also
					// adds it to the element's DomainElementProperties collection depends on the
					// entity layer.
					element = new IDomainElementProperty();
					element.PropertyName = "AutomaticallyOpenQualityAssessmentOutput";
					element.DomainElement = Instance;
					// On first write, handlers fire and the element is touched even when the value
					// is false and the getter already returned false.
					element.ValueAsBool = value;
					EntityUpdated("AutomaticallyOpenQualityAssessmentOutput");
					// Touch marks the owning element as changed, so a change that only affects a
					// child property row still counts as a modification of the settings.
					Instance.Touch();
					return;
				}

				// Comparing the nullable stored value with the bool means a null stored value
				// counts as different from both true and false, so the first explicit write always
				// fires.
				if (element.ValueAsBool != value)
				{
					element.ValueAsBool = value;
					EntityUpdated("AutomaticallyOpenQualityAssessmentOutput");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the DatabaseUser of this .
		/// </summary>
		/// <value>Association Ids <c>Owner</c> as defined in the UML model.</value>
		[Subsets(typeof(IElement), "Owner")]
		public virtual DatabaseUser DatabaseUser
		{
			// The owning user is the element's parent. The getter returns null when there is no
			// instance or when the parent is not a DatabaseUser.
			get { return Instance?.GetParentAs<DatabaseUser>(); }
			set
			{
				if (Instance == null)
				{
					return;
				}

				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// Parent is reassigned only when it actually changes, which avoids marking an
				// unchanged element as dirty.
				if ((Instance.Parent == null) || (!Instance.Parent.Equals(value)))
				{
					// No update handler is raised when the owner changes, unlike the domain
					// element property setter.
					Instance.Parent = value;
				}
			}
		}
	}
}
