/*
 * Sets up the Excel import of activities through the
 * ImportArtefactsFromExcelAndWriteLogAsFileProduct operation of the ExcelImportService. The task
 * takes a FileProduct as context element and passes one settings view model naming the Activity
 * entity type as the artefact to create. Its scope depends on the running product's name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskImportActivitiesFromExcel : ObjectifTaskBase
    {
	    /// <summary>
	    /// Full entity type name handed to the import as ArtefactName.
	    /// </summary>
	    private const string MASTER_ARTEFACT_NAME = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

		public override TaskContextKind TaskContextKind
        {   
            get
            {
                // Returns None, no scope flag set, when ProductInfo.ProductName equals the literal
                // compared here, and Project otherwise.
                return ProductInfo.ProductName == "objectiF RM" ? TaskContextKind.None : TaskContextKind.Project;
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
            // Uses ContextElementId, the FileProduct chosen as context, rather than the
            // configuration id.
            return objectifTaskConfiguration.ContextElementId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// The settings view model is created, initialised with the same id GetContextElementId
			// returns, and returned as the list's only entry.
			var artefactImportSetting = new ArtefactImportSettingViewModel {ArtefactName = MASTER_ARTEFACT_NAME};
			artefactImportSetting.InitNew(GetContextElementId(objectifTaskConfiguration));
			return new List<ViewModel> {artefactImportSetting};
		}
    }
}
