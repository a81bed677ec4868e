using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Provides a service class to supply the ViewData for the <see cref="Project"/> entity wrapper using the
    /// <see cref="DeriveRequirementsFromProjectDialogData"/> ViewData.
    /// </summary>
    public class DeriveRequirementsFromProjectDialogDataService : EntityViewDataServiceBase<DeriveRequirementsFromProjectDialogData, Project>
    {
        /// <summary>
        /// Override this method if you need to copy an entity to a Pdata object.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="resultViewData">The data object.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <param name="sourceEntity">The entity object.</param>
        /// <param name="entityType">The entity type (used by EntityAndViewDataServiceBase).</param>
        /// <param name="depth">The recursion depth (used by recursive copy process). The used parameter notifies an
        /// implementation of a copy method - such as this one - how much child objects have to be prefetched/cloned.
        /// A parameter value of zero means prefetch/clone as much as possible, a parameter value larger than zero means
        /// prefetch/clone just so much child objects that the parameter is decreased to 0. If a copy method uses the
        /// <see cref="ViewDataServiceFactory.QueryViewData"/> method with decreased values the sub-copy can use the depth parameter
        /// to decide what to do.</param>
        /// <param name="filter">Optional filter instructions if a method filters the entities to be cloned.</param>
        protected override void CopyFromEntity(RiaSession session, DeriveRequirementsFromProjectDialogData resultViewData,
            object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Settings are loaded before the null check below, so a null project reaches
            // GetDeriveRequirementFromProjectSettings as the receiver; only the later steps are
            // guarded.
            QuerySettingsAndGetAvailableQueries(session, sourceEntity, resultViewData);

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1; at depth 0 or above 1 this step
                // is skipped and the result of GetGrandChildCounts is not stored on the view data.
                if (depth == 1)
                {
                    var libraryId = EntityService.GetEntityId(session, sourceEntity);

                    GetGrandChildCounts(session, libraryId);
                }

                // An existing project without an owner leaves OwnerEntityId unset; the parent
                // entity is used only when there is no source project at all.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Override this method if you need to copy a Pdata object to an entity.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="targetEntity">The entity object.</param>
        /// <param name="sourceViewData">The data object. This is null if a deleted view-data was called with the according ViewData identifier.</param>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, DeriveRequirementsFromProjectDialogData sourceViewData)
        {          
            // No field of the dialog data is written back; the project is only saved or updated as
            // it stands.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Override this method if you need to create specialized entities.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <returns>Returns a new entity object.</returns>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project entity = null;

            //ParentEntity is Organization
            if (parentEntity is Organization)
            {
                // ParentEntity is Organization
                Organization parentEntityProject = (Organization)parentEntity;
                // Each branch returns an unsaved project; persisting it is left to the caller or
                // to CopyToEntity.
                entity = new Project();
                entity.ParentOrganization = parentEntityProject;
            }
            else if (parentEntity is IElement)
            {
                // ParentEntity is Element
                IElement parentAsElement = (IElement)parentEntity;
                entity = new Project();
                parentAsElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on its instance, so a wrapped
                // Organization or IElement gets the same handling. A null parent reaches GetType
                // here and throws; a parent of any other type returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Initializes the query selection combobox and and querie id lookup for the UI.
        /// </summary>
        /// <param name="session">The session to be used.</param>
        /// <param name="contextProject">The entity object. Can be null.</param>
        /// <param name="resultViewData">The data object.</param>
        private void QuerySettingsAndGetAvailableQueries(RiaSession session, Project contextProject, DeriveRequirementsFromProjectDialogData resultViewData)
        {
            // Defaults are set first so that an early return below still leaves a complete dialog
            // state: all options on and no source query or target package.
            SetDefaultSelectedQuerySettings(resultViewData);
            IList<DeriveRequirementFromProjectSettings> settings = contextProject.GetDeriveRequirementFromProjectSettings(session);
            // Only the first stored settings entry is used; an empty list or a null first entry
            // keeps the defaults.
            if (settings.Count == 0 || settings[0] == null)
                return;
            var selectedSettings = settings[0];
            resultViewData.CreatePackageStructureForRequirements = selectedSettings.CreateRequirementsHierarchically;
            resultViewData.ImportAssociatedTestCases = selectedSettings.CreateTestCases;
            resultViewData.ImportAssociatedAttachments = selectedSettings.CreateAttachments;

            // The target package is set before the source query, and each helper may leave its own
            // fields at the defaults without affecting the other.
            SetTargetPackageSettingsSettings(session, contextProject, selectedSettings, resultViewData);
            SetSelectedQuerySettings(session, contextProject, selectedSettings, resultViewData);

        }

        private void SetTargetPackageSettingsSettings(RiaSession session, Project contextProject, DeriveRequirementFromProjectSettings existingSettings, DeriveRequirementsFromProjectDialogData resultViewData)
        {
            IPackage package = existingSettings?.TargetPackage;
            if (package == null)
                return;

            // A package is accepted only if its hierarchical owner id starts with the project's
            // id, meaning it lies inside the context project; otherwise the target stays empty.
            if (!package.HierarchicalOwnerId.StartsWith(contextProject.HierarchicalOwnerId))
                return;

            resultViewData.RequirementsTargetPackageId = EntityService.GetEntityId(session, package);
            resultViewData.RequirementsTargetPackageName = package.Name;
        }

        private void SetSelectedQuerySettings(RiaSession session, Project contextProject, DeriveRequirementFromProjectSettings existingSettings, DeriveRequirementsFromProjectDialogData resultViewData)
        {
            // Determine the context element for the given query (if any)
            IElement contextQuery = DeriveRequirementsFromProjectService.GetSourceElementForRequirementDerivation<QueryInstance>(session, existingSettings.SourceQueryUuid);
            // A query inside the context project is rejected here, because requirements must be
            // derived from another project's query.
            if (contextQuery == null || contextQuery.HierarchicalOwnerId.StartsWith(contextProject.HierarchicalOwnerId))
                return;

            Project queryContextProject = contextQuery.GetElementContext(session) as Project;
            if (queryContextProject == null)
                return;

            // The source project must grant the user the export-requirements right; without it the
            // dialog shows no preselected source.
            if (!ExportImportRightsHelper.HasNecessaryExportImportRights(session, queryContextProject, ExportImportRights.ExportRequirementsFromProject, true, true))
                return;
            
            // This second check compares project ids directly, in addition to the hierarchical
            // prefix test above.
            if (contextProject.Id == queryContextProject.Id)
                return;

            // All five source fields are written together, so the UI sees either a complete source
            // or none.
            resultViewData.SourceQueryId = EntityService.GetEntityId(session, contextQuery);
            resultViewData.SourceQueryName = contextQuery.Name;
            resultViewData.SourceQueryUuid = contextQuery.Uuid;
            resultViewData.SourceProjectEntityId = EntityService.GetEntityId(session, queryContextProject);
            resultViewData.SourceProjectName = queryContextProject.Name;
        }
        
        private void SetDefaultSelectedQuerySettings(DeriveRequirementsFromProjectDialogData resultViewData)
        {
            resultViewData.CreatePackageStructureForRequirements = true;

            resultViewData.ImportAssociatedTestCases = true;

            resultViewData.ImportAssociatedAttachments = true;

            resultViewData.SourceQueryId = null;
            resultViewData.SourceQueryName = null;
            // Guid.Empty stands for "no source query", next to the null id and name fields.
            resultViewData.SourceQueryUuid = Guid.Empty;
            resultViewData.SourceProjectEntityId = null;
            resultViewData.SourceProjectName = null;

            resultViewData.RequirementsTargetPackageId = null;
            resultViewData.RequirementsTargetPackageName = null;
        }

    }
}
