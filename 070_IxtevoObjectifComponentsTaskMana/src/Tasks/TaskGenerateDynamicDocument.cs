/*
 * Describes a task that creates a document from a dynamic document template by calling the
 * TaskCreateFileProductFromAvailableDocumentTemplate operation of the
 * DynamicDocumentTemplateService. It accepts project and organization scope, takes any IElement as
 * context entity type and turns on the simple selection dialog. The configuration id serves as
 * context element id and no input view models are supplied.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskGenerateDynamicDocument : ObjectifTaskBase
    {
        public override TaskContextKind TaskContextKind
        {
            get
            {
                // All equals Project | Organization (0x3), so a flag test against either scope
                // succeeds for this task.
                return TaskContextKind.All;
            }
        }

        public override string ContextEntityTypeFullName
        {   
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
        }

        public override string Service
        {	
            get
            {
                return "Ixtevo.Objectif.Components.WordComponent.WordServices.DynamicDocumentTemplateService";
            }
        }

        public override string ServiceOperation
        {
            get
            {
                return "TaskCreateFileProductFromAvailableDocumentTemplate";
            }
        }

        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        { 
            return objectifTaskConfiguration.ObjectifTaskConfigurationId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			return Enumerable.Empty<ViewModel>();
		}

		public override bool UseSimpleDialogForSelectContextElement => true;
    }
}
