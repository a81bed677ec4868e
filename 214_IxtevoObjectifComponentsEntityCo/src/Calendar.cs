using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.MTUTIL;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Calendars contain <see cref="WorkingWeekday">working weekdays</see> and define normal working time
	/// available for a <see cref="Task"/>.
	/// </summary>
	[GuaranteedAcceessKind(AccessKind.All)]
	[SemanticEntityName("Calendar")]
	public class Calendar : IValidatable , ILifecycle
	{
		#region data members
		
		private long _availableWorkingTime;
		
		private TimeUnit _availableWorkingTimeUnit;
		
		/// <summary>
		/// ID, serial number.
		/// </summary>
		private long _id;

		private CalendarType _calendarType;
		
		/// <summary>
		/// CUID.
		/// </summary>
		private System.Guid _cuid;
		
		/// <summary>
		/// OUID.
		/// </summary>
		private System.Guid _ouid;
		
		/// <summary>
		/// References Project
		/// </summary>
		private Project _project;
		
		/// <summary>
		/// Is this entity stub?
		/// </summary>
		private bool _stub;

		/// <summary>
		/// Semantic version, incremented every time entity does not conflict with its new persistent state.
		/// </summary>
		private int _semanticVersion = 0;

		/// <summary>
		/// References User
		/// </summary>
		private User _user;

		/// <summary>
		/// References ProjectUser
		/// </summary>
		private ProjectUser _projectUser;

		/// <summary>
		/// References ResourcePoolUser
		/// </summary>
		private ResourcePoolUser _resourcePoolUser;
		
		private DateTime? _validFromDate;
		
		private DateTime? _validToDate;
		
		/// <summary>
		/// Persistence version of the entity; 0 for transient, 1 for created, &gt; 0 for persistent, &lt; 0 for updated/deleted/erroneous.
		/// </summary>
		private long _version;
		
		/// <summary>
		/// UUID.
		/// </summary>
		private System.Guid _uuid;

		/// <summary>
		/// Session the entity was loaded, saved, updated or deleted with.
		/// </summary>
		protected ISession _session;
		#endregion

		
		#region constructors
		public Calendar()
		{
		}
		#endregion
		#region properties
		/// <summary>Serial number.</summary>
		public virtual long Id
		{
			get { return _id; }
		}
		
		/// <summary>
		/// <para>Entity version.</para>
		/// <para>
		///   Usually, Version = 0 for transient objects, Version = 1 for persistent object and Version > 1 for updated objects.
		/// </para>
		/// <para>
		///   However, Version &lt; 0 has also a well-defined meaning: deleted objects have to be updated first before
		///   persisting them to the database, that is, Version &lt; 0 conveys the information that
		///   an affected row in the database has to exist for the object.
		/// </para>
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version
		{
			get	{ return _version; }
		}
		
		/// <summary>
		/// Increments <see cref="SemanticVersion"/>.
		/// </summary>
		/// <remarks>
		/// The default author can use this method to declare that the object's
		/// persisted state represent this so well that it is worthwhile to
		/// account the persisted state even if their versions do not match. 
		/// </remarks>
		/// <seealso cref="SemanticVersion"/>
		public virtual void Touch()
		{
			// Each call raises the semantic version by one; the value is kept only in this
			// instance.
			_semanticVersion++;
		}
		
		/// <summary>
		/// Semantic entity version.
		/// </summary>
		/// <remarks>
		/// The semantic version is a mechanism that allows to settle cache
		/// conflicts.
		/// 
		/// The semantic version is normally zero. It is increased when
		/// overwriteStrategy was OverwriteCurrent and the persisted state
		/// of the object met its semantic expectations (normally this is
		/// defined by a method with a SetSemanticExpectation attribute).
		/// 
		/// The author can also explicitly increment the semantic version
		/// using the Touch method if he knows that the persisted state
		/// overwrites the object cache sufficiently. 
		/// </remarks>
		/// <seealso cref="Touch"/>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		/// <summary>
		/// Is this entity stub.
		/// </summary>
		/// <remarks>
		/// We cannot do anything really serious with stub objects.
		/// 	
		///  Stub (for entity):
		///   - Is owned but at that time has missing semantics
		/// 	
		///  1. BidirM2M: Element exists already, and therefore is not stub,
		///     but the link attribute is: there are missing semantics.
		///  2. M2O: As in 1.
		///  3. O2O is like M2M, but all members are required at once:
		///     The two cases above together: element with missing
		///     link attributes.
		///  4. Regular M2M: Elements may be stub as in case 1, since in
		///     principle the owner could be already persistent (this would
		///     be the case when M2M'ing a join attribute; but, normally,
		///     one would M2M the actual objects).
		/// 
		///     Consider the case:
		///       Planned(new) --> ActivityType(persistent)
		///     as normal
		///       ActivityType(persistent) --> Planned(stub)
		///     So that ActivityType.Planneds[0].IsStub is true while
		///        ActivityType.Planneds[0].ActivityType.IsStub is false.
		/// 
		///     Of course, objects created by Stubbing() or Peek() are always
		///     stub. In addition, join objects created by Unvoid are
		///     stub.
		/// 
		///  5. 2xO2M, like O2M: O element exists, M has missing semantics 
		/// 	
		/// </remarks>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool Stub
		{
			get	{ return _stub; }
			set	{ _stub = value; }
		}
		
		/// <summary>
		/// UUID serializes the given object in this database. This id is
		/// 'public' and can be exported, but it only has meaning in its original
		/// collection.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
			set	{ _uuid = value; }
		}
		
		/// <summary>
		/// CUID serializes the given object not only in this database, but also functionally
		/// across the applications (this is why it cannot be a CLR Guid id). The CUID id
		/// is public and can be exported; it has meaning as long as both applications
		/// can understand it.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
			set { _cuid = value; }
		}
		
		/// <summary>
		/// OUID serializes the given original object not only in this database, but also functionally
		/// across the applications (this is why it cannot be a CLR Guid id). The OUID id
		/// is public and can be exported; it has meaning as long as both applications
		/// can understand it.
		/// </summary>
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value; }
		}
		
		/// <summary>
		/// Unit of time used to define the available working time.
		/// </summary>
		public virtual TimeUnit AvailableWorkingTimeUnit
		{
			get { return _availableWorkingTimeUnit; }
			set { _availableWorkingTimeUnit = value; }
		}
		public virtual CalendarType CalendarType
		{
			get { return _calendarType; }
			set { _calendarType = value; }
		}
		
		/// <summary>
		/// <para>The available working time.</para>
		/// <para>
		/// As with other time values within the Entity Component the time is specified with
		/// the time unit <see cref="AvailableWorkingTimeUnit"/> to avoid ambiguity
		/// within time expressions.
		/// </para>
		/// </summary>
		public virtual long AvailableWorkingTime
		{
			get { return _availableWorkingTime; }
			set { _availableWorkingTime = value; }
		}
		
		/// <summary>
		/// Optional start time (date and time) from which the calendar is valid.
		/// </summary>
		public virtual DateTime? ValidFromDate
		{
			get { return _validFromDate; }
			set { _validFromDate = value; }
		}
		
		/// <summary>
		/// Optional end time (date and time) until which the calendar is valid.
		/// </summary>
		public virtual DateTime? ValidToDate
		{
			get { return _validToDate; }
			set { _validToDate = value; }
		}

		/// <summary>
		/// Collection of <see cref="Entities.WorkingWeekday" /> objects that are held by the current instance of
		/// <see cref="Entities.Calendar" /> type. 
		/// Contains all default working weekdays.
		/// </summary>
		/// <remarks>
		/// This is a collection of all the <see cref="Entities.WorkingWeekday" />
		/// objects that are held by the current <see cref="Entities.Calendar" /> object.
		/// </remarks>
		/// <seealso cref="Entities.Calendar.AddItemToWorkingWeekdays" />
		/// <seealso cref="Entities.Calendar.RemoveItemFromWorkingWeekdays" />
		private IList<WorkingWeekday> _workingWeekdays = new List<WorkingWeekday>();
		/// <summary>
		/// Each call builds a new read-only snapshot, so later additions or removals do not show in
		/// a list already returned; lazy proxies are resolved to the real WorkingWeekday objects,
		/// which requires the loading session to still be open.
		/// </summary>
		public virtual ReadOnlyCollection<WorkingWeekday> WorkingWeekdays
		{
			get
			{
				IList<WorkingWeekday> list = new List<WorkingWeekday>();
				for (int i = 0; i < _workingWeekdays.Count; ++i)
				{
					WorkingWeekday val = _workingWeekdays[i];
					NHibernate.Proxy.INHibernateProxy proxy = val as NHibernate.Proxy.INHibernateProxy;
					if (proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer init = proxy.HibernateLazyInitializer;
						if (init.IsUninitialized)
						{
							// Initializing loads the entity from the database through the session
							// that created the proxy.
							init.Initialize();
						}
						val = (WorkingWeekday)init.GetImplementation();
					}
					
					list.Add(val);
				}
				
				return new ReadOnlyCollection<WorkingWeekday> (list);
			}
		}

		#region singular reference methods
		/// <summary>
		/// <para>Reference to the <see cref="Entities.User"/> entity.</para>
		/// <para>
		/// This one reference is used to Calendar that user is working with.
		/// </para>
		/// </summary>
		/// <returns>
		/// Returns the <see cref="Entities.User"/> referred by this object.
		/// </returns>
		/// <seealso cref="Entities.User" />
		public virtual User User
		{
			get
			{
				// A lazily loaded reference is unwrapped so callers receive the real User rather
				// than the proxy; the same pattern is used by the other reference getters.
				NHibernate.Proxy.INHibernateProxy proxy = _user as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer init = proxy.HibernateLazyInitializer;
					if (init.IsUninitialized)
					{
						init.Initialize();
					}
					
					return (User)init.GetImplementation();
				}
				
				return _user;
			}
			set
			{
				// Setting the same instance again does nothing, which keeps the owner's collection
				// from getting a duplicate entry.
				if (!object.ReferenceEquals(_user, value))
				{
					if (_user != null)
					{
						// The old owner's collection is updated first, so the calendar is never
						// listed under two users at once.
						_user.InternalRemoveItemFromCalendars(this);
					}
					
					_user = value;
					if (_user != null)
					{
						// The new owner's collection is updated to keep both sides of the
						// association consistent in memory.
						_user.InternalAddItemToCalendars(this);
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Reference to the <see cref="Entities.ProjectUser"/> entity.
		/// </para>
		/// <para>
		/// This one reference is used to indicate that a <see cref="Entities.Calendar"/>
		/// is related to a project user.
		/// </para>
		/// </summary>
		/// <returns>
		/// Returns the <see cref="Entities.ProjectUser"/> referred by this object.
		/// </returns>
		/// <seealso cref="Entities.ProjectUser" />
		public virtual ProjectUser ProjectUser
		{
			get
			{
				NHibernate.Proxy.INHibernateProxy proxy = _projectUser as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer init = proxy.HibernateLazyInitializer;
					if (init.IsUninitialized)
					{
						init.Initialize();
					}
					
					return (ProjectUser)init.GetImplementation();
				}
				
				return _projectUser;
			}
			set
			{
				if (!object.ReferenceEquals(_projectUser, value))
				{
					if (_projectUser != null)
					{
						_projectUser.InternalRemoveItemFromCalendars(this);
					}
					
					_projectUser = value;
					if (_projectUser != null)
					{
						_projectUser.InternalAddItemToCalendars(this);
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// Reference to the <see cref="Entities.ResourcePoolUser"/> entity.
		/// </para>
		/// <para>
		/// This one reference is used to indicate that a <see cref="Entities.Calendar"/>
		/// is related to a resource pool user.
		/// </para>
		/// </summary>
		/// <returns>
		/// Returns the <see cref="Entities.ResourcePoolUser"/> referred by this object.
		/// </returns>
		/// <seealso cref="Entities.ResourcePoolUser" />
		public virtual ResourcePoolUser ResourcePoolUser
		{
			get
			{
				NHibernate.Proxy.INHibernateProxy proxy = _resourcePoolUser as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer init = proxy.HibernateLazyInitializer;
					if (init.IsUninitialized)
					{
						init.Initialize();
					}
					
					return (ResourcePoolUser)init.GetImplementation();
				}
				
				return _resourcePoolUser;
			}
			set
			{
				if (!object.ReferenceEquals(_resourcePoolUser, value))
				{
					if (_resourcePoolUser != null)
					{
						_resourcePoolUser.InternalRemoveItemFromCalendars(this);
					}
					
					_resourcePoolUser = value;
					if (_resourcePoolUser != null)
					{
						_resourcePoolUser.InternalAddItemToCalendars(this);
					}
				}
			}
		}
		#endregion
		#endregion
		#region hashing
		
		/// <summary>
		/// Determines if this object is equal to the given object.
		/// </summary>
		/// <seealso cref="System.Object.Equals(object)"/>
		/// <param name="obj">Given object for comparison.</param>
		/// <returns>Returns <c>true</c> if the given object is equal to this object, otherwise <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			Calendar other = obj as Calendar;
			
			if (object.ReferenceEquals(other, null))
			{
				return false;
			}
			
			// Two transient instances have no database identity yet (both Ids are still the
			// default), so they are equal only if they are the same object; otherwise equality
			// falls back to the serial number.
			if (this.IsEntityTransient && other.IsEntityTransient)
			{
				return object.ReferenceEquals(this, other);
			}
			else
			{
				return Id == other.Id;
			}
		}
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <seealso cref="System.Object.GetHashCode()"/>
		/// <returns>Returns a hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// The hash depends only on Id, so a transient instance's hash changes once it is saved
			// and gets its Id; an instance kept in a hash-based set or dictionary across the save
			// may not be found afterwards.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.Availability|" + Id.ToString()).GetHashCode();
		}
		
		#endregion
		#region lifecycle

		/// <summary>
		/// Determines if this application object is transient.
		/// </summary>
		/// <remarks>
		/// Usually, transient objects have Version = 0, persistent objects Version = 1 or greater.
		/// However, they can also acquire an intermediate state with a zero or negative Version, i.e.
		/// deleted objects have always a negative Version.
		/// </remarks>
		/// <seealso cref="Version"/>
		public virtual bool IsEntityTransient { get { return Version == 0; } }

		/// <summary>
		/// Determines if this application object is persistent.
		/// </summary>
		/// <remarks>
		/// Usually, transient objects have Version = 0, persistent objects Version = 1 or greater.
		/// However, they can also acquire an intermediate state with a zero or negative Version, i.e.
		/// deleted objects have always a negative Version.
		/// </remarks>
		/// <seealso cref="Version"/>
		public virtual bool IsEntityPersistent { get { return Version > 0; } }

		/// <summary>
		/// Determines if this application object has been deleted.
		/// </summary>
		/// <remarks>
		/// Deleted objects have always Version &lt; 0.
		/// </remarks>
		/// <seealso cref="Version"/>
		public virtual bool IsEntityDeleted { get { return Version < 0; } }
		
		/// <summary>
		/// OnLoad is a lifecycle method inherited from Hibernate interface ILifecycle.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// Each lifecycle callback records the session it was invoked with, so Validate, Remove
			// and the hooks use the session that last loaded, saved, updated or deleted this
			// entity.
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			
			OnLoad();
		}
		
		/// <summary>
		/// OnSave is a lifecycle method inherited from Hibernate interface ILifecycle.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			
			OnSave();
			// The calendar never vetoes a save, update or delete; an exception from a hook or
			// validator is the only way to stop one.
			return LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// OnUpdate is a lifecycle method inherited from Hibernate interface ILifecycle.
		/// </summary>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// OnDelete is a lifecycle method inherited from Hibernate interface ILifecycle.
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (!object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			
			// Marking the version negative before OnDelete runs makes IsEntityDeleted true for the
			// rest of the delete, so the association clean-up below cannot recurse back into
			// RemoveItemFromWorkingWeekdays or InternalRemoveItemFromWorkingWeekdays and change
			// the collection mid-delete.
			long previousVersion = _version;
			_version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto;
		}
		#endregion
		#region validation framework
		private static System.Func<Calendar, ISession, string> _validationMethod = null;
		/// <summary>
		/// Gets a validation method related to current Calendar instance.
		/// </summary>
		public static System.Func<Calendar, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The setter swaps the delegate reference in one atomic step, so readers never see
				// a partly assigned delegate.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		/// <summary>
		/// Adds an user defined validation method related to current Calendar instance.
		/// </summary>
		/// <param name="validationMethod">Method for validation. The method takes Calendar and ISession and returns a string.</param>
		public static void AddValidationMethod(System.Func<Calendar, ISession, string> validationMethod)
		{
			// Delegate.Combine accepts a null current value, so the first registration simply
			// becomes the whole list; adding the same method twice makes it run twice.
			ValidationMethod = (System.Func<Calendar, ISession, string>) System.Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Removes an user defined validation method related to current Calendar instance.
		/// </summary>
		/// <param name="validationMethod">Method for validation. The method takes Calendar and ISession and returns a string.</param>
		public static void RemoveValidationMethod(System.Func<Calendar, ISession, string> validationMethod)
		{
			// Removing a method that was never added leaves the list unchanged; removing the last
			// one sets it back to null, which the callers check before invoking.
			ValidationMethod = (System.Func<Calendar, ISession, string>) System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		
		/// <summary>
		/// IValidatable.Validate defines a method by which the persistent
		/// object can validate its data just before it is saved.
		/// </summary>
		void IValidatable.Validate()
		{
			Validate();
		}
		#endregion
		#region extension points
		/// <remarks>Developers can fill this method.</remarks>
		protected virtual void OnLoad()
		{
		}
		
		/// <summary>
		/// Determines serialization events; new persistent objects (created entities) get their respective UUID and CUID here.
		/// </summary>
		/// <remarks>Developers can fill this method.</remarks>
		protected virtual void OnSave()
		{
			// A UUID is generated only when none has been set, so an identifier assigned before
			// saving is kept.
			if (_uuid == System.Guid.Empty)
			{
				_uuid = System.Guid.NewGuid();
			}
			
			// When no CUID was given, the CUID takes the value of the UUID, so a freshly created
			// entity has both identifiers equal.
			if (_cuid == System.Guid.Empty)
			{
				// "Inherit the UUID".
				_cuid = _uuid;
			}
			
			// The saved hook runs after both identifiers are filled in, so subscribers can rely on
			// non-empty UUID and CUID.
			if (SavedMethod != null)
			{
				SavedMethod(this._session, this);
			}
		}
		
		/// <remarks>Developers can fill this method.</remarks>
		protected virtual void OnUpdate()
		{
		}
		
		/// <remarks>Developers can fill this method.</remarks>
		protected virtual void OnDelete()
		{
			// Validation runs before the hooks and before the references are cleared, so
			// validators still see the owning User, ProjectUser, ResourcePoolUser and Project; a
			// ValidationFailure thrown here stops the delete before any association is detached.
			Validate();
			
			if (DeletedMethod != null)
			{
				DeletedMethod(this._session, this);
			}
			
			// Need to remove associations late because of validations
			
			this.ProjectUser = null;
			this.ResourcePoolUser = null;
			this.User = null;
			this.Project = null;
			
		}
		#endregion

		#region methods

		/// <summary>
		/// Validate is a method which is used to validate the object.
		/// </summary>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string errorMessageOuter = string.Empty;
				
				
				// Each subscriber is called separately through the invocation list, because
				// invoking the combined delegate would return only the last subscriber's message.
				foreach (System.Func<Calendar, ISession, string> validations in ValidationMethod.GetInvocationList().Cast<System.Func<Calendar, ISession, string>>())
				{
					string errorMessageInner = validations(this, _session);
					// Messages are joined with a newline only when both the collected text and the
					// new message are non-empty, so validators returning null or an empty string
					// add nothing. Example: "A", "", "B" gives "A" + newline + "B".
					errorMessageOuter += (string.IsNullOrEmpty(errorMessageOuter) || string.IsNullOrEmpty(errorMessageInner) ? "" :
						System.Environment.NewLine) + errorMessageInner;
				}
				
				if (!string.IsNullOrEmpty(errorMessageOuter))
				{
					// One failure reports all collected messages together rather than stopping at
					// the first validator that complains.
					throw new ValidationFailure(errorMessageOuter);
				}
			}
		}

		/// <summary>
		/// Removes this object from the database, the caller _MUST_ delete all dependants
		/// out from the database accordingly this dependancy.
		/// </summary>
		public virtual void Remove()
		{
			// Only persistent entities are deleted; calling Remove on a transient or already
			// deleted calendar does nothing.
			if (IsEntityPersistent)
			{
				// A persistent calendar that was never loaded or saved through a session has no
				// session to delete with, so this is reported as an error.
				if (_session == null)
				{
					throw new System.Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}
		/// <summary>
		/// Init is a method called by the Metadata to initialize the state of the object.
		/// </summary>
		/// <param name="attributes">Map of attributes for initialization.</param>
		public virtual void Init(StringVariantMap attributes)
		{
			// Any key in the attribute map outside this list is rejected before any field is
			// assigned, so an unknown attribute leaves the object unchanged.
			System.Collections.Generic.IEnumerable<string> declaredAttributes = new List<string> {"AvailableWorkingTime","AvailableWorkingTimeUnit","AvailabilityType","CalendarType","ValidFromDate","ValidToDate","User","ProjectUser","ResourcePoolUser"};
			
			foreach (string attribute in attributes.Keys)
			{
				if (!declaredAttributes.Contains(attribute))
				{
					throw new System.Exception(string.Format("CreateObject: Attribute '{0}' is unknown.", attribute));
				}
			}
			
			object val;
			if (attributes.Find("AvailableWorkingTimeUnit", out val)) _availableWorkingTimeUnit = (TimeUnit)val;
			if (attributes.Find("CalendarType", out val)) _calendarType = (CalendarType)val;
			// Convert.ToInt64 accepts any numeric type stored in the map, while the enum and date
			// values must already have the exact type because they are cast directly.
			if (attributes.Find("AvailableWorkingTime", out val)) _availableWorkingTime = System.Convert.ToInt64(val);
			if (attributes.Find("ValidFromDate", out val)) _validFromDate = (DateTime?)val;
			if (attributes.Find("ValidToDate", out val)) _validToDate = (DateTime?)val;
			
		}
		
		/// <summary>
		/// Adds a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> object
		/// to <see cref="Entities.Calendar.WorkingWeekdays" /> collection.
		/// </summary>
		/// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" />
		/// <seealso cref="Entities.Calendar.WorkingWeekdays"/>
		/// <param name="item"> New <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> to be added. Adding an item that is already in the collection is ignored.</param>
		public virtual void AddItemToWorkingWeekdays(WorkingWeekday item)
		{
			// Only the WorkingWeekday side is set here; its Calendar setter is expected to call
			// InternalAddItemToWorkingWeekdays, so adding an item that already belongs to this
			// calendar has no effect.
			if (item.Calendar != this)
			{
				item.Calendar = this;
			}
		}
		
		/// <summary>
		/// Add a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> object
		/// to WorkingWeekdays collection. Should only be called from
		/// WorkingWeekday class.
		/// </summary>
		/// <param name="item"> New <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> to be added.</param>
		protected internal virtual void InternalAddItemToWorkingWeekdays(WorkingWeekday item)
		{
			// No duplicate check is made here, so callers must go through the WorkingWeekday side
			// to avoid adding an item twice.
			_workingWeekdays.Add(item);
		}
		
		/// <summary>
		/// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> object
		/// is removed from WorkingWeekdays collection.
		/// </summary>
		/// <remarks>
		/// The <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday"/> will not be deleted.
		/// </remarks>
		/// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" />
		/// <param name="item"> <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> to be removed.</param>
		public virtual void RemoveItemFromWorkingWeekdays(WorkingWeekday item)
		{
			// A deleted calendar keeps its collection untouched so removals triggered during its
			// own delete do not alter it.
			if (this.IsEntityDeleted)
			{
				return;
			}
			
			// A deleted item no longer goes through its Calendar setter; it is only dropped from
			// the local collection.
			if (item.IsEntityDeleted)
			{
				// Already removed from database, so don't go to the recursion loop.
				this.InternalRemoveItemFromWorkingWeekdays(item);
				return;
			}
			
			// Clearing the item's Calendar is expected to call back into
			// InternalRemoveItemFromWorkingWeekdays, which does the actual removal from the
			// collection.
			if (item.Calendar == this)
			{
				item.Calendar = null;
			}
		}
		
		/// <summary>
		/// Remove a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> object
		/// from WorkingWeekdays collection. Should only be called from
		/// WorkingWeekday class.
		/// </summary>
		/// <param name="item"> <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday" /> to be removed.</param>
		protected internal virtual void InternalRemoveItemFromWorkingWeekdays(WorkingWeekday item)
		{
			// Removal is skipped while the calendar is being deleted, matching the guard in
			// RemoveItemFromWorkingWeekdays.
			if (!this.IsEntityDeleted)
			{
				_workingWeekdays.Remove(item);
			}
		}
		#region singular reference methods
		/// <summary>
		/// <para>
		/// Reference to the <see cref="Entities.Project"/> entity.
		/// </para>
		/// <para>
		/// This one reference is used to indicate that a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar"/>
		/// is related to a project.
		/// </para>
		/// </summary>
		/// <returns>
		/// Returns the <see cref="Entities.Project"/> referred by this object.
		/// </returns>
		/// <seealso cref="Entities.Project" />
		public virtual Project Project
		{
			get
			{
				NHibernate.Proxy.INHibernateProxy proxy = _project as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer init = proxy.HibernateLazyInitializer;
					if (init.IsUninitialized)
					{
						init.Initialize();
					}
					
					return (Project)init.GetImplementation();
				}
				
				return _project;
			}
			set
			{
				if (!object.ReferenceEquals(_project, value))
				{
					if (_project != null)
					{
						_project.InternalRemoveItemFromCalendars(this);
					}
					
					_project = value;
					if (_project != null)
					{
						_project.InternalAddItemToCalendars(this);
					}
				}
			}
		}
		#endregion
		#endregion
		#region operators
		
		/// <summary>
		/// Operator ==.
		/// </summary>
		/// <param name="item1">Calendar item 1.</param>
		/// <param name="item2">Calendar item 2.</param>
		/// <returns>Returns <c>true</c> if the given objects are equal, otherwise <c>false</c>.</returns>
		public static bool operator ==(Calendar item1, Calendar item2)
		{
			// A null left operand is equal only to another null; otherwise Equals decides, so the
			// comparison follows the Id and transient rules rather than references.
			if (!object.ReferenceEquals(item1, null))
			{
				return item1.Equals(item2);
			}
			else
			{
				return object.ReferenceEquals(item2, null);
			}
		}
		
		/// <summary>
		/// Operator !=.
		/// </summary>
		/// <param name="item1">Calendar item 1.</param>
		/// <param name="item2">Calendar item 2.</param>
		/// <returns>Returns <c>true</c> if the given objects are not equal, otherwise <c>false</c>.</returns>
		public static bool operator !=(Calendar item1, Calendar item2)
		{
			return !(item1 == item2);
		}
		#endregion
		#region static methods
		

		private static System.Action<ISession, Calendar> _deletedMethod = null;
		/// <summary>
		/// Gets a method related to current Calendar instance.
		/// </summary>
		public static System.Action<ISession, Calendar> DeletedMethod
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
		/// Adds an user defined method related to current Calendar instance.
		/// </summary>
		/// <param name="deletedMethod">Method. The method takes Calendar and ISession.</param>
		public static void AddDeletedMethod(System.Action<ISession, Calendar> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession, Calendar>) System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Removes an user defined method related to current Calendar instance.
		/// </summary>
		/// <param name="deletedMethod">Method. The method takes Calendar and ISession.</param>
		public static void RemoveDeletedMethod(System.Action<ISession, Calendar> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession, Calendar>) System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		private static System.Action<ISession, Calendar, string> _updatedMethod = null;
		/// <summary>
		/// Gets a method related to current Calendar instance.
		/// </summary>
		public static System.Action<ISession, Calendar, string> UpdatedMethod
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
		/// <summary>
		/// Adds an user defined method related to current Calendar instance.
		/// </summary>
		/// <param name="updatedMethod">Method. The method takes Calendar and ISession.</param>
		public static void AddUpdatedMethod(System.Action<ISession, Calendar, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession, Calendar, string>) System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes an user defined method related to current Calendar instance.
		/// </summary>
		/// <param name="updatedMethod">Method. The method takes Calendar and ISession.</param>
		public static void RemoveUpdatedMethod(System.Action<ISession, Calendar, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession, Calendar, string>) System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		private static System.Action<ISession, Calendar> _savedMethod = null;
		/// <summary>
		/// Gets a method related to current Calendar instance.
		/// </summary>
		public static System.Action<ISession, Calendar> SavedMethod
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
		/// Adds an user defined method related to current Calendar instance.
		/// </summary>
		/// <param name="savedMethod">Method. The method takes Calendar and ISession.</param>
		public static void AddSavedMethod(System.Action<ISession, Calendar> savedMethod)
		{
			SavedMethod = (System.Action<ISession, Calendar>) System.Delegate.Combine(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Removes an user defined method related to current Calendar instance.
		/// </summary>
		/// <param name="savedMethod">Method. The method takes Calendar and ISession.</param>
		public static void RemoveSavedMethod(System.Action<ISession, Calendar> savedMethod)
		{
			SavedMethod = (System.Action<ISession, Calendar>) System.Delegate.Remove(SavedMethod, savedMethod);
		}
		#endregion
		#region update methods
		/// <summary>
		/// Calls attribute methods to be invoked when property is changed.
		/// </summary>
		/// <param name="propertyName">Name of updated property.</param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			
			if (UpdatedMethod != null)
			{
				
				// The property name is passed on so subscribers can react to specific changes;
				// nothing happens when no updated method is registered.
				UpdatedMethod(this._session, this, propertyName);
				
			}
		}
		#endregion
	}
}
