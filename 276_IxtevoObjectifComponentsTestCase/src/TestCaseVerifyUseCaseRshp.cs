using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.TestCaseComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	// Dependency
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class TestCaseVerifyUseCaseRshp : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session passed to every hook and to the TestCase wrappers the navigation getters create;
		/// the constructors reject a null session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		// Wrapped instance
		public IDomainDependency Instance { get; private set; }
		public override Object GetInstance() { return Instance; }

		/// <summary>
		/// These three state flags read Instance with no null check, unlike Id and Version, which
		/// return 0 when Instance is null.
		/// </summary>
		public override Boolean IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override Boolean IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override Boolean IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		// DomainElement instance properties
		[DomainElementInstanceProperty]
		public Int64 Id { get { return (Instance != null) ? Instance.Id : 0; } }
		[DomainElementInstanceProperty]
		public Int64 Version { get { return (Instance != null) ? Instance.Version : 0; } }

		/// <summary>
		/// Runs every validation subscriber in order and joins their messages; returns an empty
		/// string when none are registered or all pass.
		/// </summary>
		public override String Validate()
		{
			if (ValidationMethod != null)
			{
				string validate = String.Empty;
				// Iterates the invocation list instead of invoking the delegate once, because a
				// multicast Func would return only the last subscriber's message.
				foreach (Func<RiaSession, TestCaseVerifyUseCaseRshp, string> subscriber in ValidationMethod.GetInvocationList())	
				{
					// The messages are joined with a line break between them.
					validate += (string.IsNullOrEmpty(validate) ? "" : Environment.NewLine) + subscriber(RiaSession, this);	
				}
				return validate;
			}
			else
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Static, so subscribers apply to every instance of this wrapper type across all sessions.
		/// </summary>
		static Func<RiaSession, TestCaseVerifyUseCaseRshp, string> _validationMethod;
		/// <summary>
		/// Exchange makes the final store atomic, but the read-combine-write in Add and Remove is
		/// not, so two concurrent registrations can lose one of them.
		/// </summary>
		public static Func<RiaSession, TestCaseVerifyUseCaseRshp, string> ValidationMethod { get { return _validationMethod; } private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); } }
		public static void AddValidationMethod(Func<RiaSession, TestCaseVerifyUseCaseRshp, string> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty, so the first registration
			// needs no special case.
			ValidationMethod = (Func<RiaSession, TestCaseVerifyUseCaseRshp, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<RiaSession, TestCaseVerifyUseCaseRshp, string> validationMethod)
		{
			// Delegate.Remove drops the last matching registration only; removing everything
			// leaves null, which the callers check for.
			ValidationMethod = (Func<RiaSession, TestCaseVerifyUseCaseRshp, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		static Action<RiaSession, TestCaseVerifyUseCaseRshp, string> _updatedMethod;
		public static Action<RiaSession, TestCaseVerifyUseCaseRshp, string> UpdatedMethod { get { return _updatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); } }
		public static void AddUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		static Action<RiaSession, TestCaseVerifyUseCaseRshp> _savedMethod;
		public static Action<RiaSession, TestCaseVerifyUseCaseRshp> SavedMethod { get { return _savedMethod; } private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); } }
		public static void AddSavedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp>)Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		static Action<RiaSession, TestCaseVerifyUseCaseRshp> _deletedMethod;
		public static Action<RiaSession, TestCaseVerifyUseCaseRshp> DeletedMethod { get { return _deletedMethod; } private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); } }
		public static void AddDeletedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		// Element inherited properties

		[DomainElementInstanceProperty]
		public String Name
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
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties { get { return Instance.AllProperties; } }
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Creates a new, unsaved record and stamps its SubtypeName, which is the tag the
		/// test case and its extensions filter on to find these records.
		/// </summary>
		public TestCaseVerifyUseCaseRshp(RiaSession session) : base()
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
			Instance = new IDomainDependency { SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp" };
		}

		public TestCaseVerifyUseCaseRshp(RiaSession session, IDomainDependency instance)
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
			// The stored record is unproxied first so Instance is the entity itself rather than
			// the proxy that was passed in.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
		public virtual TestCase ParentTestCase
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				// Returns a parent only when its SubtypeName marks it as a TestCase; any other
				// owner type yields null rather than a mis-typed wrapper.
				IDomainElement parent = Instance.GetParentAs<IDomainElement>();
				return (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase") ? new TestCase(RiaSession, parent) : null;
	
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				else if (value == null)
				{
					Instance.Parent = null;
				}
				else if ((Instance.Parent == null) || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
		public virtual TestCase SourceTestCase
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				IDomainElement client = Instance.GetClientElementAs<IDomainElement>();
				return (client != null && client.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase") ? new TestCase(RiaSession, client) : null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				else if (value == null)
				{
					Instance.ClientElement = null;
				}
				else if ((Instance.ClientElement == null) || !Instance.ClientElement.Equals(value.Instance))
				{
					Instance.ClientElement = value.Instance;
				}
			}
		}

		[DomainElementInstanceProperty]
		public String Note
		{
			get { return Instance.Note; }
			set { Instance.Note = value; }
		}

		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink")]
		public virtual IList<TestCaseVerifyUseCaseLink> TestCaseVerifyUseCaseLinks
		{
			get
			{
				IList<TestCaseVerifyUseCaseLink> result = new List<TestCaseVerifyUseCaseLink>();
				if (Instance == null)
				{
					return result;
				}
				foreach (IAbstractDiagramEdge edge in System.Linq.Enumerable.Where(System.Linq.Enumerable.OfType<IAbstractDiagramEdge>(Instance.DiagramElements), p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
				{
					result.Add(new TestCaseVerifyUseCaseLink(RiaSession, edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual IUseCase TargetUseCase
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.GetServerElementAs<IUseCase>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				else if (value == null)
				{
					Instance.ServerElement = null;
				}
				else if ((Instance.ServerElement == null) || !Instance.ServerElement.Equals(value))
				{
					Instance.ServerElement = value;
				}
			}
		}

		public static Action<RiaSession, TestCaseVerifyUseCaseRshp> EntityLifecycleUpdatedMethod { get { return _entityLifecycleUpdatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); } }
		static Action<RiaSession, TestCaseVerifyUseCaseRshp> _entityLifecycleUpdatedMethod=null;

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseVerifyUseCaseRshp> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseVerifyUseCaseRshp>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Fires only the update subscribers, passing the given property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}
	}
}
