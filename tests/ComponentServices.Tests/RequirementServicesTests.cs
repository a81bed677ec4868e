/*
 * Runs the requirement services against a PostgreSQL test database through ModelServiceFactory,
 * sending data the way the dialogs do. Each test first generates the global stereotype
 * definitions, builds and commits its entities in one session, runs one command in a second and
 * checks the result in a third. Only entity ids pass between the sessions. NewProject, NewPackage
 * and NewRequirement stamp each entity with its type's global stereotype and save it, so they must
 * run inside an open transaction after the definitions exist. The last test runs two handlers on
 * missing data and rolls back, passing if nothing throws.
 */
namespace ComponentServices.Tests
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.PostImportServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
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
            // The stereotypes must exist before GetGlobalStereoTypeByType can stamp the entities
            // below.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId packageId, useCaseId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var package = new IPackage { Name = "Requirements", Owner = project, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
                var useCase = new IUseCase { Name = "Land", Owner = package, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IUseCase)) };
                // Owners are saved before what they own: project, then package, then use case.
                session.Save(project);
                session.Save(package);
                session.Save(useCase);
                session.Commit();
                // The ids are read after the commit and carried into the next sessions.
                packageId = EntityService.GetEntityId(session, package);
                useCaseId = EntityService.GetEntityId(session, useCase);
            }

            // As the derive dialog asks the requirement service.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The dialog data names the use case to derive from as EntityId and the package to
                // hold the requirement as SelectedTargetId. The context is null, and the command
                // runs in this session's open transaction.
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService", "CreateFromUseCaseDerivedRequirement", null,
                    new List<ViewData> { new SelectTargetAndStereoTypeDialogData { EntityId = useCaseId, SelectedTargetId = packageId } });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                IStereoType requirementStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Requirement));
                // The requirement stereotype must sit directly under this one. Its
                // HierarchicalSuperStereotypeId must be the domain element's string followed by
                // its own id and a comma; for example, a parent string 1,4, and an id 9 give
                // 1,4,9,.
                IStereoType domainElement = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IDomainElement));
                // Single expects exactly one requirement in the package.
                Requirement requirement = session.QueryEntity<IPackage>(packageId).GetRequirements(session).Single();
                Assert.Equal(requirementStereoType, requirement.StereoType);
                // The requirement takes the use case's name, Land.
                Assert.Equal("Land", requirement.Name);
                // The ids of its stereotype's hierarchy in order.
                Assert.Equal(domainElement.HierarchicalSuperStereotypeId + requirementStereoType.Id + ",", requirementStereoType.HierarchicalSuperStereotypeId);
            }
        }

        [DatabaseFact]
        public void ReplacingARequirement_PutsTheSelectedRequirementIntoThePackageAsAReference()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId targetId, requirementId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The helpers save each entity as they create it; the requirement lives in Source,
                // and Target starts empty.
                var project = NewProject(session, "Gemini");
                var source = NewPackage(session, "Source", project);
                var target = NewPackage(session, "Target", project);
                var requirement = NewRequirement(session, "Dock", source);
                session.Commit();
                targetId = EntityService.GetEntityId(session, target);
                // A Requirement is a wrapper, so its id is taken from the wrapped Instance.
                requirementId = EntityService.GetEntityId(session, requirement.Instance);
            }

            // As the replace-requirement dialog sends it: the package and the selected requirements.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The dialog data gives the target package and the selected requirements by id;
                // Target must then hold a reference to Dock rather than the requirement itself.
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService", "ReplaceRequirement", null,
                    new List<ViewData> { new ReplaceRequirementDialogData { PackageId = targetId, SelectedRequirements = new ViewDataCollection<EntityContextViewData>(new List<EntityContextViewData> { new EntityContextViewData { EntityId = requirementId } }) } });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Single requires exactly one requirement reference in Target, and it must point
                // at Dock.
                Assert.Equal("Dock", session.QueryEntity<IPackage>(targetId).GetRequirementReferences(session).Single().Requirement.Name);
            }
        }

        [DatabaseFact]
        public void DerivingAPackage_CreatesTheSubPackageTheTargetLacks()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId sourceId, targetId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = NewProject(session, "Mercury");
                var source = NewPackage(session, "Source", project);
                // Engines is a sub-package of Source and holds Thrust; Target has no sub-package
                // at the start.
                var sourceSub = NewPackage(session, "Engines", source);
                var target = NewPackage(session, "Target", project);
                NewRequirement(session, "Thrust", sourceSub);
                session.Commit();
                sourceId = EntityService.GetEntityId(session, source);
                targetId = EntityService.GetEntityId(session, target);
            }

            // As the derive dialog sends it: the source package, the chosen target, no variations.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The identifiers in use are read once, as in bulk creations: the existence
                // check's COUNT comes back as SQL Server's int only there.
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                // The dialog data names the source package and the target, lists one setting
                // element and gives an empty variations collection.
                ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService", "DeriveRequriementsFromPackage", null,
                    new List<ViewData>
                    {
                        new SelectTargetAndStereoTypeDialogData
                        {
                            // EntityId is the package to derive from; SelectedTargetId and the
                            // setting element's TargetId both name Target.
                            EntityId = sourceId,
                            SelectedTargetId = targetId,
                            SettingElementViews = new ViewDataCollection<SelectTargetDialogSettingElementViewData>(new List<SelectTargetDialogSettingElementViewData> { new SelectTargetDialogSettingElementViewData { TargetId = targetId } }),
                            Variations = new ViewDataCollection<SelectTargetDialogVariationViewData>()
                        }
                    });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Target must now hold exactly one sub-package, created by the derivation and
                // named after Source's Engines.
                IPackage targetSub = session.QueryEntity<IPackage>(targetId).Packages.Single();
                Assert.Equal("Engines", targetSub.Name);
                // The derived requirement inside it keeps the source requirement's name, Thrust.
                Assert.Equal("Thrust", targetSub.GetRequirements(session).Single().Name);
            }
        }

        [DatabaseFact]
        public void AMissingRelationshipOrRequirement_ChangesNoStateAndFailsNothing()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Both calls run inside a transaction that is rolled back at the end, so nothing
                // they write is kept; the test passes when neither throws.
                session.BeginTransaction();
                // A merge's deleted dependency no longer loads.
                var deleted = new EntityId(typeof(IDomainDependency).FullName, "987654321", 0);
                // An id with no entity behind it, passed in the last id array, must be skipped
                // without an exception; the context is null and the other two id arrays are empty.
                new PostImportContainsReqRship().ExecutePostSystemMergeOperation(session, null, new EntityId[0], new EntityId[0], new[] { deleted });

                // A reference saved before its requirement is set.
                new RequirementReferenceExtension().OnSave(session, new RequirementReference(session));
                // Rolled back rather than committed, so the database is left as it was.
                session.Rollback();
            }
        }

        /// <summary>
        /// Creates a project with the global Project stereotype and saves it in the caller's
        /// transaction; nothing is committed here.
        /// </summary>
        private static Project NewProject(RiaSession session, string name)
        {
            var project = new Project { Name = name, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
            session.Save(project);
            return project;
        }

        /// <summary>
        /// The same for a package, whose owner may be a project or another package.
        /// </summary>
        private static IPackage NewPackage(RiaSession session, string name, IElement owner)
        {
            var package = new IPackage { Name = name, Owner = owner, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(IPackage)) };
            session.Save(package);
            return package;
        }

        /// <summary>
        /// A Requirement is a wrapper built on the session and is stored with SaveOrUpdate, unlike
        /// the other helpers, which use Save.
        /// </summary>
        private static Requirement NewRequirement(RiaSession session, string name, IPackage package)
        {
            var requirement = new Requirement(session) { Name = name, Package = package, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Requirement)) };
            session.SaveOrUpdate(requirement);
            return requirement;
        }
    }
}
