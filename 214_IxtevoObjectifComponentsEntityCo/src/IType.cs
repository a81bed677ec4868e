namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;

	using NHibernate;
	using NHibernate.Classic;
	
    /// <summary>
    /// Represents a type within the entity model, serving as a base class for all type-related entities in the system.
    /// This class manages type-level properties including scope visibility, technical naming, and type relationships.
    /// </summary>
	[SemanticEntityName("Type")]
	public class IType : IElement
	{
        private TypeScope _scope;
        private string _technicalName;

        /// <summary>
        /// Determines the visibility and accessibility scope of this type within the entity model.
        /// </summary>
        /// <value>Specifies the accessibility level of this type.</value>
        public virtual TypeScope Scope
		{
            get { return _scope; }
			set { _scope = value; }
		}
		
        /// <summary>
        /// Recognizes the type when resolving references to elements in the entity model.
        /// This is intended to be as language neutral as possible.
        /// </summary>
        /// <value>A textual identifier used when resolving references to this type from non-entity model sources.</value>
        public virtual string TechnicalName
		{
            get { return _technicalName; }
			set
			{
			    // Setting the same name again does nothing, so the timestamps change only when the
			    // name really changes.
			    if(_technicalName != value)
			    {
                    _technicalName = value;
                    this.SetTimeStamp();
			        // When this is a class, each of its generalisations is also timestamped,
			        // because they depend on this type's name.
			        if(this is IClass)
			        {
			            foreach (IGeneralisation subType in (this as IClass).SubTypes)
			            {
			                subType.SetTimeStamp();
			            }
			        }
			    }
			}
		}
		
        /// <summary>
        /// Called when the entity is loaded from the database.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Called when the entity is saved to the database.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();

            // The saved hooks run after base.OnSave, so they see the entity once the base save
            // logic has finished.
            if(SavedMethod != null) SavedMethod(_session, this);
        }

        /// <summary>
        /// Called when the entity is updated in the database.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Called when the entity is deleted from the database.
        /// </summary>
        protected override void OnDelete()
        {
            // The deleted hooks run before base.OnDelete, so they see the entity before the base
            // delete logic runs.
            if(DeletedMethod != null) DeletedMethod(_session, this);
            base.OnDelete();
        }

        /// <summary>
        /// Validates the entity before saving to the database.
        /// </summary>
        /// <exception cref="ValidationFailure">Thrown when validation fails.</exception>
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // GetInvocationList gives every validator on its own. Calling the multicast
                // delegate directly would return only the last validator's string.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<IType, ISession, string>>())
                {
                    // Each registered validator runs in turn and the non-empty results are joined
                    // with newlines. For example, "A" then "B" gives "A\nB". An empty or null
                    // result still adds a newline when a message already exists.
                    message = message + (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);
                }
                // Validation fails only if some validator gave text. A validator that returns null
                // or empty passes.
                if(!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
        }

		
		private static Func<IType, ISession, string> _validationMethod;
		private static Action<ISession, IType> _deletedMethod;
		private static Action<ISession, IType, string> _updatedMethod;
		private static Action<ISession, IType> _savedMethod;

        /// <summary>
        /// Gets the validation method used to validate this IType before saving.
        /// </summary>
		public static Func<IType, ISession, string> ValidationMethod
        {
			get { return _validationMethod; }
			private set
		    {
		        // The field is replaced in one atomic step. Callers read the field once, so a
		        // concurrent add or remove does not tear the delegate. Two adds that race can
		        // still lose one of the hooks.
		        System.Threading.Interlocked.Exchange(ref _validationMethod, value);
		    }
		}

        /// <summary>
        /// Adds a method to validate the type before saving.
        /// </summary>
        /// <param name="validationMethod">Method to add that validates the type.</param>
        public static void AddValidationMethod(Func<IType, ISession, string> validationMethod)
        {
            // The hooks are static, so a validator added here applies to every IType instance in
            // the process. It stays until it is removed.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a method to validate the type before saving.
        /// </summary>
        /// <param name="validationMethod">Method to remove that validates the type.</param>
        public static void RemoveValidationMethod(Func<IType, ISession, string> validationMethod)
        {
            // This removes the last matching occurrence. If the delegate was never added, nothing
            // changes.
            ValidationMethod -= validationMethod;
        }
        /// <summary>
        /// Gets the method that is called after the type has been deleted.
        /// </summary>
        /// <value>A method taking a Type as parameter.</value>
        public static Action<ISession, IType> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }


        /// <summary>
        /// Adds a method that will be called after this Type has been deleted.
        /// </summary>
        /// <param name="deletedMethod">Method to add that will be called after this Type has been deleted.</param>
        public static void AddDeletedMethod(Action<ISession, IType> deletedMethod)
        {
            // Deleted hooks are also static and shared by all types. Each hook gets the session
            // and the entity being deleted.
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a method that will be called after this Type has been deleted.
        /// </summary>
        /// <param name="deletedMethod">Method to remove that will be called after this Type has been deleted.</param>
        public static void RemoveDeletedMethod(Action<ISession, IType> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        /// <summary>
        /// This is the static multicast hook for property updates. It is invoked from
        /// InvokeUpdatedMethods with the changed property name.
        /// </summary>
        public static Action<ISession, IType, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, IType, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, IType, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Gets the method that is called after a type has been saved.
        /// </summary>
        /// <value>A method taking a Type as parameter.</value>
        public static Action<ISession, IType> SavedMethod
        {
			get { return _savedMethod; }
			private set
			{
			    System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
        }

        /// <summary>
        /// Adds a method that will be called after this Type has been saved.
        /// </summary>
        /// <param name="savedMethod">Method to add that will be called after this Type has been saved.</param>
        public static void AddSavedMethod(Action<ISession, IType> savedMethod)
        {
            // Saved hooks are static and shared by all types. Adding the same delegate twice makes
            // it run twice.
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a method that will be called after this Type has been saved.
        /// </summary>
        /// <param name="savedMethod">Method to remove that will be called after this Type has been saved.</param>
        public static void RemoveSavedMethod(Action<ISession, IType> savedMethod)
        {
            SavedMethod -= savedMethod;
        }



		/// <summary>
		/// Retrieves all Import references from within Clients.
		/// </summary>
		[Subsets(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<Import> ExportedTypeImports
		{
		    get
		    {
		        IList<Import> exportedTypeImports = new List<Import>();
                // When there are no Clients, this returns an empty collection rather than null.
                if(Clients != null)
                {
                    bool __valid;
                    foreach(IDependsRelationship aClient in Clients)
                    {                    
                        // Only clients that are Import are kept. Other dependency kinds are
                        // skipped.
                        Import exportedTypeImport = aClient as Import;
                        __valid = true;
						
                        // The non-short-circuit & evaluates both sides. __valid is always true
                        // here, so the null check alone decides.
                        if((exportedTypeImport != null) & __valid)
                        {
                            exportedTypeImports.Add(exportedTypeImport);
                        }
                    }
                }
			    // This is a new snapshot on each call. Later changes to Clients do not show in it.
			    return new ReadOnlyCollection<Import>(exportedTypeImports);
			}
		}
		/// <summary>
		/// Retrieves all TypeParameter references from within OwnedElements.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<TypeParameter> TypeParameters
		{
		    get
		    {
		        IList<TypeParameter> typeParameters = new List<TypeParameter>();
                // When there are no OwnedElements, this returns an empty collection rather than
                // null.
                if(OwnedElements != null)
                {
                    bool __valid;
                    foreach(IElement aOwnedElement in OwnedElements)
                    {                    
                        TypeParameter typeParameter = aOwnedElement as TypeParameter;
                        __valid = true;
						
                        // Only owned elements that are TypeParameter are added, in their owned
                        // order.
                        if((typeParameter != null) & __valid)
                        {
                            typeParameters.Add(typeParameter);
                        }
                    }
                }
			    // This is a new read-only snapshot on each call. It is built by a full scan of
			    // OwnedElements every time.
			    return new ReadOnlyCollection<TypeParameter>(typeParameters);
			}
		}
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The updated hooks for this type run before the base class hooks for the same
            // property name.
            if(UpdatedMethod != null) UpdatedMethod(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

    }
}
