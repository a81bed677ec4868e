/*
 * Wraps a dependency entity (IDomainDependency) as an item-flow relationship whose ends and owner
 * are blocks or ports, and exposes its name, stereotype, properties and diagram links as typed
 * members. Every read and write goes through Instance. Named values such as Description and
 * IsInvalid are stored as rows in the entity's DomainDependencyProperties collection, and changing
 * one reports the property name to the updated handlers and then calls Instance.Touch. Related
 * elements are typed by checking their SubtypeName and wrapping them in a new Block, Port or
 * ItemFlowRelationshipLink object. Validation, update, save, delete and lifecycle hooks are static
 * delegate chains shared by every wrapper of this type; they are registered through the Add/Remove
 * methods and fired by the overridden entity callbacks with the wrapper's own session.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{ 
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;    
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Threading;

    /// <summary>
    /// Declares IDomainDependency as the entity type this wrapper is bound to.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]    
    public class ItemFlowRelationship : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one handler chain serves every ItemFlowRelationship in every session; each
        /// handler receives the session and the wrapper it is called for.
        /// </summary>
        private static Func<RiaSession, ItemFlowRelationship, string> _validationMethod;

        private static Action<RiaSession, ItemFlowRelationship, string> _updatedMethod;

        private static Action<RiaSession, ItemFlowRelationship> _savedMethod;

        private static Action<RiaSession, ItemFlowRelationship> _deletedMethod;

        private static Action<RiaSession, ItemFlowRelationship> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session given to the constructor; it is passed to every hook and to each Block, Port
        /// or link wrapper built by the getters below.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// The wrapped entity. Both constructors set it, and all members below delegate to it.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Unlike the state flags above, Id and Version return 0 rather than throwing when Instance
        /// is null.
        /// </summary>
        [DomainElementInstanceProperty()]
        public Int64 Id
        {
            get
            {
                return (Instance != null ? Instance.Id : 0);
            }
        }

        [DomainElementInstanceProperty()]
        public Int64 Version
        {
            get
            {
                return (Instance != null ? Instance.Version : 0);
            }
        }

        /// <summary>
        /// Calls each registered validator in order and joins the messages with newlines; returns
        /// an empty string when none is registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
				// GetInvocationList is used so that each validator's message is collected;
				// invoking the combined delegate directly would return only the last one.
				foreach (Func<RiaSession, ItemFlowRelationship, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ItemFlowRelationship, string>>()) 
				{
					// A newline is added only when the text collected so far is non-empty.
					// Example: results "A", "B" give "A" + NewLine + "B", while results "", "B"
					// give just "B".
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return result;
            }
            return string.Empty;
        }

        public static Func<RiaSession, ItemFlowRelationship, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange stores the new chain atomically, so a reader sees either the
            // old or the new delegate.
            private set { Interlocked.Exchange<Func<RiaSession, ItemFlowRelationship, string>>(ref _validationMethod, value); }
        }

			/// <summary>
			/// Delegate.Combine appends the validator to the existing chain; when the chain is
			/// null, the result is the validator alone.
			/// </summary>
			public static void AddValidationMethod(Func<RiaSession, ItemFlowRelationship, string> validationMethod)
			{
				ValidationMethod = (Func<RiaSession, ItemFlowRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
			}

			/// <summary>
			/// Delegate.Remove takes out the last matching occurrence. Removing the only handler
			/// leaves the chain null, which Validate treats as "no validators".
			/// </summary>
			public static void RemoveValidationMethod(Func<RiaSession, ItemFlowRelationship, string> validationMethod)
			{
				ValidationMethod = (Func<RiaSession, ItemFlowRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
			}

        /// <summary>
        /// Invoked with the name of a changed property, as the Description and IsInvalid setters
        /// below do; does nothing when no handler is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
				if (UpdatedMethod != null)
				{
					UpdatedMethod(RiaSession, this, propertyName);
				}
        }

		/// <summary>
		/// Same atomic-swap pattern as ValidationMethod, for the chain that EntityUpdated and
		/// InvokeUpdatedMethods both fire.
		/// </summary>
		public static Action<RiaSession, ItemFlowRelationship, string> UpdatedMethod
		{
			get {
				return _updatedMethod; 
			}
			private set {
				Interlocked.Exchange<Action<RiaSession, ItemFlowRelationship, string>>(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Adding the same handler twice makes it run twice per update; each Remove call takes off
		/// one occurrence.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, ItemFlowRelationship, string> updatedMethod)
		{
				UpdatedMethod = (Action<RiaSession, ItemFlowRelationship, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ItemFlowRelationship, string> updatedMethod)
		{
				UpdatedMethod = (Action<RiaSession, ItemFlowRelationship, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

        /// <summary>
        /// Runs the registered save handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntitySaved()
        {
				if (SavedMethod != null)
				{
					SavedMethod(RiaSession, this);
				}
        }

		public static Action<RiaSession, ItemFlowRelationship> SavedMethod
		{
			get {
				return _savedMethod; 
			}
			private set {
				Interlocked.Exchange<Action<RiaSession, ItemFlowRelationship>>(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, ItemFlowRelationship> savedMethod)
		{
				SavedMethod = (Action<RiaSession, ItemFlowRelationship>) Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, ItemFlowRelationship> savedMethod)
		{
				SavedMethod = (Action<RiaSession, ItemFlowRelationship>) Delegate.Remove(SavedMethod, savedMethod);
		}

        /// <summary>
        /// Runs the registered delete handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntityDeleted()
        {
				if (DeletedMethod != null)
				{
					DeletedMethod(RiaSession, this);
				}
        }

		public static Action<RiaSession, ItemFlowRelationship> DeletedMethod
		{
			get {
				return _deletedMethod; 
			}
			private set {
				Interlocked.Exchange<Action<RiaSession, ItemFlowRelationship>>(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<RiaSession, ItemFlowRelationship> deletedMethod)
		{
				DeletedMethod = (Action<RiaSession, ItemFlowRelationship>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ItemFlowRelationship> deletedMethod)
		{
				DeletedMethod = (Action<RiaSession, ItemFlowRelationship>) Delegate.Remove(DeletedMethod, deletedMethod);
		}

        /// <summary>
        /// Handler chain fired by EntityLifecycleUpdated; it is stored and combined the same way as
        /// the other hook chains.
        /// </summary>
        public static Action<RiaSession, ItemFlowRelationship> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange<Action<RiaSession, ItemFlowRelationship>>(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ItemFlowRelationship> entityLifecycleUpdatedMethod)
		{
				EntityLifecycleUpdatedMethod = (Action<RiaSession, ItemFlowRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ItemFlowRelationship> entityLifecycleUpdatedMethod)
		{
				EntityLifecycleUpdatedMethod = (Action<RiaSession, ItemFlowRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

        /// <summary>
        /// Runs the lifecycle handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
        }


        #region ElementProperties
        
        /// <summary>
        /// Passes reads and writes straight to the entity. Unlike Description, this setter does not
        /// call EntityUpdated or Touch.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        #endregion


        #region ElementSubsets
        /// <summary>
        /// Pass-through to the entity's stereotype. The attribute maps this member onto the
        /// IElement "StereoType" member.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
        /// <summary>
        /// Returns the entity's own read-only view. Changes go through the two methods below, which
        /// forward to the entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

        /// <summary>
        /// Creates a new entity for this wrapper. A null session is rejected before any entity is
        /// created.
        /// </summary>
        public ItemFlowRelationship(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            Instance = new IDomainDependency();
            // The subtype tag is what wrapping getters compare SubtypeName against, as
            // ItemFlowRelationshipLinks and ParentBlock do below, so it must keep exactly this
            // text for the entity to be recognised as an ItemFlowRelationship.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship";
        }

        /// <summary>
        /// Wraps an existing entity. Both arguments are checked before anything is assigned.
        /// </summary>
        public ItemFlowRelationship(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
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
            // Stores the result of EntityService.UnproxyEntity for this session, so Instance may
            // not be the same reference as the argument passed in.
            Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
        }
        

        #region DomainPropertyAccess
        [DomainElementPropertyAttribute()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public string Description
        {
            // Looks up the "Description" row by name. Returns an empty string when there is no row
            // or when its ValueAsRtf is null, so callers never get null.
            get
            {
                string propertyValue = "";
                IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property != null)
                {
                    if (property.ValueAsRtf != null)
					{
						propertyValue = property.ValueAsRtf;
					}
                }
                return propertyValue;
            }
            // With no existing row, a new one is created, linked to Instance and given the value;
            // the update and Touch then always run, even when the value is empty. With an existing
            // row, they run only when the RTF text changes.
            set
            {
                IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property == null)
                {
                    property = new IDomainDependencyProperty();
                    property.PropertyName = "Description";
                    property.DomainDependency = Instance;
                    property.ValueAsRtf = value;
                    // EntityUpdated runs before Touch, so update handlers see the new value before
                    // the entity is touched.
                    this.EntityUpdated("Description");
                    Instance.Touch();
                }
                else if (property.ValueAsRtf != value)
                {
                    property.ValueAsRtf = value;
                    this.EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }
        #endregion

        

        #region DomainPropertyAccess
        /// <summary>
        /// Boolean stored in a named property row; it reads false when the row is missing or its
        /// ValueAsBool is null.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public bool IsInvalid
        {
            get
            {
                bool propertyValue = false;
                IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid");
                if (property != null)
                {
                    // ValueAsBool is nullable; a stored null reads as false.
                    if (property.ValueAsBool.HasValue)
						propertyValue = property.ValueAsBool.Value;
                }
                return propertyValue;
            }
            // Same create-or-update flow as Description. Because the comparison is lifted, a
            // stored null differs from both true and false, so setting either value overwrites it
            // and fires EntityUpdated("IsInvalid"). Setting false with no row still creates a row
            // and fires the update.
            set
            {
                IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "IsInvalid");
                if (property == null)
                {
                    property = new IDomainDependencyProperty();
                    property.PropertyName = "IsInvalid";
                    property.DomainDependency = Instance;
                    property.ValueAsBool = value;
                    this.EntityUpdated("IsInvalid");
                    Instance.Touch();
                }
                else if (property.ValueAsBool != value)
                {
                    property.ValueAsBool = value;
                    this.EntityUpdated("IsInvalid");
                    Instance.Touch();
                }
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// Builds a fresh list on every read by wrapping diagram elements that are edges tagged
        /// with the link subtype. Adding to or removing from the returned list does not change the
        /// entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")]
        public virtual IList<ItemFlowRelationshipLink> ItemFlowRelationshipLinks
        {
            get
            {
                // An empty list rather than null is returned when there is no entity.
                IList<ItemFlowRelationshipLink> result = new List<ItemFlowRelationshipLink>();
                if (Instance == null) 
                {
                    return result;
                }
                IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement> allDiagramElements = Instance.DiagramElements;
                // OfType drops diagram elements that are not IAbstractDiagramEdge before the
                // subtype check; ToList takes a snapshot before wrapping starts.
                List<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge> allDiagramEdges = allDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().ToList();
                foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge subset in allDiagramEdges)
                {
                    // Only edges whose tag matches exactly are wrapped; edges of any other subtype
                    // are skipped.
                    if (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")
                    {
                        result.Add(new ItemFlowRelationshipLink(RiaSession, subset));
                    }
                }
                return result;
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// ParentBlock and ParentPort both map onto Instance.Parent. Setting one replaces whatever
        /// the other pointed to, and at most one of them can return non-null at a time.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block ParentBlock
        {
            get
            {
                if (Instance == null) 
                {
                    return null;
                }
                // The parent is read as IDomainElement so that its SubtypeName can be checked.
                // Each read returns a new Block wrapper, so two reads are not the same object.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement p = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, p);
                }
                return null;
            }
            // Null clears the parent. Otherwise the parent is assigned only when it differs from
            // value.Instance, so setting the same block again changes nothing.
            set
            {
				if (Instance == null)
				{
					return;
				}
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || (!Instance.Parent.Equals(value.Instance)))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// Port counterpart of ParentBlock. It shares Instance.Parent, and it returns null when the
        /// parent is tagged as a Block or anything other than Port.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port ParentPort
        {
            get
            {
                if (Instance == null) 
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement p = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port(RiaSession, p);
                }
                return null;
            }
            set
            {
				if (Instance == null)
				{
					return;
				}
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || (!Instance.Parent.Equals(value.Instance)))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// SourceBlock and SourcePort share Instance.ClientElement. Reads wrap the client element
        /// only when its subtype matches, and writes follow the same clear-or-assign-if-different
        /// rule as ParentBlock.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block SourceBlock
        {
            get
            {
                if (Instance == null) 
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement p = Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, p);
                }
                return null;
            }
            set
            {
				if (Instance == null)
				{
					return;
				}
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else if (Instance.ClientElement == null || (!Instance.ClientElement.Equals(value.Instance)))
                {
                    Instance.ClientElement = value.Instance;
                }
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// Port counterpart of SourceBlock on ClientElement. Assigning a port replaces a block
        /// source, and the reverse holds too.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port SourcePort
        {
            get
            {
                if (Instance == null) 
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement p = Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port(RiaSession, p);
                }
                return null;
            }
            set
            {
				if (Instance == null)
				{
					return;
				}
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else if (Instance.ClientElement == null || (!Instance.ClientElement.Equals(value.Instance)))
                {
                    Instance.ClientElement = value.Instance;
                }
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// TargetBlock and TargetPort share Instance.ServerElement and follow the same tag check
        /// and clear-or-assign-if-different rule as the source properties.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block TargetBlock
        {
            get
            {
                if (Instance == null) 
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement p = Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, p);
                }
                return null;
            }
            set
            {
				if (Instance == null)
				{
					return;
				}
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else if (Instance.ServerElement == null || (!Instance.ServerElement.Equals(value.Instance)))
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }
        #endregion
        

        #region Subsets
        /// <summary>
        /// Port counterpart of TargetBlock on ServerElement. Setting null clears the target whether
        /// it was a block or a port.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port TargetPort
        {
            get
            {
                if (Instance == null) 
                {
                    return null;
                }
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement p = Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port(RiaSession, p);
                }
                return null;
            }
            set
            {
				if (Instance == null)
				{
					return;
				}
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else if (Instance.ServerElement == null || (!Instance.ServerElement.Equals(value.Instance)))
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }
        #endregion
        
        
        /// <summary>
        /// Fires the update chain for a property name with the same arguments as EntityUpdated. The
        /// delegate is read once through the null-conditional before it is invoked.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        #region QueryAccessRestriction Properties

        /// <summary>
        /// Marked read-only for queries. It derives its text from the stored Description rather
        /// than from a row of its own.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public string DescriptionAsPlainText
        {
            get
            {
                // Returns null, not an empty string, when there is no entity; the text comes from
                // the entity's plain-text conversion of the "Description" property.
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }

        #endregion
    }
}
