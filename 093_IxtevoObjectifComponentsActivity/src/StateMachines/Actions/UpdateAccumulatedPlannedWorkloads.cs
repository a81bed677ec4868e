/*
 * Recomputes activity workloads after requirement containment changes, because a container's
 * accumulated planned workload depends on its children. ExecuteAction takes the containing
 * requirement of a ContainsReqRship and, until the session's operation has completed, queues it in
 * extended session data. The completion handler later processes each queued requirement.
 * RescheduleActivities walks from that requirement up through every containing requirement and
 * hands each manually scheduled activity realizing them to
 * CopyWorkloadFromRequirementsAction.UpdateWorkload.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Actions
{
	public class UpdateAccumulatedPlannedWorkloads : BaseAction
	{
		private const string SessionDataKey = "UpdateAccumulatedPlannedWorkloadsActionInfos";

		public override string Name
		{
			get
			{
				return "UpdateAccumulatedPlannedWorkloadsAction";
			}
		}

		/// <summary>
		/// Offered only inside a project state machine, and only when some context stereotype is
		/// ContainsReqRship or derives from it.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			if (!(stateMachine.GetElementContext() is Project))
			{
				return false;
			}
			return contextStereoTypes.Any(delegate(IStereoType s)
			{
				return s.IsStereotypeOrSubStereotypeOf("ContainsReqRship");
			});
		}

		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			return new ProcessConfigurationTypeData
			{
				Id = this.Name,
				FullTypeName = base.GetType().FullName,
				AllowMultiple = false,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
				InputParameter = new ViewDataCollection<InputParameterData>()
			};
		}

		/// <summary>
		/// Only a ContainsReqRship dependency yields a requirement, namely its source, the
		/// container whose total changes. Queuing follows the same pattern as
		/// CopyWorkloadFromRequirementsAction: a dictionary keyed by requirement, one handler
		/// registration, and the dictionary written back to the session.
		/// </summary>
		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			Requirement requirement = null;
			if (contextElement is IDomainDependency)
			{
				IDomainEntityWrapper wrapperInstance = EntityService.GetWrapperInstance(session, (contextElement as IDomainDependency).SubtypeName, contextElement);
				if (wrapperInstance is ContainsReqRship)
				{
					requirement = ((ContainsReqRship)wrapperInstance).SourceRequirement;
				}
			}
			if (requirement != null)
			{
				// Once the operation has completed, the update is done right away instead of being
				// queued.
				if (session.OperationCompletedInvoked)
				{
					UpdateAccumulatedPlannedWorkloads.UpdateWorkload(session, requirement, actionConfiguration);
					return;
				}
				Dictionary<Requirement, ConfigurationType> value;
				if (!session.TryGetExtendedSessionData<Dictionary<Requirement, ConfigurationType>>("UpdateAccumulatedPlannedWorkloadsActionInfos", out value))
				{
					value = new Dictionary<Requirement, ConfigurationType>();
				}
				if (!value.ContainsKey(requirement))
				{
					value.Add(requirement, actionConfiguration);
					session.OperationCompletedEvent -= new RiaSession.OperationCompletedEventHandler(UpdateAccumulatedPlannedWorkloads.RiaSessionOperationCompletedEvent);
					session.OperationCompletedEvent += new RiaSession.OperationCompletedEventHandler(UpdateAccumulatedPlannedWorkloads.RiaSessionOperationCompletedEvent);
				}
				session.SetExtendedSessionData("UpdateAccumulatedPlannedWorkloadsActionInfos", value);
			}
		}

		/// <summary>
		/// Drains the queue, clears it and flushes the session. The finally block unsubscribes even
		/// when an update throws.
		/// </summary>
		private static void RiaSessionOperationCompletedEvent(RiaSession sender, EventArgs e)
		{
			try
			{
				Dictionary<Requirement, ConfigurationType> data;
				if (sender.TryGetExtendedSessionData<Dictionary<Requirement, ConfigurationType>>("UpdateAccumulatedPlannedWorkloadsActionInfos", out data))
				{
					foreach (KeyValuePair<Requirement, ConfigurationType> keyValuePair in data)
					{
						UpdateAccumulatedPlannedWorkloads.UpdateWorkload(sender, keyValuePair.Key, keyValuePair.Value);
					}
				}
				sender.RemoveExtendedSessionData("UpdateAccumulatedPlannedWorkloadsActionInfos");
				sender.Flush();
			}
			finally
			{
				sender.OperationCompletedEvent -= new RiaSession.OperationCompletedEventHandler(UpdateAccumulatedPlannedWorkloads.RiaSessionOperationCompletedEvent);
			}
		}

		/// <summary>
		/// Deleted or null requirements are skipped. Each queued requirement starts its own empty
		/// visited-activity list.
		/// </summary>
		private static void UpdateWorkload(RiaSession session, Requirement requirement, ConfigurationType actionConfiguration)
		{
			if (requirement == null || requirement.IsEntityDeleted)
			{
				return;
			}
			UpdateAccumulatedPlannedWorkloads.RescheduleActivities(session, requirement, new List<long>());
		}

		/// <summary>
		/// Recomputes the activities realizing this requirement, then repeats for each container,
		/// since their accumulated totals include this one.
		/// </summary>
		private static void RescheduleActivities(RiaSession session, Requirement requirement, List<long> visitedActivities)
		{
			foreach (ActivityRealizeReqRship activityRealizeReqRship in requirement.ActivityRealizeReqRships)
			{
				Activity activity = activityRealizeReqRship.Activity;
				// Only manually scheduled activities are recomputed and marked visited, so an
				// activity reached through several ancestors is updated once per call.
				if (!visitedActivities.Contains(activity.Id) && activity.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
				{
					visitedActivities.Add(activity.Id);
					CopyWorkloadFromRequirementsAction.UpdateWorkload(session, activity);
				}
			}
			foreach (ContainsReqRship containsReqRship in requirement.IncomingContainsReqRship)
			{
				UpdateAccumulatedPlannedWorkloads.RescheduleActivities(session, containsReqRship.SourceRequirement, visitedActivities);
			}
		}
	}
}
