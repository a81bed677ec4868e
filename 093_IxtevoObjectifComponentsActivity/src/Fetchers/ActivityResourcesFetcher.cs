/*
 * Loads the activity resources of unfinished activities, and the working times of those resources,
 * through an NHibernate session, and keeps them in per-instance dictionaries for later lookups.
 * Fetch runs two batched criteria queries: first the resources owned by activities not seen
 * before, then the working times owned by those resources. Each result is indexed by id, and every
 * resource's project user is collected into a shared set. The getters only read these caches, so
 * Fetch must run before them; until it does they return empty sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers {
	class ActivityResourcesFetcher {

		#region Properties
		private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivityResourcesFetcher));

		static ILog Logger {
			get { return _logger; }
		}

		private ISession NHibernateSession { get; set; }

		/// <summary>
		/// Keyed by activity id. A key exists only if at least one resource was loaded for that
		/// activity, so an activity without resources is queried again on every Fetch call.
		/// </summary>
		private IDictionary<long, ISet<ActivityResource>> FetchedActivityResources { get; set; }
		/// <summary>
		/// Keyed by the ActivityResource id, not by activity id, and looked up the same way in
		/// GetFetchedActivityResourceWorkingTimes.
		/// </summary>
		private IDictionary<long, ISet<ActivityResourceWorkingTime>> FetchedActivityResourceWorkingTimes { get; set; }

		/// <summary>
		/// Grows across Fetch calls and is never cleared; resources with a null ProjectUser add
		/// nothing.
		/// </summary>
		internal ISet<ProjectUser> ProjectUserWithFetchedActivityResources { get; private set; }
		#endregion

		internal ActivityResourcesFetcher(ISession nHibernateSession) {
			this.NHibernateSession = nHibernateSession;
			FetchedActivityResources = new Dictionary<long, ISet<ActivityResource>>();
			FetchedActivityResourceWorkingTimes = new Dictionary<long, ISet<ActivityResourceWorkingTime>>();
			ProjectUserWithFetchedActivityResources = new HashSet<ProjectUser>();
		}

		internal void Fetch(IEnumerable<Activity> activities) {

			var stopwatch = new System.Diagnostics.Stopwatch();
			stopwatch.Start();

			// Finished activities are dropped before the cache check, so their resources are never
			// loaded and their getters return empty sets.
			activities = activities.Where((a) => !a.IsFinished);
			// Only ids without a cache entry go on. For example, with ids 1, 2 and 3, where 2 was
			// fetched earlier, only 1 and 3 are queried.
			var notFetchedActivityIds = DetectNotFetchedActivityIds(activities.Select((a) => a.Id));
			if(!notFetchedActivityIds.Any())
				return;  // alles schon fetched

			try {
				var fetchedActivityResources = new List<ActivityResource>();
				// Ids go in blocks of 500, each block making one IN restriction. The ProjectUser
				// association is joined in the same select, and the distinct-root transformer
				// folds duplicate rows from that join into one resource.
				foreach(var ids in notFetchedActivityIds.GetIdBlocks(500)) {
					ICriteria criteria = NHibernateSession
						.CreateCriteria<ActivityResource>()
						.Fetch(SelectMode.Fetch, "ProjectUser");
					criteria.Add(Restrictions.In("Owner", ids));
					fetchedActivityResources.AddRange(criteria
											.SetResultTransformer(new DistinctRootEntityResultTransformer())
											.List<ActivityResource>());
				}
				AddFetchedActivityResources(fetchedActivityResources);
				// Runs only after all resource blocks have loaded, so a failing query leaves the
				// user set without this call's users.
				AddProjectUserWithFetchedActivityResources(fetchedActivityResources);

				var fetchedActivityResourceWorkingTimes = new List<ActivityResourceWorkingTime>();

				// The working times are selected by the ids of the resources just loaded in this
				// call, not by the whole cache.
				foreach(var ids in fetchedActivityResources.Select((item) => item.Id).GetIdBlocks(500)) {
					ICriteria criteria = this.NHibernateSession.CreateCriteria<ActivityResourceWorkingTime>();
					criteria.Add(Restrictions.In("Owner", ids));
					fetchedActivityResourceWorkingTimes.AddRange(criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<ActivityResourceWorkingTime>());
				}

				AddFetchedActivityResourceWorkingTimes(fetchedActivityResourceWorkingTimes);
				stopwatch.Stop();
				Logger.InfoFormat("Fetch activityResources for {0} activities: {1} ms ({2} activityResources, {3} activityResourceWorkingTimes)",
									notFetchedActivityIds.Count(), stopwatch.Elapsed.TotalMilliseconds, fetchedActivityResources.Count, fetchedActivityResourceWorkingTimes.Count);
			} catch(Exception e) {


				// Any failure is logged at debug level and not rethrown. Resources indexed before
				// the failure stay cached, so those activities count as fetched even if their
				// working times were not loaded.
				Logger.Debug(e.ToString());
			}
		}

		private void AddProjectUserWithFetchedActivityResources(IEnumerable<ActivityResource> resultList) {
			foreach(var item in resultList) {
				var actRes = item;
				ProjectUser user = actRes.ProjectUser;
				if(user != null) {
					ProjectUserWithFetchedActivityResources.Add(user);
				}
			}
		}

		private IEnumerable<long> DetectNotFetchedActivityIds(IEnumerable<long> activityIds) {
			IList<long> notFetchedActivityIds = new List<long>();
			foreach(long id in activityIds) {
				if(!FetchedActivityResources.ContainsKey(id)) {
					notFetchedActivityIds.Add(id);
				}
			}
			return notFetchedActivityIds;
		}

		private void AddFetchedActivityResources(IEnumerable<ActivityResource> fetchedActivityResources) {
			foreach(var actResource in fetchedActivityResources) {
				// Groups by the resource's own Activity, so the activity must be loaded or
				// loadable while the session is still open.
				var activityID = actResource.Activity.Id;
				ISet<ActivityResource> AllActivityResourcesForActivityID;
				if(FetchedActivityResources.TryGetValue(activityID, out AllActivityResourcesForActivityID)) {
					AllActivityResourcesForActivityID.Add(actResource);
				} else {
					AllActivityResourcesForActivityID = new HashSet<ActivityResource>()
																{ actResource };
					FetchedActivityResources.Add(activityID, AllActivityResourcesForActivityID);
				}
			}
		}

		private void AddFetchedActivityResourceWorkingTimes(IEnumerable<ActivityResourceWorkingTime> fetchedActivityResourceWorkingTimes) {
			foreach(var workingTime in fetchedActivityResourceWorkingTimes) {
				// Despite the variable name, this is the owning resource's id, matching the key
				// used by the working-time getter.
				var activityID = workingTime.ActivityResource.Id;
				ISet<ActivityResourceWorkingTime> activityResourceWorkingTimes;
				if(FetchedActivityResourceWorkingTimes.TryGetValue(activityID, out activityResourceWorkingTimes)) {
					activityResourceWorkingTimes.Add(workingTime);
				} else {
					activityResourceWorkingTimes = new HashSet<ActivityResourceWorkingTime>()
													{ workingTime };
					FetchedActivityResourceWorkingTimes.Add(activityID, activityResourceWorkingTimes);
				}
			}
		}

		internal bool IsFetched(Activity activity) {
			// False for an activity whose resources were queried but came back empty, because no
			// key is stored for it.
			var result = FetchedActivityResources.ContainsKey(activity.Id);
			return result;
		}

		internal ISet<ActivityResource> GetFetchedActivityResources(Activity activity) {
			ISet<ActivityResource> result;
			FetchedActivityResources.TryGetValue(activity.Id, out result);
			// Returns the cached set itself, so a change made by the caller changes the cache. A
			// missing entry gives a fresh empty set instead of null.
			return result ?? new HashSet<ActivityResource>();
		}

		internal ISet<ActivityResourceWorkingTime> GetFetchedActivityResourceWorkingTimes(ActivityResource activityResource) {
			ISet<ActivityResourceWorkingTime> result;
			this.FetchedActivityResourceWorkingTimes.TryGetValue(activityResource.Id, out result);
			return result ?? new HashSet<ActivityResourceWorkingTime>();
		}
	}
}
