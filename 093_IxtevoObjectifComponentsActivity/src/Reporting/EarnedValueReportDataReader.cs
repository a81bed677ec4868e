/*
 * Reads earned-value and calendar view data for a project or an activity, either in its current
 * state (revision point 0) or as of given revision points. The per-revision methods query each
 * revision point in parallel. Each query runs on its own session, opened from the caller's session
 * info and identity, inside a snapshot transaction that is rolled back, and the results are
 * gathered into a dictionary keyed by revision point id. Every single query goes through one tree
 * view-data query, using an id built from the view type and the entity id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Reporting
{
	/// <summary>
	/// Responsible for reading Earned Value KPI Data.
	/// </summary>
	internal static class EarnedValueReportDataReader
	{
		public static Dictionary<long, EarnedValueProjectDataViewData> QueryProjectRevisionViewData(RiaSession session, long projectId, IEnumerable<long> revisionPointIds)
		{
            // One lock guards both session creation and dictionary insertion, because Dictionary
            // is not safe for concurrent writes.
            var lockObject = new object();
			Dictionary<long, EarnedValueProjectDataViewData> revisionData = new Dictionary<long, EarnedValueProjectDataViewData>();

			// Parallel.ForEach returns only after all iterations finish, and an exception in any
			// iteration surfaces as an AggregateException. A revision point id listed twice makes
			// Add throw.
			Parallel.ForEach(revisionPointIds, revisionPointId => {
				RiaSession localSession = null;
				lock (lockObject)
				{
					// Each iteration gets its own session, so the caller's session is never used
					// concurrently for queries.
					localSession = new RiaSession(session.SessionInfo, session.Identity);
				}

				EarnedValueProjectDataViewData projectViewData;
				using (localSession)
				{
					// Snapshot isolation gives each revision query a consistent read.
					localSession.BeginTransaction(System.Data.IsolationLevel.Snapshot);
					try
					{
						projectViewData = QueryProjectViewData(localSession,
							projectId, revisionPointId);
					}
					finally
					{
						// The transaction is only read from, so it is rolled back even on success
						// and nothing is committed.
						localSession.Rollback();
					}
				}
				lock (lockObject)
				{
					revisionData.Add(revisionPointId, projectViewData);
				}
				});
			
			return revisionData;
		}

		public static Dictionary<long, EarnedValueActivityDataViewData> QueryActivityRevisionViewData(RiaSession session, long activityId, IEnumerable<long> revisionPointIds)
		{
			object lockObject = new object();
			Dictionary<long, EarnedValueActivityDataViewData> revisionData = new Dictionary<long, EarnedValueActivityDataViewData>();

			// Same parallel pattern as the project variant above, keyed by revision point id.
			Parallel.ForEach(revisionPointIds, revisionPointId =>
			{
				RiaSession localSession = null;
				lock (lockObject)
				{
					localSession = new RiaSession(session.SessionInfo, session.Identity);
				}

				EarnedValueActivityDataViewData activityViewData;
				using (localSession)
				{
					localSession.BeginTransaction(System.Data.IsolationLevel.Snapshot);
					try
					{
						activityViewData = QueryActivityViewData(localSession,
							activityId, revisionPointId);
					}
					finally
					{
						localSession.Rollback();
					}
				}
				lock (lockObject)
				{
					revisionData.Add(revisionPointId, activityViewData);
				}
			});

			return revisionData;
		}

		public static EarnedValueActivityDataViewData QueryActivityViewData(RiaSession session, 
			long activityId, long revisionPointId)
		{
			return QueryTreeViewData<EarnedValueActivityDataViewData>(session, GetEntityId(typeof(Activity), activityId, revisionPointId));
		}

		public static EarnedValueProjectDataViewData QueryProjectViewData(RiaSession session, long projectId, long revisionPointId)
		{
			return QueryTreeViewData<EarnedValueProjectDataViewData>(session, GetProjectEntityId(projectId, revisionPointId));
		}

		public static ProjectCalendarViewData QueryProjectCalendarViewData(RiaSession session, long projectId, long revisionPointId)
		{
			return QueryTreeViewData<ProjectCalendarViewData>(session, GetProjectEntityId(projectId, revisionPointId));
		}

		private static EntityId GetProjectEntityId(long projectId, long revisionPointId)
		{
			return GetEntityId(typeof(Project), projectId, revisionPointId);
		}

		private static EntityId GetEntityId(Type entityType, long Id, long revisionPointId)
		{
			// Revision point 0 yields a plain entity id. Any other value yields a RevisionEntityId
			// for that revision point; for example, id 12 with revision 5 addresses activity or
			// project 12 as of revision point 5.
			if (revisionPointId == 0)
			{
				return new EntityId(entityType, Id.ToString(), 0);
			}

			return new RevisionEntityId(entityType, Id.ToString(), 0, revisionPointId, Id.ToString(), false);
		}

		private static T QueryTreeViewData<T>(RiaSession session, EntityId entityId) where T : ViewData
		{
			ViewDataId viewDataId = new ViewDataId(typeof(T), entityId);

			// The view type is resolved through the session to an entity id, and the untyped
			// result is cast to T. A non-null result of another type would throw
			// InvalidCastException.
			return (T)TreeQueryServiceFactory.QueryViewData(session, viewDataId, session.GetEntityId(session.GetViewType<T>()), Int32.MaxValue);
		}
	}
}
