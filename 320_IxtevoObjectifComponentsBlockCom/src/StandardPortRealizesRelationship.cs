/*
 * Adapts an IDomainDependency entity into a typed wrapper for a relationship whose client is a
 * StandardPort, whose server is a BlockInterface, and whose owner, through Parent, is a
 * StandardPort. Typed getters read the entity's Parent, ClientElement, ServerElement and
 * DiagramElements and wrap only the items whose SubtypeName matches the expected wrapper; anything
 * else gives null or is skipped. Static delegate chains, shared by every instance, hold
 * validation, update, save, delete and lifecycle hooks, and the overridden Validate and Entity*
 * methods invoke them with this wrapper's session. Description is stored as a named RTF property
 * record attached to the entity rather than as a field, and writing it notifies the update hooks
 * and touches the entity.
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
	/// Wraps a domain entity of type 'StandardPortRealizesRelationship' (the live counterpart of StandardPortRealizesRelationshipRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class StandardPortRealizesRelationship : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// This session is handed to every wrapper built from this relationship and to every hook,
		/// so they all work in one session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// All members go through this dependency entity. GetInstance returns it, and other
		/// wrappers' setters compare against it with Equals.
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public StandardPortRealizesRelationship(RiaSession session, IDomainDependency instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			// The wrapper keeps whatever UnproxyEntity returns, which need not be the reference
			// the caller passed in.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public StandardPortRealizesRelationship(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IDomainDependency();
			// Typed getters elsewhere match this exact string, so a relationship created here is
			// recognised as this kind only while the strings agree.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship";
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
		/// These chains are static, so a hook registered once applies to every instance in every
		/// session until it is removed.
		/// </summary>
		private static Func<RiaSession, StandardPortRealizesRelationship, string> _validationMethod;
		private static Action<RiaSession, StandardPortRealizesRelationship, string> _updatedMethod;
		private static Action<RiaSession, StandardPortRealizesRelationship> _savedMethod;
		private static Action<RiaSession, StandardPortRealizesRelationship> _deletedMethod;
		private static Action<RiaSession, StandardPortRealizesRelationship> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, StandardPortRealizesRelationship, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The exchange makes the field write atomic, so a reader sees either the old chain or
			// the new one.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, StandardPortRealizesRelationship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, StandardPortRealizesRelationship> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, StandardPortRealizesRelationship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, StandardPortRealizesRelationship> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, StandardPortRealizesRelationship, string> validationMethod)
		{
			// Combining with a null chain yields just the new delegate. Registering the same
			// delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, StandardPortRealizesRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, StandardPortRealizesRelationship, string> validationMethod)
		{
			// Removing the last registered delegate leaves the chain null, which the invokers
			// check for.
			ValidationMethod = (Func<RiaSession, StandardPortRealizesRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, StandardPortRealizesRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StandardPortRealizesRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, StandardPortRealizesRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, StandardPortRealizesRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, StandardPortRealizesRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StandardPortRealizesRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, StandardPortRealizesRelationship> savedMethod)
		{
			SavedMethod = (Action<RiaSession, StandardPortRealizesRelationship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, StandardPortRealizesRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StandardPortRealizesRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, StandardPortRealizesRelationship> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, StandardPortRealizesRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortRealizesRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPortRealizesRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortRealizesRelationship> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPortRealizesRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called on its own, because invoking a multicast Func directly
			// returns only the last result.
			foreach (Func<RiaSession, StandardPortRealizesRelationship, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				// A line break is added only once result holds text. Example: "A" then "B" give
				// "A", a newline, then "B". "" then "B" give "B". "A" then "" end with a trailing
				// newline.
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Runs the update hooks in registration order; a hook that throws stops the ones after
			// it. InvokeUpdatedMethods makes the identical call.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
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

		[DomainElementInstancePropertyAttribute]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink")]
		public virtual IList<StandardPortRealizesLink> StandardPortRealizesLinks
		{
			get
			{
				// A new list is built on every read, so adding to or removing from it changes
				// nothing on the entity.
				IList<StandardPortRealizesLink> result = new List<StandardPortRealizesLink>();
				if (Instance == null) return result;
				// Only diagram elements that are edges and carry the StandardPortRealizesLink
				// subtype are wrapped; all other elements are skipped.
				foreach (IAbstractDiagramEdge item in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
				{
					result.Add(new StandardPortRealizesLink(RiaSession, item));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
		public virtual StandardPort ParentStandardPort
		{
			get
			{
				// The owner is read through Parent and wrapped only when its subtype is
				// StandardPort; any other owner gives null.
				IDomainElement e = Instance == null ? null : Instance.GetParentAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort" ? new StandardPort(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The write is skipped when this port is already the parent. Null clears the
				// parent.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
		public virtual StandardPort StandardPort
		{
			get
			{
				// This is the client end of the dependency, a different link from the Parent used
				// by ParentStandardPort, so the two can name different ports.
				IDomainElement e = Instance == null ? null : Instance.GetClientElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort" ? new StandardPort(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ClientElement = null; return; }
				// The client is replaced only when it differs from the given port's entity.
				if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.GetInstance())) Instance.ClientElement = value.Instance;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
		public virtual BlockInterface BlockInterface
		{
			get
			{
				// This is the server end of the dependency, wrapped only when its subtype is
				// BlockInterface.
				IDomainElement e = Instance == null ? null : Instance.GetServerElementAs<IDomainElement>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface" ? new BlockInterface(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.ServerElement = null; return; }
				// The server is replaced only when it differs from the given interface's entity.
				if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.GetInstance())) Instance.ServerElement = value.Instance;
			}
		}

		[DomainElementPropertyAttribute]
        [LargeTextFormat("RTF")]
		public string Description
		{
			get
			{ string ds = ""; var p = Instance.DomainDependencyProperties.FirstOrDefault( dp => dp.PropertyName == "Description"); if ( p != null && p.ValueAsRtf != null ) { ds = p.ValueAsRtf; }; return ds; }
			set
			{
				// Looks the record up by name; if several share the name, the first one wins.
				IDomainDependencyProperty property = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					// A new record is given its name and a back-reference to this entity.
					property = new IDomainDependencyProperty();
					property.PropertyName = "Description";
					property.DomainDependency = Instance;
				}
				else if (property.ValueAsRtf == value) return;
				// An existing record whose value is already equal returns earlier, so no hook
				// fires and nothing is touched. A newly created record always gets here, even when
				// value is null.
				property.ValueAsRtf = value;
				// Notifies the registered update hooks with "Description" before the entity is
				// touched.
				EntityUpdated("Description");
				Instance.Touch();
			}
		}
	}
}
