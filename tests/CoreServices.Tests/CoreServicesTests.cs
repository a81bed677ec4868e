/*
 * Tests core services against a PostgreSQL test database, plus checks that need none: RTF
 * conversion, a zip round trip and isolation levels. xUnit builds the CreatedDatabase fixture once
 * for the test class through IClassFixture. Tests that write data save and commit in one
 * RiaSession, then read back through a new session, so the values checked come from the database
 * and not from the first session's objects. Entities that are saved get their global stereotype
 * from GetGlobalStereoTypeByType, and they rely on the definitions the fixture generated.
 */
namespace CoreServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// The test database as database creation leaves it: 105's definitions step has imported the
    /// global stereotypes of the definition readers it finds (here in the test's folder), once.
    /// </summary>
    public sealed class CreatedDatabase
    {
        public CreatedDatabase()
        {
            // The instance is discarded. Only the work its constructor does matters here, and
            // ConnectionString is read after it.
            new PostgreSqlDatabase();
            // With no connection string, stereotype generation is skipped, so the fixture can
            // still be built.
            if (PostgreSqlDatabase.ConnectionString != null)
            {
                ProductDataGenerator.GenerateStereotypeDefinitions();
            }
        }
    }

    public class CoreServicesTests : IClassFixture<CreatedDatabase>
    {
        [DatabaseFact]
        public void PropertyWriterParsesEachValueForTheTypeOfItsProperty()
        {
            long organizationId;
            var allocated = new DateTime(2024, 5, 1, 14, 30, 0);
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // MaxFileSize starts at 2.5, so clearing it with an empty string can be seen in
                // the read-back.
                var organization = new Organization { Name = "Engineering", MaxFileSize = 2.5, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Organization)) };
                session.Save(organization);

                // Each value is parsed for its property's type: "42" becomes the long 42, "true"
                // becomes a bool, an empty string clears a nullable value, and a DateTime passes
                // through unchanged.
                PropertyWriter.SetPropertyValue(session, organization, "GridPagingDefaultSize", "42");
                PropertyWriter.SetPropertyValue(session, organization, "GridPagingIsEnabled", "true");
                PropertyWriter.SetPropertyValue(session, organization, "MaxFileSize", "");
                PropertyWriter.SetPropertyValue(session, organization, "AllocationDateTime", allocated);
                // A string array is stored as sorted, distinct text: "b", "a", "b" is read back as
                // "a, b".
                PropertyWriter.SetPropertyValue(session, organization, "ShortName", new[] { "b", "a", "b" });
                session.Commit();
                organizationId = organization.Id;
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // A fresh session loads the organization by the id taken after the commit.
                var organization = session.Get<Organization>(organizationId);
                Assert.Equal(42L, organization.GridPagingDefaultSize);
                Assert.True(organization.GridPagingIsEnabled);
                Assert.Null(organization.MaxFileSize);
                Assert.Equal(allocated, organization.AllocationDateTime);
                Assert.Equal("a, b", organization.ShortName);
            }
        }

        [DatabaseFact]
        public void UserDefinedPropertyIsResolvedByNameAndKind()
        {
            var element = new IElement();
            var estimate = new IPropertyType { Name = "Estimate", Type = PropertyTypeType.PTT_NUMERICPROPERTY };
            // Only Parent ties the property to the element, and the resolver has to reach it from
            // the element.
            new IProperty { PropertyType = estimate, ValueAsLong = 8, Parent = element };
            var resolver = new UserDefinedPropertyResolver(new RiaSession(new SessionInfo()));

            // The property resolves only when both the name and the kind match. A Boolean request
            // for the numeric "Estimate" gives null, as does the unknown name "Effort".
            Assert.Equal(8L, resolver.GetPropertyValue(element, "Estimate", PropertyTypeKind.Number));
            Assert.Null(resolver.GetPropertyValue(element, "Estimate", PropertyTypeKind.Boolean));
            Assert.Null(resolver.GetPropertyValue(element, "Effort", PropertyTypeKind.Number));
        }

        [DatabaseFact]
        public void AnEnumPropertyWithoutAValueReadsAsNone()
        {
            var element = new IElement { Owner = new Project() };
            // The enum property has a type but no value set.
            new IProperty { PropertyType = new IPropertyType { Name = "Priority", Type = PropertyTypeType.PTT_ENUMPROPERTY }, Parent = element };

            // TryGetPropertyValue returns true because the property exists, yet the value it gives
            // is null.
            Assert.True(PropertyReader.TryGetPropertyValue(new RiaSession(new SessionInfo()), element, "Priority", out object priority));
            Assert.Null(priority);
        }

        // The general settings store a region's culture by its full name.
        [DatabaseFact]
        public void AProjectInAnEnglishRegionHasTheEnglishCulture()
        {
            // Nothing is saved; the project's region carries the culture name directly.
            var project = new Project { GeographicalRegion = new GeographicalRegion { Culture = "en-US" } };

            Assert.Equal("en-US", LanguageService.GetContextCulture(new RiaSession(new SessionInfo()), project));
        }

        // The sort service orders the view groups of a view group (its embedded sort
        // configuration): C, dropped above A, takes A's place and A and B move down one.
        [DatabaseFact]
        public void AViewGroupInsertedAboveASiblingTakesItsPlaceAndTheOthersMoveDown()
        {
            var ids = new List<long>();
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var stereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ViewGroup));
                var views = new ViewGroup { Name = "Views", StereoType = stereoType };
                session.Save(views);
                foreach (var name in new[] { "A", "B", "C" })
                {
                    var viewGroup = new ViewGroup { Name = name, StereoType = stereoType, Owner = views };
                    // The positions come from ids.Count before each Add, so A, B and C get 0, 1
                    // and 2.
                    var position = new ElementPosition { Element = viewGroup, Position = ids.Count };
                    session.Save(viewGroup);
                    session.Save(position);
                    ids.Add(viewGroup.Id);
                }
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The dropped element is C (ids[2]), passed as view data that carries only its
                // EntityId.
                var dropped = new ViewData { EntityId = EntityService.GetEntityId(session.Get<ViewGroup>(ids[2])) };
                // The insert targets A (ids[0]) with no filters, then commits.
                new DragDropService().ExecuteCommand("InsertElementAbove", session, session.Get<ViewGroup>(ids[0]), new[] { dropped }, new Filter[0]);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Worked through: C goes from 2 to 0 and takes A's place, A goes from 0 to 1, and
                // B goes from 1 to 2.
                Assert.Equal(new long[] { 1, 2, 0 }, ids.Select(id => session.Get<ViewGroup>(id).ElementPosition.Position));
            }
        }

        // A package dropped onto a package below its own child would own itself in a circle.
        [DatabaseFact]
        public void APackageIsNotMovedIntoAPackageBelowItsChild()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                session.Save(project);
                var stereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage));
                var top = new IPackage { Name = "Top", StereoType = stereoType, Owner = project };
                session.Save(top);
                var child = new IPackage { Name = "Child", StereoType = stereoType, Owner = top };
                session.Save(child);
                var grandchild = new IPackage { Name = "Grandchild", StereoType = stereoType, Owner = child };
                // The chain runs project, top, child, grandchild. Nothing is committed in this
                // test.
                session.Save(grandchild);

                // Grandchild lies two levels under top, so making it top's owner would close a
                // cycle. The check returns false and an error.
                Assert.False(DragDropService.IsValidParent(session, grandchild, top, true, out var error));
                // Only the message key at the start of the error is checked, and the rest of the
                // text may vary.
                Assert.StartsWith("_MESSAGE_|DragDropService_Exception_ParentIsInChildHierarchy|", error);
            }
        }

        [Fact]
        public void HtmlAnswerBecomesPlainText()
        {
            // The HTML is turned into RTF first and then back into plain text.
            string rtf = RtfConverter.ConvertFromHtml("<p>Tom &amp; Jerry</p><p>again</p>", string.Empty, 1.0d);

            // The two paragraphs become two lines joined by Environment.NewLine, and &amp; is
            // decoded to a plain ampersand.
            Assert.Equal("Tom & Jerry" + Environment.NewLine + "again", RtfConverter.ConvertToPlainText(rtf));
        }

        [Fact]
        public void ZipWrittenIsReadBack()
        {
            // A Guid in the name keeps parallel or repeated runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            try
            {
                // Non-ASCII text checks that the bytes survive the round trip unchanged.
                using (var content = new MemoryStream(Encoding.UTF8.GetBytes("Grüße")))
                using (var writer = new ZipWriter(path))
                {
                    // The directory is added empty, so it shows that directories are not listed as
                    // files.
                    writer.AddDirectory("empty");
                    writer.AddFile("docs/note.txt", content);
                }

                // The writer's using block has already ended, so the archive is closed before it
                // is read.
                using (var reader = new ZipReader(path))
                {
                    var note = (MemoryStream)reader.GetZippedFile("docs/note.txt");
                    Assert.Equal("Grüße", Encoding.UTF8.GetString(note.ToArray()));
                    // Only files are listed, by their name without the folder, so "empty" is not
                    // among them.
                    Assert.Equal(new[] { "note.txt" }, reader.GetZippedFiles().Select(f => f.Name));
                    // "docs" exists only through the file's path, yet it counts as a directory.
                    Assert.True(reader.ExistsDirectory("docs"));
                    // A missing entry gives null instead of throwing.
                    Assert.Null(reader.GetZippedFile("docs/other.txt"));
                }
            }
            finally
            {
                // The temp file is deleted even when an assertion fails.
                File.Delete(path);
            }
        }

        [DatabaseFact]
        public void AUserWithoutBackstageSettingsOfHisOwnHasNoBackstageKindChosen()
        {
            // The user is new and unsaved, so it has no settings of its own. Only the kind is
            // checked, and the other outputs are discarded.
            BackstageSettingsService.GetBackstageContentUserSettings(new RiaSession(new SessionInfo()), new DatabaseUser(),
                out var kind, out _, out _, out _, out _, out _);

            // The general setting applies to such a user.
            Assert.Equal(BackstageContentKind.NotDefined, kind);
        }

        // A context that is neither a project nor an organization is not in the stereotype cache
        // even after the rebuild that the lookup starts, so it gives no rights, as in the state
        // scope.
        [DatabaseFact]
        public void AContextMissingFromTheRebuiltStereotypeCacheGivesNoRights()
        {
            // The lookup gives None for this context rather than throwing.
            Assert.Equal(AccessKind.None, new StereoTypeAccessScope().GetAccessKind(987654321, 1, "1"));
        }

        // The access history, which the client's element views add to as an element is opened,
        // names its operation's isolation level; the newsfeed names none. As RiaService runs an
        // operation, ModelServiceFactory gives the level.
        [Fact]
        public void AnOperationRunsWithTheIsolationLevelItsServiceNamesForIt()
        {
            // The level is looked up by the service type's full name and the operation name.
            Assert.Equal(IsolationLevel.RepeatableRead, ModelServiceFactory.GetIsolationLevel(typeof(ElementAccessHistoryService).FullName, "AddElementToElementAccessHistory"));
            Assert.Equal(IsolationLevel.ReadCommitted, ModelServiceFactory.GetIsolationLevel(typeof(NewsfeedService).FullName, "InsertNewsfeedAndQueryResult"));
        }
    }
}
