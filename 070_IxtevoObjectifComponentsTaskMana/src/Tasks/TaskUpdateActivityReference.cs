/*
 * Binds a task definition to the UpdateActivityReferenceTask operation of the remote activity
 * service in SERVICE, in project context, with an activity as its context entity type. The target
 * is the element chosen in the configuration, and no input view models are supplied.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskUpdateActivityReference : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RemoteActivityService";
        private const string OPERATION = "UpdateActivityReferenceTask";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        // Has to be the lowest relevant interface for <SelectContextElement> to work!
        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Returns ContextElementId, so the activity selected in the configuration, not the
        /// project, is the reported target.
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
