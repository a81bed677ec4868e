/*
 * Binds a task definition to the operation in OPERATION of the service in SERVICE. It uses
 * TaskContextKind.All rather than Project, and its context entity type is the element interface
 * rather than a concrete entity. The target is the element chosen in the configuration, and no
 * input view models are supplied.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskCreateRevision : ObjectifTaskBase
    {
		private const string SERVICE = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private const string OPERATION = "CreateRevision";

        public override TaskContextKind TaskContextKind => TaskContextKind.All;

        // Has to be the lowest relevant interface for <SelectContextElement> to work!
        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Returns ContextElementId, so whichever element the configuration selected is the
        /// reported target.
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
