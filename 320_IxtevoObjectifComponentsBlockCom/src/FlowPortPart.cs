//BeginForbidden file from being modified manually
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// EntityWrapper class for subtype <c>FlowPortPart</c>.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    public partial
    class FlowPortPart
      : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These delegates are static, so registered callbacks apply to every FlowPortPart in every
        /// session. Handlers tell instances apart through the session and wrapper they receive.
        /// </summary>
        private static Func<RiaSession, FlowPortPart, string> _validationMethod;
        private static Action<RiaSession, FlowPortPart, string> _updatedMethod;
        private static Action<RiaSession, FlowPortPart> _deletedMethod;
        private static Action<RiaSession, FlowPortPart> _savedMethod;
        private static Action<RiaSession, FlowPortPart> _entityLifecycleUpdatedMethod;

        #region Public Properties

        /// <summary>
        /// RiA session this entity wrapper instance belongs to.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Domain element instance wrapped by this instance.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <inheritdoc />
        public override object GetInstance()
        {
            return Instance;
        }

        #endregion

        #region IPersistentObject Properties and Methods

        /// <summary>
        /// Describes whether the wrapper entity is newly created (never saved to the database).
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Describes whether the entity was saved or exists as saved in the database for persistent entities.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Describes whether the entity has been deleted and is exclusively available in the context.
        /// IsDeleted == true means the entity has to be deleted in
        /// the database by committing the context.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        #endregion

        #region Instance Properties

        /// <inheritdoc/>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            // Id and Version read as zero when there is no instance, whereas Name and Description
            // access Instance directly.
            get { return Instance != null ? Instance.Id : default(Int64); }
        }

        /// <inheritdoc/>
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get { return Instance != null ? Instance.Version : default(Int64); }
        }

        #endregion

        #region DomainEntityWrapper members

        /// <inheritdoc/>
        public override string Validate()
        {
            // With no validator registered the result is an empty string. Callers that treat an
            // empty string as "valid" get that result both when no validator is registered and
            // when every validator returns empty.
            if (ValidationMethod != null)
            {
                var strValidations = new StringBuilder();
                // Each validator in the multicast delegate is called on its own, so every result
                // is kept; invoking the delegate directly would return only the last validator's
                // string. Validators run in the order they were added.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, FlowPortPart, string>>())
                {
                    // The newline argument is empty until the builder holds text, so it lands
                    // between the results. With results "A", "B" and "C" the output is "A" + NewLine
                    // + "B" + NewLine + "C".
                    strValidations.AppendFormat("{0}{1}",
                        string.IsNullOrEmpty(strValidations.ToString()) ? "" : Environment.NewLine, method(RiaSession, this));
                }
                return strValidations.ToString();
            }
            return string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets the Name
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        [DomainElementInstanceProperty]
        public String Name
        {
            get { return this.Instance.Name; }
            set
            {
                this.Instance.Name = value;
            }
        }
        /// <summary>
        /// Gets or Sets the StereoType
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set
            {
                this.Instance.StereoType = value;
            }
        }
        /// <summary>
        /// Gets All Properties
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }
        /// <summary>
        /// Adds the passed item to the AllProperties collection.
        /// </summary>
        /// <param name="item">The item to be added to the collection.</param>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes the passed item from the AllProperties collection.
        /// </summary>
        /// <param name="item">The item to be removed from the collection.</param>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Wraps the instance for subsequent working on it.
        /// The instance has to be subtype of or exactly <see cref="IDomainElement" />
        /// Only instances which are proxied may be passed.
        /// </summary>
        /// <param name="session">RiA session the instance belongs to.</param>
        /// <param name="instance">domain element instance to wrap.</param>
        /// <exception cref="ArgumentNullException">Is thrown if at least one of the passed arguments is null.</exception>
        public FlowPortPart(RiaSession session
            , IDomainElement instance
        )
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            // The stored instance is the result of unproxying, not the argument itself, so code
            // that compares Instance against the passed object by reference may not find a match.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Creates a new instance of type FlowPortPart.
        /// </summary>
        /// <param name="session">RiA session the new instance belongs to.</param>
        /// <exception cref="ArgumentNullException">Is thrown if at least one of the passed arguments is null.</exception>
        public FlowPortPart(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

                RiaSession = session;
            // This constructor builds a fresh element and does not unproxy it. The wrapper is then
            // marked by setting its subtype name to the full name of this class. The typed
            // association getters compare SubtypeName against that same literal, so a new element
            // is only found as a FlowPortPart if this string matches exactly.
            Instance = new IDomainElement();
            // This string must match the literal other wrappers filter on when they look for
            // FlowPortPart elements. Renaming the class without changing the string breaks those
            // lookups silently: the getters simply return null or an empty list.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart";

        }
        #endregion

        #region Domain Object Model Properties

        /// <summary>
        /// Gets FlowPortPartNodes
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the selected collection of the subset (the '&lt;base role&gt;' of the 'DiagramElements' association, if any) contains an object which can not be a parent of this association - at present '<c>Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode</c>'</exception>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode")]
        public virtual IList<FlowPortPartNode> FlowPortPartNodes
        {
            get
            {
                IList<FlowPortPartNode> lstReturn = new List<FlowPortPartNode>();
        if (Instance == null)
                    return lstReturn;
                // Only diagram nodes whose subtype name equals the FlowPortPartNode literal are
                // wrapped; other diagram elements are skipped. A new list and new wrapper objects
                // are built on each call, so adding to the returned list does not change the
                // model. Callers get distinct wrapper instances each time.
                foreach (var item in Instance.DiagramElements
                    .OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode"))
                    lstReturn.Add(new FlowPortPartNode(RiaSession, item));

                return lstReturn;
            }
        }
        /// <summary>
        /// Gets or Sets the FlowPort
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the base role of the association does not equal the passed argument.</exception>
        [Subsets(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
        public virtual FlowPort FlowPort
        {
            get
            {
        if (Instance == null)
                    return null;
                var instance = Instance.GetReferencedElementAs<IDomainElement>();
                // A referenced element of any other subtype is reported as null, the same as no
                // reference at all. The getter therefore cannot tell "not set" from "set to
                // something else".
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
                    return new FlowPort(RiaSession, instance);

                return null;
            }
            set
            {
        if (Instance == null)
                    return;
                // Assigning null always clears ReferencedElement, whatever subtype it pointed to.
                // That includes elements that the getter would never have returned.
                if (value == null)
                {
                    this.Instance.ReferencedElement = null;
                }
                else if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value.Instance))
                {
                    this.Instance.ReferencedElement = value.Instance;
                }
            }
        }
        /// <summary>
        /// Gets or Sets the BlockAggregation
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the base role of the association does not equal the passed argument.</exception>
        [Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
        public virtual BlockAggregation BlockAggregation
        {
            get
            {
        if (Instance == null)
                    return null;
                // The parent is read as a dependency and kept only if it is a BlockAggregation.
                // This uses the same Parent slot as ReferenceProperty, which reads it as a domain
                // element instead.
                var instance = Instance.GetParentAs<IDomainDependency>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
                    return new BlockAggregation(RiaSession, instance);

                return null;
            }
            set
            {
        if (Instance == null)
                    return;
                // Parent is shared with ReferenceProperty, so setting either one replaces the
                // other. Assigning null here also clears a ReferenceProperty owner.
                if (value == null)
                {
                    this.Instance.Parent = null;
                }
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }
        /// <summary>
        /// Gets OutgoingConnectorRelationships
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the selected collection of the subset (the '&lt;base role&gt;' of the 'Servers' association, if any) contains an object which can not be a parent of this association - at present '<c>Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship</c>'</exception>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual IList<ConnectorRelationship> OutgoingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationship> lstReturn = new List<ConnectorRelationship>();
        if (Instance == null)
                    return lstReturn;
                // Servers are exposed as outgoing and Clients as incoming. Only dependencies with
                // the ConnectorRelationship subtype name are included, and each call returns a
                // newly built list.
                foreach (var item in Instance.Servers
                    .OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                    lstReturn.Add(new ConnectorRelationship(RiaSession, item));

                return lstReturn;
            }
        }
        /// <summary>
        /// Gets IncomingConnectorRelationships
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the selected collection of the subset (the '&lt;base role&gt;' of the 'Clients' association, if any) contains an object which can not be a parent of this association - at present '<c>Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship</c>'</exception>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual IList<ConnectorRelationship> IncomingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationship> lstReturn = new List<ConnectorRelationship>();
        if (Instance == null)
                    return lstReturn;
                foreach (var item in Instance.Clients
                    .OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                    lstReturn.Add(new ConnectorRelationship(RiaSession, item));

                return lstReturn;
            }
        }
        /// <summary>
        /// Gets ChildConnectorRelationships
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the selected collection of the subset (the '&lt;base role&gt;' of the 'Dependencies' association, if any) contains an object which can not be a parent of this association - at present '<c>Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship</c>'</exception>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual IList<ConnectorRelationship> ChildConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationship> lstReturn = new List<ConnectorRelationship>();
        if (Instance == null)
                    return lstReturn;
                // This reads Dependencies rather than Servers or Clients, with the same subtype
                // filter. A relationship may therefore appear in this list and in one of the
                // directional lists as well.
                foreach (var item in Instance.Dependencies
                    .OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                    lstReturn.Add(new ConnectorRelationship(RiaSession, item));

                return lstReturn;
            }
        }
        /// <summary>
        /// Gets or Sets the Description
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                var propertyValue = "";
                // The description is stored as a named entry in DomainElementProperties, not as a
                // field. Only the first entry named "Description" is used if more than one exists.
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (domainElementProperty != null && domainElementProperty.ValueAsRtf != null)
                {
                    propertyValue = domainElementProperty.ValueAsRtf;
                }
                // A missing entry and a null RTF value both read as an empty string, never null.
                return propertyValue;
            }
            set
            {
                var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // The first write creates the property entry, links it to the instance, and raises
                // the update callbacks. This happens even when the value written is null or empty.
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "Description";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsRtf = value;
                    // Update callbacks run before Touch, so handlers see the new value before the
                    // element is touched.
                    this.EntityUpdated("Description");
                    this.Instance.Touch();

                }
                else if (domainElementProperty.ValueAsRtf != value)
                {
                    domainElementProperty.ValueAsRtf = value;
                    this.EntityUpdated("Description");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets or Sets the ReferenceProperty
        /// </summary>
        /// <exception cref="RiaSessionException">Is thrown if a property is made persistent and the session is not in edit mode.</exception>
        /// <exception cref="Ixtevo.RiaFramework.ModelIntegration.ModelInterpretationException">Is thrown if the attribute or any referenced entity could never be found.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the base role of the association does not equal the passed argument.</exception>
        [Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
        public virtual ReferenceProperty ReferenceProperty
        {
            get
            {
        if (Instance == null)
                    return null;
                // The parent is read as a domain element and kept only if it is a
                // ReferenceProperty. If the parent is a BlockAggregation, this getter returns
                // null.
                var instance = Instance.GetParentAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
                    return new ReferenceProperty(RiaSession, instance);

                return null;
            }
            set
            {
        if (Instance == null)
                    return;
                if (value == null)
                {
                    // Clearing the owner here also detaches a BlockAggregation parent, because
                    // both properties write the same Parent.
                    this.Instance.Parent = null;
                }
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }
        #endregion

        #region EntityWrapper validation members

        /// <summary>
        /// Validation method to be executed within the Validate() method.
        /// </summary>
        public static Func<RiaSession, FlowPortPart, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the write atomic, but it does not make Add/Remove atomic.
            // Each of those reads the current delegate, combines it, then writes it back, so two
            // concurrent registrations can lose one of them.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        #endregion
        #region EntityUpdated method

        /// <inheritdoc/>
        public override void EntityUpdated(string propertyName)
        {
            // The delegate is invoked as one multicast call. If a handler throws, the handlers
            // after it do not run and the exception reaches the code that set the property. This
            // is true of every hook here.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Method being called after property has been updated.
        /// </summary>
        public static Action<RiaSession, FlowPortPart, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        #endregion
        #region EntityDeleted method

        /// <inheritdoc/>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        /// <summary>
        /// Method being called after entity has been deleted with the domain context.
        /// </summary>
        public static Action<RiaSession, FlowPortPart> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        #endregion
        #region Add/Remove methods

        /// <summary>
        /// Adds a validation method being executed within the Validate() method.
        /// </summary>
        /// <param name="validationMethod">Validation method to be added.</param>
        public static void AddValidationMethod(Func<RiaSession, FlowPortPart, string> validationMethod)
        {
            // Delegate combining appends to the list. Adding the same method twice makes it run
            // twice, and each validation result then appears twice.
            ValidationMethod = ValidationMethod + validationMethod;
        }

        /// <summary>
        /// Removes a validation method being executed within the Validate() method.
        /// </summary>
        /// <param name="validationMethod">Validation method to be removed.</param>
        public static void RemoveValidationMethod(Func<RiaSession, FlowPortPart, string> validationMethod)
        {
            // Removing a method takes out only its last occurrence. Removing one that was never
            // added leaves the list unchanged. Removing the last method sets the delegate to null,
            // which Validate treats as "no validators".
            ValidationMethod = ValidationMethod - validationMethod;
        }

        /// <summary>
        /// Adds a method being called after property has been updated.
        /// </summary>
        /// <param name="updatedMethod">Method to be added.</param>
        public static void AddUpdatedMethod(Action<RiaSession, FlowPortPart, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod + updatedMethod;
        }

        /// <summary>
        /// Removes a method being called after property has been updated.
        /// </summary>
        /// <param name="updatedMethod">Method to be removed.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, FlowPortPart, string> updatedMethod)
        {
            UpdatedMethod = UpdatedMethod - updatedMethod;
        }
        #endregion

		#region EntitySaved method

        /// <inheritdoc/>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }
		
        /// <summary>
        /// Method being called after entity has been saved with the domain context.
        /// </summary>
        public static Action<RiaSession, FlowPortPart> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
		
        /// <summary>
        /// Adds a method being called after entity has been saved with the domain context.
        /// </summary>
        /// <param name="savedMethod">Method to be added.</param>
        public static void AddSavedMethod(Action<RiaSession, FlowPortPart> savedMethod)
        {
            SavedMethod = SavedMethod + savedMethod;
        }
		
        /// <summary>
        /// Removes a method being called after entity has been saved with the domain context.
        /// </summary>
        /// <param name="savedMethod">Method to be removed.</param>
        public static void RemoveSavedMethod(Action<RiaSession, FlowPortPart> savedMethod)
        {
            SavedMethod = SavedMethod - savedMethod;
        }

        #endregion

        #region DomainEntityWrapper Deleted method add/remove methods

        /// <summary>
        /// Adds a method being called after entity has been deleted with the domain context.
        /// </summary>
        /// <param name="deletedMethod">Method to be added.</param>
        public static void AddDeletedMethod(Action<RiaSession, FlowPortPart> deletedMethod)
        {
            DeletedMethod = DeletedMethod + deletedMethod;
        }

        /// <summary>
        /// Removes a method being called after entity has been deleted with the domain context.
        /// </summary>
        /// <param name="deletedMethod">Method to be removed.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, FlowPortPart> deletedMethod)
        {
            DeletedMethod = DeletedMethod - deletedMethod;
        }

        #endregion

        #region DomainEntityWrapper EntityLifecycleUpdated method and add/remove methods

        /// <summary>
        /// Method being called after entity's lifecycle has been updated.
        /// </summary>
        public static Action<RiaSession, FlowPortPart> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds a method being called after entity's lifecycle has been updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to be added.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPortPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = EntityLifecycleUpdatedMethod + entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes a method being called after entity's lifecycle has been updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to be removed.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPortPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = EntityLifecycleUpdatedMethod - entityLifecycleUpdatedMethod;
        }

        /// <inheritdoc/>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        #endregion

        #region InvokeUpdatedMethods method

        /// <summary>
        /// Invokes the domain entity wrapper instance's updated methods.
        /// </summary>
        /// <param name="propertyName">Name of the property which has been updated.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This repeats the behaviour of EntityUpdated, so the same handlers fire whichever of
            // the two is called. A caller that calls both notifies each handler twice.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        #endregion
        #region Queries

        #region DescriptionAsPlainText

        /// <summary>
        /// Converts property  <c>Description</c> from RTF to plain text.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText
        {
            get
            {
                // This returns null when there is no instance. Unlike the Description getter, it
                // does not return an empty string in that case.
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }

        #endregion

        #endregion
    }
}
//EndForbidden
