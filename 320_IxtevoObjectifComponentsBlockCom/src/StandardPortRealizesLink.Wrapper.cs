/*
 * Wraps one IAbstractDiagramEdge entity so it can be used as a standard-port "realizes" link. Most
 * scalar members forward straight to the entity. The related semantic element, owner, source and
 * target are exposed as specific wrapper types, chosen by comparing the related entity's
 * SubtypeName with a wrapper class's full name. Static delegate slots hold validation, update,
 * delete, save and lifecycle hooks shared by every instance, and the instance overrides call them
 * with the wrapper's session and the wrapper itself. A wrapper is built either around an existing
 * entity after unproxying it, or around a new edge stamped with this class's full name as its
 * SubtypeName.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
	public partial class StandardPortRealizesLink : AbstractDomainEntityWrapper
	{

		/// <summary>
		/// These hook slots are static, so a handler registered once runs for every
		/// StandardPortRealizesLink in every session.
		/// </summary>
		static Func<RiaSession, StandardPortRealizesLink, string> _validationMethod;
		static Action<RiaSession, StandardPortRealizesLink, string> _updatedMethod;
		static Action<RiaSession, StandardPortRealizesLink> _deletedMethod;
		static Action<RiaSession, StandardPortRealizesLink> _savedMethod;
		static Action<RiaSession, StandardPortRealizesLink> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// The session is handed to every wrapper the getters create, to entity queries and to
		/// every hook call.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagramEdge Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// The state flags read Instance without a null check, unlike Id and Version; both
		/// constructors leave Instance set.
		/// </summary>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		// Property id
		[DomainElementInstanceProperty]
		public long Id
		{
			// Falls back to 0 instead of throwing when Instance is null.
			get {
				return Instance != null ? Instance.Id : 0;
			}
		}
		// Property version
		[DomainElementInstanceProperty]
		public long Version
		{
			get {
				return Instance != null ? Instance.Version : 0;
			}
		}
		// Property name
		[DomainElementInstanceProperty]
		public string Name
		{
			get {
				return Instance.Name;
			}
			set {
				Instance.Name = value;
			}
		}
		// Property stereoType
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get {
				return Instance.StereoType;
			}
			set {
				Instance.StereoType = value;
			}
		}
		// Property allProperties
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get {
				return Instance.AllProperties;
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
		// Property semanticElementAs
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship")]
		public virtual StandardPortRealizesRelationship StandardPortRealizesRelationship
		{
			get {
				if (Instance == null) {
					return null;
				}
				// A new wrapper is built on each read, so two reads give distinct wrapper objects
				// over the same entity. A dependency whose SubtypeName names some other class
				// yields null, not a wrapper of another type.
				IDomainDependency entity = Instance.GetSemanticElementAs<IDomainDependency>();
				if (entity != null && entity.SubtypeName == typeof(StandardPortRealizesRelationship).FullName) {
					return new StandardPortRealizesRelationship(RiaSession, entity);
				}
				return null;
			}
			set {
				if (Instance != null) {
					if (value == null) {
						Instance.SemanticElement = null;
						return;
					}
				// The Equals check skips the assignment when the same entity is already the
				// semantic element, so re-setting an equal value leaves the entity unchanged.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance)) {
						Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
		// Property ownerAs
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram BlockDiagram
		{
			get {
				if (Instance == null) {
					return null;
				}
				// BlockDiagram and InternalBlockDiagram both map to Instance.Parent, so at most
				// one of them returns non-null for a given parent, and setting either one replaces
				// whatever the other held.
				IAbstractDiagram entity = Instance.GetParentAs<IAbstractDiagram>();
				if (entity != null && entity.SubtypeName == typeof(BlockDiagram).FullName) {
					return new BlockDiagram(RiaSession, entity);
				}
				return null;
			}
			set {
				if (Instance != null) {
					if (value == null) {
						Instance.Parent = null;
						return;
					}
				// Writing null through this setter clears the parent even when the current parent
				// is an InternalBlockDiagram.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) {
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		// Property sourceAs
		public virtual StandardPortNode SourceStandardPortNode
		{
			get {
            // SourceStandardPortNode and SourceStandardPortPartNode share Instance.Source, and the
            // parent's SubtypeName decides which getter returns a wrapper.
            IDiagramElement entity = Instance?.Source;
            if (entity == null) {
					return null;
				}

            IAbstractDiagramNode node = entity as IAbstractDiagramNode;
            if (node == null) {
					// When the stored reference is not already typed as a diagram node, the node
					// is fetched again by its Id so its SubtypeName can be checked.
					node = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
				}

				if (node != null && node.SubtypeName == typeof(StandardPortNode).FullName) {
					return new StandardPortNode(RiaSession, node);
				}
				return null;
			}
			set {
				if (Instance != null) {
					if (value == null) {
						Instance.Source = null;
						return;
					}

            if (Instance.Source == null || !Instance.Source.Equals(value.Instance)) {
						Instance.Source = value.Instance;
					}
				}
			}
		}
		// Property targetAs
		public virtual BlockInterfaceNode TargetNode
		{
			get {
            // Follows the same type-or-requery path as the source getters, but accepts only a
            // target whose SubtypeName is BlockInterfaceNode's full name.
            IDiagramElement entity = Instance?.Target;
            if (entity == null) {
					return null;
				}

            IAbstractDiagramNode node = entity as IAbstractDiagramNode;
            if (node == null) {
					node = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
				}

				if (node != null && node.SubtypeName == typeof(BlockInterfaceNode).FullName) {
					return new BlockInterfaceNode(RiaSession, node);
				}
				return null;
			}
			set {
				if (Instance != null) {
					if (value == null) {
						Instance.Target = null;
						return;
					}

            if (Instance.Target == null || !Instance.Target.Equals(value.Instance)) {
						Instance.Target = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// The entity is passed through UnproxyEntity before it is stored, so Instance holds
		/// whatever that call returns rather than necessarily the argument itself.
		/// </summary>
		public StandardPortRealizesLink(RiaSession session, IAbstractDiagramEdge instance) {
			if(session == null) {
				throw new ArgumentNullException("session");
			}
			if(instance == null) {
				throw new ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}

		public StandardPortRealizesLink(RiaSession session)
		{
			if(session == null) {
				throw new ArgumentNullException("session");
			}
			RiaSession = session;

			// Stamping SubtypeName with this class's full name is what lets getters of the same
			// form elsewhere recognise this edge as a StandardPortRealizesLink.
			Instance = new IAbstractDiagramEdge();
			Instance.SubtypeName = typeof(StandardPortRealizesLink).FullName;
		}

		// Property parentAs
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram InternalBlockDiagram
		{
			get {
				if (Instance == null) {
					return null;
				}
				IAbstractDiagram entity = Instance.GetParentAs<IAbstractDiagram>();
				if (entity != null && entity.SubtypeName == typeof(InternalBlockDiagram).FullName) {
					return new InternalBlockDiagram(RiaSession, entity);
				}
				return null;
			}
			set {
				if (Instance != null) {
					if (value == null) {
						Instance.Parent = null;
						return;
					}
				if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) {
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		// Property sourceAs
		public virtual StandardPortPartNode SourceStandardPortPartNode
		{
			// The same source lookup as SourceStandardPortNode, but it accepts only
			// StandardPortPartNode as the subtype.
			get {
            IDiagramElement entity = Instance?.Source;
            if (entity == null) {
					return null;
				}

            IAbstractDiagramNode node = entity as IAbstractDiagramNode;
            if (node == null) {
					node = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
				}

				if (node != null && node.SubtypeName == typeof(StandardPortPartNode).FullName) {
					return new StandardPortPartNode(RiaSession, node);
				}
				return null;
			}
			set {
				if (Instance != null) {
					if (value == null) {
						Instance.Source = null;
						return;
					}

            if (Instance.Source == null || !Instance.Source.Equals(value.Instance)) {
						Instance.Source = value.Instance;
					}
				}
			}
		}
		// End of properties

		public override string Validate()
		{
			if(ValidationMethod != null) {
				string errors = string.Empty;
            // Each handler in the invocation list is called separately, because invoking a
            // multicast Func directly returns only the last handler's string. A newline is put
            // before a result only once errors is non-empty, so handlers returning "A" and "B"
            // give "A", newline, "B", while "" followed by "B" gives just "B".
            foreach (Func<RiaSession, StandardPortRealizesLink, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, StandardPortRealizesLink, string>>()) {
					errors += (string.IsNullOrEmpty(errors)? "" : System.Environment.NewLine) + method(RiaSession, this);
				}
				
				return errors;
			}
			// With no handlers registered, validation reports an empty string.
			return string.Empty;
		}

		/// <summary>
		/// The setter is private, so the Add and Remove methods are the only way to change the
		/// slot. Each store goes through Interlocked.Exchange.
		/// </summary>
		public static Func<RiaSession, StandardPortRealizesLink, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public override void EntityUpdated(string propertyName)
		{
			// With no handler registered, an update notification does nothing.
			if(UpdatedMethod != null) {
            UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, StandardPortRealizesLink, string> UpdatedMethod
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

		public override void EntityDeleted()
		{
			// The deleted hooks receive the wrapper, whose Instance remains reachable inside the
			// handler.
			if(DeletedMethod != null) {
            DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, StandardPortRealizesLink> DeletedMethod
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
		/// Delegate combination lets several validators stack. Adding the same method twice makes
		/// it run twice and contribute two results to Validate.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, StandardPortRealizesLink, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<RiaSession, StandardPortRealizesLink, string> validationMethod)
		{
			// Delegate removal takes out the last matching registration. Removing a method that
			// was never added leaves the slot unchanged.
			ValidationMethod -= validationMethod;
		}

		public static void AddUpdatedMethod(Action<RiaSession, StandardPortRealizesLink, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StandardPortRealizesLink, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		public override void EntitySaved()
		{
			// Save hooks run only through this override. The wrapper itself holds no save state.
			if(SavedMethod != null) {
            SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, StandardPortRealizesLink> SavedMethod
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
		/// Registers a save handler for all instances. Like the other Add methods, it combines
		/// delegates rather than replacing earlier ones.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, StandardPortRealizesLink> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, StandardPortRealizesLink> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		public static void AddDeletedMethod(Action<RiaSession, StandardPortRealizesLink> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StandardPortRealizesLink> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// Unlike the update hooks, lifecycle handlers receive no property name, only the session
		/// and the wrapper.
		/// </summary>
		public static Action<RiaSession, StandardPortRealizesLink> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortRealizesLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortRealizesLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		public override void EntityLifecycleUpdated()
		{
			// The null check matters here because the slot starts unset until a handler is added.
			if(EntityLifecycleUpdatedMethod != null) {
            EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Runs the same UpdatedMethod handlers as EntityUpdated, with the same arguments.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if(UpdatedMethod != null) {
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

	}

}
