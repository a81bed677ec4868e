/*
 * Wraps a generic domain element as a typed tile-group entity. Identity, state flags, name,
 * stereotype and property list are forwarded to the wrapped element. Tile children and the owning
 * board are found by comparing the subtype names of the child and parent elements. Validation,
 * update, delete, save and lifecycle callbacks go to static multicast delegates that every
 * instance shares. Handlers are registered through the static Add and Remove methods, and the
 * session-only constructor stamps the subtype name that other filters match on.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System;
    using System.Threading;

	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	[DomainEntityWrapper(typeof(IDomainElement))]
	[GuaranteedAcceessKind(AccessKind.List | AccessKind.Read | AccessKind.Create | AccessKind.Delete | AccessKind.Write)]
	public class UserBoardTileGroup : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static, so handlers registered once apply to every instance in every session; a null
		/// field means no handler is registered.
		/// </summary>
		private static Func<RiaSession, UserBoardTileGroup, string> _validationMethod;
		private static Action<RiaSession, UserBoardTileGroup, string> _updatedMethod;
		private static Action<RiaSession, UserBoardTileGroup> _deletedMethod;
		private static Action<RiaSession, UserBoardTileGroup> _savedMethod;
		private static Action<RiaSession, UserBoardTileGroup> _entityLifecycleUpdatedMethod;

		protected RiaSession RiaSession { get; private set; }

		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// Returns the wrapped element, not the wrapper itself.
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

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
        
        [DomainElementInstanceProperty()] 
		public long Id
		{
			get
			{
				// A missing instance yields 0 instead of throwing.
				if (Instance == null)
				{
					return default(long);
				}
				return Instance.Id;
			}
		}
        
        [DomainElementInstanceProperty()] 
		public long Version
		{
			get
			{
				if (Instance == null)
				{
					return default(long);
				}
				return Instance.Version;
			}
		}

		/// <summary>
		/// Runs every validation handler in registration order and joins their texts with newlines;
		/// with no handlers the result is the empty string.
		/// </summary>
		public override string Validate()
		{
			string result=string.Empty;
			if (ValidationMethod != null)
			{
				string resultText = string.Empty;
				// The invocation list is walked one by one because invoking a multicast Func
				// directly returns only the last handler's result.
				IEnumerable<Func<RiaSession, UserBoardTileGroup, string>> validationMethodDelegates =
					ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserBoardTileGroup, string>>();
				foreach (Func<RiaSession, UserBoardTileGroup, string> validationMethodDelegate in validationMethodDelegates)
				{
					// A separator is added only when the text so far is non-empty. For results "A"
					// then "B" the output is "A", newline, "B". For "" then "B" it is just "B".
					// For "A" then "" it is "A" followed by a newline. A null result concatenates
					// as empty.
					resultText += (string.IsNullOrEmpty(resultText) ? "" : System.Environment.NewLine) + validationMethodDelegate(RiaSession, this);
				}
				result=resultText;
			}
			return result;
		}
        
        public static Func<RiaSession, UserBoardTileGroup, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The stored delegate is swapped with an atomic exchange, so readers see either
				// the old or the new whole delegate.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
        
        [DomainElementInstanceProperty()] 
		public string Name
		{
			get
			{
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}
		}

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

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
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

		public UserBoardTileGroup(RiaSession session, IDomainElement instance)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}
			RiaSession = session;
			// Stores the unproxied element, so later parent comparisons and assignments work on
			// the underlying entity.
			Instance = RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		public UserBoardTileGroup(RiaSession session)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			RiaSession = session;
			// Creates a fresh element for a new group; the subtype name set next is what parent
			// lookups in other wrappers compare against, so it must match their literal exactly.
			Instance = new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup";
		}
        
        [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")]
        public virtual IList<UserBoardTile> UserBoardTiles
		{
			get
			{
				IList<UserBoardTile> resultTyped = new List<UserBoardTile>();
				if (Instance == null)
				{
					return resultTyped;
				}
				// Keeps only children whose subtype name exactly equals the tile literal. Each
				// call builds a new list of new wrappers, so adding to or removing from the
				// returned list does not change the children.
				IList<IDomainElement> result = Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile").ToList();
				foreach (IDomainElement o in result)
				{
					resultTyped.Add(new UserBoardTile(RiaSession, o));
				}
				return resultTyped;
			}
		}
        
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard")]
		public virtual UserBoard UserBoard
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}
				// A parent with a different subtype name, or no parent, gives null rather than a
				// wrapper.
				var result = Instance.GetParentAs<IDomainElement>();
				if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard")
				{
					return new UserBoard(RiaSession, result);
				}
				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}
				if (value == null)
				{
					// Assigning null detaches the element from any parent, not only from a board.
					Instance.Parent = null;
				}
				else
				{
					// Skips the assignment when the parent already equals the board's element.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}

		public override void EntityUpdated(string propertyName)
		{
			// Passes the changed property's name on to every registered update handler.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
        
        public static Action<RiaSession, UserBoardTileGroup, string> UpdatedMethod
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

		public override void EntityDeleted()
		{
			DeletedMethod?.Invoke(RiaSession, this);
		}
        
        public static Action<RiaSession, UserBoardTileGroup> DeletedMethod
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

		public static void AddValidationMethod(Func<RiaSession, UserBoardTileGroup, string> validationMethod)
		{
			// Delegate.Combine treats a null side as empty, so the first registration simply
			// stores the handler; adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, UserBoardTileGroup, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}
        
		public static void RemoveValidationMethod(Func<RiaSession, UserBoardTileGroup, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence; removing a handler that is not
			// registered changes nothing, and removing the only one leaves null.
			ValidationMethod = (Func<RiaSession, UserBoardTileGroup, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}
		public static void AddUpdatedMethod(Action<RiaSession, UserBoardTileGroup, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UserBoardTileGroup, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
        
		public static void RemoveUpdatedMethod(Action<RiaSession, UserBoardTileGroup, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UserBoardTileGroup, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public override void EntitySaved()
		{
			SavedMethod?.Invoke(RiaSession, this);
		}
        
        public static Action<RiaSession, UserBoardTileGroup> SavedMethod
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
        
		public static void AddSavedMethod(Action<RiaSession, UserBoardTileGroup> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UserBoardTileGroup>)System.Delegate.Combine(SavedMethod, savedMethod);
		}
        
		public static void RemoveSavedMethod(Action<RiaSession, UserBoardTileGroup> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UserBoardTileGroup>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
		public static void AddDeletedMethod(Action<RiaSession, UserBoardTileGroup> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UserBoardTileGroup>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
        
		public static void RemoveDeletedMethod(Action<RiaSession, UserBoardTileGroup> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UserBoardTileGroup>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static Action<RiaSession, UserBoardTileGroup> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod,value);
			}
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardTileGroup> entityLifecycleUpdatedMethod)
		{
			// The combined delegate replaces the stored one through the property's exchanging
			// setter.
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardTileGroup>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardTileGroup> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardTileGroup>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			// Runs all lifecycle handlers with the session captured at construction.
			EntityLifecycleUpdatedMethod?.Invoke(RiaSession, this);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Invokes the same update handlers, with the same arguments, as EntityUpdated does.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
