/*
 * Sets up a project-scoped Excel import of requirements. The ExcelImportService's
 * ImportArtefactsFromExcelAndWriteLogAsFileProduct operation takes a FileProduct as context
 * element. It also takes a single settings view model whose ArtefactName is the Requirement
 * wrapper type. The other members repeat the shared import pattern, so this constant is the only
 * part specific to requirements.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskImportRequirementsFromExcel : ObjectifTaskBase
    {
	    /// <summary>
	    /// Requirement type from the requirement component's wrapper namespace, set as ArtefactName
	    /// on the settings view model.
	    /// </summary>
	    private const string MASTER_ARTEFACT_NAME = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

        public override TaskContextKind TaskContextKind
        {   
            get
            {
                return TaskContextKind.Project;
            }
        }

        public override string ContextEntityTypeFullName
        {   
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
            }
        }
        
        public override string Service
        {	
            get
            {
                return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportService";
            }
        }

        public override string ServiceOperation
        {
            get
            {
                return "ImportArtefactsFromExcelAndWriteLogAsFileProduct";
            }
        }

		public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        { 
            // ContextElementId is used, so the chosen FileProduct is the context, not the
            // configuration record.
            return objectifTaskConfiguration.ContextElementId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// The view model is initialised with the context element id and returned as the only
			// input for the service operation.
			var artefactImportSetting = new ArtefactImportSettingViewModel { ArtefactName = MASTER_ARTEFACT_NAME };
			artefactImportSetting.InitNew(GetContextElementId(objectifTaskConfiguration));
			return new List<ViewModel> { artefactImportSetting };
		}
    }
}
