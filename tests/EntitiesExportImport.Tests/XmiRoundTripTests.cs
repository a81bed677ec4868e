/*
 * Runs a real XMI export and import against the PostgreSQL database supplied by the class fixture.
 * RoundTrip saves and commits the entities in one session and writes the root's content inside an
 * XMI element. It then empties the database, imports the stream in a second session and commits. A
 * third session is returned, and the caller disposes it. The tests check which fields, owners and
 * shared stereotypes survive, which entities return as stubs, and that a reference resolves even
 * when its target is written after it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Linq;
using Persistence.Tests;
using Xunit;
using EntitiesXmi = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.EntitiesExportImport;

namespace EntitiesExportImport.Tests
{
    /// <summary>
    /// An export written from the test database through the entities' mappings and imported into
    /// it again once it is emptied, as into another database.
    /// </summary>
    public class XmiRoundTripTests : IClassFixture<PostgreSqlDatabase>
    {
        /// <summary>
        /// The same database serves every test in this class, so RoundTrip empties it between
        /// export and import.
        /// </summary>
        private readonly PostgreSqlDatabase _database;

        public XmiRoundTripTests(PostgreSqlDatabase database)
        {
            _database = database;
        }

        /// <summary>
        /// Stores the entities, exports the root, empties the database and imports the export: a
        /// session to read what the import stored.
        /// </summary>
        private RiaSession RoundTrip(IElement root, params object[] entities)
        {
            // CloseOutput is false, so disposing the writer leaves the stream open to be rewound
            // and read by the import.
            var stream = new MemoryStream();
            using (var source = new RiaSession(new SessionInfo()))
            {
                source.BeginTransaction();
                foreach (var entity in entities)
                {
                    source.Save(entity);
                }
                source.Commit();
                // The export reads through the source session, so it runs after the commit and
                // before that session is disposed.
                var context = new ExportContextBase { NHibernateSession = source.GetNHibernateSession(), EntitiesNamespace = "urn:entities", XmlEnumConvert = new XmlEnumConvertBase() };
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = false }))
                {
                    writer.WriteStartElement("XMI");
                    // Only the root is named, keyed by its Id with its runtime type. What else
                    // gets written follows from the root's relations.
                    EntitiesXmi.WriteContent(context, new Dictionary<object, System.Type> { { root.Id, root.GetType() } }, null, writer);
                    writer.WriteEndElement();
                }
            }
            // The stream is rewound and the database emptied, so the import has to create every
            // entity again instead of finding the originals.
            stream.Position = 0;
            _database.Empty();

            using (var target = new RiaSession(new SessionInfo()))
            {
                target.BeginTransaction();
                var import = new EntitiesXmi();
                import.ImportContext.NHibernateSession = target.GetNHibernateSession();
                import.ImportContext.Configuration.ImportType = ImportType.Import;
                import.ImportContext.Configuration.ImportMode = ImportMode.Create;
                import.ReadXmi(stream);
                // Committed before a new session opens, so the returned session reads what the
                // import stored.
                target.Commit();
            }
            return new RiaSession(new SessionInfo());
        }

        [DatabaseFact]
        public void AnExportedOrganizationIsCreatedAgainWithWhatItOwnsAndTheStereotypeItsElementsShare()
        {
            var stereoType = new IStereoType { Name = "Plain" };
            var organization = new Organization { Name = "Engineering", ShortName = "ENG", StereoType = stereoType };
            var project = new Project { Name = "Roadmap", ProjectKind = ProjectKind.TemplateProject, IsPublic = true, MaxFileSize = 2.5, StereoType = stereoType, Owner = organization };
            var package = new IPackage { Name = "Requirements", Owner = organization, StereoType = stereoType };

            // The organization is the export root and is also one of the saved entities. The
            // stereotype is shared by all three elements.
            using (var imported = RoundTrip(organization, stereoType, organization, project, package))
            {
                var importedOrganization = imported.GetNHibernateSession().Query<Organization>().Single();
                var importedProject = imported.GetNHibernateSession().Query<Project>().Single();
                var importedPackage = imported.GetNHibernateSession().Query<IPackage>().Single();
                var importedStereoType = imported.GetNHibernateSession().Query<IStereoType>().Single();
                Assert.Equal(new[] { "Engineering", "ENG" }, new[] { importedOrganization.Name, importedOrganization.ShortName });
                Assert.Equal(new object[] { "Roadmap", ProjectKind.TemplateProject, true, 2.5 }, new object[] { importedProject.Name, importedProject.ProjectKind, importedProject.IsPublic, importedProject.MaxFileSize });
                Assert.Equal("Requirements", importedPackage.Name);
                Assert.All(new IElement[] { importedProject, importedPackage }, e => Assert.Equal(importedOrganization.Id, e.Owner.Id));
                Assert.All(new IElement[] { importedOrganization, importedProject, importedPackage }, e => Assert.Equal(importedStereoType.Id, e.StereoType.Id));
                Assert.Equal("Plain", importedStereoType.Name);
                // According to these asserts, the shared stereotype returns only as a stub, while
                // the organization and what it owns return in full.
                Assert.True(importedStereoType.Stub);
                Assert.False(importedOrganization.Stub || importedProject.Stub || importedPackage.Stub);
            }
        }

        [DatabaseFact]
        public void AReferenceToAnEntityLaterInTheFileIsSetOnceThatEntityIsImported()
        {
            var organization = new Organization { Name = "Engineering" };
            var project = new Project { Name = "Roadmap", Owner = organization };

            // With the project as root, the organization is reached through Owner. It is imported
            // as a stub, yet the project's Owner must still point to it.
            using (var imported = RoundTrip(project, organization, project))
            {
                var importedOrganization = imported.GetNHibernateSession().Query<Organization>().Single();
                Assert.True(importedOrganization.Stub);
                Assert.Equal(importedOrganization.Id, imported.GetNHibernateSession().Query<Project>().Single().Owner.Id);
            }
        }
    }
}
