/*
 * Sets up a project-scoped Excel import of classes. The ExcelImportService's
 * ImportArtefactsFromExcelAndWriteLogAsFileProduct operation runs with a FileProduct as context
 * element. It also receives one settings view model whose ArtefactName is the IClass entity type.
 * Only MASTER_ARTEFACT_NAME separates it from the other Excel import tasks scoped to projects.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskImportClassesFromExcel : ObjectifTaskBase
    {
	    /// <summary>
	    /// Entity type written into ArtefactName, naming what the imported rows become.
	    /// </summary>
	    private const string MASTER_ARTEFACT_NAME = "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass";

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
            // Takes ContextElementId, the chosen FileProduct, instead of the configuration id.
            return objectifTaskConfiguration.ContextElementId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// InitNew runs on the view model with the context element id before it is returned as
			// the single list entry.
			var artefactImportSetting = new ArtefactImportSettingViewModel { ArtefactName = MASTER_ARTEFACT_NAME };
			artefactImportSetting.InitNew(GetContextElementId(objectifTaskConfiguration));
			return new List<ViewModel> { artefactImportSetting };
		}
    }
}
