namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.PostImportServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Applies URCT test set execution operations after export/import or copy operations. E.g.::
    /// 1. Copy of a project containing test set execution entries.
    /// Copies the test set executions and applies general settings
    /// from the original element. Those eg.: general name, traced TS(s), traced TC(s).
    /// 2. Merges duplicated/copied test set execution diagrams.
    /// E.g: For version A that has test set execution B and C,
    /// and version b that has test set execution B, C and D (B and C
    /// are duplicated elements. M (merge) of first version to second
    /// one will result in test set execution B, C and D. B' and C'
    /// (which are copies of B and C) will be removed, but their
    /// diagrams must be preserved, otherwise a broken (missing elements)
    /// test set execution diagram will be in the system.
    /// </summary>
    public class PostImportTestSetExecutionUpdateService : PostImportServiceBase
    {
        /// <inheritdoc/>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Only the variant handling merge has to be checked.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.VariantHandlingMerge)
            {
                // Variant-handling merges are skipped. For all other merges this service runs only
                // on copy operations.
                return false;
            }

            return importContextBase.Configuration.IsCopyOperation;
        }

        /// <inheritdoc/>
        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Without a current project there is nowhere to read settings from or to attach them
            // to.
            var currentProject = session.GetProjectOrDefault();
            if (currentProject == null)
            {
                return;
            }

            var info = new ServiceInfoData(session, currentProject, importContextBase);
            // Without the test set execution stereotype, no inserted artifact can be recognised as
            // a test set execution.
            if (info.TestSetExecutionStereoType == null)
            {
                return;
            }

            // Inserted artifacts are kept if their stereotype is the test set execution stereotype
            // or one derived from it.
            var testSetExecutions = this.GetEntities<Artifact>(session, insertedEntities.ToList())
                .Where(a => IsTestSetExecution(a, info.TestSetExecutionStereoType))
                .ToList();
            this.UpdateTestSetExecutionSettings(info, testSetExecutions);

            // If the diagram relationship stereotype was not found, IsDiagramRelationship rejects
            // every relationship and this list is empty.
            var diagramRelationships = this.GetEntities<ArtifactRelationship>(session, insertedEntities.ToList())
                .Where(a => IsDiagramRelationship(a, info.DiagramRshipStereoType)).ToList();
            this.UpdateDiagramRelationships(info, diagramRelationships);
        }

        /// <summary>
        /// When duplicating/copying diagrams (and test set executions that correspond to those diagrams),
        /// we must keep connection between copied/duplicated entities otherwise some of the diagram
        /// references will be broken after persistence.
        /// This will update use the updated <see cref="TestSetExecutionSettings"/> information and information
        /// from the import session to determine the duplicated test set execution entity and apply traced 
        /// configuration to it.
        /// </summary>
        /// <param name="serviceInfoData">An instance of <see cref="ServiceInfoData"/>.</param>
        /// <param name="testSetExecutions">List of duplicated/copied test set execution entities.</param>
        private void UpdateTestSetExecutionSettings(
            ServiceInfoData serviceInfoData, 
            IList<Artifact> testSetExecutions)
        {
            if (testSetExecutions != null && testSetExecutions.Count < 1)
            {
                return;
            }

            // The settings are keyed by the uuid of the execution they belong to. ToDictionary
            // throws if two settings share the same uuid.
            var executionSettings = serviceInfoData.ContextProject
                .GetTestSetExecutionSettings(serviceInfoData.Session)
                .ToDictionary(
                    i => i.TestSetExecutionUuid, 
                    i => i);

            // Nothing has to be done.
            if (executionSettings.Count == 0)
            {
                return;
            }

            // Go through originally copied entities and 
            // search for duplicated diagram elements.
            foreach (var copiedEntity in testSetExecutions)
            {
                // Only copies whose source entity still exists in the session get new settings.
                Artifact originalEntity;
                if (!this.TryGetOriginalEntity(serviceInfoData, copiedEntity, out originalEntity))
                {
                    continue;
                }

                // The copy receives its own settings record, built from the settings of the
                // original.
                this.CreateTestSetExecutionSettings(serviceInfoData, copiedEntity, executionSettings);
            }
        }

        /// <summary>
        ///  When duplicating/copying diagrams (and test set executions that correspond to those diagrams),
        ///  we must update requirement diagram relations. Because the relation is set
        ///  by overriding the <see cref="IElement.StereoType"/>, we must
        ///  update the copied/confused entity to match its originally set information. 
        /// </summary>
        /// <param name="serviceInfoData">An instance of <see cref="ServiceInfoData"/>.</param>
        /// <param name="diagramRelationships">List of duplicated or copied diagram relationships.</param>
        private void UpdateDiagramRelationships(
            ServiceInfoData serviceInfoData,
            List<ArtifactRelationship> diagramRelationships)
        {
            if (diagramRelationships?.Count < 1)
            {
                return;
            }

            foreach (var copiedEntity in diagramRelationships)
            {
                ArtifactRelationship originalEntity;
                if (!this.TryGetOriginalEntity(serviceInfoData, copiedEntity, out originalEntity))
                {
                    continue;
                }

                // A copied relationship pointing at the same server element as its original would
                // duplicate the diagram link, so the copy is deleted and the original link
                // remains.
                if (copiedEntity.ServerElement?.Id == originalEntity.ServerElement.Id)
                {
                    serviceInfoData.Session.Delete(copiedEntity);
                }
            }
        }

        /// <summary>
        /// Creates test set execution configuration data for the given test set execution entity. The data is
        /// obtained based on a copy like scenario. Example: duplicated diagrams containing test set execution entities,
        /// we need to make sure traces are applied to the duplicated entities.
        /// </summary>
        /// <param name="serviceInfoData">An instance of <see cref="ServiceInfoData"/>.</param>
        /// <param name="copiedTestSetExecutionEntity">Copied test set execution entity.</param>
        /// <param name="existingTestSetExecutionSettings">Existing test set execution settings.</param>
        private void CreateTestSetExecutionSettings(
            ServiceInfoData serviceInfoData,
            Artifact copiedTestSetExecutionEntity,
            Dictionary<string, TestSetExecutionSettings> existingTestSetExecutionSettings)
        {
            Artifact originalEntity;
            if (!this.TryGetOriginalEntity(serviceInfoData, copiedTestSetExecutionEntity, out originalEntity))
            {
                return;
            }

            TestSetExecutionSettings originalSettings;
            // The lookup uses the original's uuid string, matching the dictionary key. An original
            // without settings gives its copy none.
            if (!existingTestSetExecutionSettings.TryGetValue(originalEntity.Uuid.ToString(), out originalSettings))
            {
                return;
            }
            
            // Every field is taken from the original except TestSetExecutionUuid. That field
            // points at the copy, so the copy traces the same source elements and states.
            var setExecutionSettings = new TestSetExecutionSettings(serviceInfoData.Session)
            {
                Name = originalSettings.Name, 
                StereoType = originalSettings.StereoType,
                Project = originalSettings.Project,
                TestSetExecutionUuid = copiedTestSetExecutionEntity.Uuid.ToString(),
                SourceElementsUuids = originalSettings.SourceElementsUuids, 
                SourceStateNames = originalSettings.SourceStateNames,
            };

            // The new settings are saved in the same session as the rest of the merge.
            serviceInfoData.Session.SaveOrUpdate(setExecutionSettings);
        }

        /// <summary>
        /// Tries to get the original entity copied entity based on the import session.
        /// </summary>
        /// <param name="serviceInfoData">An instance of <see cref="ServiceInfoData"/>.</param>
        /// <param name="copiedEntity">Copied entity.</param>
        /// <param name="originalEntity">Original entity or null depending on the outcome.</param>
        /// <typeparam name="TEntityType">Any type that is implementing
        /// <see cref="IElement"/> interface.</typeparam>
        /// <returns>True of false depending on the outcome.</returns>
        private bool TryGetOriginalEntity<TEntityType>(
            ServiceInfoData serviceInfoData,
            TEntityType copiedEntity,
            out TEntityType originalEntity) where TEntityType : IElement, new()
        {
            originalEntity = default;

            // The import context maps each inserted entity's id, as a string, to information about
            // its source entity, including the source XMI uuid.
            if (!serviceInfoData.ImportContextBase.EntityIdToSourceEntityInfoMapping.TryGetValue(
                    copiedEntity.Id.ToString(), 
                    out var originalEntityData))
            {
                return false;
            }

            Guid originalUuid;
            // If the source XMI uuid is not a Guid, no original can be found, and the entity is
            // treated as having none.
            if (!Guid.TryParse(originalEntityData.XmiUuid, out originalUuid))
            {
                return false;
            }

            // The original counts as found only if an element of the same type with that uuid
            // exists in the session.
            originalEntity = serviceInfoData.Session.QueryElement<TEntityType>(originalUuid);
            return originalEntity != null;
        }

        /// <summary>
        /// Checks whether the <paramref name="artifactToCheck"/> is a test set execution artifact.
        /// </summary>
        /// <param name="artifactToCheck">Artifact to test.</param>
        /// <param name="testSetExecutionStereoType">Test set execution stereotype.</param>
        /// <returns>True or false depending on the outcome.</returns>
        private static bool IsTestSetExecution(Artifact artifactToCheck, IStereoType testSetExecutionStereoType)
        {
            return IsValidEntity(artifactToCheck, testSetExecutionStereoType);
        }

        /// <summary>
        /// Checks whether the <paramref name="artifactRelationshipToCheck"/> is a diagram relationship. 
        /// </summary>
        /// <param name="artifactRelationshipToCheck">Artifact relationship to test.</param>
        /// <param name="relationshipStereoType">Diagram relationship config stereotype.</param>
        /// <returns>True or false depending on the outcome.</returns>
        private static bool IsDiagramRelationship(ArtifactRelationship artifactRelationshipToCheck, IStereoType relationshipStereoType)
        {
            if (relationshipStereoType == null)
            {
                return false;
            }

            return IsValidEntity(artifactRelationshipToCheck, relationshipStereoType);
        }

        /// <summary>
        /// Checks whether the <paramref name="entity"/> is a valid test entity.
        /// </summary>
        /// <param name="entity">Entity to test.</param>
        /// <param name="rootStereoType">Root stereotype.</param>
        /// <returns>True or false depending on the outcome.</returns>
        private static bool IsValidEntity(IElement entity, IStereoType rootStereoType)
        {
            // A prefix match on the hierarchical super-stereotype id accepts the root stereotype
            // itself and every stereotype below it in the hierarchy. An entity without a
            // stereotype never matches.
            return entity.StereoType != null && 
                   entity.StereoType.HierarchicalSuperStereotypeId.StartsWith(rootStereoType.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// Service info data helper type.
        /// </summary>
        private class ServiceInfoData
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ServiceInfoData"/> class.
            /// </summary>
            /// <param name="session">An instance of the <see cref="RiaSession"/>.</param>
            /// <param name="contextProject">Context/target project.</param>
            /// <param name="importContextBase">An instance of <see cref="ImportContextBase"/>.</param>
            public ServiceInfoData(RiaSession session, Project contextProject, ImportContextBase importContextBase)
            {
                // The session, project and context are required. The two stereotypes below may
                // stay null when they are not defined.
                this.Session = session ?? throw new ArgumentNullException(nameof(session));
                this.ContextProject = contextProject ?? throw new ArgumentNullException(nameof(contextProject));
                this.ImportContextBase = importContextBase ?? throw new ArgumentNullException(nameof(importContextBase));
                // The stereotype is looked up in the context project, or globally if the project
                // does not define it. If neither has it, the whole operation stops early.
                if (session.TryGetContextOrGlobalStereoType("TestSetExecution", contextProject, out var testSetExecutionStereoType ))
                {
                    this.TestSetExecutionStereoType = testSetExecutionStereoType;
                }

                // A missing relationship stereotype only disables the diagram-link cleanup; it
                // does not stop the settings copy.
                if (session.TryGetContextOrGlobalStereoType("RequirementsDiagramTestSetExecutionRship", contextProject, out var rshipStereoType))
                {
                    this.DiagramRshipStereoType = rshipStereoType;
                }
            }

            /// <summary>
            /// Gets an instance of the <see cref="RiaSession"/>.
            /// </summary>
            public RiaSession Session { get; private set; }

            /// <summary>
            /// Gets an instance of the context project.
            /// </summary>
            public Project ContextProject { get; private set; }

            /// <summary>
            /// Gets an instance of the import context.
            /// </summary>
            public ImportContextBase ImportContextBase { get; private set; }

            /// <summary>
            /// Gets an instance of the test set execution <see cref="IStereoType"/>.
            /// </summary>
            public IStereoType TestSetExecutionStereoType { get; private set; }

            /// <summary>
            /// Gets an instance of the diagram relationship <see cref="IStereoType"/>.
            /// </summary>
            public IStereoType DiagramRshipStereoType { get; private set; }
        }
    }
}
