/*
 * Sets up a project-scoped Excel import of goals. The ExcelImportService's
 * ImportArtefactsFromExcelAndWriteLogAsFileProduct operation gets a FileProduct as context
 * element. It also gets one settings view model whose ArtefactName is the Goal type from the goal
 * component's entity wrappers. The surrounding members match the other Excel import tasks.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskImportGoalsFromExcel : ObjectifTaskBase
    {
	    /// <summary>
	    /// Type name from the goal component's wrapper namespace rather than
	    /// EntityComponent.Entities; it is passed as ArtefactName.
	    /// </summary>
	    private const string MASTER_ARTEFACT_NAME = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";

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
            // ContextElementId, the chosen FileProduct, identifies the context; InitNew below uses
            // the same value.
            return objectifTaskConfiguration.ContextElementId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// One view model for the Goal type, initialised for the context element and returned
			// as a single-item list.
			var artefactImportSetting = new ArtefactImportSettingViewModel { ArtefactName = MASTER_ARTEFACT_NAME };
			artefactImportSetting.InitNew(GetContextElementId(objectifTaskConfiguration));
			return new List<ViewModel> { artefactImportSetting };
		}
    }
}
