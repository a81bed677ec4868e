/*
 * Keeps an activity's workload in line with the planned workload of the requirements it realizes,
 * as a state machine action on project elements. ExecuteAction finds the activity. Until the
 * session's operation has completed, it only queues the activity in extended session data, and
 * RiaSessionOperationCompletedEvent later runs UpdateWorkload on each queued activity.
 * UpdateWorkload narrows the realize relationships with FilterRealizeRships and sums requirement
 * workloads, walking containment trees through CalculateAccumulatedPlannedWorkload. For a manually
 * scheduled activity with no child activities, it also copies the sum into Workload and
 * reschedules the activity through ScheduleActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions
{
	public class CopyWorkloadFromRequirementsAction : BaseAction
	{
		/// <summary>
		/// Key for the per-session queue of pending activities; ExecuteAction and the completion
		/// handler write the same string out literally, so a change here has to be repeated in both
		/// places.
		/// </summary>
		private const string SessionDataKey = "CopyWorkloadFromRequirementsActionInfos";

		public override string Name
		{
			get
			{
				return "CopyWorkloadFromRequirementsAction";
			}
		}

		/// <summary>
		/// Offered only inside a project state machine, and only when some context stereotype is
		/// Activity or ActivityRealizeReqRship, or derives from one of them.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			if (!(stateMachine.GetElementContext() is Project))
			{
				return false;
			}
			return contextStereoTypes.Any(delegate(IStereoType s)
			{
				if (!s.IsStereotypeOrSubStereotypeOf("Activity"))
				{
					return s.IsStereotypeOrSubStereotypeOf("ActivityRealizeReqRship");
				}
				return true;
			});
		}

		/// <summary>
		/// Describes the action to the configuration side: it has no static or input parameters,
		/// and AllowMultiple is false.
		/// </summary>
		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			return new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = false,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
				InputParameter = new ViewDataCollection<InputParameterData>()
			};
		}

		/// <summary>
		/// Resolves the activity from the context element: either the element itself, or the
		/// Activity of an ActivityRealizeReqRship wrapper. Any other element does nothing.
		/// </summary>
		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			Activity activity = null;
			if (contextElement is Activity)
			{
				activity = (contextElement as Activity);
			}
			else if (contextElement is IDomainDependency)
			{
				IDomainEntityWrapper wrapperInstance = EntityService.GetWrapperInstance(session, (contextElement as IDomainDependency).SubtypeName, contextElement);
				if (wrapperInstance is ActivityRealizeReqRship)
				{
					activity = (wrapperInstance as ActivityRealizeReqRship).Activity;
				}
			}
			if (activity != null)
			{
				// Once the operation has completed, the workload is updated right away instead of
				// being queued for that event.
				if (session.OperationCompletedInvoked)
				{
					CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity);
					return;
				}
				Dictionary<Activity, ConfigurationType> value;
				// The queue is a dictionary keyed by Activity, so an activity triggered several
				// times within one operation is recomputed only once.
				if (!session.TryGetExtendedSessionData("CopyWorkloadFromRequirementsActionInfos", out value))
				{
					value = new Dictionary<Activity, ConfigurationType>();
				}
				if (!value.ContainsKey(activity))
				{
					value.Add(activity, actionConfiguration);
					// Removing the handler before adding it keeps it registered only once, however
					// many activities are queued.
					session.OperationCompletedEvent -= new RiaSession.OperationCompletedEventHandler(CopyWorkloadFromRequirementsAction.RiaSessionOperationCompletedEvent);
					session.OperationCompletedEvent += new RiaSession.OperationCompletedEventHandler(CopyWorkloadFromRequirementsAction.RiaSessionOperationCompletedEvent);
				}
				// Written back every time, so a dictionary created above is stored in the session.
				session.SetExtendedSessionData("CopyWorkloadFromRequirementsActionInfos", value);
			}
		}

		/// <summary>
		/// Drains the queue, clears it and flushes the session. The finally block unsubscribes even
		/// when an update throws, so the next ExecuteAction starts from a single fresh
		/// registration.
		/// </summary>
		private static void RiaSessionOperationCompletedEvent(RiaSession sender, EventArgs e)
		{
			try
			{
				Dictionary<Activity, ConfigurationType> data;
				if (sender.TryGetExtendedSessionData<Dictionary<Activity, ConfigurationType>>("CopyWorkloadFromRequirementsActionInfos", out data))
				{
					foreach (KeyValuePair<Activity, ConfigurationType> keyValuePair in data)
					{
						CopyWorkloadFromRequirementsAction.UpdateWorkload(sender, keyValuePair.Key);
					}
				}
				sender.RemoveExtendedSessionData("CopyWorkloadFromRequirementsActionInfos");
				sender.Flush();
			}
			finally
			{
				sender.OperationCompletedEvent -= new RiaSession.OperationCompletedEventHandler(CopyWorkloadFromRequirementsAction.RiaSessionOperationCompletedEvent);
			}
		}

		/// <summary>
		/// If the session's before-completion step has already run, updates at once. Otherwise it
		/// attaches a closure over session and activity to BeforeOperationCompletedEvent.
		/// </summary>
		public static void UpdateWorkload(RiaSession session, Activity activity, bool dispatchToBeforeOperationCompletedEvent)
		{
			if (session.BeforeOperationCompletedInvoked)
			{
				CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity);
				return;
			}
			session.BeforeOperationCompletedEvent += delegate(RiaSession sender, EventArgs args)
			{
				CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity);
			};
		}

		/// <summary>
		/// Sums the planned workload of every kept realize relationship, scaled by its
		/// RelativeWorkload. For example, two realized leaf requirements planned at 40 and 60, each
		/// with a relative workload of 1, give 100.
		/// </summary>
		public static void UpdateWorkload(RiaSession session, Activity activity)
		{
			if (activity == null || activity.IsEntityDeleted)
			{
				return;
			}
			long num = 0L;
			// Shared by every relationship in this call, so a sub-requirement reached from two
			// realized containers is counted only once.
			List<long> visitedReqs = new List<long>();
			using (IEnumerator<ActivityRealizeReqRship> enumerator = CopyWorkloadFromRequirementsAction.FilterRealizeRships(activity, activity.GetActivityRealizeReqRships(session)).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ActivityRealizeReqRship activityRealizeReq = enumerator.Current;
					// Deleted relationships and requirements that are not persistent contribute
					// nothing.
					if (!activityRealizeReq.IsEntityDeleted && activityRealizeReq.Requirement.IsEntityPersistent)
					{
						Requirement requirement = activityRealizeReq.Requirement;
						// A fixed or childless requirement uses its own PlannedWorkload. A
						// container ignores its own value and uses the accumulated sum of its
						// children instead.
						long value = (requirement.IsFixed || requirement.ChildContainsReqRships.Count == 0) ? requirement.PlannedWorkload : requirement.ChildContainsReqRships.Sum((ContainsReqRship req) => CopyWorkloadFromRequirementsAction.CalculateAccumulatedPlannedWorkload(session, activity, req.TargetRequirement, visitedReqs));
						num += Convert.ToInt64(value * activityRealizeReq.RelativeWorkload);
					}
				}
			}
			// WorkloadFromRequirements is always refreshed. Workload changes only on a manually
			// scheduled activity with no child activities, and only when it differs, which then
			// triggers rescheduling.
			activity.WorkloadFromRequirements = num;
			if (activity.Workload != num && activity.ChildActivities.Count <= 0)
			{
				if (activity.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
				{
					activity.Workload = num;
					CopyWorkloadFromRequirementsAction.ScheduleActivity(activity, session);
				}
			}
		}

		/// <summary>
		/// Drops relationships whose requirement has an ancestor that the same activity also
		/// realizes, so that workload is counted once, through the ancestor's walk. If A contains B
		/// and both are realized, only A remains, and B still counts with its own RelativeWorkload
		/// inside CalculateAccumulatedPlannedWorkload.
		/// </summary>
		public static IEnumerable<ActivityRealizeReqRship> FilterRealizeRships(Activity owner, IEnumerable<ActivityRealizeReqRship> realizeRships)
		{
			// Materialized, because the sequence is enumerated several times below and once more
			// by the deferred result.
			realizeRships = realizeRships.ToList<ActivityRealizeReqRship>();
			if (realizeRships.Count<ActivityRealizeReqRship>() <= 1)
			{
				return realizeRships;
			}
			// Ids are compared as strings. An entry removed here no longer counts as an ancestor
			// for the entries checked after it.
			List<string> filteredList = new List<string>(realizeRships.Select((ActivityRealizeReqRship realize) => realize.Requirement.Id.ToString()));
			foreach (ActivityRealizeReqRship activityRealizeReqRship in realizeRships)
			{
				if (filteredList.Contains(activityRealizeReqRship.Requirement.Id.ToString()) && CopyWorkloadFromRequirementsAction.IsParentRequirementScheduled(filteredList, activityRealizeReqRship.Requirement))
				{
					filteredList.Remove(activityRealizeReqRship.Requirement.Id.ToString());
				}
			}
			return from realizeRship in realizeRships
			where filteredList.Contains(realizeRship.Requirement.Id.ToString())
			select realizeRship;
		}

		/// <summary>
		/// True if any ancestor reachable through IncomingContainsReqRship, direct or indirect, is
		/// in the id list. Each requirement is walked at most once, so a cycle in containment ends
		/// the search.
		/// </summary>
		private static bool IsParentRequirementScheduled(List<string> activityRealizeReqIds, Requirement currentReq)
		{
			return CopyWorkloadFromRequirementsAction.IsParentRequirementScheduled(activityRealizeReqIds, currentReq, new HashSet<long>());
		}

		/// <summary>
		/// Depth-first upward walk. A requirement already in visitedReqs returns false; otherwise
		/// each direct container is tested first and then searched recursively.
		/// </summary>
		private static bool IsParentRequirementScheduled(List<string> activityRealizeReqIds, Requirement currentReq, HashSet<long> visitedReqs)
		{
			if (!visitedReqs.Add(currentReq.Id))
			{
				return false;
			}
			foreach (ContainsReqRship containsReqRship in currentReq.IncomingContainsReqRship)
			{
				if (activityRealizeReqIds.Any((string activityRealizeReqId) => activityRealizeReqId == containsReqRship.SourceRequirement.Id.ToString()))
				{
					return true;
				}
				if (CopyWorkloadFromRequirementsAction.IsParentRequirementScheduled(activityRealizeReqIds, containsReqRship.SourceRequirement, visitedReqs))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Recursive sum over the containment tree. A requirement already in visitedReqs adds 0, so
		/// a shared child counts only on its first path. For example, container P with children of
		/// 30 and 20, neither of them realized by the owner, gives 50.
		/// </summary>
		public static long CalculateAccumulatedPlannedWorkload(RiaSession session, Activity ownerActivity, Requirement requirement, List<long> visitedReqs)
		{
			if (visitedReqs.Contains(requirement.Id))
			{
				return 0L;
			}
			visitedReqs.Add(requirement.Id);
			// If the owner activity realizes this requirement directly, that relationship's
			// RelativeWorkload scales the result at this level. With no owner, no scaling is done.
			ActivityRealizeReqRship activityRealizeReqRship = (ownerActivity != null) ? ownerActivity.GetActivityRealizeReqRships(session).FirstOrDefault((ActivityRealizeReqRship r) => r.Requirement.Id == requirement.Id) : null;
			if (requirement.IsFixed || requirement.ChildContainsReqRships.Count == 0)
			{
				if (activityRealizeReqRship == null)
				{
					return requirement.PlannedWorkload;
				}
				return Convert.ToInt64(requirement.PlannedWorkload * activityRealizeReqRship.RelativeWorkload);
			}
			else
			{
				long num = 0L;
				foreach (ContainsReqRship containsReqRship in requirement.ChildContainsReqRships)
				{
					num += CopyWorkloadFromRequirementsAction.CalculateAccumulatedPlannedWorkload(session, ownerActivity, containsReqRship.TargetRequirement, visitedReqs);
				}
				if (activityRealizeReqRship == null)
				{
					return num;
				}
				return Convert.ToInt64(num * activityRealizeReqRship.RelativeWorkload);
			}
		}

		/// <summary>
		/// Same rules as CalculateAccumulatedPlannedWorkload, applied to revision objects.
		/// </summary>
		public static long CalculateAccumulatedPlannedWorkloadRevision(RiaSession session, ActivityRevision ownerActivity, RequirementRevision requirementRev, List<long> visitedReqs)
		{
			if (visitedReqs.Contains(requirementRev.Id))
			{
				return 0L;
			}
			visitedReqs.Add(requirementRev.Id);
			ActivityRealizeReqRshipRevision activityRealizeReqRshipRevision = (ownerActivity != null) ? ownerActivity.GetActivityRealizeReqRships(session).FirstOrDefault((ActivityRealizeReqRshipRevision r) => r.Requirement.Id == requirementRev.Id) : null;
			if (requirementRev.IsFixed || requirementRev.ChildContainsReqRships.Count == 0)
			{
				if (activityRealizeReqRshipRevision == null)
				{
					return requirementRev.PlannedWorkload;
				}
				return Convert.ToInt64(requirementRev.PlannedWorkload * activityRealizeReqRshipRevision.RelativeWorkload);
			}
			else
			{
				long num = 0L;
				foreach (ContainsReqRshipRevision containsReqRshipRevision in requirementRev.ChildContainsReqRships)
				{
					num += CopyWorkloadFromRequirementsAction.CalculateAccumulatedPlannedWorkloadRevision(session, ownerActivity, containsReqRshipRevision.TargetRequirement, visitedReqs);
				}
				if (activityRealizeReqRshipRevision == null)
				{
					return num;
				}
				return Convert.ToInt64(num * activityRealizeReqRshipRevision.RelativeWorkload);
			}
		}

		/// <summary>
		/// Same filtering as FilterRealizeRships, but for view data. There the requirement ids are
		/// already strings.
		/// </summary>
		public static IEnumerable<ActivityRealizeReqRshipViewData> FilterRealizeRshipViewDatas(RiaSession session, IEnumerable<ActivityRealizeReqRshipViewData> realizeRshipViewDatas)
		{
			realizeRshipViewDatas = realizeRshipViewDatas.ToList<ActivityRealizeReqRshipViewData>();
			if (realizeRshipViewDatas.Count<ActivityRealizeReqRshipViewData>() <= 1)
			{
				return realizeRshipViewDatas;
			}
			List<string> filteredList = new List<string>(realizeRshipViewDatas.Select((ActivityRealizeReqRshipViewData realize) => realize.Requirement.Id));
			foreach (ActivityRealizeReqRshipViewData activityRealizeReqRshipViewData in realizeRshipViewDatas)
			{
				// The ancestry walk needs the entity, so each candidate's Requirement is loaded by
				// EntityId.
				if (filteredList.Contains(activityRealizeReqRshipViewData.Requirement.Id) && CopyWorkloadFromRequirementsAction.IsParentRequirementScheduled(filteredList, EntityService.QueryEntity<Requirement>(session, activityRealizeReqRshipViewData.Requirement.EntityId)))
				{
					filteredList.Remove(activityRealizeReqRshipViewData.Requirement.Id);
				}
			}
			return from realizeRship in realizeRshipViewDatas
			where filteredList.Contains(realizeRship.Requirement.Id)
			select realizeRship;
		}

		/// <summary>
		/// Reschedules from the start date with the workload held fixed. If the dates come out
		/// unchanged, workload and costs are only added up to the parent activities; otherwise the
		/// new dates are passed to ScheduleActivityDates.
		/// </summary>
		public static void ScheduleActivity(Activity activity, RiaSession session)
		{
			DateTime startDate = activity.StartDate;
			DateTime endDate = activity.EndDate;
			SchedulingCoreObjectsHandler schedulingCoreObjectsHandler = new SchedulingCoreObjectsHandler(session, activity.Project, activity);
			CopyWorkloadFromRequirementsAction.ScheduleActivityFromStartDate(activity, true, schedulingCoreObjectsHandler);
			ProjectScheduler projectScheduler = new ProjectScheduler(schedulingCoreObjectsHandler);
			// The dates saved before scheduling tell whether the scheduler moved the activity.
			if (startDate == activity.StartDate && endDate == activity.EndDate)
			{
				projectScheduler.AddUpWorkloadAndCostsToParentActivities(activity);
				return;
			}
			projectScheduler.ScheduleActivityDates(activity, new DateTime?(activity.StartDate), new DateTime?(activity.EndDate));
		}

		/// <summary>
		/// The flag tells SingleEndActivityDateScheduler to keep the workload constant while it
		/// computes dates.
		/// </summary>
		private static void ScheduleActivityFromStartDate(Activity activity, bool isWorkloadConstant, SchedulingCoreObjectsHandler schedulingCoreObjectsHandler)
		{
			new SingleEndActivityDateScheduler(schedulingCoreObjectsHandler, activity, isWorkloadConstant).Schedule();
		}
	}
}
