/*
 * Round-trips entities through RiaSession against the fixture's PostgreSQL database and checks the
 * mapping. One test saves a project with an owned requirement and a trace relation, reloads them
 * and queries them by HQL. It also reads revisions that the helpers below write as raw rows.
 * Further tests check ViewType's optional extension fields, and that a validation method
 * registered on ViewType can refuse a delete without marking the entity deleted. A last test
 * checks, without a database, how the clean-up cache marks stubs. Tests write in one session and
 * read in a fresh one, so values come from the database rather than the first session's cache.
 */
namespace Persistence.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using Npgsql;
    using Xunit;

    public class PersistenceTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void SessionSavesLoadsAndQueriesProjectRequirementRelationAndRevisions()
        {
            long projectId, requirementId, relationId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Saved in dependency order: the project, then the requirement it owns, then the
                // relation between them. Each one must exist before anything refers to it.
                session.BeginTransaction();
                var project = new Project { Name = "Apollo" };
                session.Save(project);
                var requirement = new IDomainElement { Name = "Lift-off", SubtypeName = "Requirement", Owner = project };
                session.Save(requirement);
                // The requirement is the client and the project the server. So the relation must
                // show up in requirement.Servers and in project.Clients.
                var relation = new IDomainDependency { SubtypeName = "Trace", ClientElement = requirement, ServerElement = project, Owner = project };
                session.Save(relation);
                session.Commit();
                projectId = project.Id;
                requirementId = requirement.Id;
                relationId = relation.Id;
            }

            // The revisions as the database's CreateAutoRevision procedure writes them: a first
            // point with the project still named "Apollo draft", a second with all three.
            long firstPoint = WriteRevisionPoint("created");
            WriteRevision("ProjectRevision", "Project", projectId, firstPoint, "Apollo draft", null);
            long secondPoint = WriteRevisionPoint("renamed");
            WriteRevision("ProjectRevision", "Project", projectId, secondPoint, "Apollo", null);
            WriteRevision("IDomainElementRevision", "IDomainElement", requirementId, secondPoint, "Lift-off", projectId);
            WriteRevision("IDomainDependencyRevision", "IDomainDependency", relationId, secondPoint, "Trace", projectId);

            using (var session = new RiaSession(new SessionInfo()))
            {
                // The HQL query needs the underlying NHibernate session, while loading by id goes
                // through RiaSession.
                var nh = session.GetNHibernateSession();
                var project = session.Get<Project>(projectId);
                Assert.Equal("Apollo", project.Name);

                // Filters by the owning entity and the subtype name. Single fails unless exactly
                // one requirement matches.
                var requirement = nh.CreateQuery("from IDomainElement e where e.Owner = :owner and e.SubtypeName = :subtype")
                    .SetParameter("owner", project).SetParameter("subtype", "Requirement").List<IDomainElement>().Single();
                Assert.Equal("Lift-off", requirement.Name);

                // Servers holds the relations in which the requirement is the client. The only one
                // must be the saved IDomainDependency.
                var relation = Assert.IsType<IDomainDependency>(requirement.Servers.Single());
                Assert.Equal(relationId, relation.Id);
                // UnproxyEntity unwraps a lazily loaded ServerElement, so that Assert.Same can
                // compare it with the project instance loaded earlier in this session.
                Assert.Same(project, session.UnproxyEntity<IElement>(relation.ServerElement));
                Assert.Equal(relationId, project.Clients.Single().Id);

                // Each point yields the name as of that revision: the first point gives the draft
                // name, the second the current one.
                Assert.Equal("Apollo draft", project.GetRevisionByRevisionPointId(session, firstPoint).Name);
                Assert.Equal("Apollo", project.GetRevisionByRevisionPointId(session, secondPoint).Name);
                // The requirement has no row at the first point, so its lookup there returns null.
                Assert.Null(requirement.GetRevisionByRevisionPointId(session, firstPoint));
                // The revision's Owner is resolved from the OwnerID written as the project's id.
                Assert.Equal("Apollo", requirement.GetRevisionByRevisionPointId(session, secondPoint).Owner.Name);
                Assert.Equal("Trace", relation.GetRevisionByRevisionPointId(session, secondPoint).Name);
            }
        }

        [DatabaseFact]
        public void ACollectionViewTypeKeepsItsExtensionTypeAndItsLevelViewType()
        {
            long collectionId, plainId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The level ViewType is saved first because the collection ViewType refers to it.
                var level = new ViewType { Name = "Calendar row" };
                session.Save(level);
                var collection = new ViewType { Name = "Calendars", ExtensionType = ViewTypeExtensionType.CollectionView, CollectionViewLevelViewType = level };
                session.Save(collection);
                session.Commit();
                collectionId = collection.Id;
                plainId = level.Id;
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                var collection = session.Get<ViewType>(collectionId);
                Assert.Equal(ViewTypeExtensionType.CollectionView, collection.ExtensionType);
                Assert.Equal(plainId, collection.CollectionViewLevelViewType.Id);
                var plain = session.Get<ViewType>(plainId);
                // A ViewType saved without either field reads both back as null, so the extension
                // type must be nullable in the mapping.
                Assert.Null(plain.ExtensionType);
                Assert.Null(plain.CollectionViewLevelViewType);
            }
        }

        [DatabaseFact]
        public void ADeleteRefusedByValidationLeavesTheViewTypeNotDeleted()
        {
            long id;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var stored = new ViewType { Name = "Still used" };
                session.Save(stored);
                session.Commit();
                id = stored.Id;
            }

            // A validation method that returns a message refuses the operation. Delete then throws
            // ValidationFailure.
            Func<ViewType, NHibernate.ISession, string> refuse = (v, s) => "in use";
            // The method is registered on the ViewType type, not on one instance. It is therefore
            // removed in finally, or ViewType operations in later tests would be refused too.
            ViewType.AddValidationMethod(refuse);
            try
            {
                using (var session = new RiaSession(new SessionInfo()))
                {
                    var viewType = session.Get<ViewType>(id);
                    // The version is captured to check that the refused delete leaves it
                    // unchanged.
                    long version = viewType.Version;
                    Assert.Throws<NHibernate.Classic.ValidationFailure>(() => session.Delete(viewType));
                    Assert.False(viewType.IsEntityDeleted);
                    Assert.Equal(version, viewType.Version);
                }
            }
            finally
            {
                ViewType.RemoveValidationMethod(refuse);
            }
        }

        // A revision the clean-up of a deleted project keeps for a reference from outside it.
        [DatabaseFact]
        public void ARevisionKeptAsStubKeepsTheDeletionOfItsEntityButNotItsOtherRevisions()
        {
            // Three revisions of one calendar (OriginalId 1) with ids 10, 11 and 12: create,
            // update and delete.
            var created = new CalendarRevisionRow(10, EntityRevisionKind.Create);
            var updated = new CalendarRevisionRow(11, EntityRevisionKind.Update);
            var deleted = new CalendarRevisionRow(12, EntityRevisionKind.Delete);
            var cacheManager = new EntityRevisionsCleanUpCacheManager();
            cacheManager.AddEntityRevisionsToCache(new List<CalendarRevision> { created, updated, deleted });

            // Marking the create revision as a stub must also mark the delete revision of the same
            // entity, but not the update revision.
            cacheManager.MarkRevisionAsStub<CalendarRevision>(created);

            Assert.True(created.DeletedRevisionStub);
            Assert.False(updated.DeletedRevisionStub);
            Assert.True(deleted.DeletedRevisionStub);
        }

        /// <summary>
        /// Saves a revision point in its own transaction and returns its id, which the revision
        /// rows below reference.
        /// </summary>
        private static long WriteRevisionPoint(string description)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var point = new RevisionPoint { Time = DateTime.Now, Description = description };
                session.Save(point);
                session.Commit();
                return point.Id;
            }
        }

        /// <summary>
        /// Writes one revision as a base IElementRevision row plus one row for each level table of
        /// the entity's type, all sharing one revision id.
        /// </summary>
        private static void WriteRevision(string revisionTable, string entityTable, long entityId, long revisionPointId, string name, long? ownerId)
        {
            using (var connection = new NpgsqlConnection(PostgreSqlDatabase.ConnectionString))
            {
                connection.Open();
                // For example, point 2 and entity 5 give 2005. This stays distinct per point while
                // entity ids are below 1000.
                var id = revisionPointId * 1000 + entityId;
                var element = new NpgsqlCommand("INSERT INTO IElementRevision (IElementRevisionID, Version, EntityTypeName, IElementRevisionPointId, IElementId, Name, OwnerID, Uuid, Cuid) VALUES (@id, 1, @type, @point, @entity, @name, @owner, @uuid, @uuid)", connection);
                element.Parameters.AddWithValue("id", id);
                element.Parameters.AddWithValue("type", entityTable);
                element.Parameters.AddWithValue("point", revisionPointId);
                element.Parameters.AddWithValue("entity", entityId);
                element.Parameters.AddWithValue("name", name);
                element.Parameters.AddWithValue("owner", (object)ownerId ?? DBNull.Value);
                element.Parameters.AddWithValue("uuid", Guid.NewGuid());
                element.ExecuteNonQuery();
                // A dependency revision also needs a row in IDependsRelationship's revision table,
                // written before the row for IDomainDependency itself.
                var levels = entityTable == "IDomainDependency" ? new[] { "IDependsRelationship", entityTable } : new[] { entityTable };
                foreach (var level in levels)
                {
                    // Each level's table keys its row by the revision id and repeats the point and
                    // the entity id under its own names (e.g. ProjectRevisionPointId, ProjectId).
                    var row = new NpgsqlCommand(string.Format("INSERT INTO {0}Revision ({0}RevisionID, {0}RevisionPointId, {0}Id) VALUES (@id, @point, @entity)", level), connection);
                    row.Parameters.AddWithValue("id", id);
                    row.Parameters.AddWithValue("point", revisionPointId);
                    row.Parameters.AddWithValue("entity", entityId);
                    row.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// A revision with a fixed id and kind, built without a database. Its OriginalId of 1 makes
        /// all three rows revisions of the same entity for the cache.
        /// </summary>
        private sealed class CalendarRevisionRow : CalendarRevision
        {
            private readonly long id;
            private readonly EntityRevisionKind kind;

            public CalendarRevisionRow(long id, EntityRevisionKind kind)
            {
                this.id = id;
                this.kind = kind;
            }

            public override long Id => id;

            public override long OriginalId => 1;

            public override EntityRevisionKind RevisionKind => kind;
        }
    }
}
