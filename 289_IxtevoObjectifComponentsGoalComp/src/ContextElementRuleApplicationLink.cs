/*
 * Wraps an IAbstractDiagramEdge entity as a typed goal-diagram link, forwarding identity, state
 * flags, name, stereotype and property members straight to the wrapped edge. Typed navigation
 * properties read the edge's semantic element, parent, source and target, and return a new wrapper
 * only when that entity's SubtypeName equals the expected wrapper's full type name. Their setters
 * write back only when the referenced instance differs. Static delegate slots hold validation,
 * update, save, delete and lifecycle callbacks shared by every instance, and the overridden hooks
 * call them with the instance's session and the wrapper itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	/// <summary>
	/// The attribute names IAbstractDiagramEdge, the entity type held in Instance.
	/// </summary>
	[DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
	public class ContextElementRuleApplicationLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session from the constructor, handed to every wrapper the navigation getters build and
		/// to every registered callback.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Assigned only by the constructors.
		/// </summary>
		public IAbstractDiagramEdge Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The three state flags read Instance with no null check, unlike Id and Version.
		/// </summary>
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

		[DomainElementInstancePropertyAttribute()]
		public Int64 Id
		{
			get
			{
				// Returns 0 rather than throwing when there is no instance.
				return Instance != null ? Instance.Id : 0;
			}
		}

		[DomainElementInstancePropertyAttribute()]
		public Int64 Version
		{
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}

		[DomainElementInstancePropertyAttribute()]
		public string Name
		{
			// No null guard here, so this throws if Instance is null.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		
		[Subsets(typeof(IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
		
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// AllProperties is a read-only collection, so additions and removals go through the edge
		/// via this method and the next.
		/// </summary>
		public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		 
		public ContextElementRuleApplicationLink(RiaSession session, IAbstractDiagramEdge instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (instance == null)
				throw new ArgumentNullException("instance");

			RiaSession = session;
			// Stores whatever EntityService.UnproxyEntity returns for this session, not
			// necessarily the reference passed in.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		public ContextElementRuleApplicationLink(RiaSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			RiaSession = session;
			Instance = new IAbstractDiagramEdge();
			// This subtype string marks the new edge as this wrapper's kind; the getters below use
			// the same rule, comparing a related entity's SubtypeName to a wrapper's full type
			// name.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink";
		}

		
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication")]
		public virtual ContextElementRuleApplication ContextElementRuleApplication
		{
			get
			{
				if (Instance == null)
					return null;

				// A semantic element that is not an IDomainDependency, or has another subtype,
				// yields null instead of an exception; each successful read builds a new wrapper
				// object.
				var value = Instance.GetSemanticElementAs<IDomainDependency>();
				if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication")
					return new ContextElementRuleApplication(RiaSession, value);

				return null;
			}
			set
			{
				if (Instance == null)
					return;

				if (value == null)
				{
					Instance.SemanticElement = null;
					return;
				}

				// Assigns only when no element is set or the current one is not equal to the new
				// instance.
				if (Instance.SemanticElement == null ||
				!Instance.SemanticElement.Equals(value.Instance))
					Instance.SemanticElement = value.Instance;
			}
		}
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual SystemContextDiagram SystemContextDiagram
		{
			get
			{
				if (Instance == null)
					return null;

				// The owner is read as an IAbstractDiagram parent and filtered by subtype in the
				// same way.
				var value = Instance.GetParentAs<IAbstractDiagram>();
				if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
					return new SystemContextDiagram(RiaSession, value);

				return null;
			}
			set
			{
				if (Instance == null)
					return;

				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// Clearing uses null; otherwise the parent is replaced only when it differs.
				if (Instance.Parent == null ||
				!Instance.Parent.Equals(value.Instance))
					Instance.Parent = value.Instance;
			}
		}

		public virtual SystemContextRuleNode SystemContextRuleNode
		{
		    get
		    {
		        // A null instance or an unset source both give null.
		        var d = Instance?.Source;
		        if (d == null)
		            return null;
		        var value = d as IAbstractDiagramNode;
		        // When the source is not already typed as a diagram node, it is reloaded by Id;
		        // for example, a source with Id 42 becomes
		        // QueryEntity<IAbstractDiagramNode>(session, 42), and a failed lookup yields null.
		        if (value == null)
		            value = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, d.Id);
		        if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode")
		            return new SystemContextRuleNode(RiaSession, value);

		        return null;
		    }
		    set
		    {
		        if (Instance == null)
		            return;

		        if (value == null)
		        {
		            Instance.Source = null;
		            return;
		        }

		        // Writes the source only when it is unset or differs from the new node's instance.
		        if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
		            Instance.Source = value.Instance;
		    }
		}

		public virtual SystemContextElementNode SystemContextElementNode
		{
		    get
		    {
		        // Same lookup as the source side, applied to the edge's target and the
		        // element-node subtype.
		        var d = Instance?.Target;
		        if (d == null)
		            return null;
		        var value = d as IAbstractDiagramNode;
		        if (value == null)
		            value = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, d.Id);
		        if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode")
		            return new SystemContextElementNode(RiaSession, value);

		        return null;
		    }
		    set
		    {
		        if (Instance == null)
		            return;

		        if (value == null)
		        {
		            Instance.Target = null;
		            return;
		        }

		        // Writes the target only when it is unset or differs from the new node's instance.
		        if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
		            Instance.Target = value.Instance;
		    }
		}


		
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var errors = string.Empty;
				// Each registered validator runs in registration order; each result after
				// non-empty text gets a newline in front, so results "A" and "B" give "A\nB",
				// while "" then "B" gives just "B".
				foreach (var @delegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContextElementRuleApplicationLink, string>>())
				{
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + @delegate(RiaSession, this);
				}
				return errors;
			}
			// With no validators registered, the result is an empty string.
			return string.Empty;
		}

		private static Func<RiaSession, ContextElementRuleApplicationLink, string> _validationMethod;
		/// <summary>
		/// Shared by all instances; the setter is private, so only AddValidationMethod and
		/// RemoveValidationMethod change it, and it swaps the field with Interlocked.Exchange.
		/// </summary>
		public static Func<RiaSession, ContextElementRuleApplicationLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

        /// <summary>
        /// Hands the changed property's name to every registered update callback.
        /// </summary>
        public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		} 

		private static Action<RiaSession, ContextElementRuleApplicationLink, string> _updatedMethod;
		/// <summary>
		/// Shared update callbacks, changed only through AddUpdatedMethod and RemoveUpdatedMethod.
		/// </summary>
		public static Action<RiaSession, ContextElementRuleApplicationLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Runs the shared delete callbacks with this wrapper.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
				DeletedMethod(RiaSession, this);
		}
		
		private static Action<RiaSession, ContextElementRuleApplicationLink> _deletedMethod;
		public static Action<RiaSession, ContextElementRuleApplicationLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, ContextElementRuleApplicationLink, string> validationMethod)
		{
			// Standard delegate combination: adding the same method twice makes it run twice.
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<RiaSession, ContextElementRuleApplicationLink, string> validationMethod)
		{
			// Delegate removal takes away only the last matching registration, and does nothing if
			// the method is not registered.
			ValidationMethod -= validationMethod;
		}

		public static void AddUpdatedMethod(Action<RiaSession, ContextElementRuleApplicationLink, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, ContextElementRuleApplicationLink, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		/// <summary>
		/// Runs the shared save callbacks after the entity is reported saved.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
				SavedMethod(RiaSession, this);
		}
		
		private static Action<RiaSession, ContextElementRuleApplicationLink> _savedMethod;
		public static Action<RiaSession, ContextElementRuleApplicationLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, ContextElementRuleApplicationLink> savedMethod)
		{
			// Registration is static, so it applies to every instance of this wrapper.
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, ContextElementRuleApplicationLink> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public static void AddDeletedMethod(Action<RiaSession, ContextElementRuleApplicationLink> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, ContextElementRuleApplicationLink> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}


    	private static Action<RiaSession, ContextElementRuleApplicationLink> _entityLifecycleUpdatedMethod;
		/// <summary>
		/// Shared lifecycle callbacks, changed only through the Add and Remove methods below.
		/// </summary>
		public static Action<RiaSession, ContextElementRuleApplicationLink> EntityLifecycleUpdatedMethod 
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContextElementRuleApplicationLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContextElementRuleApplicationLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		/// <summary>
		/// Runs the lifecycle callbacks with this wrapper's session and the wrapper itself.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
				EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		#region IDomainEntityWrapper implementation

		/// <summary>
		/// Same callbacks as EntityUpdated, invoked through the null-conditional operator.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		#endregion
 
	}

 }
