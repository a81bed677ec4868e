namespace ComponentServices.Tests
{
    using System;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsServices.PostImportServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 151 FormsServices. Opening, querying and saving forms read elements, stereotypes and
    /// access rights from the database and wait for it.
    /// </summary>
    public class FormsServicesTests
    {
        [Fact]
        public void AFormsLayoutIsLoadedAtItsStoredSize_AFormWithoutLayoutIsRefused()
        {
            var form = new Form { Name = "Review", FormLayout = FormToXmlSerializer.Serialize(new FormLayoutViewData { Width = 640, Height = 480, Controls = new ViewDataCollection<FormControlViewData>(), Buttons = new ViewDataCollection<FormLayoutButtonViewData>() }, false) };

            var layout = Assert.IsType<FormLayoutViewData>(new LayoutService().ExecuteCommand("LoadLayout", null, form, new ViewData[0], null));

            Assert.Equal(640, layout.DesignWidth);
            Assert.Equal(480, layout.DesignHeight);
            var refused = Assert.Throws<InvalidOperationException>(() => new LayoutService().ExecuteCommand("LoadLayout", null, new Form { Name = "Empty" }, new ViewData[0], null));
            Assert.Equal("_MESSAGE_|Forms_LoadLayout_LayoutEmpty|Empty", refused.Message);
        }

        [Fact]
        public void DefaultFormsAreNotRenewedAfterASystemImport_AfterAVariantImportOnlyInAProject()
        {
            var service = new PostImportFormUpdateService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.System };
            var context = new ImportContext { Configuration = configuration };

            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.ImportType = ImportType.VariantInProject;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.ImportType = ImportType.SystemMerge;
            configuration.IsVariantInProject = false;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }
}
