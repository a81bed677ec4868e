namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    [DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
    public class PartNode : AbstractDomainEntityWrapper {
        
        #region Properties that map to attributes
        
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            get;
            private set;
        }
        
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance {
            get;
            private set;
        }
        #endregion
        
        #region GetInstance, IsEntityTransient, IsEntityPersistent, IsEntityDeleted
        public override object GetInstance() {
            return this.Instance;
        }

        public override bool IsEntityTransient {
            get { return this.Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent {
            get { return this.Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted {
            get { return this.Instance.IsEntityDeleted; }
        }

        #endregion
        
        #region Attributes

        [DomainElementInstancePropertyAttribute()]
        public long Id {
            get {
                if (this.Instance != null) {
                    return Instance.Id;
                }
                else {
                    return 0;
                }
            }
        }
        
        [DomainElementInstancePropertyAttribute()]
        public long Version {
            get {
                if (this.Instance != null) {
                    return Instance.Version;
                }
                else {
                    return 0;
                }
            }
        }
        
        [DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                return this.Instance.Name;
            }
            set {
                this.Instance.Name = value;
            }
        }
        
        #endregion
        
        #region Subsetted Properties
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
            get {
                return this.Instance.StereoType;
            }
            set {
                this.Instance.StereoType = value;
            }
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion

        #region Constructors

        // Will wrap an instance of an existing element
        public PartNode(Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance) {
            if (session == null) {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }

        // Will create a new instance of the type
        public PartNode(Ixtevo.RiaFramework.RiaServices.RiaSession session) {
            if (session == null) {
                throw new System.ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode";
        }
        #endregion
        
        #region Relationships
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
        public virtual BlockAggregation BlockAggregation {
            get {
                if (Instance == null) {
                    return null;
                }
                var item = Instance.GetSemanticElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>();
                // Check the type of the relationship is of an allowed subtype by doing a string comparison
                if (item != null && item.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation") {
                        return new BlockAggregation(RiaSession, item);
                }
                else {
                    return null;
                }
            } 
            set {
                if (this.Instance == null) {
                    return;
                }
                if (value == null) {
                    Instance.SemanticElement = null;
                }
                else {
                    if ( Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance) ) {
                        Instance.SemanticElement = value.Instance;
                    }
                }
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode")]
        public virtual IList<StandardPortPartNode> StandardPortPartNodes {
            get {
                IList<StandardPortPartNode> wrapperList = new List<StandardPortPartNode>();
                if (Instance == null) {
                    return wrapperList;
                }

                var allowedEntities = Instance.ChildDiagramElements.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode");
                foreach (var item in allowedEntities) {
                    wrapperList.Add(new StandardPortPartNode(RiaSession, item));
                }
                return wrapperList;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode")]
        public virtual IList<FlowPortPartNode> FlowPortPartNodes {
            get {
                IList<FlowPortPartNode> wrapperList = new List<FlowPortPartNode>();
                if (Instance == null) {
                    return wrapperList;
                }

                var allowedEntities = Instance.ChildDiagramElements.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode");
                foreach (var item in allowedEntities) {
                    wrapperList.Add(new FlowPortPartNode(RiaSession, item));
                }
                return wrapperList;
            }
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual InternalBlockDiagram InternalBlockDiagram {
            get {
                if (Instance == null) {
                    return null;
                }
                var item = Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
                // Check the type of the relationship is of an allowed subtype by doing a string comparison
                if (item != null && item.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram") {
                        return new InternalBlockDiagram(RiaSession, item);
                }
                else {
                    return null;
                }
            } 
            set {
                if (this.Instance == null) {
                    return;
                }
                if (value == null) {
                    Instance.Parent = null;
                }
                else {
                    if ( Instance.Parent == null || !Instance.Parent.Equals(value.Instance) ) {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }
        public virtual IList<ConnectorRelationshipLink> OutgoingConnectorRelationshipLinks {
            get {
                    IList<ConnectorRelationshipLink> wrapperList = new List<ConnectorRelationshipLink>();
                    if (Instance == null) {
                        return wrapperList;
                    }

                    var allowedEntities = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink");
                    foreach (var item in allowedEntities) {
                        wrapperList.Add(new ConnectorRelationshipLink(RiaSession, item));
                    }
                    return wrapperList;
            }
        }

        public virtual IList<ConnectorRelationshipLink> IncomingConnectorRelationshipLinks {
            get {
                    IList<ConnectorRelationshipLink> wrapperList = new List<ConnectorRelationshipLink>();
                    if (Instance == null) {
                        return wrapperList;
                    }

                    var allowedEntities = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink");
                    foreach (var item in allowedEntities) {
                        wrapperList.Add(new ConnectorRelationshipLink(RiaSession, item));
                    }
                    return wrapperList;
            }
        }

        public virtual IList<IDomainEntityWrapper> InternalBlockDiagramSatisfiesReqLinks {
            get {
                    IList<IDomainEntityWrapper> wrapperList = new List<IDomainEntityWrapper>();
                    var allowedEntities = this.Instance?.OutgoingSimpleEdges?.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink");
                    if (allowedEntities == null) {
                        return wrapperList;
                    }
                    foreach (var item in allowedEntities) {
                        wrapperList.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink", item));
                    }
                    return wrapperList;
            }
        }
        #endregion
        
        #region Wrapper Validation/Update/Deleted methods
        // Generated in UML model
        public override string Validate() {
            if (ValidationMethod != null) {
                var retString = string.Empty;
                foreach (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> item in ValidationMethod.GetInvocationList()) {
                    retString += (string.IsNullOrEmpty(retString) ? "" : System.Environment.NewLine) + item(RiaSession, this);
                }
                return retString;
            }
            else {
                return string.Empty;
            }
        }
        private static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> _validationMethod;
        public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> ValidationMethod {
            get { return _validationMethod; }
            private set {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        // Generated in UML model
        public override void EntityUpdated(string propertyName) {
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> _updatedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        // Generated in UML model
        public override void EntityDeleted() {
            if (DeletedMethod != null) {
                DeletedMethod(RiaSession, this);
            }
        }

        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> _deletedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> DeletedMethod {
            get { return _deletedMethod; }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        // Generated in UML model
        public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> validationMethod) {
            ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        // Generated in UML model
        public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> validationMethod) {
            ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        // Generated in UML model
        public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> updatedMethod) {
            UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        // Generated in UML model
        public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string> updatedMethod) {
            UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        // Generated in UML model
        public override void EntitySaved() {
            if (SavedMethod != null) {
                SavedMethod(RiaSession, this);
            }
        }

        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> _savedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> SavedMethod {
            get { return _savedMethod; }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        // Generated in UML model
        public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> savedMethod) {
            SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode>)Delegate.Combine(SavedMethod, savedMethod);
        }
        
        // Generated in UML model
        public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> savedMethod) {
            SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        // Generated in UML model
        public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> deletedMethod) {
            DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        // Generated in UML model
        public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> deletedMethod) {
            DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        // Generated in UML model
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> _entityLifecycleUpdatedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> EntityLifecycleUpdatedMethod {
            get { return _entityLifecycleUpdatedMethod; }
            private set {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        // Generated in UML model
        public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        // Generated in UML model
        public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, PartNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        // Generated in UML model
        public override void EntityLifecycleUpdated() {
            if (EntityLifecycleUpdatedMethod != null) {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        #endregion
        
        #region Do not edit this region of source code
        #region OppositeEnds
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")]
        public virtual IList<PortPartNode> PortPartNodes {
            get {
                IList<PortPartNode> wrapperList = new List<PortPartNode>();
                if (Instance == null) {
                    return wrapperList;
                }

                var allowedEntities = Instance.ChildDiagramElements.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode");
                foreach (var item in allowedEntities) {
                    wrapperList.Add(new PortPartNode(RiaSession, item));
                }
                return wrapperList;
            }
        }
        #region AssociationClassLinks
        
        public virtual IList<ItemFlowRelationshipLink> OutgoingItemFlowRelationshipLinks {
            get {
                    IList<ItemFlowRelationshipLink> wrapperList = new List<ItemFlowRelationshipLink>();
                    if (Instance == null) {
                        return wrapperList;
                    }

                    var allowedEntities = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink");
                    foreach (var item in allowedEntities) {
                        wrapperList.Add(new ItemFlowRelationshipLink(RiaSession, item));
                    }
                    return wrapperList;
            }
        }
        public virtual IList<ItemFlowRelationshipLink> IncomingItemFlowRelationshipLinks {
            get {
                    IList<ItemFlowRelationshipLink> wrapperList = new List<ItemFlowRelationshipLink>();
                    if (Instance == null) {
                        return wrapperList;
                    }

                    var allowedEntities = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink");
                    foreach (var item in allowedEntities) {
                        wrapperList.Add(new ItemFlowRelationshipLink(RiaSession, item));
                    }
                    return wrapperList;
            }
        }
        #endregion
        #endregion
        
        public override void InvokeUpdatedMethods(string propertyName) {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        #endregion
    }
}
