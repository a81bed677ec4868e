/*
 * Regenerates identifiers for test cases that a package import has just inserted.
 * CanExecutePostSystemMergeOperation decides from the import configuration whether this step
 * applies. ExecutePostSystemMergeOperation then hands only the inserted ids to
 * UpdateTestCaseIdentifiers. That method makes two passes: first over ids typed as TestCase, then
 * over ids typed as IDomainElement whose SubtypeName names TestCase. Both passes feed each test
 * case through UpdateTestCaseIdentifier, and a bool passed by reference makes sure the
 * identifier-generation session data is set up once per run, before the first identifier is
 * generated.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Service class that can execute POST_SYSTEM merge tasks after a partitioned TestCase package import. 
    /// </summary>
    public class PostImportTestCaseUpdaterService : PostImportServiceBase
    {
        /// <summary>
        /// Method that determines of the Update() method of the PostImportServiceBase should be called.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="importContextBase">The import context base.</param>
        /// <returns>The result</returns>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // The AddToBaseline merge context is checked before the switch, so it disables the
            // step whatever the import type is.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.AddToBaseline)
            {
                return false;
            }

            switch (importContextBase.Configuration.ImportType)
            {
                // Both update import types always run the step, as long as the merge context is
                // not AddToBaseline.
                case ImportType.UpdateOverwrite:
                case ImportType.UpdateNoOverwrite:
                    return true;
                // Adding and diff imports run the step only when the configuration reports the
                // variant as part of the project.
                case ImportType.AddNewElements:
                case ImportType.Diff:
                    return importContextBase.Configuration.IsVariantInProject;
                // Any other import type skips the identifier update.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Method for executing post system merge operations for the inserted, updated and deleted entities.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="importContextBase">The import context base.</param>
        /// <param name="insertedEntities">The inserted entities.</param>
        /// <param name="updatedEntities">The updated entities.</param>
        /// <param name="deletedEntities">EntityIds of the entities that were deleted.</param>
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Only the inserted ids are used; the updated and deleted ids are accepted but ignored
            // here.
            UpdateTestCaseIdentifiers(session, insertedEntities);
        }

        /// <summary>
        /// Method that sets a proper identifier for all imported test cases.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="insertedEntities">The inserted entities.</param>
        private static void UpdateTestCaseIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            // Shared by reference with UpdateTestCaseIdentifier, so the session data is
            // initialized lazily at most once, and never when no inserted entity qualifies.
            var identifierSessionDataInitialized = false;

            // Holds the element ids handled in the first pass, so the second pass never
            // regenerates an identifier twice for the same element.
            var processedTestCases = new HashSet<long>();

            // importing could possibly use bad identifiers for all inserted TestCases. In that case they 
            // need to be fed through the TestCaseIdentifierGeneratorService
            var testCaseIds = insertedEntities.Where(id => id.EntityTypeId == typeof(TestCase).FullName).ToList();
            // Ids whose entity no longer resolves to a TestCase come back null; they are skipped
            // and not recorded.
            foreach (var testCaseId in testCaseIds)
            {
                var testCase = EntityService.QueryEntity<TestCase>(session, testCaseId);
                if (testCase != null)
                {
                    UpdateTestCaseIdentifier(session, testCase, ref identifierSessionDataInitialized);
                    // The wrapper's Id is stored because it is later compared with element.Id of
                    // the raw IDomainElement entries.
                    processedTestCases.Add(testCase.Id);
                }
            }

            // Testcases might be imported as DomainElement instances because of missing StereoType definitions in the old model.
            // This causes problems in later versions where the StereoType was defined. Fix here to avoid issues while copying an element in UI.
            var domainElementIds = insertedEntities.Where(id => id.EntityTypeId == typeof(IDomainElement).FullName).ToList();
            foreach (var domainElementId in domainElementIds)
            {
                var element = EntityService.QueryEntity<IDomainElement>(session, domainElementId);
                // Skips unresolved elements, elements already handled as TestCase, and elements
                // whose subtype is blank or not the TestCase full type name.
                if (element == null || processedTestCases.Contains(element.Id) || string.IsNullOrWhiteSpace(element.SubtypeName) || typeof(TestCase).FullName != element.SubtypeName)
                {
                    continue;
                }

                // Wraps the existing element in a TestCase so it goes through the same identifier
                // update as the first pass.
                var testCase = new TestCase(session, element);
                UpdateTestCaseIdentifier(session, testCase, ref identifierSessionDataInitialized);
            }
        }

        /// <summary>
        /// Method that sets a proper identifier for the given test case.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="testCase">The testCase to update.</param>
        /// <param name="identifierSessionDataInitialized">If the IdentifierGeneration session data is already initialized.</param>
        private static void UpdateTestCaseIdentifier(RiaSession session, TestCase testCase, ref bool identifierSessionDataInitialized)
        {
            // Only the first call sets the session data; every later call in the same run sees the
            // flag already true.
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }

            // The identifier is generated from the test case's stereotype and underlying instance,
            // then saved through the session so it persists.
            testCase.Identifier = IdentifierGeneration.GenerateIdentifier(session, testCase.StereoType, testCase.Instance, true);
            session.SaveOrUpdate(testCase);
        }
    }
}
