/*
 * Binds a task definition to the NotifyDelayedActivities operation of the scheduler service in
 * SERVICE, in project context. It reports the configuration's project id as its target and
 * supplies no input view models; TaskRescheduleProject uses the same service.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskNotifyDelayedActivities : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";
        private const string OPERATION = "NotifyDelayedActivities";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// ProjectId rather than ContextElementId, so the project itself is the reported target.
        /// </summary>
        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ProjectId;
        }

        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }
    }
}
