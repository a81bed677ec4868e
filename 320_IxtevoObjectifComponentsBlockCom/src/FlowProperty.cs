/*
 * Presents a generic IDomainElement as a typed flow property with In, Out, Description, Type,
 * owner and relationship accessors. Named values live in IDomainElementProperty records found by
 * PropertyName; a setter creates the record on first write, otherwise writes only when the value
 * differs, then calls EntityUpdated and Touch on the instance. FlowSpecification and Block both
 * read and write the same Parent, and each getter returns a wrapper only when the parent's
 * SubtypeName matches its type. Static delegate chains for validation, update, save, delete and
 * lifecycle are shared by every FlowProperty, changed only through the Add/Remove methods, and
 * invoked by the overridden hooks with this wrapper's session.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    
    /// <summary>Entity Wrapper Class</summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.CopyAndMove, false)]
    
    public partial class FlowProperty : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one validation chain serves every FlowProperty; Validate calls each delegate
        /// in it and joins their messages.
        /// </summary>
        [NonSerialized]
        private static Func<RiaSession, FlowProperty, string> _validationMethod;  
        
        [NonSerialized]
        private static Action<RiaSession, FlowProperty, string> _updatedMethod;
        [NonSerialized]
        private static Action<RiaSession, FlowProperty> _deletedMethod;
        [NonSerialized]
        private static Action<RiaSession, FlowProperty> _savedMethod;
        [NonSerialized]
        private static Action<RiaSession, FlowProperty> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// Passed to every handler and to each related wrapper the getters build, so those wrappers
        /// share this session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainElement Instance { get; private set; }
        public override object GetInstance()
        {            return Instance;        }
        
        public override bool IsEntityTransient
        {
            get
            {                return Instance.IsEntityTransient;
            }
        }
        public override bool IsEntityPersistent
        {
            get
            {                return Instance.IsEntityPersistent;
            }
        }
        public override bool IsEntityDeleted
        {
            get
            {                return Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// Returns 0 when Instance is null instead of throwing, unlike Name, which dereferences
        /// Instance directly.
        /// </summary>
        [DomainElementInstanceProperty]
		public long Id
        {
			get
            {
				if(Instance != null )
				{
					return Instance.Id;
                }
				return 0;
            }
        }
        /// <summary>
        /// Same null rule as Id: 0 stands in for a missing instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
			get
            {
				if(Instance != null )
				{
					return Instance.Version;
                }
				return 0;
            }
        }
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
        ///  Access attribute: Rw
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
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
        ///  Access attribute: Rw
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }        
        /// <summary>
        /// Forwards straight to the instance; unlike the named-value setters, it neither calls
        /// EntityUpdated nor touches the instance.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Both arguments are checked before either is stored. Instance holds whatever
        /// EntityService.UnproxyEntity returns for the given entity, which need not be the
        /// reference that was passed in.
        /// </summary>
        public FlowProperty(RiaSession session, IDomainElement instance)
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
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Builds a new element and stamps SubtypeName with this wrapper's full type name. The
        /// getters here pick parents and clients by exactly such a string, so changing it would
        /// make similar lookups miss elements created here.
        /// </summary>
        public FlowProperty(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty";
        }
        [DomainElementProperty]
		public bool In
        {
			get
			{
          // A missing "In" record and a record with a null ValueAsBool both yield false, so the
          // getter cannot tell an unset value from false.
          bool Result = false;
          IDomainElementProperty temp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
          if(temp != null)
          {
            if(temp.ValueAsBool != null)
            {
              Result = (bool)temp.ValueAsBool;
            }
          }
          return Result;
			}
			set
			{
                // On first write a new record is created and tied to this element through its
                // DomainElement reference; handlers are notified and the instance touched even
                // when the value written is false.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "In");
                if(property == null)
                {
                  property = new IDomainElementProperty();
                  property.PropertyName="In";
                  property.DomainElement = Instance;
                  property.ValueAsBool=value;
                  EntityUpdated("In");
                  Instance.Touch();
		            }
		            else
		            {
			            // ValueAsBool is compared to a bool, so a stored null always counts as
			            // different: with null stored, setting false writes false and fires
			            // EntityUpdated although the getter already returned false.
			            if (property.ValueAsBool != value)
			            {
                        property.ValueAsBool=value;
                        // Handlers run before Touch, with the new value already stored on the
                        // record.
                        EntityUpdated("In");
                    Instance.Touch();
                    }
                }
			}
        }
        [DomainElementProperty]
		public bool Out
        {
			get
			{
          // Same lookup as In, keyed by "Out"; missing or null values read as false.
          bool Result = false;
          IDomainElementProperty temp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
          if(temp != null)
          {
            if(temp.ValueAsBool != null)
            {
              Result = (bool)temp.ValueAsBool;
            }
          }
          return Result;
			}
			set
			{
                // Same create-or-compare rule as the In setter, keyed by "Out".
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Out");
                if(property == null)
                {
                  property = new IDomainElementProperty();
                  property.PropertyName="Out";
                  property.DomainElement = Instance;
                  property.ValueAsBool=value;
                  EntityUpdated("Out");
                  Instance.Touch();
		            }
		            else
		            {
			            if (property.ValueAsBool != value)
			            {
                        property.ValueAsBool=value;
                        EntityUpdated("Out");
                    Instance.Touch();
                    }
                }
			}
        }
        /// <summary>
        /// Shares Parent with Block, so assigning either one replaces the other's owner.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification FlowSpecification
        {
          get
          {
            if(Instance == null) 
            {            
              return null;
            }
            // A new wrapper is built on every read, so two reads give equal data but different
            // wrapper objects.
            IDomainElement parent = Instance.GetParentAs<IDomainElement>(); 
            if(parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification") 
            {            
              return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification(RiaSession, parent);            }            
            return null;          }          set          {            if(Instance == null) 
            {
              return;            }
            // Assigning null clears Parent whatever its type, so setting FlowSpecification to null
            // also detaches the element from a Block parent.
            if(value == null) 
            {
              Instance.Parent = null;
            }            else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            {
              Instance.Parent = value.Instance;
            }          }        }
        /// <summary>
        /// Each delegate is called on its own because invoking a multicast Func directly returns
        /// only the last result.
        /// </summary>
        public override string Validate()
        {            if (ValidationMethod != null)
            {
                string result = string.Empty;
                foreach (Func<RiaSession, FlowProperty, string> evaluationResult in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, FlowProperty, string>>())
                {
                    // The newline goes in only once the accumulated text is non-empty. With
                    // results "A", "", "B" the text becomes "A", then "A" plus newline, then "A",
                    // two newlines, "B"; a null result is appended as empty text.
                    result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + evaluationResult(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// The setter is private, so the chain changes only through AddValidationMethod and
        /// RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, FlowProperty, string> ValidationMethod
        {
            get
            {
                return FlowProperty._validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref FlowProperty._validationMethod, value);
            }
        }
        /// <summary>
        ///  Access attribute: Rw
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement Type
        {
            // Maps the Type property onto the instance's ReferencedElement; returns null when
            // Instance is null.
            get
            {
                if(Instance == null) 
                {
                    return null;
                }
                return Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();            }            set            {                if(Instance == null) 
                {
                    return;                }
                if(value == null) 
                {
                    Instance.ReferencedElement = null;
                }                else if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
                {
                    Instance.ReferencedElement = value;
                }            }
        }
        /// <summary>
        /// Kept as RTF in the record's ValueAsRtf; DescriptionAsPlainText reads the same
        /// "Description" key.
        /// </summary>
        [DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
        {
			get
			{
            // A missing record or a null ValueAsRtf reads as an empty string.
            string Result = "";
            IDomainElementProperty temp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
            if(temp != null && temp.ValueAsRtf != null)
            {
              Result = temp.ValueAsRtf;
            }
            return Result;
			}
			set
			{
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if(property == null)
                {
                  property = new IDomainElementProperty();
                  property.PropertyName="Description";
                  property.DomainElement = Instance;
                  property.ValueAsRtf=value;
                  EntityUpdated("Description");
                  Instance.Touch();
		            }
		            else
		            {
			            // String comparison by value; setting null over existing text stores null,
			            // and the getter then returns an empty string.
			            if (property.ValueAsRtf != value)
			            {
                        property.ValueAsRtf=value;
                        EntityUpdated("Description");
                    Instance.Touch();
                    }
                }
			}
        }
        /// <summary>
        /// Same Parent as FlowSpecification, matched on the Block subtype name; the same null and
        /// equality rules apply to its setter.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block Block
        {
          get
          {
            if(Instance == null) 
            {            
              return null;
            }
            IDomainElement parent = Instance.GetParentAs<IDomainElement>(); 
            if(parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") 
            {            
              return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, parent);            }            
            return null;          }          set          {            if(Instance == null) 
            {
              return;            }
            if(value == null) 
            {
              Instance.Parent = null;
            }            else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            {
              Instance.Parent = value.Instance;
            }          }        }
        /// <summary>
        /// Reached from the named-value setters with the key that changed; does nothing while no
        /// update handler is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }        }
        
        /// <summary>
        /// Private setter: handlers are added and removed only through AddUpdatedMethod and
        /// RemoveUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, FlowProperty, string> UpdatedMethod
        {
            get
            {
                return FlowProperty._updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref FlowProperty._updatedMethod, value);
            }
        }
        /// <summary>
        /// Passes this wrapper and its session to every registered delete handler; no property name
        /// is given.
        /// </summary>
        public override void EntityDeleted()
        {            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }        }
        
        public static Action<RiaSession, FlowProperty> DeletedMethod
        {
            get
            {
                return FlowProperty._deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref FlowProperty._deletedMethod, value);
            }
        }
        /// <summary>
        /// Delegate.Combine with a null chain yields the new handler alone; adding the same handler
        /// twice makes it run twice per call.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, FlowProperty, string> validationMethod)
        {            ValidationMethod = (Func<RiaSession, FlowProperty, string>)Delegate.Combine(ValidationMethod, validationMethod);        }        
        /// <summary>
        /// Delegate.Remove drops the last matching occurrence; removing an absent handler leaves
        /// the chain as it was, and removing the only one leaves null.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, FlowProperty, string> validationMethod)
        {            ValidationMethod = (Func<RiaSession, FlowProperty, string>)Delegate.Remove(ValidationMethod, validationMethod);        }               

        public static void AddUpdatedMethod(Action<RiaSession, FlowProperty, string> updatedMethod)
        {            UpdatedMethod = (Action<RiaSession, FlowProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);        }        
        public static void RemoveUpdatedMethod(Action<RiaSession, FlowProperty, string> updatedMethod)
        {            UpdatedMethod = (Action<RiaSession, FlowProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);        }        
        /// <summary>
        /// Runs the shared save chain for this wrapper; nothing runs while SavedMethod is null.
        /// </summary>
        public override void EntitySaved()
        {            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }        }        
        
        public static Action<RiaSession, FlowProperty> SavedMethod
        {
            get
            {
                return FlowProperty._savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref FlowProperty._savedMethod, value);
            }
        }
        public static void AddSavedMethod(Action<RiaSession, FlowProperty> savedMethod)
        {            SavedMethod = (Action<RiaSession, FlowProperty>)Delegate.Combine(SavedMethod, savedMethod);        }        
        public static void RemoveSavedMethod(Action<RiaSession, FlowProperty> savedMethod)
        {            SavedMethod = (Action<RiaSession, FlowProperty>)Delegate.Remove(SavedMethod, savedMethod);        }        
        public static void AddDeletedMethod(Action<RiaSession, FlowProperty> deletedMethod)
        {            DeletedMethod = (Action<RiaSession, FlowProperty>)Delegate.Combine(DeletedMethod, deletedMethod);        }        
        public static void RemoveDeletedMethod(Action<RiaSession, FlowProperty> deletedMethod)
        {            DeletedMethod = (Action<RiaSession, FlowProperty>)Delegate.Remove(DeletedMethod, deletedMethod);        }       
        /// <summary>
        /// Same private-setter rule as the other chains: only the Add and Remove methods below
        /// change it.
        /// </summary>
        public static Action<RiaSession, FlowProperty> EntityLifecycleUpdatedMethod
        {
            get
            {
                return FlowProperty._entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref FlowProperty._entityLifecycleUpdatedMethod, value);
            }
        }
        
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowProperty> entityLifecycleUpdatedMethod)
        {            EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowProperty>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowProperty> entityLifecycleUpdatedMethod)
        {            EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowProperty>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);        }        
        /// <summary>
        /// Runs the shared lifecycle chain for this wrapper with its session; nothing runs while no
        /// handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }        }             
 /// <summary>
        /// Access attribute: Rw
        /// </summary> 
 /// <returns><c>IList&lt;Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship&gt;</c></returns>      
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship")]
        public virtual global::System.Collections.Generic.IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship> PortFlowPropertyRships
        {
            get
            {
                // A fresh list on each read: adding to or removing from it does not change the
                // model's relationships.
                global::System.Collections.Generic.IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship> result = new global::System.Collections.Generic.List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship>();
                if(Instance != null) 
                {
                    // Only clients that are IDomainDependency and carry the PortFlowPropertyRship
                    // subtype name are wrapped; with no Instance the list comes back empty.
                    foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency p in Instance.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship"))
                    {
                        result.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortFlowPropertyRship(RiaSession, p));
                    }
                }
                return result;
            }
        }
             /// <summary>
             /// Fires the same update chain as EntityUpdated without changing any value, so callers
             /// can notify handlers for a given property name.
             /// </summary>
             public override void InvokeUpdatedMethods(string propertyName) 
        {
		    if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this,propertyName);
            }
        }
		/// <summary>
		/// Returns the value for the property 'DescriptionAsPlainText'.
		/// <para>Attribute for the property: QueryAccessRestriction</para>
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public String DescriptionAsPlainText
		{
			get 
			{
				// Yields null rather than throwing when Instance is null; otherwise converts the
				// stored "Description" value to plain text.
				return Instance?.GetDomainPropertyValueAsPlainText("Description");
			}
		}
	}
}
