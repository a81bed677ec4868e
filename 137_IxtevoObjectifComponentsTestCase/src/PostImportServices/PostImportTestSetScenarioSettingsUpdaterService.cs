namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.PostImportServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// This service post import handles the TestSetScenarioSettings entity
    /// ids when a variant/project was imported.
    /// </summary>
    public class PostImportTestSetScenarioSettingsUpdaterService : PostImportServiceBase
    {
        /// <summary>
        /// Domain element entity type. For performance reasons.
        /// </summary>
        private static readonly string domainEntityType = typeof(IDomainElement).FullName;

        /// <summary>
        /// TestSetExecutionSettings subtype name. For performance reasons.
        /// </summary>
        private static readonly string testSetExecutionSettingsSubtype = typeof(TestSetExecutionSettings).FullName;

        /// <inheritdoc/>
        public override bool IsNecessaryPostImportServiceForAllImportKinds => true;

        /// <inheritdoc/>
        public override bool CanExecutePostSystemCreationOperation(
            RiaSession session,
            ImportContextBase importContextBase)
        {
            // Only full project imports and variants opened outside a project are remapped here.
            // Copy operations and unknown import types are left to other post-import services.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.ImportProject:
                    return true;
                case ImportType.OpenVariant:
                    return !importContextBase.Configuration.IsVariantInProject;
                case ImportType.CopyRequirement:
                case ImportType.CopyProject:
                case ImportType.Unknown:
                    return false;
                default:
                    {
                        return false;
                    }
            }
        }

        /// <inheritdoc/>
        public override void ExecutePostSystemCreationOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Only newly inserted entities can hold settings with old ids, so updated and deleted
            // ids are not looked at.
            this.UpdateTestSetExecutionSettings(session, insertedEntities.ToList());
        }

        /// <summary>
        /// Updates all test TestSetExecutionSettings so that their references to TestSetExecution 
        /// and test source elements use current ids instead of old ones.
        /// </summary>
        /// <param name="session">An instance of the RiaSession. This will be used to resolve 
        /// data source services and data context service.</param>
        /// <param name="insertedEntities">Inserted entities.</param>
        private void UpdateTestSetExecutionSettings(RiaSession session, List<EntityId> insertedEntities)
        {
            IList<TestSetExecutionSettings> setExecutionSettings = new List<TestSetExecutionSettings>();
            foreach (var insertedEntity in insertedEntities)
            {
                TestSetExecutionSettings executionSettingToAdd = default;

                // Settings can arrive as a generic domain element whose subtype is
                // TestSetExecutionSettings, or as the typed entity itself. Both forms are
                // collected.
                if (insertedEntity.EntityTypeId == domainEntityType)
                {
                    var domainElement = session.QueryEntity<IDomainElement>(insertedEntity);
                    if (domainElement == null || testSetExecutionSettingsSubtype != domainElement.SubtypeName)
                    {
                        continue;
                    }

                    // The domain element is wrapped so that both forms can be handled the same way
                    // below.
                    executionSettingToAdd = new TestSetExecutionSettings(session, domainElement);
                }
                else if (insertedEntity.EntityTypeId == testSetExecutionSettingsSubtype)
                {
                    executionSettingToAdd = session.QueryEntity<TestSetExecutionSettings>(insertedEntity);
                }

                // Settings without a project are skipped because the grouping below keys on the
                // project's hierarchical owner id.
                if (executionSettingToAdd != null && executionSettingToAdd.Project != null)
                {
                    setExecutionSettings.Add(executionSettingToAdd);
                }
            }

            if (!setExecutionSettings.Any())
            {
                return;
            }

            // Grouping by project builds the LIKE pattern once per project. In SQL LIKE, "_"
            // matches any single character and "%" matches any run of characters, so a key "12"
            // gives the pattern "12_%".
            var projectGrouping = setExecutionSettings.GroupBy(i => i.Project.HierarchicalOwnerId);
            var session2 = session.GetNHibernateSession();
            foreach (var settingGroup in projectGrouping.ToList())
            {
                var formattedProjectHid = settingGroup.Key + "_%";
                foreach (var settings in settingGroup)
                {
                    this.UpdateSettingIds(session2, formattedProjectHid, settings);
                }
            }
        }

        /// <summary>
        /// Updates TestSetExecution entity <see cref="IElement">id</see>;'s
        /// and all import source element <see cref="IElement">id</see>;'s.
        /// This will update all ids in <paramref name="settingsToUpdate"/> to match the current
        /// element ids. 
        /// </summary>
        /// <param name="session">An instance of the NHibernate ISession. This will be used to resolve 
        /// data source services and data context service.</param>
        /// <param name="formattedProjectHid">Current/import project hid.</param>
        ///  <param name="settingsToUpdate">Import element setting to update.</param>
        private void UpdateSettingIds(
            ISession session,
            string formattedProjectHid,
            TestSetExecutionSettings settingsToUpdate)
        {
            // The stored execution uuid is still the ouid from the source system. The element with
            // that ouid under the project supplies the current uuid. If no element is found, the
            // settings are left untouched, including their source elements.
            var executionEntity = this.GetElementPerOuid(session, formattedProjectHid, settingsToUpdate.TestSetExecutionUuid);
            if (executionEntity == null)
            {
                return;
            }

            settingsToUpdate.TestSetExecutionUuid = executionEntity.Uuid.ToString();

            // Settings with an execution but no source elements need only the execution id
            // remapped.
            if (string.IsNullOrWhiteSpace(settingsToUpdate.SourceElementsUuids))
            {
                return;
            }

            IList<string> ouids = new List<string>();
            // The source elements are stored as a comma-separated list. RemoveEmptyEntries drops
            // blanks, for example those from ",," or a trailing comma.
            var sourceOuids = settingsToUpdate
                .SourceElementsUuids
                .Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();

            if (!sourceOuids.Any())
            {
                return;
            }

            // Update old ouids with the new ones.
            foreach (var ouid in sourceOuids)
            {
                // Ouids that cannot be resolved in this project are dropped from the rewritten
                // list.
                var element = this.GetElementPerOuid(session, formattedProjectHid, ouid);
                if (element != null)
                {
                    ouids.Add(element.Uuid.ToString());
                }
            }

            // If none of the sources resolve, the stored string is kept rather than overwritten
            // with an empty list.
            if (!ouids.Any())
            {
                return;
            }

            // The list is joined back without spaces, for example ["a", "b"] becomes "a,b".
            settingsToUpdate.SourceElementsUuids = ouids.Aggregate((p, n) => p + ',' + n);
        }

        /// <summary>
        /// Gets an element based on a ouid in string format and a project hid.
        /// </summary>
        /// <param name="session">An instance of the NHibernate ISession. This will be used to resolve 
        /// data source services and data context service.</param>
        /// <param name="formattedProjectHid">Current/import project hid.</param>
        /// <param name="ouid">Element ouid in string format.</param>
        /// <returns>An instance of <see cref="IElement"/>.</returns>
        private IElement GetElementPerOuid(ISession session, string formattedProjectHid, string ouid)
        {
            var ouidAsGuid = Guid.Empty;
            // A value that is not a Guid yields null, and callers treat that the same as an
            // element not found.
            if (!Guid.TryParse(ouid, out ouidAsGuid))
            {
                return null;
            }

            // The ouid is looked up only within the project's hierarchy. If several elements
            // match, the first one returned is used.
            return session
                .CreateCriteria(typeof(IElement))
                .Add(Restrictions.Eq(nameof(IElement.Ouid), ouidAsGuid))
                .Add(Restrictions.Like(nameof(IElement.HierarchicalOwnerId), formattedProjectHid))
                .List<IElement>()
                .FirstOrDefault();
        }
    }
}
