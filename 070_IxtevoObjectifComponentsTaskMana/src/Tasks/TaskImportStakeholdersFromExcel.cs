/*
 * Sets up a project-scoped Excel import of stakeholders. The ExcelImportService's
 * ImportArtefactsFromExcelAndWriteLogAsFileProduct operation runs with a FileProduct as context
 * element. Its one settings view model names the Stakeholder type as the artefact to create. Apart
 * from that constant, every member matches the other Excel import tasks scoped to projects.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskImportStakeholdersFromExcel : ObjectifTaskBase
    {
	    /// <summary>
	    /// Stakeholder type from the goal component's wrapper namespace, the same namespace as the
	    /// goal import's type; used as ArtefactName.
	    /// </summary>
	    private const string MASTER_ARTEFACT_NAME = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";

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
            // ContextElementId, the chosen FileProduct, is returned and also fed to InitNew below.
            return objectifTaskConfiguration.ContextElementId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// Creates the Stakeholder settings view model, initialises it for the context element
			// and returns it alone in a list.
			var artefactImportSetting = new ArtefactImportSettingViewModel { ArtefactName = MASTER_ARTEFACT_NAME };
			artefactImportSetting.InitNew(GetContextElementId(objectifTaskConfiguration));
			return new List<ViewModel> { artefactImportSetting };
		}
    }
}
