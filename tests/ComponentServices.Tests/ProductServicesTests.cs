/*
 * Checks the product services without a database: a check-in command reached by ids through
 * ModelServiceFactory, and the parser that takes an upload's file path from task configuration
 * XML.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ProductComponent.ProductServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 036 ProductServices, reached by the service and operation ids its clients send. Check-in,
    /// uploads and downloads read files and entities from the database and wait for it.
    /// </summary>
    public class ProductServicesTests
    {
        [Fact]
        public void OnlyAFileIsCheckedInByTheOperationTheClientSends()
        {
            // A DirectoryProduct as context must make CheckInFile throw a plain Exception whose
            // message begins as asserted below.
            var error = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null,
                "Ixtevo.Objectif.Components.ProductComponent.ProductServices.CheckOutService", "CheckInFile",
                new DirectoryProduct(), new ViewData[0], new List<Filter>()));
            Assert.StartsWith("CheckInFile is used for FileProducts only", error.Message);
        }

        [Fact]
        public void TheUploadTaskTakesItsFileFromTheTaskConfigurationOnly()
        {
            string filePath;

            // The root must be ObjectifTaskConfiguration and its File element must carry FilePath;
            // the path comes back through the out parameter.
            Assert.True(UploadProductService.GetConfiguration("<ObjectifTaskConfiguration><File FilePath=\"/data/plan.xlsx\" /></ObjectifTaskConfiguration>", out filePath));
            Assert.Equal("/data/plan.xlsx", filePath);
            // A different root name is refused even though the File element is the same.
            Assert.False(UploadProductService.GetConfiguration("<TaskConfiguration><File FilePath=\"/data/plan.xlsx\" /></TaskConfiguration>", out filePath));
            // A File element without FilePath is refused as well.
            Assert.False(UploadProductService.GetConfiguration("<ObjectifTaskConfiguration><File /></ObjectifTaskConfiguration>", out filePath));
        }
    }
}
