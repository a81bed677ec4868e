namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 097 ReplicationServices, reached by the service and operation ids its clients (254, 107,
    /// 136) send. Comparing an export with a project, variant or original, merging it, creating
    /// variants, the conflict details and the HasVariantInHierarchy predicate read the database
    /// and wait for it.
    /// </summary>
    public class ReplicationServicesTests
    {
        private const string Services = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.";

        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void ReplicationOperationsTheClientsSendReachTheirMethods()
        {
            // elements dropped on anything but an element group are not added to it
            var error = Assert.Throws<ArgumentException>(() => Execute(Services + "ReplicationService", "CheckNewReferencesForElementGroup", new Project()));
            Assert.Equal("contextEntity", error.ParamName);
            // the document compare asks about a conflict entity; without one there is nothing to compare
            Assert.Null(Execute(Services + "ConflictEntityInfoService", "GetDocumentConflictEntityInfo", new Document()));
        }

        [Fact]
        public void NoVariantIsOfferedForAReferenceToAnActivity()
        {
            var reference = new Activity { ActivityKind = ActivityKind.LocalActivityReference };

            var error = Assert.Throws<Exception>(() => Execute(Services + "ReplicationService", "GetSelectVariantOwnerDialog", reference));
            Assert.Equal("_MESSAGE_|ReplicationService_Exception_CannotCreateVariantOfActivityReference", error.Message);
        }

        [Fact]
        public void AnEncryptedExportEndsWhereItsFinalBlockWasWritten()
        {
            var path = Path.GetTempFileName();
            try
            {
                using (var stream = new ExportImportEncryptedStream(path, ExportImportEncryptedStream.TransformType.Encrypt))
                {
                    stream.Write(Encoding.UTF8.GetBytes("<XMI/>"), 0, 6);
                    stream.FlushFinalBlock();
                    stream.Write(Encoding.UTF8.GetBytes("late"), 0, 4);
                }

                using (var reader = new StreamReader(new ExportImportEncryptedStream(path, ExportImportEncryptedStream.TransformType.Decrypt)))
                {
                    Assert.Equal("<XMI/>", reader.ReadToEnd());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
