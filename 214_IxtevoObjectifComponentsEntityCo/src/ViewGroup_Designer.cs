using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	public partial class ViewGroup : IElement
	{
		#region Private variables.
		/// <summary>
		/// Plain persisted fields with no range checks; any long value is accepted.
		/// </summary>
		private long _backColor;
		private long _foreColor;
		private long _position;
		private long _iconSize;
		private bool _isTemplate;
		/// <summary>
		/// A long rather than a bool, so values other than 0 and 1 are possible and get stored as
		/// they are.
		/// </summary>
		private long _createForNewProjectUsers;

		#region Model property holder declarations.
		#region OwnerAsType subset.
		private Organization _userOrganization;
		#endregion
		#endregion
		#endregion


		#region Entity Events.
		/// <summary>
		/// Gets or sets DeletedMethod.
		/// </summary>
		public static Action<ISession, ViewGroup> DeletedMethod { get; private set; }

		/// <summary>
		/// Adds a user defined method to DeletedMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, ViewGroup> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Removes a user defined method from DeletedMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveDeletedMethod(Action<ISession, ViewGroup> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}


		/// <summary>
		/// Gets or sets UpdatedMethod.
		/// </summary>
		public static Action<ISession, ViewGroup, string> UpdatedMethod { get; private set; }

		/// <summary>
		/// Adds a user defined method to UpdatedMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, ViewGroup, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// Removes a user defined method from UpdatedMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<ISession, ViewGroup, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}


		/// <summary>
		/// Gets or sets SavedMethod.
		/// </summary>
		public static Action<ISession, ViewGroup> SavedMethod { get; private set; }

		/// <summary>
		/// Adds a user defined method to SavedMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, ViewGroup> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		/// <summary>
		/// Removes a user defined method from SavedMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveSavedMethod(Action<ISession, ViewGroup> savedMethod)
		{
			SavedMethod -= savedMethod;
		}
		#endregion

		#region Property implementations.
		#region Direct properties
		/// <summary>
		/// Gets or sets BackColor.
		/// </summary>
		public virtual long BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}
		
		/// <summary>
		/// Gets or sets ForeColor.
		/// </summary>
		public virtual long ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}
		
		/// <summary>
		/// Gets or sets Position.
		/// </summary>
		public virtual long Position
		{
			get { return _position; }
			set { _position = value; }
		}
		
		/// <summary>
		/// Gets or sets IconSize.
		/// </summary>
		public virtual long IconSize
		{
			get { return _iconSize; }
			set { _iconSize = value; }
		}
		
		/// <summary>
		/// Gets or sets IsTemplate.
		/// </summary>
		public virtual bool IsTemplate
		{
			get { return _isTemplate; }
			set { _isTemplate = value; }
		}
		
		/// <summary>
		/// Gets or sets CreateForNewProjectUsers.
		/// </summary>
		public virtual long CreateForNewProjectUsers
		{
			get { return _createForNewProjectUsers; }
			set { _createForNewProjectUsers = value; }
		}

		/// <summary>
		/// Read-only alias for Id.
		/// </summary>
		public virtual long ID
		{
			get { return Id; }
		}

		#endregion

		#region Computed properties.
		#endregion

		#region Navigation properties
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets Project.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Project Project
		{
			get
			{
				// Project, Organization, ProjectUser, User, ParentAsPattern and ParentViewGroup
				// all read the single Owner reference. At most one of them returns non-null, and
				// that is the one whose type matches the owner.
				var iElement = this.InternalGetOwner();
				// A proxy's runtime type would fail the "as Project" test. So the owner is loaded
				// again by Id and unproxied, and the type check is done on the real instance.
				if (iElement is INHibernateProxy)
				{
					// Without a session, a proxied owner is returned as the proxy, and the cast
					// below may give null even when the owner is a Project.
					if (_session != null)
					{
						iElement = _session.Get<Project>(iElement.Id);
						// Get returns null when no Project has that Id, for example when the owner
						// is of another type. The getter then returns null.
						if (iElement != null)
						{
							iElement = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as Project;
			}
			set
			{
				// Assigning the current owner again does nothing, which avoids a redundant Owner
				// change. Assigning null always goes through.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets Organization.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Organization Organization
		{
			get
			{
				var iElement = this.InternalGetOwner();
				if (iElement is INHibernateProxy)
				{
					if (_session != null)
					{
						iElement = _session.Get<Organization>(iElement.Id);
						if (iElement != null)
						{
							iElement = (Organization)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as Organization;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets ProjectUser.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual ProjectUser ProjectUser
		{
			get
			{
				var iElement = this.InternalGetOwner();
				if (iElement is INHibernateProxy)
				{
					if (_session != null)
					{
						iElement = _session.Get<ProjectUser>(iElement.Id);
						if (iElement != null)
						{
							iElement = (ProjectUser)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as ProjectUser;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets User.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual User User
		{
			get
			{
				var iElement = this.InternalGetOwner();
				if (iElement is INHibernateProxy)
				{
					if (_session != null)
					{
						iElement = _session.Get<User>(iElement.Id);
						if (iElement != null)
						{
							iElement = (User)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as User;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets ParentAsPattern.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
			{
				var iElement = this.InternalGetOwner();
				if (iElement is INHibernateProxy)
				{
					if (_session != null)
					{
						iElement = _session.Get<Pattern>(iElement.Id);
						if (iElement != null)
						{
							iElement = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as Pattern;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets ParentViewGroup.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual ViewGroup ParentViewGroup
		{
			get
			{
				var iElement = this.InternalGetOwner();
				if (iElement is INHibernateProxy)
				{
					if (_session != null)
					{
						iElement = _session.Get<ViewGroup>(iElement.Id);
						if (iElement != null)
						{
							iElement = (ViewGroup)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as ViewGroup;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion

		#region Set based relationships.
		#region Target Set property implementations.
		#region Simple many to one
		/// <summary>
		/// This is a bidirectional link. The setter keeps Organization.UserViewGroups in step with
		/// it.
		/// </summary>
		public virtual Organization UserOrganization
		{
			get
			{
				// Returns the unproxied Organization so that type checks and equality compare real
				// instances.
				var x = _userOrganization as INHibernateProxy;
				if (x != null)
				{
					var initializer = x.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (Organization)initializer.GetImplementation();
				}
				return _userOrganization;
			}
			set
			{
				// Checks by reference, so assigning the same instance again does not touch either
				// organization's collection.
				if (_userOrganization != value)
				{
					if (_userOrganization != null)
					{
						// Detaches from the old organization before switching. Both sides'
						// collections must change, or the old organization would keep listing this
						// group.
						_userOrganization.InternalRemoveItemFromUserViewGroups(this);
					}
					_userOrganization = value;
					if (_userOrganization != null)
					{
						_userOrganization.InternalAddItemToUserViewGroups(this);
					}
				}
			}
		}
		#endregion
		#endregion
		#endregion
		#endregion
		#endregion

		#region Validation support.
		/// <summary>
		/// Gets or sets ValidationMethod.
		/// </summary>
		public static Func<ViewGroup, ISession, string> ValidationMethod { get; private set; }

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity load.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity save.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			// Runs after the base save handling. An exception from a hook passes through to the
			// caller of the save.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity update.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// This method is invoked by the nhibernate framework on entity deletion.
		/// The validation method is implemented in the designer code.
		/// </summary>
		protected override void OnDelete()
		{
			// Deleted hooks run first, while UserOrganization and the other links are still set,
			// so they can still read them.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Takes this group out of the organization's UserViewGroups before the base delete.
			UserOrganization = null;
			base.OnDelete();
		}
	
		/// <summary>
		/// This method gets invoked by the riaservices implementation. 
		/// This in turn invokes the user defined methods added on the entity.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				// Every registered validator runs. Non-empty results are joined with newlines into
				// one ValidationFailure.
				String errors = String.Empty;
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<ViewGroup, ISession, string>>())
				{
					// A validator that returns null or an empty string adds no text. The newline
					// test looks only at the text gathered so far, so an empty result that comes
					// first does not produce a leading newline.
					errors += (String.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + method(this, _session);
				}
				// An exception is thrown only when at least one validator returned text.
				if (!String.IsNullOrEmpty(errors))
				{
					throw new ValidationFailure(errors);
				}
			}
		}
		/// <summary>
		/// This method adds a user defined method to ValidationMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddValidationMethod(Func<ViewGroup, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}
		/// <summary>
		/// This method removes a user defined method from ValidationMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveValidationMethod(Func<ViewGroup, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}
		#endregion 
	}
}
