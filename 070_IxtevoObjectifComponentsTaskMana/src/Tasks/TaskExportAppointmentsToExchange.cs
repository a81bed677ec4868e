/*
 * Binds a task definition to the export operation in OPERATION of the service in SERVICE, in
 * project context. It declares no context entity type of its own, reports the configuration's
 * project id as its target and supplies no input view models.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskExportAppointmentsToExchange : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService";
        private const string OPERATION = "ExportAppointmentsToExchange";

		public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// ProjectId is returned, so the project is the target regardless of any ContextElementId
        /// held in the configuration.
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
