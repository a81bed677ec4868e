/*
 * Binds a task definition to the operation named in OPERATION on the service named in SERVICE, in
 * project context, with a cumulative flow diagram as its context entity type. It reports the
 * element chosen in the task configuration as its target and supplies no input view models, so all
 * other task behaviour comes from ObjectifTaskBase.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskCalculateCumulativeFlowDiagramDataPoint : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService";
        private const string OPERATION = "CalculateCumulativeFlowDiagramDataPoint";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Returns ContextElementId rather than ProjectId, so the diagram picked in the
        /// configuration, not the whole project, is the reported target.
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
