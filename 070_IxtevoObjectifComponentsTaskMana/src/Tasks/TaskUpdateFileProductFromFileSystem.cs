/*
 * Describes a project-scoped task that refreshes a FileProduct from a file on disk through the
 * UpdateFileProductFromFileSystem operation of the UploadProductService. No member of the class
 * holds the file location. It comes from the extended XML configuration, whose template has a File
 * element with an empty FilePath for the user to fill. The configuration's own id is the context
 * element id and no input view models are passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskUpdateFileProductFromFileSystem : ObjectifTaskBase
    {
        public override TaskContextKind TaskContextKind
        {
            get
            {
                return TaskContextKind.Project;
            }
        }

        public override bool SupportsExtendedTaskConfigurationAsXml
        {
            get
            {
                return true;
            }
        }

        public override string DefaultExtendedTaskConfigurationAsXml
        {
            get
            {
                // {0} becomes Environment.NewLine; FilePath starts empty, and the inline XML
                // comment asks for the file's full path.
                return string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>{0}<ObjectifTaskConfiguration>{0}\t<File FilePath = \"\" />  <!-- Use FullPath of File -->{0}</ObjectifTaskConfiguration>", Environment.NewLine);
            }
        }

        public override string ContextEntityTypeFullName
        {
            get
            {
                // FileProduct is the target entity type, the same type the Excel import tasks use
                // as context.
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
            }
        }

        public override string Service
        {
            get
            {
                return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.UploadProductService";
            }
        }

        public override string ServiceOperation
        {
            get
            {
                return "UpdateFileProductFromFileSystem";
            }
        }

		public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// Returns the configuration's own id rather than a chosen FileProduct, unlike the
			// Excel import tasks.
			return objectifTaskConfiguration.ObjectifTaskConfigurationId;
		}

		public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
		{
			// Empty sequence: the operation gets no input view models, only the configuration.
			return Enumerable.Empty<ViewModel>();
		}
	}
}
