namespace ComponentServices.Tests
{
    using System.Collections.Generic;
    using System.Linq;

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
    /// 104's requirement service on a database whose global stereotypes the database creation's
    /// definitions step (105's ProductDataGenerator, as 065's DatabaseActionsRunner runs it) gave.
    /// </summary>
    public class RequirementServicesTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ARequirementDerivedFromAUseCase_TakesTheRequirementStereotypeUnderTheDomainElement()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId packageId, useCaseId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Requirements", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                var useCase = new IUseCase { Name = "Land", Owner = package, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IUseCase)) };
                session.Save(project);
                session.Save(package);
                session.Save(useCase);
                session.Commit();
                packageId = EntityService.GetEntityId(session, package);
                useCaseId = EntityService.GetEntityId(session, useCase);
            }

            // As the derive dialog asks the requirement service.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService", "CreateFromUseCaseDerivedRequirement", null,
                    new List<ViewData> { new SelectTargetAndStereoTypeDialogData { EntityId = useCaseId, SelectedTargetId = packageId } });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                IStereoType requirementStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Requirement));
                IStereoType domainElement = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IDomainElement));
                Requirement requirement = session.QueryEntity<IPackage>(packageId).GetRequirements(session).Single();
                Assert.Equal(requirementStereoType, requirement.StereoType);
                Assert.Equal("Land", requirement.Name);
                // The ids of its stereotype's hierarchy in order.
                Assert.Equal(domainElement.HierarchicalSuperStereotypeId + requirementStereoType.Id + ",", requirementStereoType.HierarchicalSuperStereotypeId);
            }
        }
    }
}
