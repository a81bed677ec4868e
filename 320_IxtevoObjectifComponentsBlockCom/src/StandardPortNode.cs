namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;


using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

	/// <summary>
	/// The Domain Entity Wrapper class for Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class StandardPortNode : AbstractDomainEntityWrapper

	{
		#region members

		/// <summary>
		/// Gets the session.
		/// </summary>
		/// <value>The session.</value>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public IAbstractDiagramNode Instance { get; private set; }

		/// <summary>
		/// Gets the entity instance
		/// </summary>
		/// <returns>The entity instance.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Indicates whether the entity is transient
		/// </summary>
		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		/// <summary>
		/// Indicates whether the entity is persistent.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		/// <summary>
		/// Indicates whether the entity is deleted.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Gets the Id property.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return Instance != null ? Instance.Id : 0; } }

		/// <summary>
		/// Gets the Version property.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version { get { return Instance != null ? Instance.Version : 0; } }
		
		/// <summary>
		/// Gets or sets the Name property.
		/// </summary>
		/// <value>The Name property.</value>
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}


		/// <summary>
		/// Gets or sets the StereoType property.
		/// </summary>
		/// <value>The StereoType property.</value>
		[SubsetsAttribute(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}


		/// <summary>
		/// Gets the AllProperties readonly collection property.
		/// </summary>
		/// <value>The AllProperties readonly collection property.</value>
		[SubsetsAttribute(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties 
		{ 
			get { return Instance.AllProperties; } 
		}
		
		/// <summary>
		/// Adds item to AllProperties
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		
		/// <summary>
		/// Removes item from AllProperties
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		#endregion members
		#region semantics part accessors

		/// <summary>
		/// Gets or sets the SemanticElement.
		/// </summary>
		/// <value>The SemanticElement.</value>
		[SubsetsAttribute(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
		public virtual StandardPort StandardPort
		{
			get
			{
                if (Instance == null)
                {
                    return null;
                }

				var obj = Instance.GetSemanticElementAs<IDomainElement>();
				// A semantic element is exposed only when its SubtypeName matches exactly. Any
				// other element gives null, so null can mean either "unset" or "of another type".
				// Each read builds a new wrapper around the same element.
				if (obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
				{
					return new StandardPort(this.RiaSession, obj);
				}
				else
				{
					return null;
				}

				
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }

				if (value == null)
				{
					Instance.SemanticElement = null;
				}
				else if(Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
				{
					Instance.SemanticElement = value.Instance;
				}
			}
		}
		#endregion semantics part accessors
		
		#region package accessors
		/// <summary>
		/// Gets or sets the Parent.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")]
		public virtual BlockNode BlockNode
		{
			get

			{
                if (Instance == null)
                {
                    return null;
                }

				// The parent is shared with InternalBlockDiagram. A node has one Parent, so it
				// returns a BlockNode only when that parent is a node of that subtype. For a
				// diagram parent, this property gives null.
				var obj = Instance.GetParentAs<IAbstractDiagramNode>();
				if (obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
				{
					return new BlockNode(RiaSession, obj);
				}
				else
				{
					return null;
				}
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }

				if (value == null)
				{
					Instance.Parent = null;
				}
				else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}
		#endregion package accessors
		#region simple edges source accessors

		/// <summary>
		/// Gets SourceEdges subsetted with edge type StandardPortRealizesLink.
		/// </summary>
		/// <value>An enumeration of StandardPortRealizesLink.</value>

		public virtual IList<StandardPortRealizesLink> StandardPortRealizesLinks
		{
			get
			{
                // A fresh list is built on every read. Adding to it or removing from it never
                // changes the node's edges, and a wrapper without an instance gives an empty list
                // rather than null.
                var collection = new List<StandardPortRealizesLink>();
                if (Instance == null)
                {
                    return collection;
                }

				// Only outgoing edges whose SubtypeName matches exactly are wrapped. Edges of
				// other subtypes are skipped silently.
				foreach(var edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
				{
						collection.Add(new StandardPortRealizesLink(RiaSession, edge));
				}
				return collection;
			}
		}
		#endregion simple edges source accessors
		#region simple edges source accessors

		/// <summary>
		/// Gets SourceEdges subsetted with edge type StandardPortUsesLink.
		/// </summary>
		/// <value>An enumeration of StandardPortUsesLink.</value>

		public virtual IList<StandardPortUsesLink> StandardPortUsesLinks
		{
			get
			{
                var collection = new List<StandardPortUsesLink>();
                if (Instance == null)
                {
                    return collection;
                }

				foreach(var edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
				{
						collection.Add(new StandardPortUsesLink(RiaSession, edge));
				}
				return collection;
			}
		}
		#endregion simple edges source accessors

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardPortNode"/> class.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="instance">The instance.</param>
		public StandardPortNode(RiaSession session, IAbstractDiagramNode instance)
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
			// The stored instance is the result of unproxying through the session, not necessarily
			// the object that was passed in. Comparisons elsewhere use Equals against Instance.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
			
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="StandardPortNode"/> class.
		/// </summary>
		/// <param name="session">The session.</param>
		public StandardPortNode(RiaSession session)
		{
			if(session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;
			// This creates a new transient node whose SubtypeName marks it as a StandardPortNode.
			// The type checks in other wrappers' accessors depend on that exact string.
			this.Instance = new IAbstractDiagramNode();
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode";
		}
		#endregion constructors
	
		#region package accessors
		/// <summary>
		/// Gets or sets the Parent.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram InternalBlockDiagram
		{
			get

			{
                if (Instance == null)
                {
                    return null;
                }

				var obj = Instance.GetParentAs<IAbstractDiagram>();
				if (obj != null && obj.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					return new InternalBlockDiagram(RiaSession, obj);
				}
				else
				{
					return null;
				}
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }

				if (value == null)
				{
					Instance.Parent = null;
				}
				else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}
		#endregion package accessors
		#region connector edges target accessors

		/// <summary>
		/// Gets OutgoingSimpleEdges subsetted with edge type ConnectorRelationshipLink.
		/// </summary>
		/// <value>An enumeration of ConnectorRelationshipLink.</value>

		public virtual IList<ConnectorRelationshipLink> OutgoingConnectorRelationshipLinks
		{
			get
			{
                var collection = new List<ConnectorRelationshipLink>();
                if (Instance == null)
                {
                    return collection;
                }

				foreach(var edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
						collection.Add(new ConnectorRelationshipLink(RiaSession, edge));
				}
				return collection;
			}
		}
		#endregion connector edges target accessors
		#region connector edges target accessors

		/// <summary>
		/// Gets IncomingSimpleEdges subsetted with edge type ConnectorRelationshipLink.
		/// </summary>
		/// <value>An enumeration of ConnectorRelationshipLink.</value>

		public virtual IList<ConnectorRelationshipLink> IncomingConnectorRelationshipLinks
		{
			get
			{
                var collection = new List<ConnectorRelationshipLink>();
                if (Instance == null)
                {
                    return collection;
                }

				// Incoming and outgoing connector edges are listed separately. A connector runs
				// between two ports, so callers that need every connection must merge both lists.
				foreach(var edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
						collection.Add(new ConnectorRelationshipLink(RiaSession, edge));
				}
				return collection;
			}
		}
		#endregion connector edges target accessors


		#region methods

		/// <summary>
		/// Calls all the ValidationMethods. 
		/// </summary>
		/// <returns>A concatenated string of all the ValidationMethods return strings.</returns>
		public override string Validate()
		{
		    if (ValidationMethod != null)
			{
				string errorMessages = string.Empty;

				// Each handler is called in subscription order through its own delegate, so every
				// handler's message is collected. Invoking the multicast delegate directly would
				// return only the last handler's string.
				foreach (var invocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, StandardPortNode, string>>())
				{
					// A newline goes in only once something has been collected. If the first
					// handler returns null or empty, the next message still starts without a
					// separator. Empty results from later handlers still append a bare newline, so
					// two handlers returning "A" and "" give "A" followed by a newline.
					errorMessages += ((string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + invocation(this.RiaSession, this));
				}
				return errorMessages;
			}

			return string.Empty;
		}
		#endregion methods

		/// <summary>
		/// Gets or sets the ValidationMethod .
		/// </summary>
		public static Func<RiaSession, StandardPortNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The backing field is replaced atomically, but the += and -= in the Add and Remove
			// methods read and then write it. Two registrations running at the same time can
			// therefore lose one of the handlers.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Calls all the EntityUpdatedMethods
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
		    {
				// The snapshot is read twice, once for the null test and once for the call. If the
				// last handler is removed in between, the call can see null.
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		/// <summary>
		/// Gets or sets the UpdatedMethod.
		/// </summary>
		public static Action<RiaSession, StandardPortNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}


		/// <summary>
		/// Calls all the EntityDeletedMethods
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
		    {
				DeletedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Gets or sets the DeletedMethod .
		/// </summary>
		public static Action<RiaSession, StandardPortNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		#region remote validation
		/// <summary>
		/// Adds validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void AddValidationMethod(Func<RiaSession, StandardPortNode, string> validationMethod)
		{
			// Handlers are static and shared by every StandardPortNode in every session. Adding
			// the same delegate twice makes it run twice, and removing a delegate that was never
			// added leaves the list unchanged.
			ValidationMethod += validationMethod;
		}

		/// <summary>
		/// Removes validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void RemoveValidationMethod(Func<RiaSession, StandardPortNode, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}
		#endregion remote validation
		#region remote updates
		/// <summary>
		/// Adds updated method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void AddUpdatedMethod(Action<RiaSession, StandardPortNode, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// Removes updated method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, StandardPortNode, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}
		#endregion remote updates

		/// <summary>
		/// Calls all the EntitySavedMethods
		/// </summary>
	    public override void EntitySaved()
	    {
			if (SavedMethod != null)
		    {
				SavedMethod(this.RiaSession, this);
			}
	    }

		/// <summary>
		/// Gets or sets the SavedMethod .
		/// </summary>
	    public static Action<RiaSession, StandardPortNode> SavedMethod
	    {
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
	    }

		#region remote delete and save
		/// <summary>
		/// Adds saved method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void AddSavedMethod(Action<RiaSession, StandardPortNode> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		/// <summary>
		/// Removes saved method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void RemoveSavedMethod(Action<RiaSession, StandardPortNode> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Adds deleted method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void AddDeletedMethod(Action<RiaSession, StandardPortNode> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Removes deleted method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, StandardPortNode> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}
        #endregion remote delete and save

        private static Func<RiaSession, StandardPortNode, string> _validationMethod;
        private static Action<RiaSession, StandardPortNode, string> _updatedMethod;

        private static Action<RiaSession, StandardPortNode> _deletedMethod;

        private static Action<RiaSession, StandardPortNode> _savedMethod;
		#region EntityLifecycleUpdatedMethod

		private static Action<RiaSession, StandardPortNode> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Gets or sets the EntityLifecycleUpdatedMethod .
		/// </summary>
		public static Action<RiaSession, StandardPortNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds entity lifecycle updated method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Removes entity lifecycle updated method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Calls all the EntityLifecycleUpdatedMethods.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// Lifecycle handlers are a separate list from update, save and delete handlers, and
			// only this method runs them.
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Invokes updated methods before we execute all/some statements
		/// </summary>
		/// <param name="propertyName">Property name of data being modified (updated/deleted/inserted)</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same thing as EntityUpdated: it runs the same update handlers with the
			// property name.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
		#endregion EntityLifecycleUpdatedMethod
	}

}
