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
	public partial class QueryType : IElement
	{
		#region Private variables.
		/// <summary>
		/// Persisted strings with no validation. Null is allowed.
		/// </summary>
		private string _contextElementFullName;
		private string _queryServiceId;
		private string _toDetailNavigationProperty;
		#endregion

		#region Entity Events.
		/// <summary>
		/// Gets or sets DeletedMethod.
		/// </summary>
		public static Action<ISession, QueryType> DeletedMethod { get; private set; }

		/// <summary>
		/// Adds a user defined method to DeletedMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, QueryType> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Removes a user defined method from DeletedMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveDeletedMethod(Action<ISession, QueryType> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}


		/// <summary>
		/// Gets or sets UpdatedMethod.
		/// </summary>
		public static Action<ISession, QueryType, string> UpdatedMethod { get; private set; }

		/// <summary>
		/// Adds a user defined method to UpdatedMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, QueryType, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// Removes a user defined method from UpdatedMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<ISession, QueryType, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}


		/// <summary>
		/// Gets or sets SavedMethod.
		/// </summary>
		public static Action<ISession, QueryType> SavedMethod { get; private set; }

		/// <summary>
		/// Adds a user defined method to SavedMethod delegate that is defined in the entity.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, QueryType> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		/// <summary>
		/// Removes a user defined method from SavedMethod delegate that is defined in the entity.
		/// </summary>
		public static void RemoveSavedMethod(Action<ISession, QueryType> savedMethod)
		{
			SavedMethod -= savedMethod;
		}
		#endregion

		#region Property implementations.
		#region Direct properties
		/// <summary>
		/// Gets or sets ContextElementFullName.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string ContextElementFullName
		{
			get { return _contextElementFullName; }
			set { _contextElementFullName = value; }
		}

		#endregion

		#region Computed properties.
		#endregion

		#region Navigation properties
		#region OwnerAsType subset.
		/// <summary>
		/// Gets or sets Package.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				// Reads the shared Owner reference. The result is null unless the owner is an
				// IPackage.
				var iElement = this.InternalGetOwner();
				// A proxy may not pass the "as IPackage" check, so the owner is loaded again by Id
				// and unproxied first.
				if (iElement is INHibernateProxy)
				{
					// Without a session, a proxied owner stays a proxy, and the getter may return
					// null even when the owner is a package.
					if (_session != null)
					{
						iElement = _session.Get<IPackage>(iElement.Id);
						if (iElement != null)
						{
							iElement = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(iElement);
						}
					}
				}
				return iElement as IPackage;
			}
			set
			{
				// Assigning the current owner again does nothing. Assigning null always goes
				// through.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion

		#region Set based relationships.
		#region Simple many to one
		#endregion
		#endregion
		#endregion
		#endregion
		
	}
}
