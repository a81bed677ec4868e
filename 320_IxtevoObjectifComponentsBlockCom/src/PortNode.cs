using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// This is an entity wrapper class for interface <see cref="IAbstractDiagramNode" /> and can be used for instatiating new items as well as for accessing persistent items.
    /// <para>Last changed in version: 1..0.0.</para>
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class PortNode : AbstractDomainEntityWrapper
    {
        private static Func<RiaSession, PortNode, string> _validationMethod;
        private static Action<RiaSession, PortNode, string> _updatedMethod;
        private static Action<RiaSession, PortNode> _savedMethod;
        private static Action<RiaSession, PortNode> _deletedMethod;
        private static Action<RiaSession, PortNode> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// The <see cref="RiaSession" /> which holds all references.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The instance which this object wraps.
        /// </summary>
        public IAbstractDiagramNode Instance { get; private set; }

        /// <summary>
        /// Get the instance which this object wraps as object type.
        /// </summary>
        /// <returns>The wrapped instance.</returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>See <see cref="IElement.IsEntityTransient" /> for documentation</summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>See <see cref="IElement.IsEntityPersistent" /> for documentation</summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>See <see cref="IElement.IsEntityDeleted" /> for documentation</summary>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>See <see cref="IElement.Id" /> for documentation</summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // A null instance reports zero rather than throwing. The other members such as
                // Name read Instance without this check.
                if(Instance != null)
                {
                	return Instance.Id;
                }
                else
                {
                	// Zero stands for "no instance", so an Id of zero cannot be told apart from an
                	// unwrapped node here.
                	return 0;
                }
            }
        }

        /// <summary>See <see cref="IElement.Version" /> for documentation</summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if(Instance != null)
                {
                	return Instance.Version;
                }
                else
                {
                	return 0;
                }
            }
        }

        /// <summary>
        /// Validates the entity using the hooked up validation methods.
        /// <para>Last changed in version: 20.2..0.</para>
        /// </summary>
        /// <returns>The combined validation messages, or an empty string if no validation method is hooked up.</returns>
        public override string Validate()
        {
            if(ValidationMethod != null)
            {
                string message = string.Empty;
                // GetInvocationList is used so each hooked validator's message is collected;
                // invoking the multicast delegate directly would return only the last validator's
                // result.
                foreach(Func<RiaSession, PortNode, string> del in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PortNode, string>>())
                {
                    // A newline is inserted only once the running message is non-empty, so an
                    // empty first result means the second message is not preceded by a blank line.
                    // A validator returning null or an empty string adds nothing before the
                    // separator check, e.g. results "", "A", "B" give "A\nB".
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + del(this.RiaSession, this);
                }
                return message;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary> <para>Last changed in version: 20.2..0.</para>
        /// <para>Delegate for hooking up a static method using AddValidationMethod-method.</para></summary>
        public static Func<RiaSession, PortNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The static hook fields are shared by every PortNode. Interlocked.Exchange
                // publishes the new delegate atomically, but the read-combine-write in the Add and
                // Remove methods is not a single atomic step.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary> AddValidationMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to hook up a static method to the ValidationMethod argument.</para></summary>
        /// <param name="validationMethod">Method to hook up.</param>
        public static void AddValidationMethod(Func<RiaSession, PortNode, string> validationMethod)
        {
            // Delegate.Combine returns a new delegate and treats a null argument as absent, so the
            // first registration simply stores the given method. Adding the same method twice
            // makes it run twice.
            ValidationMethod = (Func<RiaSession, PortNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary> RemoveValidationMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to remove the static method from the ValidationMethod argument.</para></summary>
        /// <param name="validationMethod">Method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, PortNode, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the given method and returns null once
            // the list is empty, which makes the null checks in the invoking methods skip the
            // hook.
            ValidationMethod = (Func<RiaSession, PortNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Logs that an entity has been updated.
        /// <para>Last changed in version: 20.2..0.</para>
        /// </summary>
        /// <param name="propertyName">The name of an updated property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // The hook is read once through the property, so a concurrent Remove between this
            // check and the call can still leave the old list being invoked.
            if(UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary> <para>Last changed in version: 20.2..0.</para>
        /// <para>Delegate for hooking up a static method using AddUpdatedMethod-method.</para></summary>
        public static Action<RiaSession, PortNode, string> UpdatedMethod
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

        /// <summary> AddUpdatedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to hook up a static method to the UpdatedMethod argument.</para></summary>
        /// <param name="updatedMethod">Method to hook up.</param>
        public static void AddUpdatedMethod(Action<RiaSession, PortNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PortNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary> RemoveUpdatedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to remove the static method from the UpdatedMethod argument.</para></summary>
        /// <param name="updatedMethod">Method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, PortNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PortNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Logs that an entity has been saved.
        /// <para>Last changed in version: 20.2..0.</para>
        /// </summary>
        public override void EntitySaved()
        {
            if(SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary> <para>Last changed in version: 20.2..0.</para>
        /// <para>Delegate for hooking up a static method using AddSavedMethod-method.</para></summary>
        public static Action<RiaSession, PortNode> SavedMethod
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

        /// <summary> AddSavedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to hook up a static method to the SavedMethod argument.</para></summary>
        /// <param name="savedMethod">Method to hook up.</param>
        public static void AddSavedMethod(Action<RiaSession, PortNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PortNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary> RemoveSavedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to remove the static method from the SavedMethod argument.</para></summary>
        /// <param name="savedMethod">Method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, PortNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PortNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Logs that an entity has been deleted.
        /// <para>Last changed in version: 20.2..0.</para>
        /// </summary>
        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary> <para>Last changed in version: 20.2..0.</para>
        /// <para>Delegate for hooking up a static method using AddDeletedMethod-method.</para></summary>
        public static Action<RiaSession, PortNode> DeletedMethod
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

        /// <summary> AddDeletedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to hook up a static method to the DeletedMethod argument.</para></summary>
        /// <param name="deletedMethod">Method to hook up.</param>
        public static void AddDeletedMethod(Action<RiaSession, PortNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PortNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary> RemoveDeletedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to remove the static method from the DeletedMethod argument.</para></summary>
        /// <param name="deletedMethod">Method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, PortNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PortNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary> <para>Last changed in version: 20.2..0.</para>
        /// <para>Delegate for hooking up a static method using AddEntityLifecycleUpdatedMethod-method.</para></summary>
        public static Action<RiaSession, PortNode> EntityLifecycleUpdatedMethod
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

        /// <summary> AddEntityLifecycleUpdatedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to hook up a static method to the EntityLifecycleUpdatedMethod argument.</para></summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to hook up.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PortNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PortNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary> RemoveEntityLifecycleUpdatedMethod static method.
        /// <para>Last changed in version: 20.2..0.</para>
        /// <para>Can be called to remove the static method from the EntityLifecycleUpdatedMethod argument.</para></summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PortNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PortNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Logs that the entity lifecycle has been updated.
        /// <para>Last changed in version: 20.2..0.</para>
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if(EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// The name of the item in the diagram.
        /// <para>Last changed in version: 1.0.0.0.</para>
        /// </summary>
        /// <remarks>
        /// For maximum length of this attribute use element <see cref="Ixtevo.RiaFramework.RiaServices.EntityService.GetElementForProperty">GetElementForProperty</see> with element <see cref="IAbstractDiagramNode">IAbstractDiagramNode</see> and property <see cref="IElement.Name">Name</see>.
        /// </remarks>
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
        /// Gets Subset <see cref="IStereoType">IStereoType</see> for <see cref="IElement.StereoType">StereoType</see> on the instance as a new subset.
        /// <para>Last changed in version: 6.5.8.0.</para>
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
        ///  Gets Subset <see cref="@IProperty">@IProperty</see> for <see cref="IElement.AllProperties">AllProperties</see> on the instance as a new subset.
        /// <para>Last changed in version: 6.5.8.0.</para>
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary> AddItemToAllProperties method.
        /// <para>Last changed in version: 6.5.8.0.</para>
        /// <para>Can be called to add an item to the <see cref="AllProperties">AllProperties</see> property.</para>
        /// </summary>
        /// <param name="item">The item to add to the <see cref="AllProperties">AllProperties</see> property.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary> RemoveItemFromAllProperties method.
        /// <para>Last changed in version: 6.5.8.0.</para>
        /// <para>Can be called to remove an item from the <see cref="AllProperties">AllProperties</see> property.</para>
        /// </summary>
        /// <param name="item">The item to remove from the <see cref="AllProperties">AllProperties</see> property.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Constructor which can be used to instatiate a new item.
        /// <para>Last changed in version: 1.0.0.0.</para>
        /// </summary>
        /// <param name="session">The <see cref="RiaSession" /> of this object.</param>
        /// <exception cref="ArgumentNullException">the <paramref name="session" /> is null.</exception>
        public PortNode(RiaSession session)
        {
        	if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // A fresh IAbstractDiagramNode is created for a new item. SubtypeName tags it so the
            // relationship getters on other wrappers recognise it as a PortNode. The string must
            // stay identical to the one those getters compare against.
            Instance = new IAbstractDiagramNode();
        	Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode";
        }

        /// <summary>
        /// Constructor which can be used to load an already persistet item.
        /// <para>Last changed in version: 1.0.0.0.</para>
        /// </summary>
        /// <exception cref="ArgumentNullException">the <paramref name="session" /> is null.</exception>
        /// <exception cref="ArgumentNullException">the <paramref name="instance" /> is null.</exception>
        /// <param name="session">The <see cref="RiaSession" /> of this object.</param>
        /// <param name="instance">The instance of this object.</param>
        public PortNode(RiaSession session, IAbstractDiagramNode instance)
        {
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            if(instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            // The stored instance is the unproxied entity. Equals comparisons in the relationship
            // setters are therefore made against it rather than a proxy.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// This property represents the relationship between the <see cref="PortNode">PortNode</see> and the <see cref="Port">Port</see> through the <see cref="IDiagramElement.SemanticElement">SemanticElement</see> relationship.
        /// <para>Last changed in version: 17.0.0.0.</para>
        /// </summary>
        /// <returns>The <see cref="Port">Port</see> or null if no relationship is found.</returns>
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
        public virtual Port Port
        {
             get
             {
                if(Instance == null)
                {
                	return null;
                }
                // The semantic element is wrapped only when its SubtypeName matches Port exactly.
                // Any other element, including one of a different subtype, yields null rather than
                // an exception.
                IDomainElement entity = Instance.GetSemanticElementAs<IDomainElement>();
                if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
                {
                	return new Port(RiaSession, entity);
                }
                return null;
            }

            set
            {
                if(Instance == null)
                {
                	return;
                }
                if(value == null)
                {
                    Instance.SemanticElement = null;
                }
                else
                {
                	// The setter assigns only when the target differs. This leaves an unchanged
                	// relationship untouched and avoids a redundant write.
                	if(Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                	{
                		Instance.SemanticElement = value.Instance;
                	}
                }
            }
        }

        /// <summary>
        /// This property represents the relationship between the <see cref="PortNode">PortNode</see> and the <see cref="BlockNode">BlockNode</see> through the <see cref="IElement.Owner">Owner</see> relationship.
        /// <para>Last changed in version: 1.0.0.0.</para>
        /// </summary>
        /// <returns>The <see cref="BlockNode">BlockNode</see> or null if no relationship is found.</returns>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")]
        public virtual BlockNode BlockNode
        {
             get
             {
                if(Instance == null)
                {
                	return null;
                }
                // BlockNode and InternalBlockDiagram both map onto the same Parent relationship.
                // At most one of them is non-null at a time, because each getter checks the
                // parent's own SubtypeName.
                IAbstractDiagramNode entity = Instance.GetParentAs<IAbstractDiagramNode>();
                if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                {
                	return new BlockNode(RiaSession, entity);
                }
                return null;
            }

            set
            {
                if(Instance == null)
                {
                	return;
                }
                if(value == null)
                {
                    // Clearing the parent here also clears InternalBlockDiagram, since both
                    // properties share Instance.Parent.
                    Instance.Parent = null;
                }
                else
                {
                	if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                	{
                		Instance.Parent = value.Instance;
                	}
                }
            }
        }

        /// <summary>
        /// This property represents the relationship between the <see cref="PortNode">PortNode</see> and the <see cref="InternalBlockDiagram">InternalBlockDiagram</see> through the <see cref="IElement.Owner">Owner</see> relationship.
        /// <para>Last changed in version: 17.0.0.0.</para>
        /// </summary>
        /// <returns>The <see cref="InternalBlockDiagram">InternalBlockDiagram</see> or null if no relationship is found.</returns>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual InternalBlockDiagram InternalBlockDiagram
        {
             get
             {
                if(Instance == null)
                {
                	return null;
                }
                IAbstractDiagram entity = Instance.GetParentAs<IAbstractDiagram>();
                if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                	return new InternalBlockDiagram(RiaSession, entity);
                }
                return null;
            }

            set
            {
                if(Instance == null)
                {
                	return;
                }
                if(value == null)
                {
                    // Setting null detaches the node from whichever owner it has, including a
                    // BlockNode.
                    Instance.Parent = null;
                }
                else
                {
                	if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                	{
                		// Assigning a diagram as parent replaces any BlockNode owner, because both
                		// properties write the same Parent field.
                		Instance.Parent = value.Instance;
                	}
                }
            }
        }

        /// <summary>
        /// This property represents the relationship between the <see cref="PortNode">PortNode</see> and the <see cref="ItemFlowRelationshipLink">ItemFlowRelationshipLink</see> through the <see cref="IDiagramElement.OutgoingSimpleEdges">OutgoingSimpleEdges</see> relationship.
        /// <para>Last changed in version: 1.0.0.0.</para>
        /// <para>An instance of this type can be assigned with a derived type.</para>
        /// </summary>
        /// <returns>A list of <see cref="ItemFlowRelationshipLink"/>.</returns>
        public virtual IList<ItemFlowRelationshipLink> OutgoingItemFlowRelationshipLinks
        {
            get
            {
                // A new list is built on every read. Adding to or removing from it does not change
                // the underlying edges, and an absent instance yields an empty list rather than
                // null.
                IList<ItemFlowRelationshipLink> wrappers = new List<ItemFlowRelationshipLink>();
                if(Instance == null)
                {
                	return wrappers;
                }
                // Only edges whose SubtypeName is exactly ItemFlowRelationshipLink are wrapped;
                // other outgoing edge subtypes are skipped.
                foreach(IAbstractDiagramEdge entity in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
                {
                    wrappers.Add(new ItemFlowRelationshipLink(RiaSession, entity));
                }
                return wrappers;
            }
        }

        /// <summary>
        /// This property represents the relationship between the <see cref="PortNode">PortNode</see> and the <see cref="ItemFlowRelationshipLink">ItemFlowRelationshipLink</see> through the <see cref="IDiagramElement.IncomingSimpleEdges">IncomingSimpleEdges</see> relationship.
        /// <para>Last changed in version: 1.0.0.0.</para>
        /// <para>An instance of this type can be assigned with a derived type.</para>
        /// </summary>
        /// <returns>A list of <see cref="ItemFlowRelationshipLink"/>.</returns>
        public virtual IList<ItemFlowRelationshipLink> IncomingItemFlowRelationshipLinks
        {
            get
            {
                IList<ItemFlowRelationshipLink> wrappers = new List<ItemFlowRelationshipLink>();
                if(Instance == null)
                {
                	return wrappers;
                }
                // This matches the outgoing case; incoming edges of other subtypes are left out.
                // Each call creates new wrapper objects, so wrappers from separate reads are not
                // the same references.
                foreach(IAbstractDiagramEdge entity in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
                {
                    wrappers.Add(new ItemFlowRelationshipLink(RiaSession, entity));
                }
                return wrappers;
            }
        }

        /// <summary>
        /// Calls the <see cref="AbstractDomainEntityWrapper.EntityUpdated" /> method hooked up to the <see cref="UpdatedMethod" /> on a property update.
        /// <para>Last changed in version: 18.2.2.1.</para>
        /// </summary>
        /// <param name="propertyName"> The property that was changed.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This runs the same hook as EntityUpdated with the same arguments, so a listener
            // cannot tell which of the two entry points raised the update.
            if(UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
            
        }
    }
}
