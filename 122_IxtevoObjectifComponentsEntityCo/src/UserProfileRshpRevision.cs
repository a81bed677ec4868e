/*
 * Revision snapshot of a user-to-profile relationship that resolves three ends as revisions: the
 * owning user, the client user and the target profile. Each end has a property evaluated at
 * ContextRevisionPointId and a Get method that takes an explicit point. All of them delegate to
 * RevisionQueryService with that end's table and column names.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof( UserProfileRshp ))]
	public class UserProfileRshpRevision : IDependsRelationshipRevision
	{
		private long _userProfileRshpRevisionPointId;
		private long _userProfileRshpId;

		public virtual long UserProfileRshpRevisionPointId
		{
			get
			{
				return _userProfileRshpRevisionPointId;
			}
		}

		public virtual long UserProfileRshpId
		{
			get
			{
				return _userProfileRshpId;
			}
		}

		/// <summary>
		/// Looks up _owner in the UserRevision table at the context point.
		/// </summary>
		[Subsets(typeof( IElementRevision ), "Owner")]
		public virtual UserRevision ParentUser
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<UserRevision>(
					_session,
					"UserRevision",
					"UserId",
					"UserRevisionPointId",
					this._owner,
					this.ContextRevisionPointId);
			}
		}


		public virtual UserRevision GetParentUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<UserRevision>(
				_session,
				"UserRevision",
				"UserId",
				"UserRevisionPointId",
				this._owner,
				contextRevisionPointId);
		}


		/// <summary>
		/// Uses the same table as ParentUser but is keyed by _clientElement, so the two properties
		/// can return different users.
		/// </summary>
		[Subsets(typeof( IDependsRelationshipRevision ), "ClientElement")]
		public virtual UserRevision User
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<UserRevision>(
					_session,
					"UserRevision",
					"UserId",
					"UserRevisionPointId",
					this._clientElement,
					this.ContextRevisionPointId);
			}
		}


		public virtual UserRevision GetUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<UserRevision>(
				_session,
				"UserRevision",
				"UserId",
				"UserRevisionPointId",
				this._clientElement,
				contextRevisionPointId);
		}


		/// <summary>
		/// Keyed by _serverElement in the ProfileRevision table. The point used decides which
		/// profile revision is returned.
		/// </summary>
		[Subsets(typeof( IDependsRelationshipRevision ), "ServerElement")]
		public virtual ProfileRevision TargetProfile
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ProfileRevision>(
					_session,
					"ProfileRevision",
					"ProfileId",
					"ProfileRevisionPointId",
					this._serverElement,
					this.ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Explicit-point form of TargetProfile; ContextRevisionPointId plays no part here.
		/// </summary>
		public virtual ProfileRevision GetTargetProfile(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ProfileRevision>(
				_session,
				"ProfileRevision",
				"ProfileId",
				"ProfileRevisionPointId",
				this._serverElement,
				contextRevisionPointId);
		}
	}
}
