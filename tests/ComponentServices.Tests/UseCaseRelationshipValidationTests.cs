/*
 * A save's duplicate-relationship checks for a persona's relationships to a scenario or a
 * requirement. Inside one transaction, the test stores one relationship of each kind and flushes
 * them. It then marks both as deleted, the way a session's delete marks an entity, and draws the
 * same relationships again. Validating the new ones must not count the deleted ones as duplicates.
 * Everything is rolled back at the end.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Reflection;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 110's rules against a second relationship between the same persona and scenario or
    /// requirement, as a save runs them once the old relationship is deleted in the same session.
    /// </summary>
    public class UseCaseRelationshipValidationTests : IClassFixture<PostgreSqlDatabase>
    {
        /// <summary>
        /// Shorthand for the global stereotype of an entity type, which every saved entity below
        /// needs.
        /// </summary>
        private static IStereoType StereoType(RiaSession session, Type type) => IStereoTypeExtension.GetGlobalStereoTypeByType(session, type);

        // As a session's delete marks the entity before its delete hook runs; the hook's own query
        // is written for SQL Server and does not run on the test database.
        private static void MarkDeleted(IElement element) =>
            typeof(IElement).GetField("_version", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(element, -1L);

        [DatabaseFact]
        public void ARelationshipDeletedAndDrawnAgainInOneSaveIsNoDuplicate()
        {
            // Creates the stereotype definitions that the lookups depend on.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                try
                {
                    var persona = new Persona(session) { Name = "Pia", StereoType = StereoType(session, typeof(Persona)) };
                    var scenario = new PersonaScenario(session) { Name = "Commute", StereoType = StereoType(session, typeof(PersonaScenario)) };
                    var requirement = new Requirement(session) { Name = "Quiet", StereoType = StereoType(session, typeof(Requirement)) };
                    session.Save(persona);
                    session.Save(scenario);
                    session.Save(requirement);
                    // The old persona-to-scenario relationship, whose parent and source are both
                    // the persona.
                    var oldScenarioLink = new PersonaScenarioRshp(session) { Name = string.Empty, StereoType = StereoType(session, typeof(PersonaScenarioRshp)), ParentPersona = persona, SourcePersona = persona, TargetPersonaScenario = scenario };
                    var oldNeed = new NeedsRship(session) { Name = string.Empty, StereoType = StereoType(session, typeof(NeedsRship)), ParentPersona = persona, Persona = persona, Requirement = requirement };
                    session.Save(oldScenarioLink);
                    session.Save(oldNeed);
                    // Flushing writes the old relationships to the database, so the validation
                    // query can find them.
                    session.Flush();

                    // Both old relationships are only marked deleted, not removed, so their rows
                    // are still in the database.
                    MarkDeleted(oldScenarioLink.Instance);
                    MarkDeleted(oldNeed.Instance);
                    var scenarioLink = new PersonaScenarioRshp(session) { Name = string.Empty, StereoType = StereoType(session, typeof(PersonaScenarioRshp)), ParentPersona = persona, SourcePersona = persona, TargetPersonaScenario = scenario };
                    var need = new NeedsRship(session) { Name = string.Empty, StereoType = StereoType(session, typeof(NeedsRship)), ParentPersona = persona, Persona = persona, Requirement = requirement };
                    session.Save(scenarioLink);
                    session.Save(need);

                    // An empty string means no validation rule failed; a duplicate would return a
                    // message instead.
                    Assert.Equal(string.Empty, scenarioLink.Validate());
                    // The same holds for the requirement need, which has its own duplicate rule.
                    Assert.Equal(string.Empty, need.Validate());
                }
                finally
                {
                    // Nothing of this is kept.
                    session.Rollback();
                }
            }
        }
    }
}
