/*
 * Binds a task definition to the mail-fetching operation in OPERATION of the service in SERVICE,
 * in project context. It declares no context entity type, reports the configuration's project id
 * as its target and supplies no input view models.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskFetchMails : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService";
        private const string OPERATION = "FetchNewMailsFromMailbox";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// ProjectId, not ContextElementId, so the task is aimed at the project as a whole.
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
