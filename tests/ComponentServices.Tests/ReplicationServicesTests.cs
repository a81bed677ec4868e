namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare;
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

        [Fact]
        public void AComparedExportIsReadInsideItsContentWrapperButNotInsideAnElementWithoutId()
        {
            // An element export as EntitiesExportImport writes it: the entities inside XMI.content.
            // The Content element of a package holds no entity of its own.
            const string xmi =
                "<XMI xmlns:xmi=\"http://www.omg.org/XMI\" xmlns:entities=\"urn:entities\"><ExportInfo SchemaVersion=\"1\"/><XMI.content>"
                + "<entities:IPackage xmi:id=\"IPackage_1\" xmi:uuid=\"u1\" xmi:type=\"entities:IPackage\">"
                + "<Content Id=\"c1\"><entities:IPackage xmi:id=\"IPackage_3\" xmi:uuid=\"u3\" xmi:type=\"entities:IPackage\"/></Content>"
                + "<entities:Packages xmi:id=\"IPackage_2\" xmi:uuid=\"u2\" xmi:type=\"entities:IPackage\"/>"
                + "</entities:IPackage></XMI.content></XMI>";
            var path = Path.GetTempFileName();
            try
            {
                using (var stream = new ExportImportEncryptedStream(path, ExportImportEncryptedStream.TransformType.Encrypt))
                {
                    var bytes = Encoding.UTF8.GetBytes(xmi);
                    stream.Write(bytes, 0, bytes.Length);
                }

                var compareContext = new ActiveXmiConflictInformation();
                // the type the importer of IPackage names, without reading the database's mapping
                var typeCache = (IDictionary<string, Type>)typeof(ActiveXmiConflictInformation).GetField("typeTypeCache", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(compareContext);
                typeCache.Add("IPackage", typeof(IPackage));
                var read = typeof(ActiveXmiConflictInformation).Assembly.GetType(Services + "XmiCompare.XmiFileInterpreter").GetMethod("ReadXmiExportFile", BindingFlags.NonPublic | BindingFlags.Static);
                var map = (XmiEntityMap)read.Invoke(null, new object[] { compareContext, "1", path });

                Assert.True(map.TryGetEntityByXmiId("IPackage_1", out _));
                Assert.True(map.TryGetEntityByXmiId("IPackage_2", out _));
                Assert.False(map.TryGetEntityByXmiId("IPackage_3", out _));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
