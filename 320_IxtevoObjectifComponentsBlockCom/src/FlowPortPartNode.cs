using System;
using System.Collections;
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
	/// Entity wrapper for entities of type "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode".
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public class FlowPortPartNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These handler lists are static, so they are shared by every FlowPortPartNode in every
		/// session. The session is passed to each call for that reason.
		/// </summary>
		private static Func<RiaSession, FlowPortPartNode, string> _validationMethod = null;
		private static Action<RiaSession, FlowPortPartNode, string> _updatedMethod = null;
		private static Action<RiaSession, FlowPortPartNode> _deletedMethod = null;
		private static Action<RiaSession, FlowPortPartNode> _savedMethod = null;
		private static Action<RiaSession, FlowPortPartNode> _entityLifecycleUpdatedMethod = null;
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		///  The underlying entity instance this wrapper wraps.
		/// </summary>
		/// <returns>the wrapped entity instance</returns>
		public IAbstractDiagramNode Instance { get; private set; }
		
		/// <inheritdoc/>
		public override object GetInstance()
		{
			return Instance;
		}
		
		/// <inheritdoc/>
		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}
		
		/// <inheritdoc/>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}
		
		/// <inheritdoc/>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}
		
		/// <summary>
		/// Internal use, though available as part of the API.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Id
		{
			// This reports 0 when there is no instance instead of throwing. Name and the other
			// properties do not make this check.
			get { return Instance != null ? Instance.Id : 0; }
		}
		/// <summary>
		/// Internal use, though available as part of the API.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}
		/// <summary>
		/// Handle Element__Name__T
		/// </summary>
		[DomainElementInstancePropertyAttribute]
		public String Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		/// <summary>
		/// Determines a property containing valid values for the "StereoType" property.
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// Handle Element__AllProperties__O
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Adds element to the read only collection of type IProperty
		/// </summary>
		/// <param name="item">The element to add.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		/// <summary>
		/// Removes element from the read only collection of type IProperty.
		/// </summary>
		/// <param name="item">The element to remove.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Creates an instance of FlowPortPartNode that wraps the supplied instance.
		/// </summary>
		/// <param name="session">Which RiaSession to use. Must not be null.</param>
		/// <param name="instance">Which instance this wrapper shall wrap. Must not be null.</param>
		public FlowPortPartNode(RiaSession session, IAbstractDiagramNode instance)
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
			// The instance passed in is unproxied before it is stored, so Instance is the entity
			// itself, and Equals comparisons in the setters below are made against that.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		/// <summary>
		/// Creates a new instance of IAbstractDiagramNode of type "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode".
		/// </summary>
		/// <param name="session">Which RiaSession to use. Must not be null.</param>
		public FlowPortPartNode(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
            RiaSession = session;
            // A new entity is created, and SubtypeName marks it as this wrapper's kind. The
            // getters on related wrappers select nodes by this exact string, so it must stay equal
            // to the one they compare against.
            Instance = new IAbstractDiagramNode();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode";
		}

		/// <summary>
		/// Determines the SemanticElement of a containing diagram element (FlowPortPart).
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")]
		public virtual FlowPortPart FlowPortPart
		{
			get
			{
				if (Instance == null)
					return null;
                IDomainElement diagramElement = Instance.GetSemanticElementAs<IDomainElement>();
                // The semantic element may belong to another subtype. In that case null is
                // returned instead of a FlowPortPart wrapping the wrong kind of element.
                if (diagramElement != null && diagramElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
                    return new FlowPortPart(this.RiaSession, diagramElement);
                return null;
			}
			set
			{
				if (Instance == null)
					return;
                // Assigning null clears the link. A non-null value is written only when it differs
                // from the current element, so setting the same element again does not change the
                // entity.
                if (value == null)
                    Instance.SemanticElement = null;
                else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                    Instance.SemanticElement = value.Instance;
			}
		}
		/// <summary>
		/// Determines the parent (PartNode).
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")]
		public virtual PartNode PartNode
		{
			get
			{
				if (Instance == null)
					return null;
                // PartNode and ReferenceNode both read the same Parent and differ only in the
                // subtype they accept. At most one of them is non-null at a time.
                IAbstractDiagramNode semanticElement = Instance.GetParentAs<IAbstractDiagramNode>();
                if (semanticElement != null && semanticElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
                    return new PartNode(this.RiaSession, semanticElement);
                return null;
			}
			set
			{
				if (Instance == null)
					return;
                // This writes the same Parent field that the ReferenceNode setter writes. Setting
                // either one replaces a parent set through the other.
                if (value == null)
                    Instance.Parent = null;
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value.Instance;
			}
		}
		/// <summary>
		/// Determines the OutgoingConnectorRelationshipLinks of this element (FlowPortPartNode).
		/// </summary>
		public virtual IList<ConnectorRelationshipLink> OutgoingConnectorRelationshipLinks
		{
			get
			{
                // A new list is built on every read. Adding to or removing from it does not change
                // the stored edges, and each read creates new wrapper objects.
                IList<ConnectorRelationshipLink> result = new List<ConnectorRelationshipLink>();
                if (Instance == null)
                    return result;

                // Only outgoing edges of the connector-link subtype are wrapped, and edges of any
                // other subtype are skipped.
                foreach (IAbstractDiagramEdge diagramElement in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    result.Add(new ConnectorRelationshipLink(this.RiaSession, diagramElement));
                }

                return result;
			}
		}
		/// <summary>
		/// Determines the IncomingConnectorRelationshipLinks of this element (FlowPortPartNode).
		/// </summary>
		public virtual IList<ConnectorRelationshipLink> IncomingConnectorRelationshipLinks
		{
			get
			{
                IList<ConnectorRelationshipLink> result = new List<ConnectorRelationshipLink>();
                if (Instance == null)
                    return result;

                // Only incoming edges of the connector-link subtype are wrapped, and edges of any
                // other subtype are skipped.
                foreach (IAbstractDiagramEdge diagramElement in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    result.Add(new ConnectorRelationshipLink(this.RiaSession, diagramElement));
                }

                return result;
			}
		}
		/// <summary>
		/// Determines the parent (ReferenceNode).
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")]
		public virtual ReferenceNode ReferenceNode
		{
			get
			{
				if (Instance == null)
					return null;
                IAbstractDiagramNode semanticElement = Instance.GetParentAs<IAbstractDiagramNode>();
                if (semanticElement != null && semanticElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                    return new ReferenceNode(this.RiaSession, semanticElement);
                return null;
			}
			set
			{
				if (Instance == null)
					return;
                // This shares the Parent field with PartNode, so assigning null here also clears a
                // PartNode parent.
                if (value == null)
                    Instance.Parent = null;
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value.Instance;
			}
		}
		/// <inheritdoc/>
		public override string Validate()
		{
			// With no handler registered the result is the empty string, never null, so callers
			// can test validity with string.IsNullOrEmpty.
			if (ValidationMethod != null)
			{
				var resultMessage = String.Empty;
				// Each handler in the multicast list is called on its own so that every message is
				// kept. Invoking the combined delegate directly would return only the last
				// handler's string.
				foreach (Func<RiaSession, FlowPortPartNode, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, FlowPortPartNode, string>>())
				{
					// Each handler's text is joined after a newline only when the text so far is
					// non-empty. Handlers returning "", "B" give "B". Handlers returning "A", "",
					// "B" give "A", newline, newline, "B", because an empty result after "A" still
					// adds its separator.
					resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + item(RiaSession, this);
				}
				return resultMessage;
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets which validation actions (if any) are defined for this entity type.
		/// </summary>
		public static Func<RiaSession, FlowPortPartNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set {
				// Interlocked.Exchange swaps in the whole new delegate list at once, so readers
				// see either the old list or the new one.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		/// <inheritdoc/>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// All registered update handlers run in order. An exception from one of them stops
				// the ones after it and propagates to the caller.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Gets which updated actions (if any) are defined for this entity type.
		/// </summary>
		public static Action<RiaSession, FlowPortPartNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		/// <inheritdoc/>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Gets which deleted actions (if any) are defined for this entity type.
		/// </summary>
		public static Action<RiaSession, FlowPortPartNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Add a validation action to this entity type.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, FlowPortPartNode, string> validationMethod)
		{
			// Delegate.Combine returns the other operand when one is null, so the first
			// registration just stores the handler. Adding the same handler twice makes it run
			// twice.
			ValidationMethod = (Func<RiaSession, FlowPortPartNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Remove a validation action from this entity type.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, FlowPortPartNode, string> validationMethod)
		{
			// Delegate.Remove drops only the last matching registration. Removing a handler that
			// was never added leaves the list unchanged, and removing the last one sets the
			// property back to null.
			ValidationMethod = (Func<RiaSession, FlowPortPartNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Add a updated action to this entity type.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, FlowPortPartNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowPortPartNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Remove a updated action from this entity type.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<RiaSession, FlowPortPartNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowPortPartNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		/// <inheritdoc/>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		/// <summary>
		/// Gets which saved actions (if any) are defined for this entity type.
		/// </summary>
		public static Action<RiaSession, FlowPortPartNode> SavedMethod
		{
			get { return _savedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Add a saved action to this entity type.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, FlowPortPartNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowPortPartNode>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Remove a saved action from this entity type.
		/// </summary>
		public static void RemoveSavedMethod(Action<RiaSession, FlowPortPartNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowPortPartNode>)Delegate.Remove(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Add a deleted action to this entity type.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, FlowPortPartNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowPortPartNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Remove a deleted action from this entity type.
		/// </summary>
		public static void RemoveDeletedMethod(Action<RiaSession, FlowPortPartNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowPortPartNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Gets which EntityLifecycleUpdated actions (if any) are defined for this entity type.
		/// </summary>
		public static Action<RiaSession, FlowPortPartNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		/// <summary>
		/// Add a EntityLifecycleUpdated action to this entity type.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPortPartNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowPortPartNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		/// <summary>
		/// Remove a EntityLifecycleUpdated action from this entity type.
		/// </summary>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPortPartNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowPortPartNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <inheritdoc/>
		public override void EntityLifecycleUpdated()
		{
			// Lifecycle handlers run only when at least one has been added. Otherwise the event is
			// ignored.
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <inheritdoc/>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This has the same effect as EntityUpdated. The property is read once here, so a
			// concurrent removal cannot turn it null between the test and the call.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
