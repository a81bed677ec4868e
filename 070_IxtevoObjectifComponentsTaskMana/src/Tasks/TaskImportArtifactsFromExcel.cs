/*
 * Sets up a project-scoped Excel import of generic elements. The ExcelImportService's
 * ImportArtefactsFromExcelAndWriteLogAsFileProduct operation gets a FileProduct as context element
 * and one settings view model naming IElement as the artefact type. The service and operation
 * names are public constants, so other code can refer to them without repeating the strings.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{ 
    public class TaskImportArtifactsFromExcel : ObjectifTaskBase
    {
	    /// <summary>
	    /// IElement as ArtefactName, the most general artefact type among the Excel import tasks.
	    /// </summary>
	    private const string MASTER_ARTEFACT_NAME = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

		/// <summary>
		/// Public, so they are readable outside this class; Service and ServiceOperation return
		/// them, and the other import tasks repeat the same strings as literals.
		/// </summary>
		public const string EXCEL_IMPORT_SERVICE = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportService";
		public const string EXCEL_IMPORT_OPERATION = "ImportArtefactsFromExcelAndWriteLogAsFileProduct";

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
                return EXCEL_IMPORT_SERVICE;
			}
        }

        public override string ServiceOperation
        {
            get
            {
                return EXCEL_IMPORT_OPERATION;
			}
        }

		public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        { 
            // ContextElementId is the FileProduct picked as context; InitNew below receives this
            // same id.
            return objectifTaskConfiguration.ContextElementId;
        }

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// Builds one settings view model for the IElement type, initialises it for the context
			// FileProduct and returns it as a one-element list.
			var artefactImportSetting = new ArtefactImportSettingViewModel { ArtefactName = MASTER_ARTEFACT_NAME };
			artefactImportSetting.InitNew(GetContextElementId(objectifTaskConfiguration));
			return new List<ViewModel> { artefactImportSetting };
		}
    }
}
