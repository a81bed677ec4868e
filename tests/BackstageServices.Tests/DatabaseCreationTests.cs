namespace BackstageServices.Tests
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// A database as the server creates it: once its content is there, 065's DatabaseActionsRunner
    /// finishes with 105's ProductDataGenerator, which imports the global stereotypes of every
    /// StereotypeDefinitionReader it finds (here the parts in the test's folder). The jobs then
    /// find them: the client's log-on (InitUserBoard) and a requirement's creation (104).
    /// </summary>
    public class DatabaseCreationTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void TheCreatedDatabasesStereotypes_AreFoundByTheLogOnsUserBoardAndANewRequirement()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            var user = new DatabaseUser { Name = "Grace", Login = "grace" };
            EntityId userId, packageId, useCaseId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                session.Save(user);
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Requirements", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                var useCase = new IUseCase { Name = "Land", Owner = package, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IUseCase)) };
                session.Save(project);
                session.Save(package);
                session.Save(useCase);
                session.Commit();
                userId = EntityService.GetEntityId(session, user);
                packageId = EntityService.GetEntityId(session, package);
                useCaseId = EntityService.GetEntityId(session, useCase);
            }

            // The log-on, as the client's ApplicationServiceImpl asks for it, by the logged-on user.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService", "InitUserBoard", null, new List<ViewData>());
                session.Commit();
            }

            // A requirement derived from the use case, as its dialog asks the requirement service.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService", "CreateFromUseCaseDerivedRequirement", null,
                    new List<ViewData> { new SelectTargetAndStereoTypeDialogData { EntityId = useCaseId, SelectedTargetId = packageId } });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                IStereoType userBoardStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoard));
                IStereoType requirementStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Requirement));
                IStereoType domainElement = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IDomainElement));

                Assert.Equal(userBoardStereoType, session.Get<DatabaseUser>(user.Id).GetUserBoards(session).Single().StereoType);
                Requirement requirement = session.QueryEntity<IPackage>(packageId).GetRequirements(session).Single();
                Assert.Equal(requirementStereoType, requirement.StereoType);
                Assert.Equal("Land", requirement.Name);
                // Both hang under the domain element's stereotype, the ids of their hierarchy in order.
                Assert.Equal(domainElement.HierarchicalSuperStereotypeId + requirementStereoType.Id + ",", requirementStereoType.HierarchicalSuperStereotypeId);
                Assert.Equal(domainElement.HierarchicalSuperStereotypeId + userBoardStereoType.Id + ",", userBoardStereoType.HierarchicalSuperStereotypeId);
            }
        }
    }
}
