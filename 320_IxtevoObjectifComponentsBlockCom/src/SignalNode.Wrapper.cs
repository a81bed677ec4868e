using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// The semantic class SignalNode
    /// </summary>
    /// <remarks>Auto-generated</remarks>
    [ DomainEntityWrapper( typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode) ) ]
    public partial class SignalNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These handler fields are static, so every handler registered here runs for every
        /// SignalNode in every session. Each field holds a multicast delegate and is null when no
        /// handler is registered.
        /// </summary>
        private static System.Func<RiaSession, SignalNode, string> _validationMethod;
        private static System.Action<RiaSession, SignalNode, string> _updatedMethod;
        private static System.Action<RiaSession, SignalNode> _deletedMethod;
        private static System.Action<RiaSession, SignalNode> _savedMethod;
        private static System.Action<RiaSession, SignalNode> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The semantic session
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The instance; public accessor for wrapping/unwrapping need
        /// </summary>
        public IAbstractDiagramNode Instance
        {
            get;
            private set;
        }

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
        /// The semantic property Id
        /// </summary>
        [ DomainElementInstanceProperty() ]
        public long Id
        {
            get 
            {
                // An absent instance gives 0 rather than throwing, unlike Name and StereoType,
                // which read Instance directly.
                return Instance == null ? 0L : Instance.Id;
            }
        }

        /// <summary>
        /// The semantic property Version
        /// </summary>
        [ DomainElementInstanceProperty() ]
        public long Version
        {
            get 
            {
                // An absent instance gives version 0.
                return Instance == null ? 0L : Instance.Version;
            }
        }

        /// <summary>
        /// The semantic property Name
        /// </summary>
        [ DomainElementInstanceProperty() ]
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
        /// The semantic property StereoType
        /// </summary>
        [ Subsets( typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType" ) ]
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
        /// The semantic property AllProperties
        /// </summary>
        [ Subsets( typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties" ) ]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // The collection is read-only. Changes go through AddItemToAllProperties and
                // RemoveItemFromAllProperties.
                return Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties( item );
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties( item );
        }

        /// <summary>
        /// Create new instance from existing instance
        /// </summary>
        /// <param name="session">The semantic session</param>
        /// <param name="instance">The semantic element instance</param>
        public SignalNode(RiaSession session, IAbstractDiagramNode instance)
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");
            this.RiaSession = session;
            // The instance is stored unproxied. Equality checks in the Signal and BlockDiagram
            // setters compare against this stored instance.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Create new instance with new (yet to be created) instance
        /// </summary>
        /// <param name="session">The semantic session</param>
        public SignalNode(RiaSession session)
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            this.RiaSession = session;
            // A wrapper built this way owns a fresh, not yet persisted node. It becomes persistent
            // only through the entity service.
            this.Instance = new IAbstractDiagramNode();
            // The subtype name is what tells this generic diagram node apart as a SignalNode.
            // Other wrappers filter on the same string, as the Signal, BlockDiagram and link
            // getters here do.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode";
        }

        /// <summary>
        /// The semantic property Signal
        /// </summary>
        [ Subsets( typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal" ) ]
        public virtual Signal Signal
        {
            get
            {
                if (Instance == null)
                    return null;
                // A semantic element whose subtype name is not exactly the Signal type name gives
                // null, not an exception.
                var element = Instance.GetSemanticElementAs< IDomainElement >();
                if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
                    return new Signal(RiaSession, element);
                return null;
            }

            set
            {
                if (Instance == null)
                    return;
                if (value == null)
                    Instance.SemanticElement = null;
                else
                {
                    // The assignment is skipped when the same element is already set, so setting
                    // an unchanged value does not write the property again.
                    if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals( value.Instance ))
                        Instance.SemanticElement = value.Instance;
                }
            }
        }
        /// <summary>
        /// The semantic property BlockDiagram
        /// </summary>
        [ Subsets( typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram" ) ]
        public virtual BlockDiagram BlockDiagram
        {
            get
            {
                if (Instance == null)
                    return null;
                var element = Instance.GetParentAs< IAbstractDiagram >();
                // A parent that is a diagram but not a BlockDiagram by subtype name gives null.
                if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                    return new BlockDiagram(RiaSession, element);
                return null;
            }

            set
            {
                if (Instance == null)
                    return;
                if (value == null)
                    Instance.Parent = null;
                else
                {
                    // The assignment is skipped when the parent is unchanged, so setting an
                    // unchanged value does not write the parent again.
                    if (Instance.Parent == null || !Instance.Parent.Equals( value.Instance ))
                        Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// The semantic property OutgoingGeneralisationRelationshipLinks
        /// </summary>
        public virtual System.Collections.Generic.IList< GeneralisationRelationshipLink > OutgoingGeneralisationRelationshipLinks
        {
            get
            {
                // A new list is built on every read. Changes to it are not written back to the
                // node.
                var colOfEdge = new System.Collections.Generic.List< GeneralisationRelationshipLink >();
                if (Instance == null) return colOfEdge;
                // Only edges whose subtype name matches GeneralisationRelationshipLink are
                // wrapped. Other edge kinds on the node are left out.
                foreach (var item in Instance.IncomingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink" ))
                {
                    colOfEdge.Add(new GeneralisationRelationshipLink(RiaSession, item));
                }
                return colOfEdge;
            }
        }
        /// <summary>
        /// The semantic property IncomingGeneralisationRelationshipLinks
        /// </summary>
        public virtual System.Collections.Generic.IList< GeneralisationRelationshipLink > IncomingGeneralisationRelationshipLinks
        {
            get
            {
                // A new list is built on every read. Changes to it are not written back to the
                // node.
                var colOfEdge = new System.Collections.Generic.List< GeneralisationRelationshipLink >();
                if (Instance == null) return colOfEdge;
                foreach (var item in Instance.OutgoingSimpleEdges.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink" ))
                {
                    colOfEdge.Add(new GeneralisationRelationshipLink(RiaSession, item));
                }
                return colOfEdge;
            }
        }

        /// <summary>
        /// Calls all registered validation methods.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Each registered validator is called in registration order, and the results are
                // joined with newlines. A newline goes in only after a non-empty result. For
                // example, with results "", "A" and "B" the message is "A" + NewLine + "B". With
                // results "A" and "" it is "A" + NewLine, because the separator is added before an
                // empty result.
                foreach (var action in ValidationMethod.GetInvocationList().Cast<System.Func<RiaSession, SignalNode, string>>())
                {
                    message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + action(RiaSession, this);
                }
                return message;
            }
            // With no validator registered, the result is an empty string, never null.
            return string.Empty;
        }
        /// <summary>
        /// Gets the validation methods which are invoked when validating an element of type SignalNode.
        /// </summary>
        public static System.Func<RiaSession, SignalNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange only makes the store of the combined delegate atomic. The
                // += and -= in the Add and Remove methods read the current value first and then
                // store the new one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a validation method.
        /// </summary>
        public static void AddValidationMethod(System.Func<RiaSession, SignalNode, string> validationMethod)
        {
            // Delegate += builds a new invocation list, so a handler added twice also runs twice.
            SignalNode.ValidationMethod += validationMethod;
        }
        /// <summary>
        /// Removes a validation method. Use this to remove a specific instance or a static one, but not
        /// a lambda expression.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<RiaSession, SignalNode, string> validationMethod)
        {
            // Delegate -= removes the last matching occurrence. When the last handler is removed,
            // the field becomes null, which the invoking members check for.
            SignalNode.ValidationMethod -= validationMethod;
        }

        public override void EntityUpdated(string propertyName)
        {
            // The delegate is read twice, once for the null check and once for the call.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Gets the method which is invoked when an element of type SignalNode
        /// is updated. The parameter to the action is the name of the property which
        /// is changed.
        /// </summary>
        public static System.Action<RiaSession, SignalNode, string> UpdatedMethod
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

        /// <summary>
        /// Invokes the deleted method.
        /// </summary>
        public override void EntityDeleted()
        {
            // The delegate is read twice, once for the null check and once for the call.
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        /// <summary>
        /// Gets the delete method which is invoked when an element of type SignalNode
        /// is deleted.
        /// </summary>
        public static System.Action<RiaSession, SignalNode> DeletedMethod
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

        /// <summary>
        /// Adds an updated method.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<RiaSession, SignalNode, string> updatedMethod)
        {
            SignalNode.UpdatedMethod += updatedMethod;
        }
        /// <summary>
        /// Removes an updated method. Use this to remove a specific instance or a static one, but not
        /// a lambda expression.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<RiaSession, SignalNode, string> updatedMethod)
        {
            SignalNode.UpdatedMethod -= updatedMethod;
        }

        public override void EntitySaved()
        {
            // The delegate is read twice, once for the null check and once for the call.
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }
        /// <summary>
        /// Gets the method which is invoked after an element of type SignalNode
        /// is saved.
        /// </summary>
        public static System.Action<RiaSession, SignalNode> SavedMethod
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

        /// <summary>
        /// Adds a saved method.
        /// </summary>
        public static void AddSavedMethod(System.Action<RiaSession, SignalNode> savedMethod)
        {
            SignalNode.SavedMethod += savedMethod;
        }
        /// <summary>
        /// Removes a saved method. Use this to remove a specific instance or a static one, but not
        /// a lambda expression.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<RiaSession, SignalNode> savedMethod)
        {
            SignalNode.SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Adds a deleted method.
        /// </summary>
        public static void AddDeletedMethod(System.Action<RiaSession, SignalNode> deletedMethod)
        {
            SignalNode.DeletedMethod += deletedMethod;
        }
        /// <summary>
        /// Removes a deleted method. Use this to remove a specific instance or a static one, but not
        /// a lambda expression.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<RiaSession, SignalNode> deletedMethod)
        {
            SignalNode.DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Gets the method which is invoked when an element of type SignalNode
        /// is changing its lifecycle.
        /// </summary>
        public static System.Action<RiaSession, SignalNode> EntityLifecycleUpdatedMethod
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

        /// <summary>
        /// Adds a lifecycle method.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, SignalNode> entityLifecycleUpdatedMethod)
        {
            SignalNode.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }
        /// <summary>
        /// Removes a lifecycle method. Use this to remove a specific instance or a static one, but not
        /// a lambda expression.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, SignalNode> entityLifecycleUpdatedMethod)
        {
            SignalNode.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        public override void EntityLifecycleUpdated()
        {
            // The delegate is read twice, once for the null check and once for the call.
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// The semantic property BlockDiagramLaneNodeReferences
        /// </summary>
        public virtual System.Collections.Generic.IList< BlockDiagramLaneNodeReference > BlockDiagramLaneNodeReferences
        {
            get
            {
                // A new list is built on every read and holds fresh wrappers.
                var colOfNamed = new System.Collections.Generic.List< BlockDiagramLaneNodeReference >();
                if (Instance == null) return colOfNamed;
                // Lane references are first narrowed by type with OfType and then by subtype name.
                // References of other types or subtypes are dropped.
                foreach (var item in Instance.LaneReferences.OfType< IAbstractDiagramLaneNodeReference >().Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference" ))
                {
                    colOfNamed.Add(new BlockDiagramLaneNodeReference(RiaSession, item));
                }
                return colOfNamed;
            }
        }

        /// <summary>
        /// Invokes all updated methods.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This does the same as EntityUpdated: it runs the same static handler list with the
            // property name.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }
    }

    /// <summary>
    /// The semantic class BlockEntityWrappersDomainElementExt
    /// </summary>
    /// <remarks>Auto-generated</remarks>
    [ EntityWrapperExtension( typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement) ) ]
    public static class BlockEntityWrappersDomainElementExt
    {

        /// <summary>
        /// The semantic property GetSignalProperties
        /// </summary>
        [ ExtensionMethodWrapperType(typeof(SignalProperty)) ]
        public static System.Collections.Generic.IList< SignalProperty > GetSignalProperties(this IDomainElement iDomainElement, RiaSession session)
        {
            // A new list is returned on each call. It is empty when nothing references this
            // element.
            var colOfIDataMember = new System.Collections.Generic.List< SignalProperty >();
            // Only referencing elements with the SignalProperty subtype name are returned. The
            // lookup runs in the given session, and each one is wrapped in that session.
            foreach (var item in iDomainElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty", session))
                colOfIDataMember.Add(new SignalProperty(session, item));
            return colOfIDataMember;
        }
        /// <summary>
        /// The semantic property GetPorts
        /// </summary>
        [ ExtensionMethodWrapperType(typeof(Port)) ]
        public static System.Collections.Generic.IList< Port > GetPorts(this IDomainElement iDomainElement, RiaSession session)
        {
            var colOfIDataMember = new System.Collections.Generic.List< Port >();
            // Only referencing elements with the Port subtype name are returned. The lookup runs
            // in the given session, and each one is wrapped in that session.
            foreach (var item in iDomainElement.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port", session))
                colOfIDataMember.Add(new Port(session, item));
            return colOfIDataMember;
        }
    }
}
