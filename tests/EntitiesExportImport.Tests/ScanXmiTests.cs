/*
 * Feeds the three XMI scan methods of EntitiesExportImport a minimal export header, built as a
 * string with the export context and stub flag varied. A full-project scan of a project export
 * fills its info from the project and organization entries and leaves the stream at position 0.
 * Each scan leaves its info unfilled when the export context is not the one it handles, while the
 * general project scan also accepts a partial stub export.
 */
using System.IO;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Xunit;

namespace EntitiesExportImport.Tests
{
    public class ScanXmiTests
    {
        /// <summary>
        /// Only ExportContext and the project's IsStub vary. The project's Ouid equals the
        /// organization's Uuid, and the scan reports it as OwnerUuid.
        /// </summary>
        private static MemoryStream Xmi(string exportContext, string isStub) => new MemoryStream(Encoding.UTF8.GetBytes(
            "<XMI><ExportInfo Product=\"P\" ProductVersion=\"1.0\" SchemaVersion=\"42\" ExportContext=\"" + exportContext + "\">" +
            "<OrganizationExportInfo XmiId=\"Organization_1\" Uuid=\"11111111-1111-1111-1111-111111111111\" Ouid=\"\" Name=\"Org\" IsExternal=\"true\"/>" +
            "<ProjectExportInfo XmiId=\"Project_2\" Uuid=\"22222222-2222-2222-2222-222222222222\" Ouid=\"11111111-1111-1111-1111-111111111111\" " +
            "Name=\"Template\" ShortName=\"T\" ProjectKind=\"" + ProjectKind.TemplateProject + "\" IsStub=\"" + isStub + "\" IsExportContext=\"true\"/>" +
            "</ExportInfo><XMI.content/></XMI>"));

        [Fact]
        public void FullProjectScanReadsTheExportedProjectAndRewindsTheStream()
        {
            var stream = Xmi("Project", "false");
            XmiFileProjectInfo info = null;

            // info starts null and is passed by ref, so the scan has to create it.
            Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.EntitiesExportImport.ScanXmiForFullProject(stream, ref info);

            Assert.Equal("22222222-2222-2222-2222-222222222222", info.Uuid);
            Assert.Equal("11111111-1111-1111-1111-111111111111", info.OwnerUuid);
            Assert.Equal("Template", info.Name);
            // The version comes from the SchemaVersion attribute, not from ProductVersion.
            Assert.Equal("42", info.ExportProductSchemaVersion);
            Assert.True(info.HasProjectKind);
            Assert.Equal(ProjectKind.TemplateProject, info.ProjectKind);
            Assert.True(info.HasValidProjectDefinition());
            Assert.Equal(0, stream.Position);
        }

        [Fact]
        public void ScansAcceptOnlyTheKindOfExportTheyAreFor()
        {
            // full starts as an empty instance that must stay unfilled, while any starts null and
            // must be created by ScanXmiForProject.
            XmiFileProjectInfo full = new XmiFileProjectInfo(), any = null;
            var organization = new XmiFileOrganizationInfo();

            Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.EntitiesExportImport.ScanXmiForFullProject(Xmi("PartialProject", "true"), ref full);
            Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.EntitiesExportImport.ScanXmiForProject(Xmi("PartialProject", "true"), ref any);
            Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.EntitiesExportImport.ScanXmiForOrganization(Xmi("Project", "false"), true, ref organization);

            // The partial stub export is rejected by the full-project scan but read by the general
            // project scan, which reports IsStub. The organization scan of a project export leaves
            // its Uuid unset.
            Assert.True(string.IsNullOrEmpty(full.Uuid));
            Assert.Equal("22222222-2222-2222-2222-222222222222", any.Uuid);
            Assert.True(any.IsStub);
            Assert.True(string.IsNullOrEmpty(organization.Uuid));
        }
    }
}
