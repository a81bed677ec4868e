/*
 * Tests of the ReqIF reader and writer, of service routing and of one post-import decision, all in
 * memory, plus one database test of the ReqIF property-type view data. The reading tests parse one
 * small ReqIF document, or a copy with a second spec object spliced in. They check that identifier
 * references resolve to the very objects imported. The writing test builds model objects, exports
 * them into a hand-written REQ-IF skeleton in datatype, type, object order, and reads the stream
 * back through the same importer helper.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.PostImportServices;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 012 ReqIfSupportServices: the ReqIF files it reads and writes, and the service and operation
    /// ids its client (340) sends. Import, export and the conflict browser need the database.
    /// </summary>
    public class ReqIfSupportServicesTests
    {
        /// <summary>
        /// Prefix of the service ids; each call appends the service class name.
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.";

        /// <summary>
        /// One header titled Brakes and one spec object r1. It names type t-req, its string value
        /// names definition ad-text, and ad-text names datatype dt-text with MAX-LENGTH 200.
        /// Specification s1 holds one hierarchy, sh1, pointing at r1.
        /// </summary>
        private const string Document =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<REQ-IF xmlns=\"http://www.omg.org/spec/ReqIF/20110401/reqif.xsd\">" +
            "<THE-HEADER><REQ-IF-HEADER IDENTIFIER=\"h1\"><TITLE>Brakes</TITLE></REQ-IF-HEADER></THE-HEADER>" +
            "<CORE-CONTENT><REQ-IF-CONTENT>" +
            "<SPEC-OBJECTS>" +
            "<SPEC-OBJECT IDENTIFIER=\"r1\" LONG-NAME=\"Stop\">" +
            "<TYPE><SPEC-OBJECT-TYPE-REF>t-req</SPEC-OBJECT-TYPE-REF></TYPE>" +
            "<VALUES><ATTRIBUTE-VALUE-STRING THE-VALUE=\"The car shall stop.\">" +
            "<DEFINITION><ATTRIBUTE-DEFINITION-STRING-REF>ad-text</ATTRIBUTE-DEFINITION-STRING-REF></DEFINITION>" +
            "</ATTRIBUTE-VALUE-STRING></VALUES>" +
            "</SPEC-OBJECT>" +
            "</SPEC-OBJECTS>" +
            "<SPEC-TYPES>" +
            "<SPEC-OBJECT-TYPE IDENTIFIER=\"t-req\" LONG-NAME=\"Requirement\"><SPEC-ATTRIBUTES>" +
            "<ATTRIBUTE-DEFINITION-STRING IDENTIFIER=\"ad-text\" LONG-NAME=\"ReqIF.Text\">" +
            "<TYPE><DATATYPE-DEFINITION-STRING-REF>dt-text</DATATYPE-DEFINITION-STRING-REF></TYPE>" +
            "</ATTRIBUTE-DEFINITION-STRING>" +
            "</SPEC-ATTRIBUTES></SPEC-OBJECT-TYPE>" +
            "</SPEC-TYPES>" +
            "<DATATYPES><DATATYPE-DEFINITION-STRING IDENTIFIER=\"dt-text\" MAX-LENGTH=\"200\"/></DATATYPES>" +
            "<SPECIFICATIONS><SPECIFICATION IDENTIFIER=\"s1\" LONG-NAME=\"Brake specification\"><CHILDREN>" +
            "<SPEC-HIERARCHY IDENTIFIER=\"sh1\"><OBJECT><SPEC-OBJECT-REF>r1</SPEC-OBJECT-REF></OBJECT></SPEC-HIERARCHY>" +
            "</CHILDREN></SPECIFICATION></SPECIFICATIONS>" +
            "</REQ-IF-CONTENT></CORE-CONTENT></REQ-IF>";

        /// <summary>
        /// Sends the given view data as input with an empty filter list. The context object may be
        /// null.
        /// </summary>
        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        /// <summary>
        /// InitAll is called before Import. The importer is returned so each test can ask for the
        /// imported objects by type.
        /// </summary>
        private static ReqIfImporter Read(Stream stream)
        {
            var importer = new ReqIfImporter();
            importer.InitAll();
            importer.Import(stream);
            return importer;
        }

        [Fact]
        public void AReqIfDocumentIsReadIntoTheImportModelWithItsReferencesResolved()
        {
            // the spec objects come before the types they name and the types before their datatypes
            var importer = Read(new MemoryStream(Encoding.UTF8.GetBytes(Document)));

            // Single checks that the document yields exactly one header as well as reading its
            // title.
            Assert.Equal("Brakes", importer.GetImportedObjects<ReqIFHeader>().Single().Title);
            var type = importer.GetImportedObjects<SpecObjectType>().Single();
            var requirement = importer.GetImportedObjects<SpecObject>().Single();
            Assert.Equal("Stop", requirement.LongName);
            // Assert.Same checks reference identity: the spec object's type reference was resolved
            // to the imported type object itself.
            Assert.Same(type, requirement.Type);
            var text = Assert.IsType<AttributeValueString>(requirement.Values.Single());
            Assert.Equal("The car shall stop.", text.TheValue);
            // The value's definition is the one attribute listed under the type. The definition's
            // Type is in turn the one imported string datatype.
            Assert.Same(type.SpecAttributes.Single(), text.Definition);
            Assert.Same(importer.GetImportedObjects<DatatypeDefinitionString>().Single(), text.Definition.Type);
            var specification = importer.GetImportedObjects<Specification>().Single();
            // The hierarchy's SPEC-OBJECT-REF resolved to the object whose identifier is r1.
            Assert.Equal("r1", specification.Children.Single().Object.Identifier);
        }

        [Fact]
        public void SpecObjectsDirectlyFollowingEachOtherAreAllRead()
        {
            // Replace matches the end of the last spec object and of the list, putting r2 directly
            // after r1 with no text between them. If the document's formatting changed so this
            // text no longer matched, Replace would leave it unchanged and only Stop would be
            // read.
            var document = Document.Replace("</SPEC-OBJECT></SPEC-OBJECTS>",
                "</SPEC-OBJECT><SPEC-OBJECT IDENTIFIER=\"r2\" LONG-NAME=\"Hold\">" +
                "<TYPE><SPEC-OBJECT-TYPE-REF>t-req</SPEC-OBJECT-TYPE-REF></TYPE></SPEC-OBJECT></SPEC-OBJECTS>");

            var importer = Read(new MemoryStream(Encoding.UTF8.GetBytes(document)));

            // Sorting makes the check independent of import order: Hold sorts before Stop.
            Assert.Equal(new[] { "Hold", "Stop" }, importer.GetImportedObjects<SpecObject>().Select(o => o.LongName).OrderBy(n => n));
        }

        [Fact]
        public void AWrittenSpecObjectIsReadBackWithItsTypeAndValue()
        {
            // MaxLength 80 differs from the document's 200, so the value read back can only come
            // from this export.
            var datatype = new DatatypeDefinitionString { Identifier = "dt-text", LongName = "Text", MaxLength = 80 };
            var definition = new AttributeDefinitionString { Identifier = "ad-text", LongName = "ReqIF.Text", Type = datatype };
            var type = new SpecObjectType { Identifier = "t-req", LongName = "Requirement" };
            // The definition is added to the type's attributes so that exporting the type writes
            // it.
            type.SpecAttributes.Add(definition);
            var requirement = new SpecObject { Identifier = "r1", LongName = "Stop", Type = type };
            requirement.Values.Add(new AttributeValueString { TheValue = "The car shall stop.", Definition = definition });

            var exporter = new ReqIfExporter();
            exporter.InitAll();
            // XmlWriter.Create with default settings leaves the stream open when the writer is
            // disposed, so it can be rewound and read afterwards.
            var stream = new MemoryStream();
            using (var writer = XmlWriter.Create(stream))
            {
                // Only the root and the content containers are written by hand; there is no
                // header.
                writer.WriteStartElement("REQ-IF", "http://www.omg.org/spec/ReqIF/20110401/reqif.xsd");
                writer.WriteStartElement("CORE-CONTENT");
                writer.WriteStartElement("REQ-IF-CONTENT");
                writer.WriteStartElement("DATATYPES");
                // Export returns true when it wrote the object, which is asserted for each of the
                // three objects.
                Assert.True(exporter.Export(writer, datatype));
                writer.WriteEndElement();
                writer.WriteStartElement("SPEC-TYPES");
                Assert.True(exporter.Export(writer, type));
                writer.WriteEndElement();
                writer.WriteStartElement("SPEC-OBJECTS");
                Assert.True(exporter.Export(writer, requirement));
                writer.WriteEndElement();
                // These three closings end REQ-IF-CONTENT, CORE-CONTENT and REQ-IF in turn.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            // Rewinds to the start; the importer would otherwise begin at the end of the written
            // data.
            stream.Position = 0;

            var read = Read(stream).GetImportedObjects<SpecObject>().Single();

            Assert.Equal("Stop", read.LongName);
            Assert.Equal("Requirement", read.Type.LongName);
            var text = Assert.IsType<AttributeValueString>(read.Values.Single());
            Assert.Equal("The car shall stop.", text.TheValue);
            Assert.Equal("ReqIF.Text", text.Definition.LongName);
            // Type is cast to the string datatype to read MaxLength, and 80 shows the value
            // survived writing and reading.
            Assert.Equal(80, ((DatatypeDefinitionString)text.Definition.Type).MaxLength);
        }

        [Fact]
        public void ReqIfOperationsTheClientSendsReachTheirMethods()
        {
            // the import dialog's mapping view is built from the import view it is given
            Assert.Throws<ArgumentException>(() => Execute(Services + "ReqIfService", "QueryImportMappingView", null));
            // an empty drop adds nothing; an insertion needs a spec hierarchy to insert at
            Assert.Null(Execute(Services + "ReqIfDropService", "AddSpecHierarchies", null));
            // Moving with no input adds nothing and returns null, like the empty drop above.
            Assert.Null(Execute(Services + "ReqIfDropService", "MoveSpecHierarchies", null));
            // With one empty input and no context, the ArgumentException's Message itself is
            // "contextEntity".
            var insert = Assert.Throws<ArgumentException>(() => Execute(Services + "ReqIfDropService", "InsertSpecHierarchyAbove", null, new ViewData()));
            Assert.Equal("contextEntity", insert.Message);

            // ImportReqIf is not an operation id the service routes. The factory throws a plain
            // Exception naming the unknown id.
            var unknown = Assert.Throws<Exception>(() => Execute(Services + "ReqIfService", "ImportReqIf", null));
            Assert.Contains("Unknown operation id", unknown.Message);
        }

        [Fact]
        public void ReqIfIdentifiersAreStrippedAfterMergesButNotAfterProjectMerges()
        {
            // With ImportType Import and the merge context left unset, the operation runs. Setting
            // the merge context to Project turns it off.
            var service = new PostImportContainsReqRship();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.Import };
            var context = new ImportContext { Configuration = configuration };

            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.MergeContext = VariantMergeContext.Project;
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }

    /// <summary>115's property type rows of the ReqIF mapping, read through the view-data factory.</summary>
    public class ReqIfPropertyTypeViewDataTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ADatePropertyTypeIsNotGivenTheCodeOfHtmlText()
        {
            // Neither property type is saved; the session below is used only to build their view
            // data.
            var date = new IPropertyType { Name = "Due", Type = PropertyTypeType.PTT_DATEPROPERTY };
            var html = new IPropertyType { Name = "Text", Type = PropertyTypeType.PTT_LARGESTRINGPROPERTY, LargeTextFormat = LargeTextFormat.Html };

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The Html large-text type and the date type must get different PropertyType
                // codes. The third argument is 0 for both.
                Assert.NotEqual(
                    ViewDataServiceFactory.QueryViewData<ReqIfPropertyTypeViewData>(session, html, 0).PropertyType,
                    ViewDataServiceFactory.QueryViewData<ReqIfPropertyTypeViewData>(session, date, 0).PropertyType);
            }
        }
    }
}
