namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Wrapper class for a note node on a diagram.
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
    public class NoteNode : AbstractDomainEntityWrapper
        
    
    {           
        #region properties
        /// <summary>
        /// Gets RiaSession
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
                
        /// <summary>
        /// Gets the IAbstractDiagramNode that this wrapper wraps. Use only from wrapper extension methods.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }
        #endregion

        // Lifecycle // 
        /// <summary>
        /// Gets the entity instance object.
        /// </summary>
        /// <returns>The entity instance object.</returns>
        public override Object GetInstance()
        {
            return Instance;
        }
        
        /// <summary>
        /// Gets a value indicating whether the entity is transient.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                // The lifecycle flags are read straight from the wrapped entity, with no null
                // check.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the entity is persistent.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the entity is deleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }            
        }
                
        /// <summary>
        /// Gets the Id
        /// </summary>
        [DomainElementInstanceProperty]        
        public long Id
        {
            get
            {
                // Id and Version fall back to 0 when Instance is null. The other Instance-backed
                // members dereference Instance without a check, so they do not have this fallback.
                return Instance != null ? Instance.Id : default(long);
            }
        }

        /// <summary>
        /// Gets the version. 
        /// Used for optimistic concurrency.
        /// 
        /// A user can open a dialog, make changes to an entity, then cancel the dialog, and make other changes. If the version object is not increased when the changes
        /// are cancelled the first changes will be saved too when the other changes are saved.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : default(long);
            }
        }
        
        // Properties //  
        [DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return Instance.Name;
			}

			set
			{
				Instance.Name = value;
			}
		}
		/// <summary>
		/// StereoType and AllProperties pass straight through to the entity. The Subsets attribute
		/// ties each of them to the member named in it on IElement.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get
			{
				return Instance.StereoType;
			}

			set
			{
				Instance.StereoType = value;
			}
		}

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}

			
		}

		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			// Adding and removing properties is done only on the entity. The wrapper raises no
			// update of its own here.
			Instance.AddItemToAllProperties(item);
		} 

		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}  


        //Constructors // 
        /// <summary>
        /// Initializes a new instance of the NoteNode class.
        /// </summary>
        /// <param name="session">The RiaSession that the wrapper belongs to.</param>
        /// <param name="instance">The IAbstractDiagramNode to wrap.</param>
        public NoteNode(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
             
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
 
            this.RiaSession = session;
            // The wrapper keeps the entity returned by UnproxyEntity, not the argument passed in,
            // so Instance may be a different object from the caller's instance. Anything that
            // compares Instance by reference with the original argument depends on what
            // UnproxyEntity returns.
            this.Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Initializes a new instance of the NoteNode class.
        /// </summary>
        /// <param name="session">The RiaSession to create this entity wrapper with.</param>
        public NoteNode(Ixtevo.RiaFramework.RiaServices.RiaSession session)
           
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
 
            this.RiaSession = session;            
            // A wrapper built without an instance always owns a fresh node. The null checks on
            // Instance in the association getters and setters therefore never fire for wrappers
            // built by either constructor, because both always assign Instance.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            // SubtypeName is what the ExplainsLinks filter and the diagram getters compare against
            // on other entities. The same full wrapper name is written here, so a renamed class
            // must keep this string, or existing nodes stop being recognised as notes.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode";
        }

        [DomainElementProperty]
        public string Note
        {
             get
            {
				string note = "";
                // The note text is not a column of the node. It is kept in a name/value property
                // row keyed "Note", and only the first row with that key is read. A missing row or
                // a null ValueAsString both read as an empty string, so callers never get null.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty prop = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Note");
                if (prop != null)
                {
					if(prop.ValueAsString != null)
					{
                    	note = prop.ValueAsString;
					}
                }
                return note;
            }
            set
            {
                // The setter looks up the same "Note" row that the getter reads. Changing the key
                // in only one of them would make writes invisible to reads.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty prop = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Note");
                if (prop == null)
                {
                    // The first write creates the row and links it to the node through
                    // DiagramElement. It then always raises the update and touches the node, even
                    // when value is null or empty.
                    prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty();
                    prop.PropertyName = "Note";
                    // Setting DiagramElement is the only link from the new row to this node,
                    // because the row is not added to DiagramElementProperties here. A later
                    // FirstOrDefault finds the row only if that link places it in the collection.
                    prop.DiagramElement = Instance;
                    prop.ValueAsString = value;
                    // The update callbacks run after the new value is stored, so handlers reading
                    // Note see the new text. Instance.Touch() then runs after the callbacks.
                    EntityUpdated("Note");
					Instance.Touch();
                }
                else
                {
					// The string compare is ordinal, so a write of the same text raises no update
					// and no Touch. A change between null and "" still counts as a change, even
					// though both read back as "".
					if(prop.ValueAsString != value)
					{
                    	prop.ValueAsString = value;
                    	EntityUpdated("Note");
						Instance.Touch();
					}
                }
            }
        }
                        
        /// <summary>
        /// Gets UseCaseDiagram. Constraint to only get if the parent is an UseCaseDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper UseCaseDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Each diagram getter returns a wrapper only when the parent's SubtypeName matches
                // its own diagram name exactly. At most one of these getters is non-null for a
                // given node, and a parent of any other subtype makes all of them null.
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    // The wrapper is resolved by its type name through EntityService, so this
                    // assembly does not reference the use case component's wrapper type.
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                // Assigning null to any diagram association detaches the node from its parent,
                // whatever kind that parent is. For example, setting ClassDiagram to null also
                // clears a parent that is a PackageDiagram.
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                // The parent is reassigned only when it differs, which avoids redundant writes to
                // Parent. The setter does not check that value really wraps a diagram of the
                // property's kind. If GetInstance() is not an IDiagramElement, the as cast yields
                // null and Parent becomes null.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }

        public virtual IList<Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink> ExplainsLinks
        {
            get
            {
                // A new list of new wrappers is built on every read. Adding to or removing from
                // the result does not change the model, and two reads never return the same
                // wrapper objects.
                IList<Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink> result = new List<Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink>();
                if (Instance == null)
                {
                    return result;
                }

                // Only incoming simple edges whose SubtypeName marks them as an explains link are
                // listed. Outgoing edges and edges of other subtypes are ignored.
                foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge associatedInstance in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                    result.Add(new Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink(this.RiaSession, associatedInstance));
                }
                return result;
            }
        }
        /// <summary>
        /// Called on Validate to validate a NoteNode.
        /// </summary>
        /// <returns>The validation error message. Null or empty if validation is successful.</returns>
        public override string Validate()
        {
            // All registered validators run in registration order, and their messages are joined
            // with new lines. With no validators, the result is an empty string.
            if (ValidationMethod != null)
            {
                var result = String.Empty;
                // GetInvocationList is needed to collect each validator's message. Invoking the
                // combined delegate directly would return only the last validator's result.
                foreach (Func<RiaSession, NoteNode, string> method in ValidationMethod.GetInvocationList())
                {
                    // A separator is added only once result is non-empty, so empty messages from
                    // earlier validators leave no blank leading lines. For example, results "",
                    // "A" and "B" give "A" + NewLine + "B". An empty message after a non-empty one
                    // still adds a trailing new line. A validator that throws stops the loop, and
                    // its exception propagates.
                    result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
                }
                return result;
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets ValidationMethod
        /// </summary>
        public static System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // Interlocked.Exchange makes each single write atomic. Add and Remove still read
                // the current value and write it back in two separate steps, so concurrent
                // registrations can overwrite each other.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// The callback fields are static, so a registration applies to every NoteNode in every
        /// RiaSession. The session is passed to each callback so that handlers can tell sessions
        /// apart.
        /// </summary>
        private static System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> _validationMethod;
        
        /// <summary>
        /// Called by Updated to update a NoteNode.
        /// </summary>
        /// <param name="propertyName">The entity property that was updated or "" for constructor, EntityLifecycleUpdated, and AddInstance delegate</param>
        public override void EntityUpdated(string propertyName)
        {
            // The callback is read twice, once for the null check and once for the call. A Remove
            // between these reads could leave it null.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets UpdatedMethod
        /// </summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> _updatedMethod;
        
        /// <summary>
        /// Called by Deleted to deleted a NoteNode.
        /// </summary>
        public override void EntityDeleted()
        {
            // The delete callbacks receive this wrapper, and handlers can still read through
            // Instance.
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Gets DeletedMethod
        /// </summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> _deletedMethod;
        



        /// <summary>
        /// Adds a method to be called when the Validate method is called.
        /// </summary>
        /// <param name="validationMethod">The method to be called when the Validate method is called.</param>
        public static void AddValidationMethod(System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> validationMethod)
        {
            // Delegate.Combine accepts a null on either side, so the first registration or a null
            // argument needs no special case. Adding the same handler twice makes it run twice.
            ValidationMethod = (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Removes a method to be called when the Validate method is called.
        /// </summary>
        /// <param name="validationMethod">The method to be called when the Validate method is called.</param>
        public static void RemoveValidationMethod(System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> validationMethod)
        {
            // Delegate.Remove takes out only the last matching registration, and removing a
            // handler that is not registered leaves the list unchanged. Removing the last handler
            // sets the field back to null, and the null checks then skip the call.
            ValidationMethod = (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Adds a method to be called when the Updated method is called.
        /// </summary>
        /// <param name="updatedMethod">The method to be called when the Updated method is called.</param>
        public static void AddUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Removes a method to be called when the Updated method is called.
        /// </summary>
        /// <param name="updatedMethod">The method to be called when the Updated method is called.</param>
        public static void RemoveUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Called by Saved to save a NoteNode.
        /// </summary>
        public override void EntitySaved()
        {
            // The save callbacks run with this wrapper and its session, in the order they were
            // registered.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets SavedMethod
        /// </summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> SavedMethod
        {
            get
            {
                return _savedMethod;
            }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> _savedMethod;
        
        /// <summary>
        /// Adds a method to be called when the Saved method is called.
        /// </summary>
        /// <param name="savedMethod">The method to be called when the Saved method is called.</param>
        public static void AddSavedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> savedMethod)
        {
            SavedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode>)System.Delegate.Combine(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Removes a method to be called when the Saved method is called.
        /// </summary>
        /// <param name="savedMethod">The method to be called when the Saved method is called.</param>
        public static void RemoveSavedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> savedMethod)
        {
            SavedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Adds a method to be called when the Deleted method is called.
        /// </summary>
        /// <param name="deletedMethod">The method to be called when the Deleted method is called.</param>
        public static void AddDeletedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> deletedMethod)
        {
            DeletedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Removes a method to be called when the Deleted method is called.
        /// </summary>
        /// <param name="deletedMethod">The method to be called when the Deleted method is called.</param>
        public static void RemoveDeletedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> deletedMethod)
        {
            DeletedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> )System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets PackageDiagram. Constraint to only get if the parent is an PackageDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper PackageDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
    // Associations //
            /// <summary>
        /// Gets BlockDiagram. Constraint to only get if the parent is an BlockDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper BlockDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets InternalBlockDiagram. Constraint to only get if the parent is an InternalBlockDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper InternalBlockDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets ClassDiagram. Constraint to only get if the parent is an ClassDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ClassDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets GoalDiagram. Constraint to only get if the parent is an GoalDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper GoalDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets SystemContextDiagram. Constraint to only get if the parent is an SystemContextDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper SystemContextDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets ActivityDiagram. Constraint to only get if the parent is an ActivityDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ActivityDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets ProcessStateMachineDiagram. Constraint to only get if the parent is an ProcessStateMachineDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ProcessStateMachineDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
	
    // Associations //
            /// <summary>
        /// Gets RequirementsDiagram. Constraint to only get if the parent is an RequirementsDiagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]      
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                var parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (parent?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", parent);

                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement))
                {
                    this.Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }
        
	
        [DomainElementProperty]
        public bool IsNoteContentVisible
        {
            get
            {
				bool isNoteContentVisible = false;
                // This works the same way as Note, but the value is stored in ValueAsBool under
                // the key "IsNoteContentVisible". A missing row or a null ValueAsBool reads as
                // false.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty prop = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "IsNoteContentVisible");
                if (prop != null)
                {
					if(prop.ValueAsBool.HasValue)
					{
	                    isNoteContentVisible = prop.ValueAsBool.Value;
					}
                }
                return isNoteContentVisible;
            }
            set
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty prop = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "IsNoteContentVisible");
                if (prop == null)
                {
                    prop = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty();
                    prop.PropertyName = "IsNoteContentVisible";
                    prop.DiagramElement = Instance;
                    // The first write always raises the update and touches the node, even when the
                    // value is false, which is also what a missing row reads as.
                    prop.ValueAsBool = value;
                    EntityUpdated("IsNoteContentVisible");
					Instance.Touch();
                }
                else
                {
					// This compares a bool? with a bool, so a row whose ValueAsBool is null is
					// updated on any write, even a write of false. Afterwards, writing the same
					// value again raises no update.
					if(prop.ValueAsBool != value)
					{
                    	prop.ValueAsBool = value;
                    	EntityUpdated("IsNoteContentVisible");
						Instance.Touch();
					}
                }
            }
        }

        /// <summary>
        /// Gets EntityLifecycleUpdatedMethod
        /// </summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// Adds a method to be called when the EntityLifecycleUpdated method is called.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to be called when the EntityLifecycleUpdated method is called.</param>
        public static void AddEntityLifecycleUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Removes a method to be called when the EntityLifecycleUpdated method is called.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to be called when the EntityLifecycleUpdated method is called.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, NoteNode>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Called when the lifecycle of a NoteNode is updated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // The lifecycle callbacks are a separate list from UpdatedMethod. Registering for one
            // does not deliver the other.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// When a collection of a detail entity is changed, the parent entity has probably been changed.
        /// This method will notify each wrapper instance related to the entity that they have to be updated.
        /// </summary>
        /// <param name="propertyName">The name of the property that was changed.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This invokes the same UpdatedMethod handlers as EntityUpdated, with the propertyName
            // received here. Handlers cannot tell whether the call came from a change to a detail
            // collection or from a direct property change.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        
    }
}
