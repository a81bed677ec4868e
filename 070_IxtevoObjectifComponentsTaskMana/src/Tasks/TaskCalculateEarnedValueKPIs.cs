/*
 * Binds a task definition to the operation in OPERATION of the service in SERVICE, in project
 * context, with an activity as its context entity type. Its target id is the context element
 * stored in the task configuration, and it passes no input view models.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskCalculateEarnedValueKPIs : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";
        private const string OPERATION = "CalculateKeyPerformanceIndicators";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        // Has to be the lowest relevant interface for <SelectContextElement> to work!
        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Uses ContextElementId, so the activity selected for this configuration, rather than the
        /// project as a whole, is the id this task reports.
        /// </summary>
        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ContextElementId;
        }

        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }
    }
}
