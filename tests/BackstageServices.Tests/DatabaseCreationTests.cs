namespace BackstageServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// A database as the server creates it (065's DatabaseActionsRunner.RunCreateDatabaseActions):
    /// the schema with its schema row, the shipped template (065's Templates folder, laid out
    /// beside the test as beside the server) imported by 385's TemplateActions, then 105's
    /// definitions step, which imports the global stereotypes of every StereotypeDefinitionReader
    /// it finds (here the parts in the test's folder). The jobs after it run on what it holds: the
    /// client's log-on (InitUserBoard) and creating a first project from the template's template
    /// project.
    /// </summary>
    public class DatabaseCreationTests : IClassFixture<PostgreSqlDatabase>
    {
        private const string CreateProjectService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        [DatabaseFact]
        public void TheShippedTemplate_GivesTheLogOnItsUserBoardAndAFirstProjectInTheTopOrganization()
        {
            // The schema row CreateTablesScript.sql writes, from 321's schema version as 148 takes it.
            var schema = (UpgradeSchemaToVersionAttribute)Attribute.GetCustomAttribute(typeof(RegisteredUpgradePackages).Assembly, typeof(UpgradeSchemaToVersionAttribute));
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                session.Save(new DatabaseSchema { SchemaName = schema.SchemaName, SchemaNumber = schema.UpgradeToSchemaVersion, LastUpgradedAt = DateTime.Now });
                session.Commit();
            }

            // 385's TemplateActions.ImportXmi with no template named: the first Templates\*.sxmi. It
            // logs through 058's localization manager, which the server sets up as it starts
            // (065's ServiceRunner), and connects with the connection string alone.
            LocalizationManager.Instance = new LocalizationManager();
            TemplateActions.ImportXmi(PostgreSqlDatabase.ConnectionString, "objectif", null);
            ProductDataGenerator.GenerateStereotypeDefinitions();

            // An administrator as 385's CoreUserActions.AddDatabaseUser adds them last (it looks
            // the login up in the Active Directory, which Mono's class library lacks).
            EntityId userId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var user = new DatabaseUser
                {
                    Name = string.Empty, Login = "Administrator", FullName = "Admin", CanLogin = true, IsAdministrator = true,
                    ExportImportRights = ExportImportRights.All, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser))
                };
                session.Save(user);
                session.Commit();
                userId = EntityService.GetEntityId(session, user);
            }

            // The log-on, as the client's ApplicationServiceImpl asks for it, then the backstage's
            // create project dialog: its template and organization chosen, a name given, created.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService", "InitUserBoard", null, new List<ViewData>());
                session.Commit();
            }
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                var dialog = (CreateProjectViewData)ModelServiceFactory.ExecuteCommand(session, CreateProjectService, "GetCreateProjectDialog", null, new List<ViewData>());
                dialog.SelectedTemplateId = dialog.ProjectTemplates.Items.Single().EntityId;
                dialog.Name = "Apollo";
                dialog.ShortName = "AP";
                ModelServiceFactory.ExecuteCommand(session, CreateProjectService, "CreateProjectFromTemplate", null, new List<ViewData> { dialog });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                IStereoType userBoardStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoard));
                IStereoType domainElement = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IDomainElement));
                Assert.Equal(userBoardStereoType, session.QueryEntity<DatabaseUser>(userId).GetUserBoards(session).Single().StereoType);
                // It hangs under the domain element's stereotype, the ids of its hierarchy in order.
                Assert.Equal(domainElement.HierarchicalSuperStereotypeId + userBoardStereoType.Id + ",", userBoardStereoType.HierarchicalSuperStereotypeId);

                // The template's organization and the new project, each with the one global
                // stereotype of its type, the one the definitions give.
                Organization company = session.GetNHibernateSession().QueryOver<Organization>().List().Single();
                Assert.Equal(new Guid("15B62FA6-6C1E-462C-9DFD-29B0C9218E2A"), company.Uuid);
                Project apollo = company.Projects.Single(p => p.Name == "Apollo");
                Assert.Equal(ProjectKind.Project, apollo.ProjectKind);
                Assert.Equal("AP", apollo.ShortName);
                Assert.Equal(company.HierarchicalOwnerId + apollo.Id + ",", apollo.HierarchicalOwnerId);
                Assert.Equal(IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Organization)), company.StereoType);
                Assert.Equal(IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)), apollo.StereoType);
            }
        }
    }
}
