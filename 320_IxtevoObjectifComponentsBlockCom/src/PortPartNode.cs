/*
 * Wraps a diagram-node entity so it can be handled as a port-part node: name, stereotype,
 * property-list and state members are forwarded to the wrapped entity. Callbacks for validation,
 * updates, saves, deletes and lifecycle changes sit in static delegate slots that every instance
 * shares, and the overrides call them with the wrapper's session and the wrapper itself.
 * Navigation properties turn the entity's semantic element, parent and edges into other wrapper
 * types, but only when the related entity's SubtypeName equals that wrapper's full type name.
 * Every wrapper needs a non-null session; the second constructor also needs an existing entity.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	using System.Collections.ObjectModel;
	
	/// <summary>
	/// The attribute ties this wrapper to the IAbstractDiagramNode entity type.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
	public class PortPartNode : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set only by the constructors, which reject null, so it is non-null afterwards; it is
		/// passed to every callback and to each wrapper the navigation properties create.
		/// </summary>
		protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The wrapped entity. Only the constructors set it. The state flags, Name, StereoType and
		/// the property-list members read it without a null check, so they rely on a constructor
		/// having set it.
		/// </summary>
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Hands out the wrapped entity itself, not the wrapper, through the untyped base-class
		/// member.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		
		/// <summary>
		/// The transient, persistent and deleted flags come straight from the entity, so they
		/// always match its current state.
		/// </summary>
		public override bool IsEntityTransient
		{
			get
			{
				return this.Instance.IsEntityTransient;
			}
		}
		
		public override bool IsEntityPersistent
		{
			get 
			{
				return this.Instance.IsEntityPersistent;
			}
		}
		
		public override bool IsEntityDeleted
		{
			get 
			{
				return this.Instance.IsEntityDeleted;
			}
		}
		
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Id
		{
			get
			{
				// A null Instance gives 0 instead of throwing; Version below does the same.
				if (this.Instance == null)
				{
					return 0;
				}
				return Instance.Id;
			}
		}
		
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public long Version
		{
			get
			{
				if (this.Instance == null)
				{
					return 0;
				}
				return Instance.Version;
			}
		}
		
		/// <summary>
		/// With no validators registered this returns an empty string. Otherwise results are joined
		/// in registration order, with a newline placed before a result only when the text so far
		/// is non-empty. Example: "A" then "B" gives "A", newline, "B"; "" then "B" gives just "B";
		/// "A" then "" gives "A" followed by a newline.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var validationMessage = string.Empty;
				// Each delegate is called on its own because invoking a multicast Func directly
				// would return only the last validator's string.
				foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string>>())
				{
					validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
				}
				return validationMessage;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Static, so one validator chain serves every PortPartNode in every session; writes go
		/// through Interlocked.Exchange in the private setter.
		/// </summary>
		private static volatile global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> _validationMethod = null;
		public static global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		/// <summary>
		/// Delegate.Combine appends to the chain, and combining with a null chain just yields the
		/// new delegate. Adding the same delegate twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> validationMethod)
		{
			ValidationMethod = (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string>)global::System.Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Delegate.Remove takes out the last matching occurrence; removing the only one leaves
		/// null, which each invoker checks before calling.
		/// </summary>
		public static void RemoveValidationMethod(global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> validationMethod)
		{
			ValidationMethod = (global::System.Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string>)global::System.Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Runs the shared update chain with the name of the changed property; nothing happens when
		/// no handler is registered.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		
		/// <summary>
		/// Shared update-handler chain, kept the same way as the validator chain.
		/// </summary>
		private static volatile global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> _updatedMethod = null;
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		
		public static void AddUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> updatedMethod)
		{
			UpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string>)global::System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string> updatedMethod)
		{
			UpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode, string>)global::System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Runs the shared save chain, if any, with this wrapper's session and the wrapper.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Shared save-handler chain for all instances.
		/// </summary>
		private static volatile global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> _savedMethod = null;
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> SavedMethod
		{
			get { return _savedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		public static void AddSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> savedMethod)
		{
			SavedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode>)global::System.Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> savedMethod)
		{
			SavedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode>)global::System.Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Runs the shared delete chain, if any, with this wrapper's session and the wrapper.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Shared delete-handler chain for all instances.
		/// </summary>
		private static volatile global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> _deletedMethod = null;
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		public static void AddDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> deletedMethod)
		{
			DeletedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode>)global::System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> deletedMethod)
		{
			DeletedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode>)global::System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Shared lifecycle-handler chain; EntityLifecycleUpdated below is what invokes it.
		/// </summary>
		private static volatile global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> _entityLifecycleUpdatedMethod = null;
		public static global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		
		public static void AddEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode>)global::System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		public static void RemoveEntityLifecycleUpdatedMethod(global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (global::System.Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, PortPartNode>)global::System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		/// <summary>
		/// Called with no property name, unlike EntityUpdated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}
		
		/// <summary>
		/// Reads and writes go straight to the entity, so a set changes the entity immediately.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}
		
		/// <summary>
		/// The attribute records that this member corresponds to StereoType on IElement; the value
		/// itself is read and written on the entity.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get
			{
				return this.Instance.StereoType;
			}
			set
			{
				this.Instance.StereoType = value;
			}
		}
		
		/// <summary>
		/// Returns the entity's read-only collection; changes go through the two methods below,
		/// which delegate to the entity.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}
		
		public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}
		
		public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}



    /// <summary>
    /// Builds a wrapper around a newly created entity instead of an existing one.
    /// </summary>
    public PortPartNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			this.RiaSession = session;
			this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
      // Tags the new entity with this class's full name. The navigation getters in this class
      // match related entities against exactly this kind of tag, so the string must stay identical
      // to the full type name.
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode";








		}

		/// <summary>
		/// Wraps an existing entity; both arguments are required. The entity is passed through
		/// EntityService.UnproxyEntity with the session before being stored, and its SubtypeName is
		/// left unchanged.
		/// </summary>
		public PortPartNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			this.RiaSession = session;
			this.Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
		}
		/// <summary>
		/// The getter reads the semantic element as IDomainElement and wraps it only if its tag
		/// names PortPart; any other element, or none, gives null. Each read builds a new wrapper,
		/// so two reads never return the same object.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart")]
		public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart PortPart
		{
		  get
		  {
				if (this.Instance == null)
				{
					return null;
				}
        var subEntity = this.Instance.GetSemanticElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
        if (subEntity != null && subEntity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart")
				{
					return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart(this.RiaSession, subEntity);
				}
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}
				if (value == null)
				{
					this.Instance.SemanticElement = null;
				}
				else
				{
				  // The element is assigned only when it differs, so setting the current value
				  // again leaves the entity untouched.
				  if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value.Instance))
				  {
				    this.Instance.SemanticElement = value.Instance;
				  }
				}
			}
		}

		/// <summary>
		/// PartNode and ReferenceNode both use the entity's single Parent slot, so setting one
		/// replaces the other. The getter returns a wrapper only when the parent's tag names
		/// PartNode; a parent tagged ReferenceNode gives null here and a wrapper from ReferenceNode
		/// below.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")]
		public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode PartNode
		{
		  get
		  {
				if (this.Instance == null)
				{
					return null;
				}
        var parent = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>();
        if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
				{
					return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode(this.RiaSession, parent);
				}
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}
				// Assigning null clears Parent whatever kind of parent was set, including a
				// ReferenceNode parent.
				if (value == null)
				{
					this.Instance.Parent = null;
				}
				else
				{
				  // Parent is reassigned only when it differs from the new value's entity.
				  if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
				  {
				    this.Instance.Parent = value.Instance;
				  }
				}
			}
		}

		/// <summary>
		/// Same as PartNode, but it wraps the parent only when its tag names ReferenceNode.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")]
		public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode ReferenceNode
		{
		  get
		  {
				if (this.Instance == null)
				{
					return null;
				}
        var parent = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>();
        if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
				{
					return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode(this.RiaSession, parent);
				}
				return null;
			}
			set
			{
				if (this.Instance == null)
				{
					return;
				}
				if (value == null)
				{
					this.Instance.Parent = null;
				}
				else
				{
				  if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
				  {
				    this.Instance.Parent = value.Instance;
				  }
				}
			}
		}

		/// <summary>
		/// Each read builds a fresh list of wrappers for the outgoing simple edges whose tag names
		/// ItemFlowRelationshipLink; other edges are skipped. Because the list is new, adding or
		/// removing items in it does not change the entity. A null Instance gives an empty list.
		/// </summary>
		public virtual IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink> OutgoingItemFlowRelationshipLinks
		{
			get
			{
				var result = new List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink>();
				if (this.Instance == null)
				{
					return result;
				}
				foreach (var item in this.Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
					result.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink(this.RiaSession, item));
				}
				return result;
			}
		}

		/// <summary>
		/// Same filter applied to incoming simple edges; the result is again a new, detached list.
		/// </summary>
		public virtual IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink> IncomingItemFlowRelationshipLinks
		{
			get
			{
				var result = new List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink>();
				if (this.Instance == null)
				{
					return result;
				}
				foreach (var item in this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
					result.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink(this.RiaSession, item));
				}
				return result;
			}
		}

		/// <summary>
		/// Runs the same shared update chain as EntityUpdated, with the same arguments.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

	}
}

#pragma warning restore 1591
