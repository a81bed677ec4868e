using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using NHibernate;
using NHibernate.Cfg;
using Xunit;
using EntitiesXmi = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.EntitiesExportImport;

namespace EntitiesExportImport.Tests
{
    public class XmiRoundTripTests
    {
        private static MemoryStream Export(MappedSession source, IElement root)
        {
            var stream = new MemoryStream();
            var context = new ExportContextBase { NHibernateSession = source.Session, EntitiesNamespace = "urn:entities", XmlEnumConvert = new XmlEnumConvertBase() };
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = false }))
            {
                writer.WriteStartElement("XMI");
                EntitiesXmi.WriteContent(context, new Dictionary<object, System.Type> { { root.Id, root.GetType() } }, null, writer);
                writer.WriteEndElement();
            }
            stream.Position = 0;
            return stream;
        }

        private static MappedSession Import(Stream stream, ISessionFactory mapped = null)
        {
            var target = new MappedSession(mapped);
            var import = new EntitiesXmi();
            import.ImportContext.NHibernateSession = target.Session;
            import.ImportContext.Configuration.ImportType = ImportType.Import;
            import.ImportContext.Configuration.ImportMode = ImportMode.Create;
            import.ReadXmi(stream);
            return target;
        }

        [Fact]
        public void AnExportedOrganizationIsCreatedAgainWithItsProjectAndTheStereotypeTheyShare()
        {
            var source = new MappedSession();
            var stereoType = new IStereoType { Name = "Plain" };
            var organization = new Organization { Name = "Engineering", ShortName = "ENG", StereoType = stereoType };
            var project = new Project { Name = "Roadmap", ProjectKind = ProjectKind.TemplateProject, IsPublic = true, MaxFileSize = 2.5, StereoType = stereoType, Owner = organization };
            source.Save(stereoType);
            source.Save(organization);
            source.Save(project);

            var target = Import(Export(source, organization));

            var importedOrganization = Assert.Single(target.Stored.OfType<Organization>());
            var importedProject = Assert.Single(target.Stored.OfType<Project>());
            var importedStereoType = Assert.Single(target.Stored.OfType<IStereoType>());
            Assert.Equal(new[] { "Engineering", "ENG" }, new[] { importedOrganization.Name, importedOrganization.ShortName });
            Assert.Equal("Roadmap", importedProject.Name);
            Assert.Equal(ProjectKind.TemplateProject, importedProject.ProjectKind);
            Assert.True(importedProject.IsPublic);
            Assert.Equal(2.5, importedProject.MaxFileSize);
            Assert.Same(importedOrganization, importedProject.Owner);
            Assert.Same(importedStereoType, importedOrganization.StereoType);
            Assert.Same(importedStereoType, importedProject.StereoType);
            Assert.Equal("Plain", importedStereoType.Name);
            Assert.True(importedStereoType.Stub);
            Assert.False(importedOrganization.Stub || importedProject.Stub);
        }

        [Fact]
        public void AReferenceToAnEntityLaterInTheFileIsSetOnceThatEntityIsImported()
        {
            var source = new MappedSession();
            var organization = new Organization { Name = "Engineering" };
            var project = new Project { Name = "Roadmap", Owner = organization };
            source.Save(organization);
            source.Save(project);

            var target = Import(Export(source, project));

            var importedOrganization = Assert.Single(target.Stored.OfType<Organization>());
            Assert.True(importedOrganization.Stub);
            Assert.Same(importedOrganization, Assert.Single(target.Stored.OfType<Project>()).Owner);
        }

        [Fact]
        public void AnOrganizationExportedThroughTheEntitiesMappingsTakesTheElementItOwnsInFull()
        {
            // The mappings embedded in the entity assembly, on the product's SQL Server dialect; no
            // connection is opened (reserved words are not read from a database).
            var configuration = new Configuration().SetProperties(new Dictionary<string, string>
            {
                { "dialect", "NHibernate.Dialect.MsSql2012Dialect" },
                { "connection.driver_class", "NHibernate.Driver.SqlClientDriver" },
                { "connection.connection_string", "Server=none" },
                { "hbm2ddl.keywords", "none" }
            });
            var mapped = configuration.AddAssembly(typeof(IElement).Assembly).BuildSessionFactory();
            var source = new MappedSession(mapped);
            var stereoType = new IStereoType { Name = "Plain" };
            var organization = new Organization { Name = "Engineering" };
            var package = new IPackage { Name = "Requirements", Owner = organization, StereoType = stereoType };
            source.Save(stereoType);
            source.Save(organization);
            source.Save(package);

            var target = Import(Export(source, organization), mapped);

            var importedOrganization = Assert.Single(target.Stored.OfType<Organization>());
            var importedPackage = Assert.Single(target.Stored.OfType<IPackage>());
            Assert.Equal("Requirements", importedPackage.Name);
            Assert.Same(importedOrganization, importedPackage.Owner);
            Assert.False(importedPackage.Stub);
            Assert.True(Assert.Single(target.Stored.OfType<IStereoType>()).Stub);
        }
    }
}
