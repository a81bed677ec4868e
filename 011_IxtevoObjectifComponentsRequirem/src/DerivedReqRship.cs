namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Wrapper for <see cref="IDependsRelationship"/> for instances of stereotype 'DerivedReqRship'. Contains methods to add validation methods to be called when entities are validated, and methods to add methods called when entities are updated, saved and deleted.
    /// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class DerivedReqRship : AbstractDomainEntityWrapper
	{
        public const string MappedSubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship";

        /// <summary>
        /// Gets <see cref="RiaSession"/> in which <see cref="Instance"/> is instantiated.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// Holds the <see cref="IDependsRelationship"/> instance that is instance of stereotype 'DerivedReqRship'.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Returns the encapsulated Instance. <seealso cref="AbstractDomainEntityWrapper.GetInstance()"/>
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Returns whether IsEntityTransient of the underlying Instance is true. <seealso cref="AbstractDomainEntityWrapper.IsEntityTransient"/>
        /// </summary>
        
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Returns whether IsEntityPersistent of the underlying Instance is true. <seealso cref="AbstractDomainEntityWrapper.IsEntityPersistent"/>
        /// </summary>
        
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Returns whether IsEntityDeleted of the underlying Instance is true. <seealso cref="AbstractDomainEntityWrapper.IsEntityDeleted"/>
        /// </summary>
        
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        #region Attribute Id

        /// <summary>
        /// Subset of IElement::Id.
        /// </summary>
        [DomainElementInstanceProperty]
		public long Id 
		{
			get { return (Instance == null) ? 0 : Instance.Id; }
		}

        #endregion

        #region Attribute Version

        /// <summary>
        /// Subset of IElement::Version.
        /// </summary>
        [DomainElementInstanceProperty]
		public long Version
		{
			get { return (Instance == null) ? 0 : Instance.Version; }
		}

        #endregion

        /// <summary>
        /// Creates a new DerivedReqRship to encapsulate the specified instance in the specified session.
        /// </summary>
        /// <param name="session"> session in which instance is found and operations are performed. </param>
        /// <param name="instance"> instance of type IDependsRelationship. </param>
        /// <exception cref="ArgumentNullException"/>
        public DerivedReqRship(RiaSession session, IDomainDependency instance)
        {
			if(session == null)
			{
				throw new ArgumentNullException("session");
			}
			if(instance == null)
			{
				throw new ArgumentNullException("instance");
			}
            this.RiaSession = session;
            // The incoming instance may be a session proxy; the wrapper keeps the unproxied entity
            // from the given session, so equality checks in the reference setters compare against
            // that entity rather than the proxy.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Creates a new DerivedReqRship to encapsulate a new instance of type IDependsRelationship with stereotype 'DerivedReqRship'.
        /// </summary>
        /// <param name="session"> session in which instance is found and operations are performed. </param>
        /// <exception cref="ArgumentNullException"/>
        public DerivedReqRship(RiaSession session)
        {
            if(session == null)
			{
				throw new ArgumentNullException("session");
			}
            this.RiaSession = session;
            // A new dependency is created here, and it is the subtype name set on the next line,
            // not the .NET type, that marks it as this stereotype; the reference getters of other
            // wrappers filter on that exact string, so it must match this class's full name
            // character for character.
            this.Instance = new IDomainDependency();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship";
        }

        #region Reference SourceRequirement

        /// <summary>
        /// Subset of IDependsRelationship: ClientElement where type is Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement SourceRequirement
		{
            get 
            { 
                if(this.Instance == null)
                {
                    return null;
                }
                else
                {
                    IDomainElement result = this.Instance.GetClientElementAs<IDomainElement>();
                    // A client element of any other subtype yields null rather than a wrapper, so
                    // a link whose source is not a Requirement reads as having no source even
                    // though ClientElement is set.
                    return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") ? new Requirement(this.RiaSession, result) : null;
                }
            }
			set
            { 
                if(this.Instance == null)
                {
                    return;
                }
                if(value == null)
                {
                    this.Instance.ClientElement = null;
                }
                else if(this.Instance.ClientElement == null || !this.Instance.ClientElement.Equals(value.Instance))
                {
                    this.Instance.ClientElement = value.Instance;
                }
            }
		}

        #endregion

        #region Reference TargetRequirement

        /// <summary>
        /// Subset of IDependsRelationship: ServerElement where type is Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement TargetRequirement
		{
            get 
            { 
                if(this.Instance == null)
                {
                    return null;
                }
                else
                {
                    IDomainElement result = this.Instance.GetServerElementAs<IDomainElement>();
                    // Same rule as the source: a server element whose subtype is not Requirement
                    // reads as null.
                    return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") ? new Requirement(this.RiaSession, result) : null;
                }
            }
			set
            { 
                if(this.Instance == null)
                {
                    return;
                }
                if(value == null)
                {
                    this.Instance.ServerElement = null;
                }
                else if(this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.Instance))
                {
                    this.Instance.ServerElement = value.Instance;
                }
            }
		}

        #endregion

        #region Role DiagramElements

        /// <summary>
        /// Subset of IDependsRelationship: DiagramElements where IDiagramElement is of stereotype 'RequirementDerivedLink'.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")]
        public virtual IList<RequirementDerivedLink> RequirementDerivedLinks
        {
            get
            {
                IList<RequirementDerivedLink> wrappedRequirementDerivedLinks = new List<RequirementDerivedLink>();

                if (this.Instance == null)
                {
                    // With no instance an empty list is returned, never null, so callers can
                    // enumerate without a check.
                    return wrappedRequirementDerivedLinks;
                }

                // Only diagram edges whose subtype name matches exactly are wrapped; other diagram
                // elements of this dependency are skipped. The list is rebuilt on every read, so
                // adding to it does not change the model.
                IEnumerable<IAbstractDiagramEdge> requirementDerivedLinks = this.Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where((IAbstractDiagramEdge p) => { return p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink"; } );
				foreach(IAbstractDiagramEdge iAbstractDiagramEdge in requirementDerivedLinks) 
				{
                    wrappedRequirementDerivedLinks.Add(new RequirementDerivedLink(this.RiaSession, iAbstractDiagramEdge));
                }

                return wrappedRequirementDerivedLinks;
            }
        }
        #endregion        

        #region Attribute Name

        /// <summary>
        /// Subset of IElement::Name.
        /// </summary>
        [DomainElementInstanceProperty]
		public string Name
		{
			// Unlike Id, Version and Note, this accessor has no null guard and throws when
			// Instance is null.
			get { return Instance.Name; }
			set 
			{
				Instance.Name = value; 
			}
		}

        #endregion

        #region Attribute StereoType

        /// <summary>
        /// Subset of IElement::StereoType.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set 
			{
				Instance.StereoType = value; 
			}
		}

        #endregion

        #region Role AllProperties

        /// <summary>
        /// Subset of IElement::AllProperties.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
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
        #region Reference Parent

        /// <summary>
        /// Subset of IElement: Owner where type is Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement Parent
		{
            get 
            { 
                if(this.Instance == null)
                {
                    return null;
                }
                else
                {
                    IDomainElement result = this.Instance.GetParentAs<IDomainElement>();
                    // The owner is exposed only when it is a Requirement; an owner of another
                    // subtype reads as null.
                    return (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") ? new Requirement(this.RiaSession, result) : null;
                }
            }
			set
            { 
                if(this.Instance == null)
                {
                    return;
                }
                if(value == null)
                {
                    this.Instance.Parent = null;
                }
                else if(this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
		}

        #endregion

        /// <summary> 
        /// Sets the method used to validate the domain model encapsulated in the wrapper.
        /// By setting this to a C# method, a validation rule can be implemented.
        /// The method will be called whenever an instance of the stereotype DerivedReqRship is 
        /// validated, which occurs after the default validation performed on the domain model.
        /// Any number of validation methods can be registered, for example multiple testers may need to 
        /// register a method for testing at the same time. All the methods will be called in the order 
        /// they were added in.
        /// </summary>
        public static System.Func<RiaSession, DerivedReqRship, string> ValidationMethod 
        { 
            get
            {
                return _validationMethod;
            }
            private set 
            { 
                // The swap is atomic, but the += and -= in the Add and Remove methods read the old
                // value first, so two concurrent registrations can still lose one of them.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        private static System.Func<RiaSession, DerivedReqRship, string> _validationMethod;

        /// <summary>
        /// Validates the domain model by calling the methods specified by ValidationMethod.
        /// </summary>
        public override string Validate()
        {
            // With no registered validator the result is an empty string, which reads as valid.
            if(ValidationMethod != null)
            {
                string result = string.Empty;
                // Each delegate in the chain is called on its own, in the order added, so every
                // validator's message is gathered instead of only the last one's return value.
                foreach(System.Func<RiaSession, DerivedReqRship, string> validationMethod in ValidationMethod.GetInvocationList()) 
                {
                    // Call validation method
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + validationMethod(RiaSession, this);
                }
                return result;
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Adds a validation method. Additional validation methods may be added after the code base has been generated without 
        /// risk of overwriting methods, when the model is regenerated.
        /// </summary>
        /// <param name="validationMethod"> validation method to be added. </param>
		public static void AddValidationMethod(System.Func<RiaSession, DerivedReqRship, string> validationMethod)
        {
            DerivedReqRship.ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes the added validation method.
        /// </summary>
        /// <param name="validationMethod"> validation method to be removed. </param>
		public static void RemoveValidationMethod(System.Func<RiaSession, DerivedReqRship, string> validationMethod)
        {
            // Removing a delegate that was never added leaves the chain unchanged; if the same
            // delegate was added twice, one removal drops only its last occurrence.
            DerivedReqRship.ValidationMethod -= validationMethod;
        }

        #region Attribute Note

        /// <summary>
        /// Subset of IDependsRelationship::Note.
        /// </summary>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note 
		{
			// The Note is kept as RTF per the attribute; NoteAsPlainText gives the text without
			// formatting.
			get { return (Instance == null) ? null : Instance.Note; }
			set 
			{ 
				// Writes are ignored when no instance is wrapped.
				if(Instance != null)
                {
					Instance.Note = value;
				}
			}
		}

        #endregion

        /// <summary> 
        /// Sets the method called when the domain model encapsulated in the wrapper is updated.
        /// By setting this to a C# method, reactions may be triggered.
        /// Any number of update methods can be registered, for example multiple testers may need to 
        /// register a method for testing at the same time. All the methods will be called in the order 
        /// they were added in.
        /// </summary>
        public static System.Action<RiaSession, DerivedReqRship, string> UpdatedMethod 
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
        
        private static System.Action<RiaSession, DerivedReqRship, string> _updatedMethod;

        /// <summary>
        /// Calls the methods specified by UpdatedMethod, when this method is called by RIA Services
        /// upon model updates.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // The chain is invoked as one multicast call, so if a handler throws, the handlers
            // after it are not run.
            if(UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Adds an updated method. Additional updated methods may be added after the code base has been generated without 
        /// risk of overwriting methods, when the model is regenerated.
        /// </summary>
        /// <param name="updatedMethod"> update method to be added. </param>
		public static void AddUpdatedMethod(System.Action<RiaSession, DerivedReqRship, string> updatedMethod)
        {
            DerivedReqRship.UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes the added updated method.
        /// </summary>
        /// <param name="updatedMethod"> update method to be removed. </param>
		public static void RemoveUpdatedMethod(System.Action<RiaSession, DerivedReqRship, string> updatedMethod)
        {
            DerivedReqRship.UpdatedMethod -= updatedMethod;
        }

        /// <summary> 
        /// Sets the method called when the domain model encapsulated in the wrapper is deleted.
        /// By setting this to a C# method, reactions may be triggered.
        /// Any number of delete methods can be registered, for example multiple testers may need to 
        /// register a method for testing at the same time. All the methods will be called in the order 
        /// they were added in.
        /// </summary>
        public static System.Action<RiaSession, DerivedReqRship> DeletedMethod 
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
        private static System.Action<RiaSession, DerivedReqRship> _deletedMethod;
        
        /// <summary>
        /// Calls the methods specified by the DeletedMethod, when this method is called by RIA Services
        /// upon model update.
        /// </summary>
        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }
        
        /// <summary> 
        /// Sets the method called when the wrapped domain model encapsulated in the wrapper is saved through commit in the Client.
        /// By setting this to a C# method, reactions may be triggered.
        /// Any number of saved methods can be registered, for example multiple testers may need to 
        /// register a method for testing at the same time. All the methods will be called in the order 
        /// they were added in.
        /// </summary>
        public static System.Action<RiaSession, DerivedReqRship> SavedMethod 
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
        private static System.Action<RiaSession, DerivedReqRship> _savedMethod;
        
        /// <summary>
        /// Calls the methods specified by SavedMethod, when this method is called by RIA Services
        /// when the commit in the Client has been executed.
        /// </summary>
        public override void EntitySaved()
        {
            if(SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }
        
        /// <summary>
        /// Adds a saved method. Additional saved methods may be added after the code base has been generated without 
        /// risk of overwriting methods, when the model is regenerated.
        /// </summary>
        /// <param name="savedMethod"> save method to be added. </param>
		public static void AddSavedMethod(System.Action<RiaSession, DerivedReqRship> savedMethod)
        {
            DerivedReqRship.SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes the added saved method.
        /// </summary>
        /// <param name="savedMethod"> save method to be removed. </param>
		public static void RemoveSavedMethod(System.Action<RiaSession, DerivedReqRship> savedMethod)
        {
            DerivedReqRship.SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Adds a deleted method. Additional deleted methods may be added after the code base has been generated without 
        /// risk of overwriting methods, when the model is regenerated.
        /// </summary>
        /// <param name="deletedMethod"> delete method to be added. </param>
		public static void AddDeletedMethod(System.Action<RiaSession, DerivedReqRship> deletedMethod)
        {
            DerivedReqRship.DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes the added deleted method.
        /// </summary>
        /// <param name="deletedMethod"> delete method to be removed. </param>
		public static void RemoveDeletedMethod(System.Action<RiaSession, DerivedReqRship> deletedMethod)
        {
            DerivedReqRship.DeletedMethod -= deletedMethod;
        }

        #region Attribute ReqIfIdentifier

        /// <summary>
        /// Getter and setter of property ReqIfIdentifier.
        /// </summary>
        [DomainElementProperty]
        public string ReqIfIdentifier
        {
            get
            {
                string result = "";
                
                // The identifier is stored as a named dependency property, not a field; a missing
                // property or a null value both read as an empty string, so callers cannot tell
                // unset from empty.
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault((IDomainDependencyProperty p) => { return p.PropertyName == "ReqIfIdentifier"; });
                if(property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // Lookup is by exact property name, so the string here must match the one used in
                // the getter and when creating the property.
                IDomainDependencyProperty domainProperty = this.Instance.DomainDependencyProperties.FirstOrDefault((IDomainDependencyProperty p) => { return p.PropertyName == "ReqIfIdentifier"; });
                
                if(domainProperty == null)
                {
                    // The property is created on first write and linked to this dependency through
                    // DomainDependency, which attaches it to the entity's property collection.
                    domainProperty = new IDomainDependencyProperty();
                    domainProperty.PropertyName = "ReqIfIdentifier";
                    domainProperty.DomainDependency = this.Instance;
                    domainProperty.ValueAsString = value;
                    // Update hooks run before Touch, so handlers see the new value while the
                    // entity has not yet been marked changed.
                    this.EntityUpdated("ReqIfIdentifier");
                    this.Instance.Touch();
                }
                else if(domainProperty.ValueAsString != value)
                {
                    domainProperty.ValueAsString = value;
                    this.EntityUpdated("ReqIfIdentifier");
                    this.Instance.Touch();
                }
            }
        }

        #endregion

        #region Attribute ReqIfAlternativeID

        /// <summary>
        /// Getter and setter of property ReqIfAlternativeID.
        /// </summary>
        [DomainElementProperty]
        public string ReqIfAlternativeID
        {
            get
            {
                string result = "";
                
                // Same storage rule as ReqIfIdentifier: absent or null reads as an empty string.
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault((IDomainDependencyProperty p) => { return p.PropertyName == "ReqIfAlternativeID"; });
                if(property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }
                return result;
            }
            set
            {
                // The name must match the getter's lookup string exactly.
                IDomainDependencyProperty domainProperty = this.Instance.DomainDependencyProperties.FirstOrDefault((IDomainDependencyProperty p) => { return p.PropertyName == "ReqIfAlternativeID"; });
                
                if(domainProperty == null)
                {
                    domainProperty = new IDomainDependencyProperty();
                    domainProperty.PropertyName = "ReqIfAlternativeID";
                    domainProperty.DomainDependency = this.Instance;
                    domainProperty.ValueAsString = value;
                    this.EntityUpdated("ReqIfAlternativeID");
                    this.Instance.Touch();
                }
                else if(domainProperty.ValueAsString != value)
                {
                    domainProperty.ValueAsString = value;
                    this.EntityUpdated("ReqIfAlternativeID");
                    this.Instance.Touch();
                }
            }
        }

        #endregion

        /// <summary> 
        /// Sets the method called when the domain model encapsulated in the wrapper has been updated.
        /// By setting this to a C# method, reactions may be triggered.
        /// Any number of entity lifecycle updated methods can be registered, for example multiple testers may need to 
        /// register a method for testing at the same time. All the methods will be called in the order 
        /// they were added in.
        /// </summary>

        public static System.Action<RiaSession, DerivedReqRship> EntityLifecycleUpdatedMethod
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
        private static System.Action<RiaSession, DerivedReqRship> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Adds an entity lifecycle updated method. Additional entity lifecycle updated methods may be added after the code base has been generated without 
        /// risk of overwriting methods, when the model is regenerated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"> entity lifecycle update method to be added. </param>
        public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, DerivedReqRship> entityLifecycleUpdatedMethod)
        {
            DerivedReqRship.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes the added entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"> entity lifecycle update method to be removed. </param>
        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, DerivedReqRship> entityLifecycleUpdatedMethod)
        {
            DerivedReqRship.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Calls the methods specified by EntityLifecycleUpdatedMethod, when this method is called by RIA Services
        /// upon entity lifecycle update.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }        

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Behaves the same as EntityUpdated: every registered update handler is called with
            // the property name.
            if(UpdatedMethod != null)
            {
                UpdatedMethod.Invoke(this.RiaSession, this, propertyName);
            }
        }

        #region Attribute NoteAsPlainText

        /// <summary>
        /// Subset of IDependsRelationship::NoteAsPlainText.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string NoteAsPlainText 
		{
			// Read-only and barred from queries by the access restriction; returns null when no
			// instance is wrapped.
			get { return (Instance == null) ? null : Instance.NoteAsPlainText; }
		}

        #endregion
    }
}
