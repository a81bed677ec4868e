/*
 * Binds a task definition to the AddActiveDirectoryUsersToProjectGroup operation of the user
 * service, with both names written inline rather than held in constants. It leaves context kind
 * and context entity type to ObjectifTaskBase, reports the task configuration's own id and
 * supplies no input view models.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskImportActiveDirectoryGroupMembers : ObjectifTaskBase
    {
        public override string Service => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        public override string ServiceOperation => "AddActiveDirectoryUsersToProjectGroup";
        
        /// <summary>
        /// Returns ObjectifTaskConfigurationId, so the configuration record itself is the reported
        /// id.
        /// </summary>
        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ObjectifTaskConfigurationId;
        }
        
        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }
    }
}
