/*
 * Wraps a domain dependency entity so that it can be handled as a context-actor relationship. The
 * constructors either unproxy an existing dependency through EntityService or create a new one
 * stamped with this wrapper's subtype name, and every member then reads or writes through
 * Instance. Actor and PlannedSystem map onto the dependency's client and server elements.
 * ContextActorLinks filters the diagram elements by subtype name, and Caption and Description are
 * stored as named rows in DomainDependencyProperties. The validate, updated, deleted, saved and
 * lifecycle hooks are static delegate chains shared by every wrapper of this type, and each
 * handler receives the session and the wrapper as arguments.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

    /// <summary>
    /// Binds this wrapper type to the IDomainDependency entity interface, which is the type that
    /// Instance holds.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
    public  class ContextActorRelationship :  AbstractDomainEntityWrapper
    {           
        #region public members

        /// <summary>
        /// Backing fields for the static hook properties below. Being static, each chain is shared
        /// across all sessions and all ContextActorRelationship objects, and it changes only
        /// through the Add and Remove methods.
        /// </summary>
        private static Func<RiaSession, ContextActorRelationship, string> _validationMethod;
        private static Action<RiaSession, ContextActorRelationship, string> _updatedMethod;
        private static Action<RiaSession, ContextActorRelationship> _deletedMethod;
        private static Action<RiaSession, ContextActorRelationship> _savedMethod;
        private static Action<RiaSession, ContextActorRelationship> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Assigned once in a constructor and never null afterwards. It is passed as the first
        /// argument to every hook and is handed to each ContextActorLink and PlannedSystem wrapper
        /// this class builds.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Both constructors assign this. Id, Version, ContextActorLinks, Actor, PlannedSystem and
        /// DescriptionAsPlainText still guard against null, while Name, StereoType, Caption and
        /// Description dereference it directly.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        public override object GetInstance()  { return Instance; }

        /// <summary>
        /// The transient, persistent and deleted flags come straight from the wrapped entity, so
        /// the wrapper keeps no lifecycle state of its own.
        /// </summary>
        public override bool IsEntityTransient  { get { return Instance.IsEntityTransient; } }

        public override bool IsEntityPersistent { get  { return Instance.IsEntityPersistent; }}

        public override bool IsEntityDeleted   { get  { return Instance.IsEntityDeleted; }  }
    
        #region Id and Version 
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // With no wrapped entity, Id and Version report 0 instead of throwing.
                if (Instance == null)
                  return 0;
                return Instance.Id;              
            }
            
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance == null)
                  return 0;
                return Instance.Version;              
            }
            
        }

        /// <summary>
        /// Runs every registered validator in turn rather than invoking the chain once, because
        /// invoking a multicast Func returns only the last handler's result.
        /// </summary>
        public override string Validate()
        {
            //global rules
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // iterate through all validations
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContextActorRelationship, string>>())
                {
                    // The results are joined with newlines, and a separator is added only after a
                    // non-empty text. For example, validators returning "A" and "B" give "A", a
                    // newline, then "B". Validators returning "" and "B" give just "B". Validators
                    // returning "A" and "" give "A" followed by a newline.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(RiaSession, this);
                }

                return result;
            }

            // With no validators registered, the entity counts as valid and the result is an empty
            // string.
            return string.Empty; ;
        }
        
        /// <summary>
        /// This validation methods will only be executed if all attributes are valid and the entity has local changes
        /// </summary>
        public static Func<RiaSession, ContextActorRelationship, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod. The new delegate reference is stored with
            // Interlocked.Exchange.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        #endregion
        #endregion

        #region DomainDependency properties

        
                
        /// <summary>
        /// Name passes straight through to the entity. Unlike Caption and Description, it raises no
        /// EntityUpdated.
        /// </summary>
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
        /// The Subsets attribute marks this as a view of the StereoType member on IElement. Reads
        /// and writes go directly to Instance.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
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
        
      
        
		/// <summary>
		/// The collection is read-only, so items are added and removed through the two helper
		/// methods below, which delegate to the entity.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get 
            { 
				
                return Instance.AllProperties;
                
            }
			
        }
		
       ///This function allows easily adding items to AllProperties
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

       ///This function allows easily removing items from AllProperties
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		
                
        #endregion
                
        #region Constructor (for server)
        /// <summary>
        /// The server-side constructor rejects a null session or instance. It then stores the
        /// entity unproxied through EntityService, so Instance refers to the entity returned by
        /// that call rather than to the argument.
        /// </summary>
        public ContextActorRelationship(RiaSession session, IDomainDependency instance)
        {            
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
        #endregion

        #region Constructor (for client)                                                     
        /// <summary>
        /// The client-side constructor creates a fresh dependency. Its SubtypeName is set to this
        /// class's full name, which is the kind of string the subtype comparisons in
        /// ContextActorLinks and PlannedSystem use to tell wrapper kinds apart.
        /// </summary>
        public ContextActorRelationship(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            RiaSession = session;
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship";
        }     
        #endregion

        #region DiagramElement Relations
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink")]
        public virtual IList<ContextActorLink> ContextActorLinks
        {
                        
            get
            {
                // A new list and new wrapper objects are built on every read. Adding to or
                // removing from the returned list therefore does not change the entity's diagram
                // elements.
                IList<ContextActorLink> result = new List<ContextActorLink>();
                
                if (Instance == null)
                {
                    return result;
                }
                
				// Only IAbstractDiagramEdge elements whose SubtypeName names ContextActorLink are
				// kept. For example, with three diagram edges of which one carries that subtype,
				// the result holds one wrapper.
				foreach(IAbstractDiagramEdge p in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
                {
					result.Add(new ContextActorLink(RiaSession, p));
                }

                return result;
            }
            
        }

        #region IDependsRelationship Actor

        /// <summary>
            /// Gets the Actor of the IDependsRelationship that this wrapper is subsetted on
            /// </summary>
            /// <value>The actor.</value>
            [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement")]
            public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IActor Actor
            {

                get
                {

                    if (Instance == null)
                    {
                        return null;
                    }
                    // The conversion of the client element to IActor is left to the
                    // GetClientElementAs extension.
                    return Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IActor>();

                }

                set
                {
                    if (Instance == null)
                    {
                        return;
                    }

                    // Assigning null clears the client element.
                    if (value == null)
                    {
                        Instance.ClientElement = null;
                        return;
                    }

                    // A non-null actor is written only when it differs by Equals from the current
                    // client element, so setting the same actor again leaves the entity untouched.
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
                    {
                        Instance.ClientElement = value;
                    }
                }
            }
            
        #endregion 

        #region IDomainDependency Caption

        

            /// <summary>
            /// Gets the Caption of the IDomainDependency that this wrapper is subsetted on
            /// </summary>
            /// <value>The string</value>
            [DomainElementProperty]
            public string Caption
            {

                get
                {
                    // Caption has no field of its own on the entity. It is stored as a property
                    // row named "Caption", and a missing row or a null ValueAsString both read as
                    // an empty string.
                    string result = "";
                    
                    // If several rows share the name, FirstOrDefault picks the first one in the
                    // collection's order.
                    var userProp = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Caption");
        
                    if (userProp != null && userProp.ValueAsString !=null)
                    {
                      result = userProp.ValueAsString;
                    }                    
                    return result;
                }

                set
                {
                
                   var userProp = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Caption");
                                       
                   // When no row exists, a new one is created, linked back through
                   // DomainDependency and always reported as a change, even for a null or empty
                   // value. An existing row is rewritten and reported only when the text differs,
                   // so setting the same caption twice fires the updated hooks once.
                   if (userProp  == null)
                   {
                       userProp = new IDomainDependencyProperty();
                       userProp.PropertyName = "Caption";
                       userProp.DomainDependency = Instance;
                       userProp.ValueAsString = value;
                       // EntityUpdated runs the static UpdatedMethod chain with "Caption" before
                       // Instance.Touch is called. Handlers therefore already see the new value at
                       // that point.
                       EntityUpdated("Caption");
                       Instance.Touch();
                       
                   }
                   else if (userProp.ValueAsString != value)
                   {
                       userProp.ValueAsString = value;
                       EntityUpdated("Caption");
                       Instance.Touch();
                   }
                }
            }

            #endregion 
        #region IDomainDependency Description

        

            /// <summary>
            /// Gets the Description of the IDomainDependency that this wrapper is subsetted on
            /// </summary>
            /// <value>The string</value>
            [DomainElementProperty]
            [LargeTextFormat("RTF")]
            public string Description
            {

                get
                {
                    // Description follows the Caption pattern, except that it uses ValueAsRtf
                    // under the row name "Description", matching the RTF LargeTextFormat
                    // attribute.
                    string result = "";
                    
                    var userProp = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
        
                    if (userProp != null && userProp.ValueAsRtf !=null)
                    {
                      result = userProp.ValueAsRtf;
                    }                    
                    return result;
                }

                set
                {
                
                   var userProp = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                                       
                   // The rule is the same as for Caption: a missing row is created and reported
                   // unconditionally, while an existing row fires EntityUpdated and Touch only
                   // when its RTF text changes.
                   if (userProp  == null)
                   {
                       userProp = new IDomainDependencyProperty();
                       userProp.PropertyName = "Description";
                       userProp.DomainDependency = Instance;
                       userProp.ValueAsRtf = value;
                       EntityUpdated("Description");
                       Instance.Touch();
                       
                   }
                   else if (userProp.ValueAsRtf != value)
                   {
                       userProp.ValueAsRtf = value;
                       EntityUpdated("Description");
                       Instance.Touch();
                   }
                }
            }

            #endregion 
        #region IDependsRelationship PlannedSystem

        /// <summary>
            /// Gets the PlannedSystem of the IDependsRelationship that this wrapper is subsetted on
            /// </summary>
            /// <value>The plannedSystem.</value>
            [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
            public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper PlannedSystem
            {

                get
                {

                    if (Instance == null)
                    {
                        return null;
                    }                      
                    // The null-conditional check means a missing server element yields null. A
                    // server element of any other subtype also yields null, so only elements
                    // stamped as PlannedSystem are wrapped.
                    var elm = Instance.GetServerElementAs<IDomainElement>();
                    if (elm?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")
                    {
                        // The wrapper is looked up through EntityService by subtype name, which
                        // gives a generic IDomainEntityWrapper rather than a typed PlannedSystem.
                        return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem", elm);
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
                        return;
                    }
                    
                    // The comparison is made against the wrapped entity behind value. A wrapper
                    // whose instance is not an IDomainElement makes the cast yield null, so
                    // ServerElement then ends up null.
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                    {
                        Instance.ServerElement = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement;
                    }
                }
            }

            #endregion 
	     
        #endregion

        #region DomainDependency methods
        /// <summary>
        /// Invokes the whole UpdatedMethod chain, running each handler in the order it was added,
        /// and passes along the changed property's name.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
               
        /// <summary>
        /// This methods will be executed when the entity is updated
        /// </summary>
        public static Action<RiaSession, ContextActorRelationship, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Runs every registered deleted handler with this wrapper's session and instance, and does
        /// nothing when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);                                
            }
        }

        /// <summary>
        /// This methods will be executed when the entity is deleted
        /// </summary>
        public static Action<RiaSession, ContextActorRelationship> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
                
        /// <summary>
        /// The add methods combine delegates with plus-equals, so registering the same handler
        /// twice makes it run twice. The remove methods drop the last matching occurrence and leave
        /// the chain unchanged if the handler is absent.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ContextActorRelationship, string> validationMethod)
        {
           ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, ContextActorRelationship, string> validationMethod)
        {
           ValidationMethod -= validationMethod;
        }
        

        public static void AddUpdatedMethod(Action<RiaSession, ContextActorRelationship, string> updatedMethod)
        {
           UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ContextActorRelationship, string> updatedMethod)
        {
           UpdatedMethod -= updatedMethod;
        }   
        #endregion    

        /// <summary>
        /// Runs every registered saved handler in registration order, and does nothing when none
        /// are registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);                                
            }
        }

        /// <summary>
        /// This methods will be executed when the entity is Saved
        /// </summary>
        public static Action<RiaSession, ContextActorRelationship> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        
        public static void AddSavedMethod(Action<RiaSession, ContextActorRelationship> savedMethod)
        {
           SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, ContextActorRelationship> savedMethod)
        {
           SavedMethod -= savedMethod;
        }
               
        public static void AddDeletedMethod(Action<RiaSession, ContextActorRelationship> deletedMethod)
        {
           DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ContextActorRelationship> deletedMethod)
        {
           DeletedMethod -= deletedMethod;
        }
        
        /// <summary>
        /// This method will be executed on entity state changed.
        /// This methods will be executed when the entity lifecycle stage changes, for example:when an entity moves from one state to another (for example when deleted and an the undo action will be available), or changed to persisten from transient.
        /// </summary>
        public static Action<RiaSession, ContextActorRelationship> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds new EntityLifecycleChanged method
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">new EntityLifecycleChanged method</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContextActorRelationship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        ///  Removes existing EntityLifecycleChanged method (but doesn't throws an error if EntityLifecycleChanged method doesnt exists)
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">existing EntityLifecycleChanged method</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContextActorRelationship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Runs the lifecycle chain with the session and this wrapper, and does nothing when no
        /// handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The chain is copied into a local first, so the null check and the call see the same
            // delegate even if another thread swaps the static field in between.
            var updateMethod = UpdatedMethod;
            updateMethod?.Invoke(RiaSession, this, propertyName);
        }
        #region QueryAccessRestriction
        
        /// <summary>
        /// The query access restriction attribute is set to NoAccess for this member. This is a
        /// plain-text view of Description.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public string DescriptionAsPlainText
        { 
            get
            {
              // Returns null rather than throwing when Instance is null. The conversion of the
              // stored "Description" value is left to GetDomainPropertyValueAsPlainText.
              return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
            
        }
        
        #endregion

      }
}
