/*
 * Exercises the revision export against the PostgreSQL database of the class fixture. One test
 * saves a stereotype, organization, project and revision point through a session, then writes
 * their revision rows with raw SQL. It then exports the organization's revision with the project
 * as XMI and checks that the project is nested in full. The other test writes an empty glossary
 * entry revision's attributes to an XmlWriter without touching the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Npgsql;
using Persistence.Tests;
using Xunit;

namespace EntitiesExportImport.Tests
{
    /// <summary>
    /// The revisions of a project written as XMI, as the project creation exports a template's
    /// revision: the project in full, inside the organization that owns it.
    /// </summary>
    public class RevisionExportTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void AProjectRevisionIsWrittenWithTheOrganizationRevisionOwningIt()
        {
            long stereoTypeId, organizationId, projectId, point;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                session.Save(new DatabaseSchema { SchemaName = "ixteVo_PL", SchemaNumber = 1, LastUpgradedAt = DateTime.Now });
                var stereoType = new IStereoType { Name = "Plain" };
                session.Save(stereoType);
                var organization = new Organization { Name = "Engineering", StereoType = stereoType };
                session.Save(organization);
                var project = new Project { Name = "Apollo", Owner = organization, StereoType = stereoType };
                session.Save(project);
                var revisionPoint = new RevisionPoint { Time = DateTime.Now, Description = "template" };
                session.Save(revisionPoint);
                session.Commit();
                // Ids are read after Commit, once the session has assigned them. They are needed
                // for the revision rows, which are written over separate connections.
                stereoTypeId = stereoType.Id;
                organizationId = organization.Id;
                projectId = project.Id;
                point = revisionPoint.Id;
            }
            // Rows are written in dependency order: the stereotype first, then the organization
            // pointing at it, then the project owned by the organization. Each call returns point
            // * 1000 + entity id as the revision id.
            WriteRevision("IStereoType", stereoTypeId, point, "Plain", null, null);
            long organizationRevisionId = WriteRevision("Organization", organizationId, point, "Engineering", null, stereoTypeId);
            long projectRevisionId = WriteRevision("Project", projectId, point, "Apollo", organizationId, stereoTypeId);

            var stream = new MemoryStream();
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Exports the organization revision as the root. The project id is passed in the
                // list of entities to include, and the project's revision id is supplied for
                // ProjectRevision, all at the same point. The output goes into the memory stream.
                new EntityRevisionsExport().ExportEntityAsXmi(session.GetNHibernateSession(), organizationRevisionId, new List<long> { projectId }, stream,
                    new[] { Tuple.Create(typeof(ProjectRevision), (object)projectRevisionId) }, point, ExportType.Default, ExportContextKind.ContextIndependent);
            }

            // Writing leaves the stream at its end, so it is rewound before loading.
            stream.Position = 0;
            // Single requires exactly one element named Engineering. That organization must in
            // turn have exactly one child element, the project.
            var writtenOrganization = XDocument.Load(stream).Descendants().Single(e => (string)e.Attribute("Name") == "Engineering");
            var writtenProject = writtenOrganization.Elements().Single();
            // The project must be written as an OwnedElements element named Apollo with IsStub
            // false, that is, in full rather than as a stub.
            Assert.Equal(new[] { "OwnedElements", "Apollo", "false" },
                new[] { writtenProject.Name.LocalName, (string)writtenProject.Attribute("Name"), (string)writtenProject.Attribute(XName.Get("IsStub", "http://www.ixtevo.de/2010/XMIImportExport")) });
        }

        [Fact]
        public void AGlossaryEntryWithoutADescriptionIsWrittenWithoutTheDescriptionAttribute()
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("GlossaryEntry");
                // A new GlossaryEntryRevision has no description, and the attribute must then be
                // left out entirely rather than written empty.
                new GlossaryEntryRevisionExport().WriteXmiValueAttributes(new GlossaryEntryRevision(), writer, new RevisionExportContext());
                writer.WriteEndElement();
            }

            Assert.DoesNotContain("GlossaryEntryDescription", text.ToString());
        }

        /// <summary>
        /// The rows of an element's or a stereotype's revision at the point, as the database's
        /// CreateAutoRevision procedure writes them: the revision's id.
        /// </summary>
        private static long WriteRevision(string entityTable, long entityId, long revisionPointId, string name, long? ownerId, long? stereoTypeId)
        {
            // The revision id is derived from the point and the entity: point 3 and entity 17 give
            // 3017. Ids stay distinct per point as long as entity ids stay under 1000.
            var id = revisionPointId * 1000 + entityId;
            using (var connection = new NpgsqlConnection(PostgreSqlDatabase.ConnectionString))
            {
                connection.Open();
                // Stereotypes have a single revision table. Any other entity gets a row in
                // IElementRevision plus a row in its own {table}Revision table keyed by the same
                // id. Both statements run in one command.
                var element = new NpgsqlCommand(entityTable == "IStereoType"
                    ? "INSERT INTO IStereoTypeRevision (IStereoTypeRevisionID, Version, IStereoTypeRevisionPointId, IStereoTypeId, Name, Uuid, Cuid) VALUES (@id, 1, @point, @entity, @name, @uuid, @uuid)"
                    : "INSERT INTO IElementRevision (IElementRevisionID, Version, EntityTypeName, IElementRevisionPointId, IElementId, Name, OwnerID, StereoTypeID, Uuid, Cuid) VALUES (@id, 1, @type, @point, @entity, @name, @owner, @stereoType, @uuid, @uuid);"
                    + string.Format(" INSERT INTO {0}Revision ({0}RevisionID, {0}RevisionPointId, {0}Id) VALUES (@id, @point, @entity)", entityTable), connection);
                // A missing stereotype or owner is sent as DBNull.Value, which ADO.NET needs to
                // store SQL NULL.
                element.Parameters.AddWithValue("stereoType", (object)stereoTypeId ?? DBNull.Value);
                element.Parameters.AddWithValue("id", id);
                element.Parameters.AddWithValue("type", entityTable);
                element.Parameters.AddWithValue("point", revisionPointId);
                element.Parameters.AddWithValue("entity", entityId);
                element.Parameters.AddWithValue("name", name);
                element.Parameters.AddWithValue("owner", (object)ownerId ?? DBNull.Value);
                // One fresh Guid fills both the Uuid and the Cuid column.
                element.Parameters.AddWithValue("uuid", Guid.NewGuid());
                element.ExecuteNonQuery();
            }
            return id;
        }
    }
}
