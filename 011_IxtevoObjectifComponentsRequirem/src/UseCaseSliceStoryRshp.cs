/*
 * Wraps an IDomainDependency entity as a dependency that exposes its client as a Requirement and
 * its server as a UseCaseStory, telling such dependencies apart from other IDomainDependency
 * entities by the subtype name stamped on creation. Framework lifecycle calls (validate, update,
 * save, delete, lifecycle change) are forwarded to static delegate chains that other code extends
 * through the Add and Remove methods, so every registered handler sees every wrapper instance.
 * Properties read and write straight through to the wrapped entity, and the extension class at the
 * end finds and wraps the matching dependencies of a UseCaseStory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class UseCaseSliceStoryRshp : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Kept so it can be passed as the first argument to each handler and to the Requirement
		/// wrappers that the role getters build.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IDomainDependency Instance { get; private set; }

		public override Object GetInstance()
		{
			return Instance;
		}

		public override Boolean IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		public override Boolean IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override Boolean IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// Falls back to 0 when no entity is wrapped instead of throwing.
			get { return Instance != null ? Instance.Id : 0L; }
		}

		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return Instance != null ? Instance.Version : 0L; }
		}

		public override string Validate()
		{
			// With no handler registered, validation passes with an empty string.
			if (ValidationMethod != null)
			{
				string result = string.Empty;

				// GetInvocationList yields the handlers in registration order, and each one runs
				// even if an earlier one returned a message; for handlers returning "", "B" and
				// "C" the result is "B", a line break, then "C", because an empty result so far
				// gets no leading break.
				foreach (Func<RiaSession, UseCaseSliceStoryRshp, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UseCaseSliceStoryRshp, string>>())
				{
					// The messages are joined with a line break between them.
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
				}

				return result;
			}

			return string.Empty;
		}

		/// <summary>
		/// Static, so the chain is shared by every wrapper of this type rather than held per
		/// entity.
		/// </summary>
		private static Func<RiaSession, UseCaseSliceStoryRshp, string> _validationMethod;

		public static Func<RiaSession, UseCaseSliceStoryRshp, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set
			{
                // The setter is private, so the chain changes only through the Add and Remove
                // methods; each new delegate is stored with an atomic swap.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, UseCaseSliceStoryRshp, string> validationMethod)
		{
			// Delegate.Combine treats null as an empty chain, so the first registration stores the
			// handler itself; registering the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, UseCaseSliceStoryRshp, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, UseCaseSliceStoryRshp, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence; removing the only handler leaves
			// null, which is why every invoking method checks for null first.
			ValidationMethod = (Func<RiaSession, UseCaseSliceStoryRshp, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}

		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// All handlers in the chain run in order; an exception in one stops the rest and
				// propagates to the caller.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		private static Action<RiaSession, UseCaseSliceStoryRshp, string> _updatedMethod;

		public static Action<RiaSession, UseCaseSliceStoryRshp, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set
			{
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}


		//-------------------------
		//  Update helper methods
		//-------------------------
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Runs the same chain as EntityUpdated.
			if (UpdatedMethod != null) 
				UpdatedMethod(RiaSession, this, propertyName);
		}

		//--------------------
		//  Add Updated method
		//--------------------
		public static void AddUpdatedMethod(Action<RiaSession, UseCaseSliceStoryRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UseCaseSliceStoryRshp, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		//-----------------------------
		//  Remove Updated method
		//-----------------------------
		public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseSliceStoryRshp, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UseCaseSliceStoryRshp, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, UseCaseSliceStoryRshp> _savedMethod;

		public static Action<RiaSession, UseCaseSliceStoryRshp> SavedMethod
		{
			get { return _savedMethod; }
			private set
			{
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, UseCaseSliceStoryRshp> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseSliceStoryRshp>) Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, UseCaseSliceStoryRshp> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseSliceStoryRshp>) Delegate.Remove(SavedMethod, savedMethod);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{

				DeletedMethod(RiaSession, this);
			}
		}

		private static Action<RiaSession, UseCaseSliceStoryRshp> _deletedMethod;

		public static Action<RiaSession, UseCaseSliceStoryRshp> DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<RiaSession, UseCaseSliceStoryRshp> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseSliceStoryRshp>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, UseCaseSliceStoryRshp> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseSliceStoryRshp>) Delegate.Remove(DeletedMethod, deletedMethod);
		}




		#region Attributes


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
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}



		#endregion


		#region Roles

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement ParentRequirement
		{
			get
			{
				if (Instance == null)
					return null;

				// A new Requirement wrapper is built on each read, and only when the parent's
				// subtype name marks it as a requirement; any other parent gives null, as does no
				// parent.
				IDomainElement ret = Instance.GetParentAs<IDomainElement>();
				
				if (ret != null && ret.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
					return new Requirement(this.RiaSession, ret);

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
				// Assigns only when the parent changes, comparing against the wrapped entity
				// rather than the wrapper, so setting the same requirement again writes nothing.
				if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		[Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
		public virtual Requirement Requirement
		{
			get
			{
				if (Instance == null)
					return null;

				// Same rule as ParentRequirement: a client without the requirement subtype name
				// reads as null.
				IDomainElement ret = Instance.GetClientElementAs<IDomainElement>();
				
				if (ret != null && ret.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
					return new Requirement(this.RiaSession, ret);

				return null;
			}

			set
			{
				if (Instance == null)
					return;
				if (value == null)
				{
					Instance.ClientElement = null;
					return;
				}
				if(Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
				{
					Instance.ClientElement = value.Instance;
				}
			}
		}

		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual UseCaseStory UseCaseStory
		{
			get
			{
				if (Instance == null)
					return null;

				// Unlike the requirement roles, no subtype name is checked here; the typed
				// conversion is left to GetServerElementAs.
				return Instance.GetServerElementAs<UseCaseStory>();
			}

			set
			{
				if (Instance == null)
					return;
				if (value == null)
				{
					Instance.ServerElement = null;
					return;
				}
				// Compares with value itself, because a UseCaseStory is stored directly rather
				// than through a wrapper's Instance.
				if(Instance.ServerElement == null || !Instance.ServerElement.Equals(value))
				{
					Instance.ServerElement = value;
				}
			}
		}




		#endregion

		#region Constructors
		public UseCaseSliceStoryRshp(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");                
			}
			RiaSession = session;
			// A fresh entity gets the subtype name that GetUseCaseSliceStoryRshps filters on;
			// without it the dependency would not be found again as one of these wrappers.
			Instance = new IDomainDependency();
		Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp";

		}

		public UseCaseSliceStoryRshp(RiaSession session, IDomainDependency instance)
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
			// An existing entity is passed through EntityService.UnproxyEntity before being
			// wrapped, and its subtype name is left as it is.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		#endregion
		#region EntityLifeCycle Methods
		private static Action<RiaSession, UseCaseSliceStoryRshp> _entityLifecycleUpdatedMethod;

		public static Action<RiaSession, UseCaseSliceStoryRshp> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set
			{
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}
		//--------------------------//
		// EntityLifecycle          //
		//--------------------------//

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseSliceStoryRshp> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseSliceStoryRshp>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseSliceStoryRshp> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseSliceStoryRshp>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			// Runs every registered lifecycle handler in order, or nothing when the chain is null.
			if (EntityLifecycleUpdatedMethod != null)
				EntityLifecycleUpdatedMethod(RiaSession, this);
		}
		#endregion
	}





	#region ExtensionMethods
	[EntityWrapperExtensionAttribute(typeof(UseCaseStory))]
	static public class RequirementEntityWrappersUseCaseStoryExt
	{

		[ExtensionMethodWrapperType(typeof(UseCaseSliceStoryRshp)), Subsets(typeof(IElement), "Clients")]
		static public IList<UseCaseSliceStoryRshp> GetUseCaseSliceStoryRshps(this UseCaseStory useCaseStory, RiaSession session)
		{
			IList<UseCaseSliceStoryRshp> list = new List <UseCaseSliceStoryRshp>();
			// Keeps only the clients that are IDomainDependency entities carrying this wrapper's
			// subtype name, wraps each one in a new wrapper bound to the given session, and
			// returns an empty list when none match.
			foreach(var entity in useCaseStory.Clients.OfType <IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSliceStoryRshp"))
			{
				list.Add(new UseCaseSliceStoryRshp(session, entity));
			}
			return list;
		}
	}
	#endregion
}
