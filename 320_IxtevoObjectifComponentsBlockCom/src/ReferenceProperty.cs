#pragma warning disable 1591, 0169, 1573, 0168, 612, 618
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers{
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Threading;

/// <summary>
/// Represents the EntityWrapper for <see cref="IDomainElement"/>
/// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    public class ReferenceProperty: AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Gets or sets the Session
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets or sets the entity instance
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }


        /// <summary>
        /// Returns the entity instance
        /// </summary>
        /// <returns></returns>
        public override object GetInstance()
        {
            return this.Instance;
        }


        /// <summary>
        /// Returns <see cref="IElement.IsEntityTransient"/>
        /// </summary>
        public override bool IsEntityTransient {
            get { return Instance.IsEntityTransient; }
        }
        /// <summary>
        /// Returns <see cref="IElement.IsEntityPersistent"/>
        /// </summary>
        public override bool IsEntityPersistent {
            get { return Instance.IsEntityPersistent; }
        }
        /// <summary>
        /// Returns <see cref="IElement.IsEntityDeleted"/>
        /// </summary>
        public override bool IsEntityDeleted {
            get { return Instance.IsEntityDeleted; }
        }


        /// <summary>
        /// entity property ID
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id {
            get {
                // Reads 0 when there is no instance. Both constructors assign Instance, so this
                // only matters if that assignment yields null.
                return this.Instance!=null? (this.Instance.Id): 0;
            }
        }
        /// <summary>
        /// entity property Version
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version {
            get {
                // The (int)0 widens to long, so this also reads 0 when there is no instance.
                return this.Instance!=null? (this.Instance.Version): 0;
            }
        }


        /// <summary>
        /// Method implements the <see cref="IEntityWrapper.Validate()"/> of the base class <see cref="AbstractDomainEntityWrapper"/> for calling all implementations.
        /// </summary>
        /// <returns></returns>
        public override string Validate()
        {
            if(ValidationMethod!=null)
            {
                var result = string.Empty;
                // Each registered hook runs in registration order, and its result is joined to the
                // ones before with a line break. A line break is added only once the text so far
                // is non-empty, so hooks returning "A", then "", then "B" give "A" followed by "B"
                // on a new line. An empty result from the first hooks adds nothing.
                foreach(var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ReferenceProperty, string>>())
                {
                    result+= (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
                }
                return result;
            }
            // With no hooks registered, validation always passes with an empty string.
            return string.Empty;
        }
        /// <summary>
        /// Hook fields are static, so one registration applies to every ReferenceProperty wrapper
        /// in every session. The session and wrapper are passed to each call so hooks can tell
        /// instances apart.
        /// </summary>
        private static Func<RiaSession, ReferenceProperty, string> _validationMethod;
        /// <summary>
        /// Called when entity needs to be validated. However, in order to register validation methods 
        /// please use the <see cref="AddValidationMethod"/> and <see cref="RemoveValidationMethod"/> methods.
        /// </summary>
        public static Func<RiaSession, ReferenceProperty, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // The combined delegate is swapped in as a whole, so a reader sees either the old
                // or the new invocation list, never a partial one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }


        /// <summary>
        /// entity property Name
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name {
            get {
                // Unlike Id and Version, this accesses Instance without a null check.
                return  this.Instance.Name;
            }
            set {
                this.Instance.Name = value;
           }
        }


        /// <summary>
        /// reference navigation property StereoType
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
            get {
                return Instance.StereoType;
            }
            set {
                this.Instance.StereoType = value;
            }
            
        }


        /// <summary>
        /// reference navigation property AllProperties
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
            get {
                // Returns the instance's read-only collection. Use the add and remove methods
                // below to change it.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Add an item to the collection property:AllProperties
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        /// <summary>
        /// Removes an item from the collection property:AllProperties
        /// </summary>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceProperty"/> class.
        /// </summary>
        /// <param name="session">RiaSession instance</param>
        /// <param name="instance">EntityWrapper instance</param>
        public ReferenceProperty(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            if(session==null)
            {
                throw new ArgumentNullException("session");
            }
            if(instance==null)
            {
                throw new ArgumentNullException("instance");
            }
            
            RiaSession = session;
            // The stored instance is the one returned by the entity service for this session, not
            // necessarily the object passed in. Compare against Instance, not the argument.
            Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session,instance);            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceProperty"/> class.
        /// </summary>
        /// <param name="session">RiaSession instance</param>
        public ReferenceProperty(RiaSession session)
        {
            if(session==null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;

            // A new wrapper creates a fresh domain element rather than looking one up. Its
            // SubtypeName must equal this class's full name, because every subtype filter, such as
            // those in the ReferencePropertyReferences or Block getters elsewhere, matches this
            // exact string.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
			Instance.SubtypeName="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty";
            
        }
        
     

//--- DomainElement Methods and Properties
        /// <summary>
        /// Gets or sets the property value Cardinality
        /// </summary>
        [DomainElementProperty]
        public string Cardinality {
            get {
                var returnValue = "";
                // The value is stored as a named entry in the element's generic property list
                // rather than as a column. A missing entry and a null value both read back as an
                // empty string.
                var propV = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "Cardinality");
                if (propV != null && propV.ValueAsString != null)
                {
                    returnValue = propV.ValueAsString;
                }
                return returnValue;
            }
            set {
	            	var propOld = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "Cardinality");
                    // On first write, the entry is created and linked to this element, even when
                    // the value is null or empty. The updated hooks and Touch always run in this
                    // case.
                    if(propOld==null)
                    {
                        propOld = new IDomainElementProperty();
			            propOld.PropertyName = "Cardinality";
                        propOld.DomainElement = Instance;
		                propOld.ValueAsString = value;
                        this.EntityUpdated("Cardinality");
                        Instance.Touch();
                    } else {
                        // Writing an unchanged value is a no-op, so hooks fire and the element is
                        // touched only on a real change.
                        if (propOld.ValueAsString != value)
                        {
			                propOld.ValueAsString = value;
                            // Hooks run before Touch, so an updated hook sees the new value but
                            // the element is not yet marked as touched.
                            this.EntityUpdated("Cardinality");
                            Instance.Touch();
                        }
                    }
            }
        }
        /// <summary>
        /// Gets or sets the rtf property value Description
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description {
            get {
                var returnValue = "";
                // Same storage scheme as Cardinality, but the text is read and written through the
                // RTF slot of the entry. Plain-text access goes through DescriptionAsPlainText.
                var propV = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "Description");
                if (propV != null && propV.ValueAsRtf != null)
                {
                    returnValue = propV.ValueAsRtf;
                }
                return returnValue;
            }
            set {
	            	var propOld = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "Description");
                    if(propOld==null)
                    {
                        propOld = new IDomainElementProperty();
			            propOld.PropertyName = "Description";
                        propOld.DomainElement = Instance;
		                propOld.ValueAsRtf = value;
                        this.EntityUpdated("Description");
                        Instance.Touch();
                    } else {
                        // The comparison is on the raw RTF string, so formatting-only differences
                        // count as a change.
                        if (propOld.ValueAsRtf != value)
                        {
			                propOld.ValueAsRtf = value;
                            this.EntityUpdated("Description");
                            Instance.Touch();
                        }
                    }
            }
        }

		/// <summary>
        /// parent ReferenceNodes, gets all the diagramelements for the parent diagram where the DiagramElement-SubtypeName == ReferenceNode .
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")]
		public virtual IList<ReferenceNode> ReferenceNodes	{
		    get {
                IList<ReferenceNode> result = new List<ReferenceNode>();
                if(Instance == null)
                {
                    return result;
                }
                // Only diagram nodes whose SubtypeName matches ReferenceNode exactly are included.
                // Each read builds new wrapper objects and a new list, so adding to or removing
                // from the returned list does not change the model.
                foreach(var p in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => 
                    p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode" ))
                {
                    result.Add(new ReferenceNode(RiaSession, p));
                }
                return result;
            }
		}
		/// <summary>
        /// Gets or sets reference for the entity property Block
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block Block {
            get {
                if(Instance == null)
                {
                    return null;
                }
                // The owning block is the parent element. A parent of another subtype reads as
                // null, the same as having no parent.
                var entity = Instance.GetParentAs<IDomainElement>();
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" )
                {
                    return new Block(RiaSession, entity);
                } else {
                    return null;
                }
            }
            set {
                if(Instance == null)
                {
                    return;
                }
                
                // Assigning null detaches the element from its parent.
                if(value==null)
                {
                    Instance.Parent = null;                
                } else{
                    // The parent is reassigned only when it differs, so setting the same block
                    // again causes no change on the entity.
                    if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) 
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }
		/// <summary>
        /// Gets or sets reference for the entity property Type
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block Type {
            get {
                if(Instance == null)
                {
                    return null;
                }
                // The type is the referenced element, not the parent. It is read as a Block only
                // if that element's subtype is Block; otherwise it reads as null.
                var entity = Instance.GetReferencedElementAs<IDomainElement>();
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" )
                {
                    return new Block(RiaSession, entity);
                } else {
                    return null;
                }
            }
            set {
                if(Instance == null)
                {
                    return;
                }
                
                if(value==null)
                {
                    Instance.ReferencedElement = null;                
                } else{
                    // The reference is reassigned only when it differs from the current one. An
                    // equal value leaves the entity untouched.
                    if(Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance)) 
                    {
                        Instance.ReferencedElement = value.Instance;
                    }
                }
            }
        }
		/// <summary>
        /// parent ReferencePropertyReferences, gets all the domainelements for the parent element, where the DomainElement-SubtypeName == ReferencePropertyReference
        /// </summary>
		public virtual IList<ReferencePropertyReference> ReferencePropertyReferences
		{
		    get {
                IList<ReferencePropertyReference> result = new List<ReferencePropertyReference>();
                if(Instance == null)
                {
                    return result;
                }
                // These are found by querying for elements that reference this one, through the
                // session, rather than by walking a collection on the instance. This may cost more
                // than the other collection getters.
                foreach(var e in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference", RiaSession))
                {
                    result.Add(new ReferencePropertyReference(RiaSession, e));
                }
                return result;
            }
		}

		/// <summary>
        /// Sub-collection 'ChildConnectorRelationships', contains all incoming domaindependency-instances for the parent entity, whhere the DomainDependency-SubtypeName == ConnectorRelationship
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
		public virtual IList<ConnectorRelationship> ChildConnectorRelationships
		{
		    get {
                IList<ConnectorRelationship> result = new List<ConnectorRelationship>();
                if(Instance == null)
                {
                    return result;
                }
                // This list is built from Dependencies, the next from Servers and the one after
                // from Clients. All three keep only ConnectorRelationship subtypes, and each read
                // returns fresh wrappers.
                foreach(var p in Instance.Dependencies.OfType<IDomainDependency>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new ConnectorRelationship(RiaSession, p));
                }
                return result;
            }
		}
		/// <summary>
        /// Sub-collection 'OutgoingConnectorRelationships', contains all outgoing domaindependency-instances for the parent entity, whhere the DomainDependency-SubtypeName == ConnectorRelationship
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
		public virtual IList<ConnectorRelationship> OutgoingConnectorRelationships
		{
		    get {
                IList<ConnectorRelationship> result = new List<ConnectorRelationship>();
                if(Instance == null)
                {
                    return result;
                }
                foreach(var p in Instance.Servers.OfType<IDomainDependency>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new ConnectorRelationship(RiaSession, p));
                }
                return result;
            }
		}
		/// <summary>
        /// Sub-collection 'IncomingConnectorRelationship', contains all domain dependencies where the client property for the parent entity, whhere the DomainDependency-SubtypeName == ConnectorRelationship
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
		public virtual IList<ConnectorRelationship> IncomingConnectorRelationship
		{
		    get {
                IList<ConnectorRelationship> result = new List<ConnectorRelationship>();
                if(Instance == null)
                {
                    return result;
                }
                foreach(var p in Instance.Clients.OfType<IDomainDependency>().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    result.Add(new ConnectorRelationship(RiaSession, p));
                }
                return result;
            }
		}

		/// <summary>
        /// Sub-collection 'InitialValueProperties', contains all domainelements for the parent element, whhere the DomainElement-SubtypeName == InitialValueProperty
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty")]
		public virtual IList<InitialValueProperty> InitialValueProperties
		{
		    get {
                IList<InitialValueProperty> result = new List<InitialValueProperty>();
                if(Instance == null)
                {
                    return result;
                }

                
                // Owned domain elements are filtered by exact subtype name. An element appears
                // only in the list whose subtype string it carries.
                foreach(var p in Instance.DomainElements.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty"))
                {
                    result.Add(new InitialValueProperty(RiaSession, p));
                }
                return result;
            }
		}
		/// <summary>
        /// Sub-collection 'StandardPortParts', contains all domainelements for the parent element, whhere the DomainElement-SubtypeName == StandardPortPart
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")]
		public virtual IList<StandardPortPart> StandardPortParts
		{
		    get {
                IList<StandardPortPart> result = new List<StandardPortPart>();
                if(Instance == null)
                {
                    return result;
                }

                
                // StandardPortParts, FlowPortParts and PortParts each match one exact subtype
                // name. An element of one subtype does not appear in the others' lists.
                foreach(var p in Instance.DomainElements.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart"))
                {
                    result.Add(new StandardPortPart(RiaSession, p));
                }
                return result;
            }
		}
		/// <summary>
        /// Sub-collection 'FlowPortParts', contains all domainelements for the parent element, whhere the DomainElement-SubtypeName == FlowPortPart
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")]
		public virtual IList<FlowPortPart> FlowPortParts
		{
		    get {
                IList<FlowPortPart> result = new List<FlowPortPart>();
                if(Instance == null)
                {
                    return result;
                }

                
                foreach(var p in Instance.DomainElements.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart"))
                {
                    result.Add(new FlowPortPart(RiaSession, p));
                }
                return result;
            }
		}
		
  
        /// <summary>
        /// Method implements the <see cref="IEntityWrapper.EntityUpdated"/> of the base class <see cref="AbstractDomainEntityWrapper"/> for calling all implementations.      
        /// </summary>
        /// <param name="propertyName">is the property name of the updated property.</param>
        /// <remarks>Property name for updated reference properties are the reference navigation properties and NOT the foreign key property. </remarks>
        public override void EntityUpdated(string propertyName)
        {
            // The null check skips the call when nothing is registered. Hooks run synchronously on
            // the calling thread, and an exception from one stops the remaining ones.
            if(UpdatedMethod!=null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }         
        }
        private static Action<RiaSession, ReferenceProperty, string> _updatedMethod;
        /// <summary>
        /// Called when an entity has been updated. Please use the <see cref="AddUpdatedMethod"/> and <see cref="RemoveUpdatedMethod"/>
        /// methods to register a method, that should be called when an entity is updated.
        /// </summary>
        public static Action<RiaSession, ReferenceProperty, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }       

        /// <summary>
        /// Method implements the <see cref="IEntityWrapper.EntityDeleted"/> of the base class <see cref="AbstractDomainEntityWrapper"/> for calling all implementations.
        /// </summary>
        public override void EntityDeleted()
        {
            // Hooks run synchronously in registration order.
            if(DeletedMethod!=null)
            {
                DeletedMethod(RiaSession, this);
            }        
        }
        private static Action<RiaSession, ReferenceProperty> _deletedMethod;
        /// <summary>
        /// Called when an entity has been deleted via the <see cref="RiaSession"/> (i.e. <see cref="RiaSession.Delete{T}(T)"/>). 
        /// However in order to register deleted methods please use the <seealso cref="AddDeletedMethod"/> and <seealso cref="RemoveDeletedMethod"/> methods.
        /// </summary>
        public static Action<RiaSession, ReferenceProperty> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }


        /// <summary>
        /// Registers a method, that is invoked when a ReferenceProperty entity is validated. This is mapped to "IEntityWrapper.Validate()". 
        /// </summary>
        /// <param name="validationMethod">validation method to be registered.</param>
        public static void AddValidationMethod(Func<RiaSession, ReferenceProperty, string> validationMethod)
        {
            // Adding the same method twice makes it run twice. Removing it drops only its last
            // occurrence.
            ValidationMethod += validationMethod;
        }
        /// <summary>
        /// Removes a registration of a method, that is invoked when a ReferenceProperty entity is validated.
        /// </summary>
        /// <param name="validationMethod">validation method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, ReferenceProperty, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }


        /// <summary>
        /// Registers a method that is invoked when an entity is either updated by a user or by the IEntityWrapper.EntityUpdated method.
        /// </summary>
        /// <param name="updatedMethod">method to register for updated methods.</param>
        /// <remarks>Property name for updated reference properties are the reference navigation properties and NOT the foreign key property.</remarks>
        public static void AddUpdatedMethod(Action<RiaSession, ReferenceProperty, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }
        /// <summary>
        /// Removes a registration of a method that is invoked when an entity is either updated by a user or by the IEntityWrapper.EntityUpdated method. 
        /// </summary>
        /// <param name="updatedMethod">method to remove for updated methods.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ReferenceProperty, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
		
		
        /// <summary>
        /// Method implements the <see cref="IEntityWrapper.EntitySaved"/> of the base class <see cref="AbstractDomainEntityWrapper"/> for calling all implementations.
        /// </summary>
        public override void EntitySaved()
        {
            // Hooks run synchronously in registration order.
            if(SavedMethod!=null)
            {
                SavedMethod(RiaSession, this);
            }            
        }
        private static Action<RiaSession, ReferenceProperty> _savedMethod;
        /// <summary>
        /// Called when an entity has been saved via the <see cref="RiaSession"/> (i.e. <see cref="RiaSession.SaveChanges"/>). However please use the 
        /// <seealso cref="AddSavedMethod"/> and <seealso cref="RemoveSavedMethod"/> methods to register saved methods.
        /// </summary>
        public static Action<RiaSession, ReferenceProperty> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// Registers a method that is invoked when an entity has been saved via the RiaSession (ie. <see cref="RiaSession.SaveChanges"/>).
        /// </summary>
        /// <param name="savedMethod">method to register for saved methods.</param>
        public static void AddSavedMethod(Action<RiaSession, ReferenceProperty> savedMethod)
        {
            SavedMethod += savedMethod;
        }
        /// <summary>
        /// Removes a registration a method that is invoked when an entity has been saved via the RiaSession (ie. <see cref="RiaSession.SaveChanges"/>).
        /// </summary>
        /// <param name="savedMethod">method to remove for saved methods.</param>
        public static void RemoveSavedMethod(Action<RiaSession, ReferenceProperty> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

		/// <summary>
        /// Registers a method that is invoked when an entity has been marked as deleted via RiaSession. 
        /// </summary>
        /// <param name="deletedMethod">method to register for deleted methods.</param>
		public static void AddDeletedMethod(Action<RiaSession, ReferenceProperty> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
		/// <summary>
        /// Removes a registration of a method that is invoked when an entity has been marked as deleted via RiaSession. 
        /// </summary>
        /// <param name="deletedMethod">method to remove for deleted methods.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, ReferenceProperty> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        
        /// <summary>
        /// Called when the entity instance lifecycle has changed. 
        /// </summary>
        private static Action<RiaSession, ReferenceProperty> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Called when the entity instance lifecycle has changed.
        /// </summary>
        public static Action<RiaSession, ReferenceProperty> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        /// Registers a method, that is invoked when the entity lifecycle has been updated.
        /// This method is invoked when <c>RiaSession.SaveChanges()</c> has been called and the <see cref="IElement.IsEntityTransient"/>, <see cref="IElement.IsEntityPersistent"/>
        /// or <see cref="IElement.IsEntityDeleted"/> properties have been changed. 
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">entity lifecyle updated method to register.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReferenceProperty> entityLifecycleUpdatedMethod)
        {
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }
        /// <summary>
        /// Removes a registration of a method that is invoked when the entity lifecycle has been updated.
        /// This method is invoked when <c>RiaSession.SaveChanges()</c> has been called and the <see cref="IElement.IsEntityTransient"/>, <see cref="IElement.IsEntityPersistent"/>
        /// or <see cref="IElement.IsEntityDeleted"/> properties have been changed. 
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">entity lifecyle updated method remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReferenceProperty> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Method implements the <see cref="IEntityWrapper.EntityLifecycleUpdated"/> method of the base class <see cref="AbstractDomainEntityWrapper"/> for calling all implementations.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Lifecycle hooks are separate from the saved hooks. Registering for one does not
            // receive the other.
            if(EntityLifecycleUpdatedMethod!=null)
            {
                EntityLifecycleUpdatedMethod(RiaSession,this);
            }
        }

		/// <summary>
        /// Sub-collection 'PortParts', contains all domainelements for the parent element, whhere the DomainElement-SubtypeName == PortPart
        /// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart")]
		public virtual IList<PortPart> PortParts
		{
		    get {
                IList<PortPart> result = new List<PortPart>();
                if(Instance == null)
                {
                    return result;
                }

                
                foreach(var p in Instance.DomainElements.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart"))
                {
                    result.Add(new PortPart(RiaSession, p));
                }
                return result;
            }
		}
		/// <summary>
        /// Method implements the <see cref="IEntityWrapper.InvokeUpdatedMethods"/> of the base class <see cref="AbstractDomainEntityWrapper"/> for calling all implementations.      
        /// </summary>
		/// <remarks>Property name for updated reference properties are the reference navigation properties and NOT the foreign key property.</remarks>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same updated hooks as EntityUpdated with the given property name.
            if(UpdatedMethod!=null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }            
        }
		
  



        
        /// <summary>
        /// entity property DescriptionAsPlainText
        /// </summary>

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string DescriptionAsPlainText {
            get {
                // Yields null rather than an empty string when there is no instance.
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
} 



#pragma warning restore 1591, 0169, 1573, 0168, 612, 618
