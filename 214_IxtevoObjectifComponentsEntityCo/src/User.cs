using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.SqlCommand;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Environment = System.Environment;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("User")]
	[Ixtevo.RiaFramework.RiaServices.AccessScope.GuaranteedAcceessKindAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class User : IElement
	{

		#region Constructors

		public User()
		{
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Property: Password.
		/// </summary>
		private string _password;
		
		/// <summary>
		/// Property: LockedOut.
		/// </summary>
		private long _lockedOut;
		
		/// <summary>
		/// Property: UserType.
		/// </summary>
		private long _userType;
		
		/// <summary>
		/// Property: Rights.
		/// </summary>
		private long _rights;
		
		/// <summary>
		/// Property: LastLogin.
		/// </summary>
		private string _lastLogin;
		
		#endregion

		#region Method Attributes

		private static Func<User, ISession, string> _validationMethod;
		private static Action<ISession, User> _deletedMethod;
		private static Action<ISession, User, string> _updatedMethod;
		private static Action<ISession, User> _savedMethod;

		#endregion

		#region Attribute Based Properties

		/// <summary>
		/// Property: Password.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual string Password
		{
			get { return _password; }
			set { _password = value; }
		}
		
		/// <summary>
		/// Property: LockedOut.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual long LockedOut
		{
			get { return _lockedOut; }
			set { _lockedOut = value; }
		}
		
		/// <summary>
		/// Property: UserType.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual long UserType
		{
			get { return _userType; }
			set { _userType = value; }
		}
		
		/// <summary>
		/// Property: Rights.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Rights
		{
			get { return _rights; }
			set { _rights = value; }
		}
		
		/// <summary>
		/// Property: LastLogin.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual string LastLogin
		{
			get { return _lastLogin; }
			set { _lastLogin = value; }
		}
		
		#endregion

		#region ValidationMethod

		/// <summary>
		/// Gets the validation method for User
		/// </summary>
		public static Func<User, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new delegate with a full memory fence.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		#endregion

		#region NHibernate Events

		protected override void OnLoad()
		{
			base.OnLoad();
			;
		}

		/// <summary>
		/// The saved handlers run only after base.OnSave has finished, and they get this entity's
		/// current session.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			;

			// Save-Method
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			;
		}

		/// <summary>
		/// The delete handlers run first, while DatabaseUser and GeographicalRegion are still set,
		/// so they can still read both links. Setting the links to null then removes this user from
		/// each side's back-collection through its InternalRemove method. base.OnDelete runs last.
		/// </summary>
		protected override void OnDelete()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			this.DatabaseUser = null;
			this.GeographicalRegion = null;
			base.OnDelete();
		}

		#endregion

		#region Validate

		public override void Validate()
		{
			base.Validate();

			#region Add plus remove do logic for method 'ValidationMethod'

			if (User.ValidationMethod != null)
			{
				string validationMessage = string.Empty;
				// GetInvocationList is used so every handler runs and its text is kept. Calling
				// the combined delegate directly would return only the last handler's string.
				foreach (Func<User, ISession, string> method in User.ValidationMethod.GetInvocationList())
				{
					validationMessage += (string.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + method(this, _session);
				}

				if (!string.IsNullOrEmpty(validationMessage))
				{
					// Any non-empty text aborts the save with NHibernate's ValidationFailure. The
					// joined text is the exception message.
					throw new NHibernate.Classic.ValidationFailure(validationMessage);
				}
			}


			#endregion
			
		}

		#endregion

		#region Attribute Based Private Properties

		/// <summary>
		/// This property is used by the rest client to expose Password on web
		/// Should not be used in .NET development
		/// </summary>
		public virtual string InternalPassword
		{
			// This reads and writes the same field as Password, so both names always agree.
			get { return Password; }
			set { Password = value; }
		}
		#endregion

		#region AddValidationMethod

		/// <summary>
		/// Add the given validation method to the ValidationMethod of User
		/// </summary>
		/// <param name="validationMethod">Validation method</param>
		public static void AddValidationMethod(Func<User, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the new handler alone. Adding the
			// same handler twice makes it run twice.
			ValidationMethod = (Func<User, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		#endregion

		#region RemoveValidationMethod

		/// <summary>
		/// Remove the given validation method.
		/// </summary>
		/// <param name="validationMethod">Validation method</param>
		public static void RemoveValidationMethod(Func<User, ISession, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence only. Removing the last
			// handler leaves null, which skips validation entirely.
			ValidationMethod = (Func<User, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		#endregion

		#region CalendarsCollection

		#region Private CalendarsCollection Members
		
		private System.Collections.Generic.IList<Calendar> _calendars = new System.Collections.Generic.List<Calendar>();
		
		#endregion

		#region Public CalendarsCollection Properties


		/// <summary>
		/// Items in the Calendars public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Calendar> Calendars
		{
			// Each read builds a new snapshot list. Lazy proxies are initialized and replaced by
			// their real objects, which can load from the database and needs a live session.
			// Changes to the returned collection never reach _calendars.
			get
			{
				IList<Calendar> retVal = new List<Calendar>();
				for (int i = 0; i < _calendars.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _calendars[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((Calendar)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_calendars[i]);
					}
				}
				
				return new ReadOnlyCollection<Calendar>(retVal);
			}
		}

		#endregion


		#region Public CalendarsCollection Methods

		/// <summary>
		/// Add Calendar object to Calendars
		/// </summary>
		/// <param name="item">Calendar to add</param>
		public virtual void AddItemToCalendars(Calendar item)
		{
			// This only points item.User at this user. _calendars itself changes only through
			// InternalAddItemToCalendars.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToCalendars</p>
		/// <p>Add Calendar object to Calendars</p>
		/// </summary>
		/// <param name="item">Calendar to add</param>
		protected internal virtual void InternalAddItemToCalendars(Calendar item)
		{
			// This adds without a duplicate check, so calling it twice lists the item twice.
			_calendars.Add(item);
		}


		/// <summary>
		/// Remove Calendar from Calendars
		/// </summary>
		/// <param name="item">Calendar to remove</param>
		public virtual void RemoveItemFromCalendars(Calendar item)
		{
			// Once this user is deleted, removal does nothing, so the collection stays as it was
			// during the delete.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			// A deleted item is taken out of the list directly, and its User is left untouched.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromCalendars(item);
				return;
			}
			
			// The link is cleared only when the item still points at this user. An item owned by
			// another user is left alone.
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromCalendars</p>
		/// Remove Calendar from Calendars
		/// </summary>
		/// <param name="item">Calendar to remove</param>
		protected internal virtual void InternalRemoveItemFromCalendars(Calendar item)
		{
			// While this user is deleted, the list is left unchanged.
			if ( !IsEntityDeleted )
			{
				_calendars.Remove(item);
			}
		}

		#endregion
		#endregion

		#region ProjectUsersCollection
		#region Private Members
		
		private System.Collections.Generic.IList<ProjectUser> _projectUsers = new System.Collections.Generic.List<ProjectUser>();
		
		#endregion

		#region Public Properties
		/// <summary>
		/// Items in the ProjectUsers public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ProjectUser> ProjectUsers
		{
			// This is the same snapshot-and-unproxy read as Calendars, over _projectUsers.
			get
			{
				IList<ProjectUser> retVal = new List<ProjectUser>();
				for (int i = 0; i < _projectUsers.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _projectUsers[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((ProjectUser)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_projectUsers[i]);
					}
				}
				
				return new ReadOnlyCollection<ProjectUser>(retVal);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Add ProjectUser object to ProjectUsers
		/// </summary>
		/// <param name="item">ProjectUser to add</param>
		public virtual void AddItemToProjectUsers(ProjectUser item)
		{
			// This only sets item.User. The list changes through InternalAddItemToProjectUsers.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToProjectUsers</p>
		/// <p>Add ProjectUser object to ProjectUsers</p>
		/// </summary>
		/// <param name="item">ProjectUser to add</param>
		protected internal virtual void InternalAddItemToProjectUsers(ProjectUser item)
		{
			_projectUsers.Add(item);
		}


		/// <summary>
		/// Remove ProjectUser from ProjectUsers
		/// </summary>
		/// <param name="item">ProjectUser to remove</param>
		public virtual void RemoveItemFromProjectUsers(ProjectUser item)
		{
			// This follows the same rules as RemoveItemFromCalendars: no change after this user is
			// deleted, and direct removal of a deleted item.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromProjectUsers(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromProjectUsers</p>
		/// Remove ProjectUser from ProjectUsers
		/// </summary>
		/// <param name="item">ProjectUser to remove</param>
		protected internal virtual void InternalRemoveItemFromProjectUsers(ProjectUser item)
		{
			if ( !IsEntityDeleted )
			{
				_projectUsers.Remove(item);
			}
		}

		#endregion
		#endregion

		#region ResourcePoolUsersCollection
		#region Private Members
		
		private System.Collections.Generic.IList<ResourcePoolUser> _resourcePoolUsers = new System.Collections.Generic.List<ResourcePoolUser>();
		
		#endregion

		#region Public Properties
		/// <summary>
		/// Items in the ResourcePoolUsers public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ResourcePoolUser> ResourcePoolUsers
		{
			// This is a snapshot of _resourcePoolUsers, with proxies resolved. It can load lazily.
			get
			{
				IList<ResourcePoolUser> retVal = new List<ResourcePoolUser>();
				for (int i = 0; i < _resourcePoolUsers.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _resourcePoolUsers[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((ResourcePoolUser)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_resourcePoolUsers[i]);
					}
				}
				
				return new ReadOnlyCollection<ResourcePoolUser>(retVal);
			}
		}
		#endregion
		#endregion

		#region WorkingDaysCollection

		#region Private WorkingDaysCollection Members
		
		private System.Collections.Generic.IList<WorkingDay> _workingDays = new System.Collections.Generic.List<WorkingDay>();
		
		#endregion

		#region Public WorkingDaysCollection Properties


		/// <summary>
		/// Items in the WorkingDays public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<WorkingDay> WorkingDays
		{
			// This is a snapshot of _workingDays, with proxies resolved. It can load lazily.
			get
			{
				IList<WorkingDay> retVal = new List<WorkingDay>();
				for (int i = 0; i < _workingDays.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _workingDays[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((WorkingDay)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_workingDays[i]);
					}
				}
				
				return new ReadOnlyCollection<WorkingDay>(retVal);
			}
		}

		#endregion


		#region Public WorkingDaysCollection Methods

		/// <summary>
		/// Add WorkingDay object to WorkingDays
		/// </summary>
		/// <param name="item">WorkingDay to add</param>
		public virtual void AddItemToWorkingDays(WorkingDay item)
		{
			// This only sets item.User. The list changes through InternalAddItemToWorkingDays.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToWorkingDays</p>
		/// <p>Add WorkingDay object to WorkingDays</p>
		/// </summary>
		/// <param name="item">WorkingDay to add</param>
		protected internal virtual void InternalAddItemToWorkingDays(WorkingDay item)
		{
			_workingDays.Add(item);
		}


		/// <summary>
		/// Remove WorkingDay from WorkingDays
		/// </summary>
		/// <param name="item">WorkingDay to remove</param>
		public virtual void RemoveItemFromWorkingDays(WorkingDay item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromWorkingDays(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromWorkingDays</p>
		/// Remove WorkingDay from WorkingDays
		/// </summary>
		/// <param name="item">WorkingDay to remove</param>
		protected internal virtual void InternalRemoveItemFromWorkingDays(WorkingDay item)
		{
			if ( !IsEntityDeleted )
			{
				_workingDays.Remove(item);
			}
		}

		#endregion
		#endregion

		#region ParentOrganizationCollection

		#region Public ParentOrganizationCollection Properties


		/// <summary>
		/// Get IElement object in Owner
		/// </summary>
		/// <remarks>
		/// It is not allowed to set Owner to null
		/// </remarks>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual Organization ParentOrganization
		{
			get 
			{
				// If the owner is an NHibernate proxy and a session exists, it is loaded again
				// with Get and unproxied, so the caller gets the real Organization. Without a
				// session the proxy is used as it is. An owner that is not an Organization gives
				// null.
				IElement element = this.InternalGetOwner();

				if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					element = _session.Get<Organization>(element.Id);
					
					if ( element != null )
					{
						element = (Organization)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
					} 
				}

				return element as Organization; 
			}
			set
			{
				// Owner is assigned only when it differs by Equals. A null Owner is always
				// overwritten, and value null replaces a non-null Owner.
				if (this.Owner == null || !this.Owner.Equals(value))
				{
					this.Owner = value;
				}
			}
		}

		#endregion
		#endregion

		#region ResourcePoolUsersCollection

		#region Public ResourcePoolUsersCollection Methods

		/// <summary>
		/// Add ResourcePoolUser object to ResourcePoolUsers
		/// </summary>
		/// <param name="item">ResourcePoolUser to add</param>
		public virtual void AddItemToResourcePoolUsers(ResourcePoolUser item)
		{
			// This only sets item.User. The list changes through
			// InternalAddItemToResourcePoolUsers.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToResourcePoolUsers</p>
		/// <p>Add ResourcePoolUser object to ResourcePoolUsers</p>
		/// </summary>
		/// <param name="item">ResourcePoolUser to add</param>
		protected internal virtual void InternalAddItemToResourcePoolUsers(ResourcePoolUser item)
		{
			_resourcePoolUsers.Add(item);
		}


		/// <summary>
		/// Remove ResourcePoolUser from ResourcePoolUsers
		/// </summary>
		/// <param name="item">ResourcePoolUser to remove</param>
		public virtual void RemoveItemFromResourcePoolUsers(ResourcePoolUser item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromResourcePoolUsers(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromResourcePoolUsers</p>
		/// Remove ResourcePoolUser from ResourcePoolUsers
		/// </summary>
		/// <param name="item">ResourcePoolUser to remove</param>
		protected internal virtual void InternalRemoveItemFromResourcePoolUsers(ResourcePoolUser item)
		{
			if ( !IsEntityDeleted )
			{
				_resourcePoolUsers.Remove(item);
			}
		}

		#endregion
		#endregion

		#region ViewGroupsCollection

		#region Public Properties

		/// <summary>
		/// Get all elements in OwnedElements of type 'ViewGroup'
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroup> ViewGroups
		{
			// This filters OwnedElements down to ViewGroup instances. A null OwnedElements gives
			// an empty collection.
			get 
			{ 
				IList<ViewGroup> retVal = new List<ViewGroup>(); 

				if ( OwnedElements != null ) 
				{ 
					foreach (IElement element in OwnedElements) 
					{ 
						ViewGroup vElement = element as ViewGroup; 
						if (vElement != null)
						{ 
							retVal.Add(vElement); 
						} 
					} 
				}
				return new ReadOnlyCollection<ViewGroup>(retVal); 
			}
		}
		#endregion
		#endregion

		#region SettingGroupsCollection

		#region Private SettingGroupsCollection Members
		
		private System.Collections.Generic.IList<SettingGroup> _settingGroups = new System.Collections.Generic.List<SettingGroup>();
		
		#endregion

		#region Public SettingGroupsCollection Properties


		/// <summary>
		/// Items in the SettingGroups public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<SettingGroup> SettingGroups
		{
			// This is a snapshot of _settingGroups, with proxies resolved.
			get
			{
				IList<SettingGroup> retVal = new List<SettingGroup>();
				for (int i = 0; i < _settingGroups.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _settingGroups[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((SettingGroup)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_settingGroups[i]);
					}
				}
				
				return new ReadOnlyCollection<SettingGroup>(retVal);
			}
		}

		#endregion


		#region Public SettingGroupsCollection Methods

		/// <summary>
		/// Add SettingGroup object to SettingGroups
		/// </summary>
		/// <param name="item">SettingGroup to add</param>
		public virtual void AddItemToSettingGroups(SettingGroup item)
		{
			// Setting groups link back through ParentAsUser, not User.
			if (item.ParentAsUser != this)
			{
				item.ParentAsUser = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToSettingGroups</p>
		/// <p>Add SettingGroup object to SettingGroups</p>
		/// </summary>
		/// <param name="item">SettingGroup to add</param>
		protected internal virtual void InternalAddItemToSettingGroups(SettingGroup item)
		{
			_settingGroups.Add(item);
		}


		/// <summary>
		/// Remove SettingGroup from SettingGroups
		/// </summary>
		/// <param name="item">SettingGroup to remove</param>
		public virtual void RemoveItemFromSettingGroups(SettingGroup item)
		{
			// This follows the same rules as RemoveItemFromCalendars, using ParentAsUser.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromSettingGroups(item);
				return;
			}
			
			if (item.ParentAsUser == this)
			{
				item.ParentAsUser = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromSettingGroups</p>
		/// Remove SettingGroup from SettingGroups
		/// </summary>
		/// <param name="item">SettingGroup to remove</param>
		protected internal virtual void InternalRemoveItemFromSettingGroups(SettingGroup item)
		{
			if ( !IsEntityDeleted )
			{
				_settingGroups.Remove(item);
			}
		}

		#endregion
		#endregion

		#region DeletedMethod

		/// <summary>
		/// Gets the deleted method for User
		/// </summary>
		public static Action<ISession, User> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		/// <summary>
		/// Add the given method to the DeletedMethod of User
		/// </summary>
		/// <param name="deletedMethod">Deleted method</param>
		public static void AddDeletedMethod(Action<ISession, User> deletedMethod)
		{
			// Handlers run in the order they were added. Removal takes out only the last matching
			// occurrence.
			DeletedMethod = (Action<ISession, User>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Remove the given method.
		/// </summary>
		/// <param name="deletedMethod">Deleted method</param>
		public static void RemoveDeletedMethod(Action<ISession, User> deletedMethod)
		{
			DeletedMethod = (Action<ISession, User>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		#endregion

		#region UpdatedMethod

		/// <summary>
		/// Gets the updated method for User
		/// </summary>
		public static Action<ISession, User, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		/// <summary>
		/// Add the given method to the UpdatedMethod of User
		/// </summary>
		/// <param name="updatedMethod">Updated method</param>
		public static void AddUpdatedMethod(Action<ISession, User, string> updatedMethod)
		{
			// Updated handlers receive the name of the property that changed.
			UpdatedMethod = (Action<ISession, User, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Remove the given method.
		/// </summary>
		/// <param name="updatedMethod">Updated method</param>
		public static void RemoveUpdatedMethod(Action<ISession, User, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, User, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		#endregion

		#region SavedMethod

		/// <summary>
		/// Gets the saved method for User
		/// </summary>
		public static Action<ISession, User> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		#endregion
		#region ViewGroupUserRelationshipsCollection

		#region Private ViewGroupUserRelationshipsCollection Members
		
		private System.Collections.Generic.IList<ViewGroupUserRelationship> _viewGroupUserRelationships = new System.Collections.Generic.List<ViewGroupUserRelationship>();
		
		#endregion

		#region Public ViewGroupUserRelationshipsCollection Properties


		/// <summary>
		/// Items in the ViewGroupUserRelationships public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ViewGroupUserRelationship> ViewGroupUserRelationships
		{
			// This is a snapshot of _viewGroupUserRelationships, with proxies resolved.
			get
			{
				IList<ViewGroupUserRelationship> retVal = new List<ViewGroupUserRelationship>();
				for (int i = 0; i < _viewGroupUserRelationships.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _viewGroupUserRelationships[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((ViewGroupUserRelationship)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_viewGroupUserRelationships[i]);
					}
				}
				
				return new ReadOnlyCollection<ViewGroupUserRelationship>(retVal);
			}
		}

		#endregion


		#region Public ViewGroupUserRelationshipsCollection Methods
		#region SavedMethod

		/// <summary>
		/// Add the given method to the SavedMethod of User
		/// </summary>
		/// <param name="savedMethod">Saved method</param>
		public static void AddSavedMethod(Action<ISession, User> savedMethod)
		{
			// Saved handlers run from OnSave, after base.OnSave.
			SavedMethod = (Action<ISession, User>)Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Remove the given method.
		/// </summary>
		/// <param name="savedMethod">Saved method</param>
		public static void RemoveSavedMethod(Action<ISession, User> savedMethod)
		{
			SavedMethod = (Action<ISession, User>)Delegate.Remove(SavedMethod, savedMethod);
		}
		#endregion

		/// <summary>
		/// Add ViewGroupUserRelationship object to ViewGroupUserRelationships
		/// </summary>
		/// <param name="item">ViewGroupUserRelationship to add</param>
		public virtual void AddItemToViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			// This only sets item.User. The list changes through
			// InternalAddItemToViewGroupUserRelationships.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToViewGroupUserRelationships</p>
		/// <p>Add ViewGroupUserRelationship object to ViewGroupUserRelationships</p>
		/// </summary>
		/// <param name="item">ViewGroupUserRelationship to add</param>
		protected internal virtual void InternalAddItemToViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			_viewGroupUserRelationships.Add(item);
		}


		/// <summary>
		/// Remove ViewGroupUserRelationship from ViewGroupUserRelationships
		/// </summary>
		/// <param name="item">ViewGroupUserRelationship to remove</param>
		public virtual void RemoveItemFromViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromViewGroupUserRelationships(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromViewGroupUserRelationships</p>
		/// Remove ViewGroupUserRelationship from ViewGroupUserRelationships
		/// </summary>
		/// <param name="item">ViewGroupUserRelationship to remove</param>
		protected internal virtual void InternalRemoveItemFromViewGroupUserRelationships(ViewGroupUserRelationship item)
		{
			if ( !IsEntityDeleted )
			{
				_viewGroupUserRelationships.Remove(item);
			}
		}

		#endregion
		#endregion

		#region "IsDisabled" attribute group "AttributesCollection" and subset(s)
		/// <summary>
		/// Property: IsDisabled.
		/// </summary>
		private bool _isDisabled;

		#region Public properties

		/// <summary>
		/// Property: IsDisabled.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool IsDisabled
		{
			get { return _isDisabled; }
			set { _isDisabled = value; InvokeUpdatedMethods("IsDisabled"); }
		}

		#endregion



		#endregion

		#region "IsAdministrator" attribute group "AttributesCollection" and subset(s)
		/// <summary>
		/// Property: IsAdministrator.
		/// </summary>
		private bool _isAdministrator;

		#region Public properties

		/// <summary>
		/// Property: IsAdministrator.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool IsAdministrator
		{
			get { return _isAdministrator; }
			set { _isAdministrator = value; InvokeUpdatedMethods("IsAdministrator"); }
		}

		#endregion



		#endregion

		#region "DefaultRootPath" attribute group "AttributesCollection" and subset(s)
		/// <summary>
		/// Property: DefaultRootPath.
		/// </summary>
		private string _defaultRootPath;

		#region Public properties

		/// <summary>
		/// Property: DefaultRootPath.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual string DefaultRootPath
		{
			get { return _defaultRootPath; }
			set { _defaultRootPath = value; InvokeUpdatedMethods("DefaultRootPath"); }
		}

		#endregion



		#endregion


		#region DatabaseUser relation property

		#region Private DatabaseUser Member
		
		private DatabaseUser _databaseUser;
		
		#endregion

		#region Public DatabaseUser Property

	    /// <summary>
	    /// Property: DatabaseUser 
	    /// Relation: association 
	    /// </summary>
	    public virtual DatabaseUser DatabaseUser
	    {
	        get 
			{
				NHibernate.Proxy.INHibernateProxy proxy = _databaseUser as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized) 
					{  
						initializer.Initialize();
					}
					
					return (DatabaseUser)initializer.GetImplementation();
				}
					
				return _databaseUser;
			}
			// This keeps both sides in step. The user is removed from the old DatabaseUser's
			// OrganizationUsers and added to the new one's. The comparison is by reference, so
			// setting the same instance again does nothing.
			set 
			{
				if (_databaseUser != value)
				{
					if (_databaseUser != null)
					{
						_databaseUser.InternalRemoveItemFromOrganizationUsers(this);
					}
					
					_databaseUser = value;

					if (_databaseUser != null)
					{
						_databaseUser.InternalAddItemToOrganizationUsers(this);
					}
				}
			}
		}
		
		#endregion
		#endregion

		#region GeographicalRegion relation property

		#region Private GeographicalRegion Member
		
		private GeographicalRegion _geographicalRegion;
		
		#endregion

		#region Public GeographicalRegion Property

	    /// <summary>
	    /// Property: GeographicalRegion 
	    /// Relation: association 
	    /// </summary>
	    public virtual GeographicalRegion GeographicalRegion
	    {
	        get 
			{
				NHibernate.Proxy.INHibernateProxy proxy = _geographicalRegion as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized) 
					{  
						initializer.Initialize();
					}
					
					return (GeographicalRegion)initializer.GetImplementation();
				}
					
				return _geographicalRegion;
			}
			// This is the same two-sided sync for GeographicalRegion.Users. Setting null only
			// detaches the user from the old region.
			set 
			{
				if (_geographicalRegion != value)
				{
					if (_geographicalRegion != null)
					{
						_geographicalRegion.InternalRemoveItemFromUsers(this);
					}
					
					_geographicalRegion = value;

					if (_geographicalRegion != null)
					{
						_geographicalRegion.InternalAddItemToUsers(this);
					}
				}
			}
		}
		
		#endregion
		#endregion

		#region AssignedElementHierarchyAccessCollection

		#region Public Methods

		/// <summary>
		/// Add ElementHierarchyAccess object to AssignedElementHierarchyAccess
		/// </summary>
		/// <param name="item">ElementHierarchyAccess to add</param>
		public virtual void AddItemToAssignedElementHierarchyAccess(ElementHierarchyAccess item)
		{
			// This only sets item.User. The list changes through
			// InternalAddItemToAssignedElementHierarchyAccess.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToAssignedElementHierarchyAccess</p>
		/// <p>Add ElementHierarchyAccess object to AssignedElementHierarchyAccess</p>
		/// </summary>
		/// <param name="item">ElementHierarchyAccess to add</param>
		protected internal virtual void InternalAddItemToAssignedElementHierarchyAccess(ElementHierarchyAccess item)
		{
			_assignedElementHierarchyAccess.Add(item);
		}


		/// <summary>
		/// Remove ElementHierarchyAccess from AssignedElementHierarchyAccess
		/// </summary>
		/// <param name="item">ElementHierarchyAccess to remove</param>
		public virtual void RemoveItemFromAssignedElementHierarchyAccess(ElementHierarchyAccess item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromAssignedElementHierarchyAccess(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromAssignedElementHierarchyAccess</p>
		/// Remove ElementHierarchyAccess from AssignedElementHierarchyAccess
		/// </summary>
		/// <param name="item">ElementHierarchyAccess to remove</param>
		protected internal virtual void InternalRemoveItemFromAssignedElementHierarchyAccess(ElementHierarchyAccess item)
		{
			if ( !IsEntityDeleted )
			{
				_assignedElementHierarchyAccess.Remove(item);
			}
		}

		#endregion
		#region Private Members
		
		private System.Collections.Generic.IList<ElementHierarchyAccess> _assignedElementHierarchyAccess = new System.Collections.Generic.List<ElementHierarchyAccess>();
		
		#endregion

		#region Public Properties


		/// <summary>
		/// Items in the AssignedElementHierarchyAccess public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ElementHierarchyAccess> AssignedElementHierarchyAccess
		{
			// This is a snapshot of _assignedElementHierarchyAccess, with proxies resolved.
			get
			{
				IList<ElementHierarchyAccess> retVal = new List<ElementHierarchyAccess>();
				for (int i = 0; i < _assignedElementHierarchyAccess.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _assignedElementHierarchyAccess[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((ElementHierarchyAccess)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_assignedElementHierarchyAccess[i]);
					}
				}
				
				return new ReadOnlyCollection<ElementHierarchyAccess>(retVal);
			}
		}

		#endregion

		#endregion

		#region ChildUserProfileRshpsCollection

		#region Public Properties

		/// <summary>
		/// Get all elements in OwnedElements of type 'UserProfileRshp'
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<UserProfileRshp> ChildUserProfileRshps
		{
			// This filters OwnedElements down to UserProfileRshp instances. A null source gives an
			// empty collection.
			get 
			{ 
				IList<UserProfileRshp> retVal = new List<UserProfileRshp>(); 

				if ( OwnedElements != null ) 
				{ 
					foreach (IElement element in OwnedElements) 
					{ 
						UserProfileRshp vElement = element as UserProfileRshp; 
						if (vElement != null)
						{ 
							retVal.Add(vElement); 
						} 
					} 
				}
				return new ReadOnlyCollection<UserProfileRshp>(retVal); 
			}
		}
		#endregion
		#endregion

		#region UserProfileRshpsCollection

		#region Public Properties

		/// <summary>
		/// Get all elements in Servers of type 'UserProfileRshp'
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<UserProfileRshp> UserProfileRshps
		{
			// This is the same type filter, but over Servers rather than OwnedElements.
			get 
			{ 
				IList<UserProfileRshp> retVal = new List<UserProfileRshp>(); 

				if ( Servers != null ) 
				{ 
					foreach (IDependsRelationship element in Servers) 
					{ 
						UserProfileRshp vElement = element as UserProfileRshp; 
						if (vElement != null)
						{ 
							retVal.Add(vElement); 
						} 
					} 
				}
				return new ReadOnlyCollection<UserProfileRshp>(retVal); 
			}
		}
		#endregion
		#endregion

		#region HourlyRatesCollection

		#region Private Members
		
		private System.Collections.Generic.IList<HourlyRate> _hourlyRates = new System.Collections.Generic.List<HourlyRate>();
		
		#endregion

		#region Public Properties


		/// <summary>
		/// Items in the HourlyRates public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<HourlyRate> HourlyRates
		{
			// This is a snapshot of _hourlyRates, with proxies resolved.
			get
			{
				IList<HourlyRate> retVal = new List<HourlyRate>();
				for (int i = 0; i < _hourlyRates.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _hourlyRates[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((HourlyRate)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_hourlyRates[i]);
					}
				}
				
				return new ReadOnlyCollection<HourlyRate>(retVal);
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Add HourlyRate object to HourlyRates
		/// </summary>
		/// <param name="item">HourlyRate to add</param>
		public virtual void AddItemToHourlyRates(HourlyRate item)
		{
			// This only sets item.User. The list changes through InternalAddItemToHourlyRates.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToHourlyRates</p>
		/// <p>Add HourlyRate object to HourlyRates</p>
		/// </summary>
		/// <param name="item">HourlyRate to add</param>
		protected internal virtual void InternalAddItemToHourlyRates(HourlyRate item)
		{
			_hourlyRates.Add(item);
		}


		/// <summary>
		/// Remove HourlyRate from HourlyRates
		/// </summary>
		/// <param name="item">HourlyRate to remove</param>
		public virtual void RemoveItemFromHourlyRates(HourlyRate item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromHourlyRates(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromHourlyRates</p>
		/// Remove HourlyRate from HourlyRates
		/// </summary>
		/// <param name="item">HourlyRate to remove</param>
		protected internal virtual void InternalRemoveItemFromHourlyRates(HourlyRate item)
		{
			if ( !IsEntityDeleted )
			{
				_hourlyRates.Remove(item);
			}
		}

		#endregion
		#endregion
		/// <summary>
		/// This runs the updated handlers first, with the property name, and then the base logic.
		/// Only the setters of IsDisabled, IsAdministrator, DefaultRootPath, ExportImportRights and
		/// OverrideExportImportRights call this. Setting Password, LockedOut, UserType, Rights or
		/// LastLogin raises no update.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}

		#region Unlimited relation UserAccessRights
		private System.Collections.Generic.IList<UserAccessRights> _userAccessRights = new System.Collections.Generic.List<UserAccessRights>();
		/// <summary>
		/// This returns the first entry of a list that normally holds at most one item, unproxied.
		/// It returns null when the list is empty.
		/// </summary>
		public virtual UserAccessRights UserAccessRights
		{
			get
			{
				UserAccessRights retVal = null;
				// With several entries, only index 0 is returned.
				if (_userAccessRights.Count > 0)
				{
					retVal = _userAccessRights[0];
					NHibernate.Proxy.INHibernateProxy proxy = retVal as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						retVal = (UserAccessRights)initializer.GetImplementation();
					}
				}

				return retVal;
			}
			// After a non-null set, the list holds only value. Every other entry is removed and
			// has SetUser(null) called on it. Setting null detaches and unlinks every entry.
			// Nothing changes once this user is deleted.
			set
			{
				if (IsEntityDeleted)
				{
					return;
				}

				if (value == null)
				{
					// The loop walks a copy because the list is changed while it is being walked.
					foreach (UserAccessRights item in new List<UserAccessRights>(_userAccessRights))
					{
                        _userAccessRights.Remove(item);
                        item.SetUser(null); 
					}
				}
				else
				{
					// A value that is already present is not added again, and SetUser(this) is not
					// called again for it.
					if (!_userAccessRights.Contains(value))
					{
						_userAccessRights.Add(value);
                        value.SetUser(this); 
					}

					if (_userAccessRights.Count > 1)
					{
						foreach (UserAccessRights item in new List<UserAccessRights>(_userAccessRights))
						{
							if (item != value)
							{
                                _userAccessRights.Remove(item);
                                item.SetUser(null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This is the one-sided version: it changes only this list and never calls SetUser. With
		/// more than one entry, an entry is kept if it is item itself, is deleted, or has a User
		/// other than this user. So more than one entry can remain.
		/// </summary>
		protected internal virtual void SetUserAccessRights(UserAccessRights item)
		{
			if (item == null)
			{
				foreach (UserAccessRights item2 in new List<UserAccessRights>(_userAccessRights))
				{
					_userAccessRights.Remove(item2);
				}
			}
			else
			{
				if (!_userAccessRights.Contains(item))
				{
					_userAccessRights.Add(item);
				}
				if (_userAccessRights.Count > 1)
				{
					foreach (UserAccessRights item2 in new List<UserAccessRights>(_userAccessRights))
					{
						if (!((item2 == item) || item2.IsEntityDeleted) && this.Equals(item2.User))
						{
							_userAccessRights.Remove(item2);
						}
					}
				}
			}
        }
        #endregion

		#region "ExportImportRights" attribute group "AttributesCollection" and subset(s)
		/// <summary>
		/// Property: ExportImportRights.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights _exportImportRights;

		#region Public properties

		/// <summary>
        	/// Property: ExportImportRights.
        	/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights ExportImportRights
		{
	        	get { return _exportImportRights; }
			set { _exportImportRights = value; InvokeUpdatedMethods("ExportImportRights"); }
		}

		#endregion



		#endregion
		#region "OverrideExportImportRights" attribute group "AttributesCollection" and subset(s)
		/// <summary>
		/// Property: OverrideExportImportRights.
		/// </summary>
		private bool _overrideExportImportRights;

		#region Public properties

		/// <summary>
        	/// Property: OverrideExportImportRights.
        	/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool OverrideExportImportRights
		{
	        	get { return _overrideExportImportRights; }
			set { _overrideExportImportRights = value; InvokeUpdatedMethods("OverrideExportImportRights"); }
		}

		#endregion



		#endregion

		#region CostCenterResourcesCollection
		#region Private Members
		
		private System.Collections.Generic.IList<CostCenterResource> _costCenterResources = new System.Collections.Generic.List<CostCenterResource>();
		
		#endregion

		#region Public Properties
		/// <summary>
		/// Items in the CostCenterResources public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<CostCenterResource> CostCenterResources
		{
			// This is a snapshot of _costCenterResources, with proxies resolved.
			get
			{
				IList<CostCenterResource> retVal = new List<CostCenterResource>();
				for (int i = 0; i < _costCenterResources.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _costCenterResources[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((CostCenterResource)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_costCenterResources[i]);
					}
				}
				
				return new ReadOnlyCollection<CostCenterResource>(retVal);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Add CostCenterResource object to CostCenterResources
		/// </summary>
		/// <param name="item">CostCenterResource to add</param>
		public virtual void AddItemToCostCenterResources(CostCenterResource item)
		{
			// This only sets item.User. The list changes through
			// InternalAddItemToCostCenterResources.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToCostCenterResources</p>
		/// <p>Add CostCenterResource object to CostCenterResources</p>
		/// </summary>
		/// <param name="item">CostCenterResource to add</param>
		protected internal virtual void InternalAddItemToCostCenterResources(CostCenterResource item)
		{
			_costCenterResources.Add(item);
		}


		/// <summary>
		/// Remove CostCenterResource from CostCenterResources
		/// </summary>
		/// <param name="item">CostCenterResource to remove</param>
		public virtual void RemoveItemFromCostCenterResources(CostCenterResource item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromCostCenterResources(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromCostCenterResources</p>
		/// Remove CostCenterResource from CostCenterResources
		/// </summary>
		/// <param name="item">CostCenterResource to remove</param>
		protected internal virtual void InternalRemoveItemFromCostCenterResources(CostCenterResource item)
		{
			if ( !IsEntityDeleted )
			{
				_costCenterResources.Remove(item);
			}
		}

		#endregion
		#endregion

		#region CostCenterWorkingTimesCollection
		#region Private Members
		
		private System.Collections.Generic.IList<CostCenterWorkingTime> _costCenterWorkingTimes = new System.Collections.Generic.List<CostCenterWorkingTime>();
		
		#endregion

		#region Public Properties
		/// <summary>
		/// Items in the CostCenterWorkingTimes public relation property.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<CostCenterWorkingTime> CostCenterWorkingTimes
		{
			// This is a snapshot of _costCenterWorkingTimes, with proxies resolved.
			get
			{
				IList<CostCenterWorkingTime> retVal = new List<CostCenterWorkingTime>();
				for (int i = 0; i < _costCenterWorkingTimes.Count; i++)
				{
					NHibernate.Proxy.INHibernateProxy proxy = _costCenterWorkingTimes[i] as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						
						if (initializer.IsUninitialized) 
						{  
							initializer.Initialize();
						}
						retVal.Add((CostCenterWorkingTime)initializer.GetImplementation());
					}
					else
					{
						retVal.Add(_costCenterWorkingTimes[i]);
					}
				}
				
				return new ReadOnlyCollection<CostCenterWorkingTime>(retVal);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Add CostCenterWorkingTime object to CostCenterWorkingTimes
		/// </summary>
		/// <param name="item">CostCenterWorkingTime to add</param>
		public virtual void AddItemToCostCenterWorkingTimes(CostCenterWorkingTime item)
		{
			// This only sets item.User. The list changes through
			// InternalAddItemToCostCenterWorkingTimes.
			if (item.User != this)
			{
				item.User = this;
			}
		}

		/// <summary>
		/// <p>Internal version of the method AddItemToCostCenterWorkingTimes</p>
		/// <p>Add CostCenterWorkingTime object to CostCenterWorkingTimes</p>
		/// </summary>
		/// <param name="item">CostCenterWorkingTime to add</param>
		protected internal virtual void InternalAddItemToCostCenterWorkingTimes(CostCenterWorkingTime item)
		{
			_costCenterWorkingTimes.Add(item);
		}


		/// <summary>
		/// Remove CostCenterWorkingTime from CostCenterWorkingTimes
		/// </summary>
		/// <param name="item">CostCenterWorkingTime to remove</param>
		public virtual void RemoveItemFromCostCenterWorkingTimes(CostCenterWorkingTime item)
		{
			// This follows the same rules as RemoveItemFromCalendars.
			if ( IsEntityDeleted )
			{
				return;
			}
			
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromCostCenterWorkingTimes(item);
				return;
			}
			
			if (item.User == this)
			{
				item.User = null;
			}
		}

		/// <summary>
		/// <p>Internal version of the method RemoveItemFromCostCenterWorkingTimes</p>
		/// Remove CostCenterWorkingTime from CostCenterWorkingTimes
		/// </summary>
		/// <param name="item">CostCenterWorkingTime to remove</param>
		protected internal virtual void InternalRemoveItemFromCostCenterWorkingTimes(CostCenterWorkingTime item)
		{
			if ( !IsEntityDeleted )
			{
				_costCenterWorkingTimes.Remove(item);
			}
		}

		#endregion
		#endregion
    }
}
