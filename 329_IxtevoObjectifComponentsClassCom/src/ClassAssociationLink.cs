using System;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// Represents a ClassAssociation Link.
	/// </summary>
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge))]
    public class ClassAssociationLink : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        #region Private Fields
        /// <summary>
        /// Facade delegates are static, so a handler added here runs for every ClassAssociationLink
        /// in every session until it is removed.
        /// </summary>
        private static System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> _validationMethod = null;
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> _updatedMethod = null;
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> _deletedMethod = null;
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> _savedMethod = null;
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> _entityLifecycleUpdatedMethod = null;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the Ria session.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            // Set only by the constructors; the constructors never leave it null.
            get;
            private set;
        }

        /// <summary>
        /// Gets or Sets the domain object instance. 
		/// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge Instance {
			get;
			private set;
		}
		/// <summary>
		/// Gets the unique object identifier.
		/// </summary>
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
		public long Id {
			get {
                // A missing instance reads as Id 0 instead of throwing.
                return Instance?.Id ?? 0;
			}
		}
		/// <summary>
		/// Gets the version of the domain instance.
		/// </summary>
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
		public long Version {
			get {
				return Instance?.Version ?? 0;
			}
		}
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a wrapper for a specified instance.
        /// </summary>
        /// <param name="session">
        /// The Ria Session instance the wrapper instance shall be associated 
        /// to.
        /// </param>
        /// <param name="instance">The domain instance that shall be wrapped.
        /// </param>
        public ClassAssociationLink(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance) {
			// Both arguments are required; later members read Instance and RiaSession without
			// checking for null.
			if (session == null) {
				throw new System.ArgumentNullException("session"); 
			}
			if (instance == null) {
				throw new System.ArgumentNullException("instance"); 
			}
			this.RiaSession = session; 
			// The stored instance is the unproxied entity from the session, so comparisons and
			// type tests act on the real object and not on a proxy.
			this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>(session, instance);
		}

        /// <summary>
		/// Creates a new wrapper instance and an associated new database 
        /// instance. The instance is initialized with default values, e.g.
        /// new instances will be assigned a new database identfier.
		/// </summary>
        /// <param name="session">
		/// The Ria Session instance the wrapper instance shall be associated 
        /// to.
		/// </param>
        public ClassAssociationLink(Ixtevo.RiaFramework.RiaServices.RiaSession session) {
			if (session == null) {
				throw new System.ArgumentNullException("session"); 
			}
			this.RiaSession = session; 
			// A new edge is told apart from other diagram edges only by this subtype string; the
			// getters and extension methods that filter by it depend on the exact spelling.
			this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink";
		}
		#endregion 

		#region Properties (Association End)
        /// <summary>
        /// Gets or sets the 'Association' association end for the 'ClassAssociationLink' entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation Association {
			get {
				if (this.Instance == null) {
					return null; 
				}
				// Returns the semantic element viewed as an association, so a link whose semantic
				// element is of another kind still has to go through this conversion.
				return this.Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation>();
			}
			set {
				if (this.Instance == null) {
					return; 
				}
				if (value == null) {
					this.Instance.SemanticElement = null; 
					return; 
				}
				// The assignment happens only when the value differs, which avoids a redundant
				// write, and any change notification, when the same association is set again.
				if ((this.Instance.SemanticElement == null) || (this.Instance.SemanticElement.Equals(value) == false)) {
					this.Instance.SemanticElement = value;
				}
			}
		}
        #endregion
        #region Properties (Association End)
        /// <summary>
        /// Gets or sets the 'ClassDiagram' association end for the
        /// 'ClassAssociationLink' entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual ClassDiagram ClassDiagram {
			get {
				if (this.Instance == null) {
					return null;
				}
				// A parent is returned only when it is a diagram whose subtype string marks it as
				// a ClassDiagram; any other owner reads as null even though Parent is set.
				var container = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				if (container != null && container.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram") {
					// Every read builds a new wrapper, so two reads give distinct ClassDiagram
					// objects over the same entity.
					return new ClassDiagram(RiaSession, container);
				}
                return null;
			}
			set {
				if (this.Instance == null) {
					return;
				}
				if (value == null) {
					this.Instance.Parent = null;
					return;
				}
				// The wrapped entity is compared, not the wrapper, because each read of the getter
				// creates a new wrapper object.
				if ((this.Instance.Parent == null) || (this.Instance.Parent.Equals(value.Instance) == false)) {
					this.Instance.Parent = value.Instance;
				}
			}
		}
        #endregion
        #region Properties (Association End)
		/// <summary>
		/// Gets or sets the 'SourceNode' association end for the
        /// 'ClassAssociationLink' entity.
		/// </summary>
        public virtual ClassNode SourceNode {
			get {
				var nodeInstance = this.Instance?.Source;
				if (nodeInstance == null) {
					return null;
				}
				// When Source is not already typed as a diagram node, it is loaded again by Id
				// from the session, which may mean a query on each read.
				var node = nodeInstance as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode ?? Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(this.RiaSession, nodeInstance.Id);
				// A source node whose subtype string is not ClassNode reads as null, so an edge
				// can have a Source while SourceNode is null.
				if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
					return new ClassNode(this.RiaSession, node);
				}
                return null;
			}
			set {
				if (this.Instance == null) {
					return;
				}
				if (value == null) {
					this.Instance.Source = null;
					return;
				}
				if ((this.Instance.Source == null) || (this.Instance.Source.Equals(value.Instance) == false)) {
					this.Instance.Source = value.Instance;
				}
			}
		}
        #endregion
        #region Properties (Association End)
		/// <summary>
		/// Gets or sets the 'TargetNode' association end for the
        /// 'ClassAssociationLink' entity.
		/// </summary>
        public virtual ClassNode TargetNode {
			get {
				var nodeInstance = this.Instance?.Target;
				if (nodeInstance == null) {
					return null;
				}
				// Same rule as SourceNode: a non-node target is fetched by Id and kept only if its
				// subtype string is ClassNode.
				var node = nodeInstance as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode ?? Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(this.RiaSession, nodeInstance.Id);
				if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
					return new ClassNode(this.RiaSession, node);
				}
                return null;
			}
			set {
				if (this.Instance == null) {
					return;
				}
				if (value == null) {
					this.Instance.Target = null;
					return;
				}
				if ((this.Instance.Target == null) || (this.Instance.Target.Equals(value.Instance) == false)) {
					this.Instance.Target = value.Instance;
				}
			}
		}
        #endregion

		#region Methods from AbstractDomainEntityWrapper
		/// <summary>
        /// Gets the wrapped domain instance potentially concrete 
        /// typed with respect to the actual subtype.
		/// </summary>
		/// <returns>
        /// Returns the wrapped instance.
		/// </returns>
		public override object GetInstance() {
			return Instance; 	
		}
        /// <summary>
        /// Returns true if the instance is new to the database and no 
        /// Submit has been called yet; otherwise false.
        /// </summary>
		public override bool IsEntityTransient {
			get {
				// The lifecycle flags come from the IElement view of the edge; all three rely on
				// Instance being set, which the constructors enforce.
				return Instance.IsEntityTransient;
			}
		}
		/// <summary>
        /// Returns true if the instance exists in the database;
        /// otherwise false.
		/// </summary>
		public override bool IsEntityPersistent {
			get {
				return Instance.IsEntityPersistent;
			}
		}
		/// <summary>
        /// Returns true if the instance has been deleted; otherwise false.
		/// </summary>
		public override bool IsEntityDeleted {
			get {
				return Instance.IsEntityDeleted;
			}
		}
		#endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name of the domain instance.
        /// </summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]        
        public string Name {
            get {
                // Unlike the association-end properties, Name, StereoType and AllProperties have
                // no null check on Instance and pass straight through to the entity.
                return this.Instance.Name; 
            }
            set {
                this.Instance.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the 'StereoType' association end for the
        /// 'ClassAssociationLink' entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
            get {
                return this.Instance.StereoType; 
            }
            set {
                this.Instance.StereoType = value;
            }
        }

        /// <summary>
        /// Gets the 'AllProperties' association end for the 'ClassAssociationLink'
        /// entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds content to the 'AllProperties' collection.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes content from the 'AllProperties' collection.
        /// </summary>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion

        /// <summary>
        /// Runs all registered validation facade methods and returns their
        /// combined messages, or an empty string if none is registered.
		/// </summary>
		public override string Validate() {
			if (ValidationMethod != null) {
				var errorString = string.Empty;
				// Each handler in the combined delegate is called separately; calling the
				// multicast delegate directly would return only the last handler's message.
				var invocationList = ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string>>();
				foreach (var facadeMethod in invocationList) {
					var message = facadeMethod(RiaSession, this);
					// A newline goes in only when there is already text and the new message is not
					// empty. For example, "A", "" and "B" give "A" + newline + "B", and all-empty
					// messages give an empty string.
					errorString += (string.IsNullOrEmpty(errorString) || string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + message;
				}
				return errorString; 
			}
			return string.Empty; 
		}
		/// <summary>
		/// Gets the static Validation Facade method.
		/// </summary>
		public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> ValidationMethod {
			get {
				return _validationMethod; 
			}
			private set {
				// Interlocked.Exchange makes the field write atomic, but the read of the old value
				// in Add and Remove is separate, so two threads registering at once can lose one
				// handler.
				Interlocked.Exchange(ref _validationMethod, value); 
			}
		}
		/// <summary>
		/// Default implementation forwarding the call to the associated Updated
		/// property change facade method if any.
		/// </summary>
        /// <param name="propertyName">The property that has been modified</param>
        public override void EntityUpdated(string propertyName) {
            if (UpdatedMethod != null) {
                // Reads the static delegate twice; a concurrent Remove between the check and the
                // call can leave it null at invocation.
                UpdatedMethod(this.RiaSession, this, propertyName); 
            }
        }

		/// <summary>
        /// Gets the static Property Changed method.
		/// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> UpdatedMethod {
			get {
				return _updatedMethod; 
			}
			private set {
				Interlocked.Exchange(ref _updatedMethod, value); 
			}
		}
		/// <summary>
        /// Default implementation forwarding the call to the associated Deleted
        /// property change lifecycle facade method if any.
		/// </summary>
        public override void EntityDeleted() {
			if (DeletedMethod != null) {
                DeletedMethod(this.RiaSession, this); 
			}
		}
        /// <summary>
        /// Gets the static Deleted method.
		/// </summary>
		public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> DeletedMethod {
			get {
				return _deletedMethod; 
			}
            private set {
				Interlocked.Exchange(ref _deletedMethod, value); 
			}
		}

		/// <summary>
		/// Adds a facade to the static ValidationMethod.
		/// </summary>
		/// <param name="validationMethod">The facade method to add </param>
		public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> validationMethod) {
			// Delegate.Combine accepts a null current value, so the first registration simply
			// stores the handler; adding the same handler twice makes it run twice.
			ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Removes a facade from the static ValidationMethod.
		/// </summary>
		/// <param name="validationMethod">The facade method to remove </param>
		public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> validationMethod) {
			// Delegate.Remove takes out the last matching occurrence only, and gives null when the
			// list becomes empty, which Validate treats as no handlers.
			ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string>) Delegate.Remove(ValidationMethod, validationMethod);
		} 

		/// <summary>
		/// Adds a facade to the static Updated property change method.
		/// </summary>
		/// <param name="updatedMethod">The facade method to add </param>
        public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> updatedMethod) {
			UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
        /// Removes a facade from the static UpdatedMethod.
		/// </summary>
		/// <param name="updatedMethod">The facade method to remove </param>
        public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string> updatedMethod) {
			UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink, string>)  Delegate.Remove(UpdatedMethod, updatedMethod);
		} 

		/// <summary>
        /// Default implementation forwarding the call to the associated Saved
        /// lifecycle facade method if any.
		/// </summary>
        public override void EntitySaved() {
			if (SavedMethod != null) {
                SavedMethod(this.RiaSession, this); 
			}
		}

        /// <summary>
        /// Gets the static Saved method.
		/// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> SavedMethod {
			get {
				return _savedMethod; 
			}
            private set {
				Interlocked.Exchange(ref _savedMethod, value); 
			}
        }

        /// <summary>
        /// Adds a facade to the static Saved method.
        /// </summary>
        /// <param name="savedMethod">The facade method to add </param>
        public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> savedMethod) {
            SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink>) Delegate.Combine(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Removes a facade from the static SavedMethod.
        /// </summary>
        /// <param name="savedMethod">The facade method to remove </param>
        public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> savedMethod) {
            SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink>) Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Adds a facade to the static Deleted lifecycle method.
        /// </summary>
        /// <param name="deletedMethod">The facade method to add </param>
        public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> deletedMethod) {
            DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink>) Delegate.Combine(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Removes a facade from the static DeletedMethod.
        /// </summary>
        /// <param name="deletedMethod">The facade method to remove </param>
        public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> deletedMethod) {
            DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink>)  Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        
        /// <summary>
        /// Gets the static EntityLifecycleUpdated method.
		/// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> EntityLifecycleUpdatedMethod {
			get {
				return _entityLifecycleUpdatedMethod; 
			}
            private set {
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); 
			}
		}
        /// <summary>
        /// Adds a facade to the static EntityLifecycleUpdatedMethod method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The facade method to add </param>
        public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Removes a facade from the static EntityLifecycleUpdatedMethod.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The facade method to remove </param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ClassAssociationLink>)  Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Calls the EntityLifecycle changed facades.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            if (EntityLifecycleUpdatedMethod != null) {
                EntityLifecycleUpdatedMethod(RiaSession, this); 
            }
        }

        /// <inheritdoc />
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Reads the delegate once through the null-conditional call, so unlike EntityUpdated
            // it cannot fail between the null check and the invocation.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
	}
}
