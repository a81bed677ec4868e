using System;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	// Generated class DomainEntityWrapperAttribute has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
	[DomainEntityWrapperAttribute(typeof(IDomainDependency))]
	// Generated class IsReferenceOfElementAttribute has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
	[IsReferenceOfElementAttribute(typeof(InternalBlockDiagram))]
	// Generated class AllowedCopyMoveActionAttribute has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
	[AllowedCopyMoveActionAttribute(CopyMoveAction.Copy, false)]
 	public class InternalBlockDiagramReference : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These handlers are static, so every instance in every session shares them. Registration
		/// applies to the type as a whole, not to one reference.
		/// </summary>
		private static Func<RiaSession, InternalBlockDiagramReference, string> _validationMethod;
		private static Action<RiaSession, InternalBlockDiagramReference,string> _updatedMethod;
		private static Action<RiaSession, InternalBlockDiagramReference> _deletedMethod;

		/// <summary>
		/// The session given at construction is passed to every handler and to wrappers made for
		/// the diagram.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }
		
		public override object GetInstance()
		{
			return this.Instance;
		}

		// Generated property IsEntityTransient has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		public override bool IsEntityTransient
		{
			get
			{
				// The entity state comes straight from the wrapped dependency, read through its
				// IElement view. The wrapper keeps no state of its own.
				return Instance.IsEntityTransient;
			}
		}

		// Generated property IsEntityPersistent has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		// Generated property IsEntityDeleted has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}

		// Generated property Id has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		[DomainElementInstancePropertyAttribute()]
		public long Id
		{

			get
			{
				// With no instance the wrapper reports 0. Both constructors always set Instance,
				// so this is only reached if unproxying yields nothing.
				return (Instance != null ? Instance.Id : 0);
			}
		}

		// Generated property Version has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		[DomainElementInstancePropertyAttribute()]
		public long Version
		{

			get
			{
				return (Instance != null ? Instance.Version : 0);
			}
		}

		public override string Validate()
		{
			// With no handlers registered, validation always passes with an empty message.
			if (ValidationMethod != null)
			{
				var validationMessage = string.Empty;
				// Each handler is called on its own, because invoking the multicast Func directly
				// would return only the last handler's message; this loop keeps all of them, in
				// the order they were added.
				foreach (Func<RiaSession, InternalBlockDiagramReference, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, InternalBlockDiagramReference, string>>())
				{
					// A line break goes in only when the text so far is not empty. For handlers
					// that return "A", "", "B" the result is "A" + newline + "B" + newline, since
					// the empty second result still leaves text behind it. For "", "B" the result
					// is just "B". A null result adds nothing.
					validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + method(RiaSession, this);
				}
				return validationMessage;
			}

			return string.Empty;
		}

		public static Func<RiaSession, InternalBlockDiagramReference, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange swaps in the new delegate reference in one step, so a
				// reader sees either the old list or the new one.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		// Generated property Name has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		[DomainElementInstancePropertyAttribute()]
		public string Name
		{
			get
			{
				return
					Instance.Name;
			}
			set
			{
				Instance.Name = value ;
			}
		}

		// Generated property StereoType has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property [IElement.getStereoType()] name="StereoType" type="IStereoType"
		//               description="The StereoType connected to this element"
		//               member="Subsets" relationship="IElement" subsets="false">
		//   <RIA_Cardinality min="0" max="1" />
		// </RIA_Property>
		[SubsetsAttribute(typeof(IElement), "StereoType" )]
		public IStereoType StereoType
		{
			get
			{
				return
					Instance.StereoType;
			}
			set
			{
				Instance.StereoType = value ;
			}
		}

		// Generated property AllProperties has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property [IElement.getAllProperties()] name="AllProperties" type="IProperty"
		//               description="The unordered collection of properties owned by this element"
		//               member="Subsets" relationship="IElement" subsets="false">
		//   <RIA_Cardinality min="0" max="*">
		//      <RIA_LiteralCardinalityValue value="*" kind="Star" />
		//   </RIA_Cardinality>
		// </RIA_Property>
		[SubsetsAttribute(typeof(IElement), "AllProperties" )]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return
					Instance.AllProperties;
			}
		}

		// Appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property [IElement.getAllProperties()] name="AllProperties" type="IProperty"
		//               description="The unordered collection of properties owned by this element"
		//               member="Subsets" relationship="IElement" subsets="false">
		//   <RIA_Cardinality min="0" max="*">
		//      <RIA_LiteralCardinalityValue value="*" kind="Star" />
		//   </RIA_Cardinality>
		// </RIA_Property>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties((item));
		}

		// Appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property [IElement.getAllProperties()] name="AllProperties" type="IProperty"
		//               description="The unordered collection of properties owned by this element"
		//               member="Subsets" relationship="IElement" subsets="false">
		//   <RIA_Cardinality min="0" max="*">
		//      <RIA_LiteralCardinalityValue value="*" kind="Star" />
		//   </RIA_Cardinality>
		// </RIA_Property>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties((item));
		}

		public InternalBlockDiagramReference(RiaSession session, IDomainDependency instance)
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
			// The stored instance is the unproxied form of the given dependency, so later Equals
			// checks and casts work on the underlying entity rather than the proxy passed in.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// This creates a new dependency entity owned by this wrapper. Parent, client and server
		/// are still unset until the matching properties are assigned.
		/// </summary>
		public InternalBlockDiagramReference(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// Generated constructor has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
			Instance = new IDomainDependency();
			// This full type name marks the dependency as this reference kind. The same kind of
			// check in the InternalBlockDiagram getter shows that readers match the exact string,
			// so it must stay equal to this class's full name.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference";
		}

		// Generated property ParentPackage has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property name="ParentPackage" type="IPackage"
		//               description="The Package that is acting as a holder of modeling elements"
		//               member="Redefines" relationship="IDependsRelationship" subsets="true"
		//               redefinesProperty="Owner">
		//   <RIA_Cardinality min="0" max="1" />
		// </RIA_Property>
		[SubsetsAttribute(typeof(IElement), "Owner" )]
		public virtual IPackage ParentPackage
		{
			get
			{
				// The parent is read as a package. A parent of another kind is handled by
				// GetParentAs, not here.
				return (Instance != null ? Instance.GetParentAs<IPackage>() : null);
			}
			// A null value clears the parent. A different value replaces it. An equal value leaves
			// the stored reference untouched.
			set
			{
				if (Instance != null)
				{
					if (value == null)
					{
						Instance.Parent = null;
					}
					else if ((Instance.Parent == null) || (!Instance.Parent.Equals(value)))
					{
						Instance.Parent = value;
					}
				}
			}
		}

		// Generated property ClientPackage has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property name="ClientPackage" type="IPackage"
		//               description="The dependent software entity in the client role"
		//               member="Redefines" relationship="IDependsRelationship" subsets="true"
		//               redefinesProperty="ClientElement">
		//   <RIA_Cardinality min="1" max="1" />
		// </RIA_Property>
		[SubsetsAttribute(typeof(IDependsRelationship), "ClientElement" )]
		public virtual IPackage ClientPackage
		{
			get
			{
				return (Instance != null ? Instance.GetClientElementAs<IPackage>() : null);
			}
			// The client uses the same clear, replace or keep rule as the parent.
			set
			{
				if (Instance != null)
				{
					if (value == null)
					{
						Instance.ClientElement = null;
					}
					else if ((Instance.ClientElement == null) || (!Instance.ClientElement.Equals(value)))
					{
						Instance.ClientElement = value;
					}
				}
			}
		}

		// Generated property InternalBlockDiagram has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		// <RIA_Property name="InternalBlockDiagram"
		//               type="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"
		//               description="The Diagram of this BlockReference" member="Redefines"
		//               relationship="IDependsRelationship" subsets="true"
		//               redefinesProperty="ServerElement">
		//   <RIA_Cardinality min="1" max="1" />
		// </RIA_Property>
		[SubsetsAttribute(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" )]
		public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram InternalBlockDiagram
		{
			get
			{
				if (Instance != null)
				{
					IAbstractDiagram instance = Instance.GetServerElementAs<IAbstractDiagram>();
					if (instance != null)
					{
						// The server element is only wrapped when its SubtypeName names this
						// diagram type. Any other diagram, or no diagram at all, gives null, so
						// callers must handle null even though the cardinality says exactly one.
						if (instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
						{
							// Each read builds a new wrapper around the stored diagram, so two
							// reads give different wrapper objects over the same instance.
							return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram(RiaSession, instance);
						}
					}
				}

				return null;
			}
			// The relationship stores the wrapped diagram instance, not the wrapper, and compares
			// against value.Instance for the same reason.
			set
			{
				if (Instance != null)
				{
					if (value == null)
					{
						Instance.ServerElement = null;
					}
					else if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}
			}
		}


		/// <summary>
		/// An update with no registered handlers is ignored.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
			    UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, InternalBlockDiagramReference, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Delete handlers get the wrapper after the entity is deleted, so IsEntityDeleted can be
		/// checked inside them.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
			    DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, InternalBlockDiagramReference> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Adding the same handler twice means it runs twice. Removing it drops only the last added
		/// copy.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, InternalBlockDiagramReference, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<RiaSession, InternalBlockDiagramReference, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

		public static void AddUpdatedMethod(Action<RiaSession, InternalBlockDiagramReference, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, InternalBlockDiagramReference, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		private static Action<RiaSession, InternalBlockDiagramReference> _savedMethod;

		/// <summary>
		/// A save with no registered handlers does nothing. Handlers run in the order they were
		/// added.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, InternalBlockDiagramReference> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, InternalBlockDiagramReference> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, InternalBlockDiagramReference> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public static void AddDeletedMethod(Action<RiaSession, InternalBlockDiagramReference> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, InternalBlockDiagramReference> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		private static Action<RiaSession, InternalBlockDiagramReference> _entityLifecycleUpdatedMethod;

		public static Action<RiaSession, InternalBlockDiagramReference> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, InternalBlockDiagramReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, InternalBlockDiagramReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		// Generated method EntityLifecycleUpdated has been appended by Ixtevo.EntityExtensionGenerator.FactoryExtension
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// This fires the same handlers as EntityUpdated, so code that calls both will notify each
		/// handler twice.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
