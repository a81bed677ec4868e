/*
 * Wraps a diagram-edge entity as a typed link from an ActorNode source to a PersonaNode target,
 * owned by a UseCaseDiagram and tied to a RepresentsRship semantic element. Plain properties
 * forward to the wrapped Instance. The typed navigation getters read the related entity and build
 * a fresh wrapper only when its SubtypeName string matches the expected wrapper; otherwise they
 * return null. The setters write the entity only when the new value differs. Validation and
 * lifecycle hooks call static delegates shared by all RepresentsLink instances, which callers
 * compose through the Add and Remove methods.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Microsoft.CSharp;
	using System.Xml.Linq;
	using System.Collections.ObjectModel;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using System.Threading;

	/// <summary>
	/// Registered as the wrapper for IAbstractDiagramEdge; holds one entity plus the session used
	/// to reach related entities and to pass to hooks.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public class RepresentsLink : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every wrapper the getters create, to EntityService lookups and to each hook
		/// delegate.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The instance this wrapper wraps.
		/// </summary>
		public IAbstractDiagramEdge Instance { get; private set; }

		/// <summary>
		/// Hands out the wrapped entity itself, as object, for framework code that works below the
		/// wrapper layer.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}
		/// <summary>
		/// The three state flags read Instance without a null check, unlike Id and Version below.
		/// </summary>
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
		/// Yields 0 instead of throwing when no entity is wrapped; Version follows the same rule.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				return Instance == null ? 0 : Instance.Id;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance == null ? 0 : Instance.Version;
			}
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			get
            {
                return (Instance.Name);
            }
            set
            {
                Instance.Name = value;
            }
        }

		/// <summary>
		/// Subsets maps this property onto the StereoType member of IElement; reads and writes go
		/// straight to the entity.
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
		/// Read-only view of the entity's properties; changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to the entity.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return (Instance.AllProperties);
            }
		}

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

		/// <summary>
		/// Wraps an existing entity; both arguments must be non-null or ArgumentNullException is
		/// thrown before any state is set.
		/// </summary>
		public RepresentsLink(RiaSession session, IAbstractDiagramEdge instance)
			: base()
		{
			if (session == null)
				throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
			// Stores what UnproxyEntity returns for this session rather than the object passed in.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		/// <summary>
		/// Creates a brand-new edge entity for this session instead of wrapping an existing one.
		/// </summary>
		public RepresentsLink(RiaSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			RiaSession = session;
			this.Instance = new IAbstractDiagramEdge();
			// Tags the new entity with this wrapper's full type name, the same kind of string the
			// getters below compare SubtypeName against to pick a wrapper.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink";
		}

        /// <summary>
        /// Each read returns a new RepresentsRship object, so two reads are never the same
        /// reference even when they wrap the same entity.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship")]
        public virtual RepresentsRship RepresentsRship
        {
            get
            {
                if (Instance == null)
                    return null;

				IDomainDependency entity = Instance.GetSemanticElementAs<IDomainDependency>();
				// If a semantic element exists but its SubtypeName names some other wrapper, the
				// getter returns null as though none were set.
				if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsRship")
                    return new RepresentsRship(RiaSession, entity);

    			return null;
            }
            // Null clears the semantic element. Otherwise the assignment happens only when the
            // current value is null or not Equals to value.Instance, so setting the same entity
            // again writes nothing.
            set
            {

                if (Instance == null)
                    return;

                if (value == null)
                {
                    this.Instance.SemanticElement = null;
                    return;
                }

                // (if currently null) or (if different): assign
                if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                    Instance.SemanticElement = value == null ? null : value.Instance;
            }
        }

        /// <summary>
        /// The owner is read as an IAbstractDiagram parent and is exposed only when it is tagged as
        /// a UseCaseDiagram; the setter clears or changes Parent under the same rules as
        /// RepresentsRship.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
        public virtual UseCaseDiagram UseCaseDiagram
        {
            get
            {
                if (Instance == null)
                    return null;

				IAbstractDiagram entity = Instance.GetParentAs<IAbstractDiagram>();
				if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                    return new UseCaseDiagram(RiaSession, entity);

    			return null;
            }
            set
            {

                if (Instance == null)
                    return;

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                // (if currently null) or (if different): assign
                if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value == null ? null : value.Instance;
            }
        }

        /// <summary>
        /// Null-conditional access makes the getter return null when either Instance or its Source
        /// is missing.
        /// </summary>
        public virtual ActorNode SourceNode
        {
            get
            {
                var entity = Instance?.Source;
                if (entity == null)
                    return null;

                var asIAbstractDiagramNode = entity as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                // When Source is not already an IAbstractDiagramNode object, the node is loaded by
                // Id through EntityService. A failed lookup falls through to null.
                if (asIAbstractDiagramNode == null)
                    asIAbstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession ,entity.Id);
				
				// Only a node tagged as ActorNode is wrapped. A source that is a PersonaNode, for
				// example, reads as null.
				if(asIAbstractDiagramNode != null && asIAbstractDiagramNode.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")
                    return new ActorNode(RiaSession, asIAbstractDiagramNode);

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

                // (if currently null) or (if different): assign
                if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                    Instance.Source = value == null ? null : value.Instance;
            }
        }

        /// <summary>
        /// Mirrors SourceNode for the Target end, accepting only nodes tagged as PersonaNode, with
        /// the same Id lookup fallback.
        /// </summary>
        public virtual PersonaNode TargetNode
        {
            get
            {
                var entity = Instance?.Target;
                if (entity == null)
                    return null;

                var asIAbstractDiagramNode = entity as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                if (asIAbstractDiagramNode == null)
                    asIAbstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession ,entity.Id);
				
				if(asIAbstractDiagramNode != null && asIAbstractDiagramNode.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")
                    return new PersonaNode(RiaSession, asIAbstractDiagramNode);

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

                // (if currently null) or (if different): assign
                if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                    Instance.Target = value == null ? null : value.Instance;
            }
        }

		/// <summary>
		/// Returns string.Empty when no validator is registered. Otherwise it joins the validators'
		/// messages in registration order.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string result = string.Empty;
				// GetInvocationList is needed because invoking a combined Func directly returns
				// only the last delegate's result, and each message must be collected.
				foreach (Func<RiaSession, RepresentsLink, string> invocationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RepresentsLink, string>>())
				{
					// A newline is inserted only once result is non-empty. For validators
					// returning "A" then "B", result goes "A", then "A"+NewLine+"B". For "" then
					// "B" it ends as "B". For "A" then "" it ends as "A" plus a trailing NewLine.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + invocationMethod(RiaSession, this);
				}
				return result;
			}

			return string.Empty;
		}

		/// <summary>
		/// Static, so one composed delegate serves every RepresentsLink. The private setter means
		/// only AddValidationMethod and RemoveValidationMethod change it.
		/// </summary>
		private static Func<RiaSession, RepresentsLink, string> _validationMethod = null;
		public static Func<RiaSession, RepresentsLink, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Passes the changed property's name through to the registered handlers. Nothing happens
		/// when none are registered.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
        private static Action<RiaSession, RepresentsLink, string> _updatedMethod = null;
		public static Action<RiaSession, RepresentsLink, string> UpdatedMethod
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
		/// Runs the deletion handlers, if any, with this wrapper and its session.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}
        private static Action<RiaSession, RepresentsLink> _deletedMethod = null;
		public static Action<RiaSession, RepresentsLink> DeletedMethod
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
		/// Delegate.Combine with a null current value yields just the new delegate. Adding the same
		/// delegate twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, RepresentsLink, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, RepresentsLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Delegate.Remove drops the last matching occurrence. Removing the only one leaves null,
		/// so Validate then returns string.Empty.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, RepresentsLink, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, RepresentsLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		public static void AddUpdatedMethod(Action<RiaSession, RepresentsLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RepresentsLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<RiaSession, RepresentsLink, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RepresentsLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Runs the save handlers, if any, in the order they were added.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}
        private static Action<RiaSession, RepresentsLink> _savedMethod = null;
		public static Action<RiaSession, RepresentsLink> SavedMethod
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
		public static void AddSavedMethod(Action<RiaSession, RepresentsLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RepresentsLink>)Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<RiaSession, RepresentsLink> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RepresentsLink>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, RepresentsLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RepresentsLink>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<RiaSession, RepresentsLink> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RepresentsLink>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Same storage scheme as the other hooks: static, composed by Add and Remove, written
		/// through Interlocked.Exchange.
		/// </summary>
		private static Action<RiaSession, RepresentsLink> _entityLifecycleUpdatedMethod = null;
		public static Action<RiaSession, RepresentsLink> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RepresentsLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RepresentsLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RepresentsLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RepresentsLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Called with no property name, unlike EntityUpdated. Handlers receive only the session
		/// and this wrapper.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Calls the same UpdatedMethod handlers as EntityUpdated, but the null-conditional reads
		/// the delegate only once before invoking it.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) 
		{ 
			UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
		}
	}
}
