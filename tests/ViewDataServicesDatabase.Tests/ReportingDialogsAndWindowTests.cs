namespace ViewDataServicesDatabase.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardCalculation;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
    using Ixtevo.RiaFramework.RiaAssemblyService;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Persistence.Tests;
    using Xunit;

    /// <summary>
    /// The test database as the server reaches it, with the parts where the server's build lays
    /// them out (065's LayoutServerParts: 217 in its component's Bin): its service host runs the
    /// components' initializers before it connects (217's scans its component folder for the
    /// dashboard item and calculation types; run once the service is connected, under Mono, it
    /// finds none). The database holds the global stereotypes, as the server's database creation
    /// imports them once (065's DatabaseActionsRunner: 105's definitions step).
    /// </summary>
    public sealed class ServerDatabase
    {
        public ServerDatabase()
        {
            // The server's build output beside the test's (not its shadow copy), <root>/065_…/bin/<Configuration>/net48,
            // is where the assembly reader reads, as the Word add-in points it at the client's folder;
            // set on its conditions directly: under Mono, AssemblyReader's setter first builds the reader on the test's folder.
            var testDirectory = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(ServerDatabase).Assembly.CodeBase).LocalPath));
            typeof(AssemblyReader).Assembly.GetType("Ixtevo.RiaFramework.RiaAssemblyService.ProductConditions").GetProperty("BaseDirectoryFullName", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, Path.Combine(testDirectory.Parent.Parent.Parent.Parent.Parent.FullName, "065_IxtevoObjectifComponentsServiceC", "bin", testDirectory.Parent.Name, testDirectory.Name));
            new ReportingServicesInitializer().Initialize();
            new PostgreSqlDatabase();
            if (PostgreSqlDatabase.ConnectionString != null)
            {
                ProductDataGenerator.GenerateStereotypeDefinitions();
            }
        }
    }

    [CollectionDefinition("server database")]
    public class ServerDatabaseCollection : ICollectionFixture<ServerDatabase>
    {
    }

    /// <summary>
    /// 184's reporting view-data services, reached as the client's requests reach them: the
    /// dashboard and documentation services of 217 (ModelServiceFactory, as RiaService runs an
    /// operation) and the factory where the server itself reads or writes a view data. The
    /// workbook's settings are read back through the factory as the documentation service reads
    /// them: its query also reads the workbook's sheets from SQL Server's file stream, which
    /// PostgreSQL has not.
    /// </summary>
    [Collection("server database")]
    public class ReportingDialogsAndWindowTests
    {
        private const string DashBoardService = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService";
        private const string DocumentationService = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
        private const string ChartPerState = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem";

        [DatabaseFact]
        public void ADashBoardWindowShowsItsNewChartInItsGroup()
        {
            EntityId packageId = SaveInAPackage()[0];

            // The dashboard, created by its dialog in the package, read back as the create command
            // reads it (DashBoardViewModel) and opened in its window.
            DashBoardWindowData window;
            DashBoardViewData created;
            using (var session = Begin())
            {
                var dashBoardId = ViewDataServiceFactory.InsertViewData(session, new DashBoardDialogData { Name = "Quality", Description = "Weekly", OwnerEntityId = packageId });
                session.Flush();
                created = (DashBoardViewData)ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(DashBoardViewData), dashBoardId), 0);
                window = (DashBoardWindowData)ViewDataServiceFactory.QueryViewData(session, new ViewDataId(typeof(DashBoardWindowData), dashBoardId), 1);
                session.Commit();
            }
            Assert.Equal("Quality", created.Name);
            Assert.Equal("DashBoard", created.StereoTypeName);
            Assert.Equal(packageId.Id, created.OwnerEntityId.Id);
            Assert.Equal("Quality", window.Name);
            Assert.Empty(window.DashBoardCharts.Items);
            Assert.Empty(window.DashBoardGroups.Items);

            // A group added in the window is stored in the layout; a chart added to that group
            // comes back in the window the dashboard service returns.
            window.DashBoardConfiguration = new DashBoardConfiguration
            {
                Groups = new List<DashBoardGroupConfiguration> { new DashBoardGroupConfiguration { GroupId = "g1", Name = "Requirements", Position = 0, GroupSize = 2 } }
            }.ToXml();
            DashBoardWindowData shown;
            using (var session = Begin())
            {
                ModelServiceFactory.ExecuteCommand(session, DashBoardService, "UpdateDashDashboardConfiguration",
                    EntityService.QueryEntity(session, window.EntityId), new ViewData[] { window }, new List<Filter>());
                var chart = new DashBoardItemChartDialogData { Name = "Requirements per state", DashBoardItemTypeName = ChartPerState, GroupId = "g1", OwnerEntityId = window.EntityId };
                shown = (DashBoardWindowData)ModelServiceFactory.ExecuteCommand(session, DashBoardService, "InsertItemAndQueryDashboard",
                    null, new ViewData[] { chart, window }, new List<Filter>());
                session.Commit();
            }
            Assert.Equal("Weekly", shown.Description);
            var shownChart = Assert.Single(shown.DashBoardCharts.Items);
            Assert.Equal("Requirements per state", shownChart.Name);
            Assert.Equal("g1", shownChart.GroupId);
            // The calculation the chart's item type names, described for the client.
            Assert.Equal(typeof(DashBoardStereoTypePerStateCalculation).FullName, shownChart.Calculation.CalculationFullTypeName);
            var group = Assert.Single(shown.DashBoardGroups.Items);
            Assert.Equal("Requirements", group.Name);
            Assert.Equal(2, group.GroupSize);
        }

        [DatabaseFact]
        public void APresentationsSettingsAreSavedAndReadBack()
        {
            var ids = SaveInAPackage(new FileProduct { Name = "Status.pptx" }, new FileProduct { Name = "Appendix.pptx" });
            EntityId packageId = ids[0], deckId = ids[1], appendixId = ids[2];

            // The presentation's settings: a referenced file and a bookmark with its path, saved
            // and read back, then saved again with the reference removed and the bookmark renamed.
            var deckSettings = new PowerPointGenerationDialogData
            {
                FileProductId = deckId,
                PowerPointFileReferences = new ViewDataCollection<PowerPointFileReferenceViewData>(new List<PowerPointFileReferenceViewData>
                {
                    new PowerPointFileReferenceViewData { FileProductId = appendixId, Position = 0 }
                }),
                PowerPointBookmarkMappings = new ViewDataCollection<PowerPointBookmarkMappingViewData>(new List<PowerPointBookmarkMappingViewData>
                {
                    new PowerPointBookmarkMappingViewData
                    {
                        BookmarkName = "Title", BookmarkKind = 0, PropertyName = "Name", ContextElementId = packageId,
                        ContextNavigationPath = new ViewDataCollection<PowerPointBookmarkMappingContextNavigationPathViewData>(new List<PowerPointBookmarkMappingContextNavigationPathViewData>
                        {
                            new PowerPointBookmarkMappingContextNavigationPathViewData { NavigationProperty = "Owner", EntityOrWrapperTypeFullName = typeof(Project).FullName }
                        })
                    }
                })
            };
            Execute(DocumentationService, "SavePowerPointGenerationDialog", null, deckSettings);
            var deckRead = (PowerPointGenerationDialogData)Execute(DocumentationService, "QueryPowerPointGenerationDialog", deckId);
            Assert.Equal("Status.pptx", deckRead.FileProductName);
            var reference = Assert.Single(deckRead.PowerPointFileReferences.Items);
            Assert.Equal("Appendix.pptx", reference.FileProductName);
            var bookmark = Assert.Single(deckRead.PowerPointBookmarkMappings.Items);
            Assert.Equal("Title", bookmark.BookmarkName);
            Assert.Equal("Reports", bookmark.ContextElementName);
            Assert.Equal("Owner", Assert.Single(bookmark.ContextNavigationPath.Items).NavigationProperty);

            deckRead.PowerPointFileReferences.Items.Clear();
            bookmark.BookmarkName = "Heading";
            Execute(DocumentationService, "SavePowerPointGenerationDialog", null, deckRead);
            var deckReread = (PowerPointGenerationDialogData)Execute(DocumentationService, "QueryPowerPointGenerationDialog", deckId);
            Assert.Empty(deckReread.PowerPointFileReferences.Items);
            Assert.Equal("Heading", Assert.Single(deckReread.PowerPointBookmarkMappings.Items).BookmarkName);
            Assert.Single(Assert.Single(deckReread.PowerPointBookmarkMappings.Items).ContextNavigationPath.Items);
        }

        [DatabaseFact]
        public void AWorkbooksSettingsAreSavedAndReadBack()
        {
            var ids = SaveInAPackage(new FileProduct { Name = "Figures.xlsx" }, new QueryInstance { Name = "Open requirements" });
            EntityId workbookId = ids[1], queryId = ids[2];

            // The workbook's settings: the query whose rows are written, where and how.
            Execute(DocumentationService, "SaveGeneratedExcelFileConfigurationDialog", null, new GeneratedExcelFileConfigurationDialogData
            {
                FileProductId = workbookId, QueryInstanceId = queryId, WorksheetName = "Data", StartRow = 3, CreateHeadings = false, OpenFileAfterGeneration = true
            });
            using (var session = Begin())
            {
                var workbook = EntityService.QueryEntity<FileProduct>(session, workbookId);
                var workbookRead = ViewDataServiceFactory.QueryViewData<GeneratedExcelFileConfigurationDialogData>(session, workbook.GetGeneratedExcelFileConfiguration(session).Single(), 0);
                Assert.True(workbookRead.FileProductId.EqualsIgnoreVersion(workbookId));
                Assert.True(workbookRead.QueryInstanceId.EqualsIgnoreVersion(queryId));
                Assert.Null(workbookRead.HierarchicalQueryId);
                Assert.Equal("Data", workbookRead.WorksheetName);
                Assert.Equal(3, workbookRead.StartRow);
                Assert.False(workbookRead.CreateHeadings);
                Assert.True(workbookRead.OpenFileAfterGeneration);
            }
        }

        /// <summary>
        /// A project's package, Reports, holding the given elements: the ids of the package and of
        /// each element.
        /// </summary>
        private static EntityId[] SaveInAPackage(params IElement[] elements)
        {
            using (var session = Begin())
            {
                var project = new Project { Name = "Apollo" };
                session.Save(project);
                var package = new IPackage { Name = "Reports", Owner = project };
                session.Save(package);
                foreach (var element in elements)
                {
                    element.Owner = package;
                    session.Save(element);
                }
                session.Commit();
                return new IElement[] { package }.Concat(elements).Select(element => EntityService.GetEntityId(session, element)).ToArray();
            }
        }

        private static RiaSession Begin()
        {
            var session = new RiaSession(new SessionInfo());
            session.BeginTransaction();
            return session;
        }

        /// <summary>
        /// One operation in its own transaction, as RiaService runs a client's: the context view
        /// data's entity is read by its id first.
        /// </summary>
        private static ViewData Execute(string serviceId, string operationId, EntityId contextEntityId, params ViewData[] inputs)
        {
            using (var session = Begin())
            {
                var contextEntity = contextEntityId == null ? null : EntityService.QueryEntity(session, contextEntityId);
                var result = ModelServiceFactory.ExecuteCommand(session, serviceId, operationId, contextEntity, inputs, new List<Filter>());
                session.Commit();
                return result;
            }
        }
    }
}
