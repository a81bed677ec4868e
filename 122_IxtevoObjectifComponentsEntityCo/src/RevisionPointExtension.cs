/*
 * Extensions on RevisionPoint that identify who created a revision point, either as that user's
 * revision at the point or as a display name. GetCreatingUserName tries the current DatabaseUser
 * first, then GetCreatingUser, and finally the name stored on the revision point.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class RevisionPointExtension
	{
		public static DatabaseUserRevision GetCreatingUser(this RevisionPoint revisionPoint, RiaSession session)
		{
			if (revisionPoint == null) return null;

			// A user id of 0 is treated as no user recorded, and no query is run.
			if (revisionPoint.DatabaseUserId == 0) return null;

			// HQL that picks, for this user, the revision with the highest point not after this
			// revision point. For example, revisions at points 3, 7 and 12 with a revision point
			// Id of 10 give the revision at 7.
			var sql = "from DatabaseUserRevision as rev " + System.Environment.NewLine;
			sql += "where rev.DatabaseUserId = :keyAttribute and" + System.Environment.NewLine;
			sql += "      rev.DatabaseUserRevisionPointId in (" + System.Environment.NewLine;
			sql += "   select MAX(sub.DatabaseUserRevisionPointId)" + System.Environment.NewLine;
			sql += "   from DatabaseUserRevision as sub" + System.Environment.NewLine;
			sql += "   where sub.DatabaseUserRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine;
			sql += "         sub.DatabaseUserId = rev.DatabaseUserId" + System.Environment.NewLine;
			sql += "   group by sub.DatabaseUserId)";

			var nhSession = session.GetNHibernateSession();
			var revisions = nhSession.CreateQuery(sql)
				.SetParameter("keyAttribute", revisionPoint.DatabaseUserId)
				.SetParameter("revisionAttribute", revisionPoint.Id)
				.List<DatabaseUserRevision>();

			if (revisions.Count == 0)
			{
				return null;
			}

			var revision = revisions[0];
			// A user whose latest revision by that point is a Delete counts as absent.
			if (revision.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)
			{
				return null;
			}

			// The context point is set so the returned revision's own navigation resolves as of
			// this revision point.
			revision.ContextRevisionPointId = revisionPoint.Id;
			return revision;
		}

		public static string GetCreatingUserName(this RevisionPoint revisionPoint, RiaSession session)
		{
			if (revisionPoint == null) return null;
			if (revisionPoint.DatabaseUserId != null)
			{
				// The current user record wins over the historical one. FullName is used unless it
				// is blank, and Login otherwise.
				DatabaseUser user = session.Get<DatabaseUser>(revisionPoint.DatabaseUserId);
				if (user != null)
				{
					if (!string.IsNullOrWhiteSpace(user.FullName))
						return user.FullName;
					return user.Login;
				}
			}

			// Reached when no id is set or no current user is found. It falls back to the user's
			// state as of this revision point, with the same FullName-then-Login rule.
			var creatingUser = revisionPoint.GetCreatingUser(session);
			if (creatingUser != null)
			{
				if (string.IsNullOrWhiteSpace(creatingUser.FullName))
					return creatingUser.Login;

				return creatingUser.FullName;
			}

		  // Last fallback when neither lookup finds a user.
		  return revisionPoint.UserName;
		}
  }
}
