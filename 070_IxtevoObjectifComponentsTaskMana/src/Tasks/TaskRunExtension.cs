/*
 * Binds a task definition to the RunExtension operation of the extension service, in project
 * context, with the element interface as its context entity type and the selected element as its
 * target. Unlike the other tasks here, it supplies one input view model carrying the configured
 * extension id.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskRunExtension : ObjectifTaskBase
    {
        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        // Has to be the lowest relevant interface for <SelectContextElement> to work!
        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

        public override string Service => "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionService";

        public override string ServiceOperation => "RunExtension";

        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ContextElementId;
        }
        
        /// <summary>
        /// As an iterator, this creates the EntityContextViewModel only when the sequence is
        /// enumerated, and a fresh one on every enumeration; Init receives ExecutedExtensionId and
        /// null.
        /// </summary>
        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            var inputEntity = new EntityContextViewModel();
            inputEntity.Init(objectifTaskConfiguration.ExecutedExtensionId, null);
            yield return inputEntity;
        }
    }
}
