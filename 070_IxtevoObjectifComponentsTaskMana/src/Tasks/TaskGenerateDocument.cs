/*
 * Binds a task definition to the document-content operation in OPERATION of the service in
 * SERVICE, in project context, with Document as its context entity type. The target is the element
 * chosen in the configuration, and no input view models are supplied.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskGenerateDocument : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService";
        private const string OPERATION = "GenerateDocumentContent";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Document";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Returns ContextElementId, so the document selected in the configuration, not the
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
