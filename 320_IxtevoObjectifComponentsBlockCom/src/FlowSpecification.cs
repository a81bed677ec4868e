/*
 * Presents a generic IDomainElement as a flow specification. Its nodes, flow properties and
 * generalisation links come from the element's DiagramElements, DomainElements, Dependencies,
 * Servers and Clients. Each relation getter filters its collection by the full wrapper type name
 * in SubtypeName and returns a new list of fresh wrappers on every call. The owner can be read as
 * a package or as a pattern, and both views share the same Parent reference. Only the Description
 * setter raises the UpdatedMethod handlers and Touches the element. The callbacks are static
 * delegate chains shared by every FlowSpecification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'FlowSpecification' (the live counterpart of FlowSpecificationRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	public class FlowSpecification : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session passed to every registered callback and to every child wrapper the relation
		/// getters build.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The element behind every property; both constructors assign it.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version read 0 when there is no instance.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public FlowSpecification(RiaSession session, IDomainElement instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// Stores the result of EntityService.UnproxyEntity for this session, not necessarily
			// the element passed in.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public FlowSpecification(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainElement();
			// Relation filters match on the full class name in SubtypeName, so a new element is
			// recognised as a flow specification only through this string.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// The handler chains are static, so a handler added here fires for every FlowSpecification
		/// instance; null means none is registered.
		/// </summary>
		private static Func<RiaSession, FlowSpecification, string> _validationMethod;
		private static Action<RiaSession, FlowSpecification, string> _updatedMethod;
		private static Action<RiaSession, FlowSpecification> _savedMethod;
		private static Action<RiaSession, FlowSpecification> _deletedMethod;
		private static Action<RiaSession, FlowSpecification> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, FlowSpecification, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Setters swap in the whole chain with Interlocked.Exchange; Add and Remove first
			// compute the new chain from the current one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, FlowSpecification, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, FlowSpecification> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, FlowSpecification> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, FlowSpecification> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, FlowSpecification, string> validationMethod)
		{
			// When the current chain is null, Delegate.Combine yields just the new handler; adding
			// the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, FlowSpecification, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, FlowSpecification, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching entry and yields null once the chain is
			// empty.
			ValidationMethod = (Func<RiaSession, FlowSpecification, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, FlowSpecification, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowSpecification, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, FlowSpecification, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, FlowSpecification, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, FlowSpecification> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowSpecification>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, FlowSpecification> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FlowSpecification>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, FlowSpecification> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowSpecification>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, FlowSpecification> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FlowSpecification>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowSpecification> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowSpecification>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowSpecification> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowSpecification>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Validators are invoked one by one through the invocation list, so every message is
			// kept, not just the last. Example: "X" then "Y" give "X", a line break and "Y"; a
			// single validator returning null gives an empty string.
			foreach (Func<RiaSession, FlowSpecification, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Raised by the Description setter with the property name after a new value has been
			// stored.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Makes the same call as EntityUpdated; both fire the UpdatedMethod chain.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		[DomainElementInstancePropertyAttribute()]
		public String Name
		{
			// Name, StereoType and the owner setters change the element directly and raise no
			// UpdatedMethod handlers.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")]
		public virtual IList<FlowSpecificationNode> FlowSpecificationNodes
		{
			get
			{
				// A new list is built per call, so changing it leaves the element's collections as
				// they are.
				IList<FlowSpecificationNode> result = new List<FlowSpecificationNode>();
				if (Instance == null) return result;
				// Wraps only those IAbstractDiagramNode entries of DiagramElements whose
				// SubtypeName is the FlowSpecificationNode wrapper name; other diagram elements
				// are skipped.
				foreach (IAbstractDiagramNode item in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"))
				{
					result.Add(new FlowSpecificationNode(RiaSession, item));
				}
				return result;
			}
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
		public virtual IList<FlowProperty> FlowProperties
		{
			get
			{
				IList<FlowProperty> result = new List<FlowProperty>();
				if (Instance == null) return result;
				// Picks the owned DomainElements tagged with the FlowProperty wrapper name.
				foreach (IDomainElement item in Instance.DomainElements.OfType<IDomainElement>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty"))
				{
					result.Add(new FlowProperty(RiaSession, item));
				}
				return result;
			}
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> ChildGeneralisationRelationships
		{
			get
			{
				IList<GeneralisationRelationship> result = new List<GeneralisationRelationship>();
				if (Instance == null) return result;
				// Reads Dependencies, whereas the super and sub lists below read Servers and
				// Clients; all three use the same GeneralisationRelationship filter.
				foreach (IDomainDependency item in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					result.Add(new GeneralisationRelationship(RiaSession, item));
				}
				return result;
			}
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual IPackage Package
		{
			// What a parent of another kind reads as is left to GetParentAs<IPackage>;
			// ParentAsPattern reads the same Parent as a Pattern.
			get { return Instance == null ? null : Instance.GetParentAs<IPackage>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Reassigns Parent only when it differs by Equals, and null clears it.
				// ParentAsPattern writes the same Parent, so setting a package replaces a pattern
				// owner, and the reverse.
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> SuperFlowSpecifications
		{
			get
			{
				IList<GeneralisationRelationship> result = new List<GeneralisationRelationship>();
				if (Instance == null) return result;
				// Takes this element's Servers, filtered to GeneralisationRelationship
				// dependencies.
				foreach (IDomainDependency item in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					result.Add(new GeneralisationRelationship(RiaSession, item));
				}
				return result;
			}
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
		public virtual IList<GeneralisationRelationship> SubFlowSpecifications
		{
			get
			{
				IList<GeneralisationRelationship> result = new List<GeneralisationRelationship>();
				if (Instance == null) return result;
				// Takes this element's Clients with the same filter, giving the relationships in
				// the opposite direction from SuperFlowSpecifications.
				foreach (IDomainDependency item in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
				{
					result.Add(new GeneralisationRelationship(RiaSession, item));
				}
				return result;
			}
		}

		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern ParentAsPattern
		{
			get { return Instance == null ? null : Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// Uses the same compare-then-assign on Parent as the Package setter.
				if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
			}
		}

		[DomainElementPropertyAttribute]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{ string ds = ""; var p = Instance.DomainElementProperties.FirstOrDefault( dp => dp.PropertyName == "Description"); if ( p != null && p.ValueAsRtf != null ) { ds = p.ValueAsRtf; }; return ds; }
			set
			{
				// A missing entry is created for this element and always written, while an
				// unchanged RTF string returns early. A change is stored, then raises
				// UpdatedMethod with "Description", then Touches the element.
				IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					property = new IDomainElementProperty();
					property.PropertyName = "Description";
					property.DomainElement = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				property.ValueAsRtf = value;
				EntityUpdated("Description");
				Instance.Touch();
			}
		}
	}
}
