/*
 * Converts between the pattern editing dialog's PatternDialogData and a Pattern entity or a
 * PatternRevision. Reading an existing pattern fills the dialog from its own fields, its
 * referenced form, element and stereotype, and the placeholder and element configuration lists
 * built by PatternConfigurationService. With no pattern, the dialog is set up from the parent
 * entity instead. Writing back goes in a fixed order: dialog settings and placeholder and element
 * configurations first, then the scalar fields and references, then the element sub-view data, and
 * a final SaveOrUpdate. CreateEntity attaches a new pattern to its package or element parent.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Services;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    /// <summary>
    /// Dialog service for Pattern and its revision type, working on PatternDialogData.
    /// </summary>
    public class PatternDialogDataService : EntityAndRevisionViewDataServiceBase<PatternDialogData, Pattern, PatternRevision>
    {
        /// <summary>
        /// Fills the dialog from an existing pattern, or from the parent when sourceEntity is null;
        /// depth and filter are passed unchanged to every nested view data query.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PatternDialogData resultViewData, Object parentEntity, Pattern sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The three source collections start as empty lists, so the collection queries at the
            // end get a non-null input even for a new pattern.
            IEnumerable<object> placeholders = new List<object>();
            IEnumerable<object> patternElementConfigurations = new List<object>();
            IEnumerable<object> entitiesWithPlaceholders = new List<object>();

            // A package parent that reports being inside a pattern is rejected before anything is
            // filled; parents that are not packages always pass this check.
            if (IsInPattern(parentEntity))
            {
                throw new Exception("_MESSAGE_|PatternComponent_Exceptions_NoPatternBelowPatternAlowed");
            }

            var databaseUser = session.GetDatabaseUser();
            // Dialog settings are looked up per database user and keyed by the view data's runtime
            // type, the same key CopyDataToEntity uses when saving them.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // The init service reads the pattern's current configuration: InitPlaceholders
                // yields both the placeholders and the entities that carry placeholders, and the
                // element configurations come from a separate call.
                var patternService = PatternConfigurationService.CreateServiceForInit(session, sourceEntity);
                resultViewData.HierarchicalOwnerId = sourceEntity.HierarchicalOwnerId;

                var configuration = patternService.InitPlaceholders();
                placeholders = configuration.Placeholders;
                entitiesWithPlaceholders = configuration.EntityPlaceholders;
                patternElementConfigurations = patternService.InitPatternElementConfigurations();

                // If both the form and the element to edit have a stereotype, the element's
                // hierarchy assigned below overwrites the form's, so the element wins.
                if (sourceEntity.FormToEditAfterApplyPattern != null && sourceEntity.FormToEditAfterApplyPattern.ContextStereoType != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternStereotypeHierarchy = sourceEntity.FormToEditAfterApplyPattern.ContextStereoType.GetStereoTypeHierarchy(session);
                }
                if (sourceEntity.ElementToEditAfterApplyPattern != null && sourceEntity.ElementToEditAfterApplyPattern.StereoType != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternStereotypeHierarchy = sourceEntity.ElementToEditAfterApplyPattern.StereoType.GetStereoTypeHierarchy(session);
                }

                // The pattern's context project or organization gives the context id and also
                // limits the search for the single pattern context element.
                var contextProjOrOrg = session.GetContext(sourceEntity);
                resultViewData.ContextProjectOrOrganizationId = EntityService.GetEntityId(session, contextProjOrOrg);

                SetPatternContextElementEntityId(session, resultViewData, sourceEntity, contextProjOrOrg);
            }
            else
            {
                // For a new pattern the parent itself is taken as the context project or
                // organization.
                resultViewData.ContextProjectOrOrganizationId = EntityService.GetEntityId(session, parentEntity);
            }

            // Same condition as above, split so that the context setup and the field copy stay
            // separate.
            if (sourceEntity != null) // existing pattern entity
            {
                // Grandchild counts are only requested at the top level, depth 1.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                // These fields are the same set CopyToEntity writes back, so a read and a write
                // round-trip them.
                resultViewData.Rationale = sourceEntity.Rationale;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PatternKind = sourceEntity.PatternKind;

                resultViewData.ApplyCommandIsTopLevelCommandInContextMenu = sourceEntity.ApplyCommandIsTopLevelCommandInContextMenu;
                resultViewData.ApplyCommandContextMenuGroupName = sourceEntity.ApplyCommandContextMenuGroupName;
                resultViewData.ApplyCommandContextMenuWeight = sourceEntity.ApplyCommandContextMenuWeight;
                resultViewData.ApplyCommandLocalizations = sourceEntity.ApplyCommandLocalizations;
                resultViewData.ApplyCommandIcon = sourceEntity.ApplyCommandIcon;
                resultViewData.ApplyPatternWithoutDialog = sourceEntity.ApplyWithoutDialog;

                // Reference ids and names are only filled when the reference exists; otherwise the
                // view data keeps its default values.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }


                if (sourceEntity.FormToEditAfterApplyPattern != null)
                {
                    resultViewData.FormToEditAfterApplyPatternFormExecutionKind = sourceEntity.FormToEditAfterApplyPattern.FormExecutionKind;
                    resultViewData.FormToEditAfterApplyPatternId = EntityService.GetEntityId(session, sourceEntity.FormToEditAfterApplyPattern);
                    if (sourceEntity.FormToEditAfterApplyPattern.ContextStereoType != null)
                    {
                        resultViewData.FormToEditAfterApplyPatternContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FormToEditAfterApplyPattern.ContextStereoType);
                        resultViewData.FormToEditAfterApplyPatternContextStereoTypeName = sourceEntity.FormToEditAfterApplyPattern.ContextStereoType.Name;
                    }

                    resultViewData.FormToEditAfterApplyPatternName = sourceEntity.FormToEditAfterApplyPattern.Name;
                }

                if (sourceEntity.ElementToEditAfterApplyPattern != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternId = EntityService.GetEntityId(session, sourceEntity.ElementToEditAfterApplyPattern);
                    resultViewData.ElementToEditAfterApplyPatternName = sourceEntity.ElementToEditAfterApplyPattern.Name;
                }

                // Element and variation data are queried from the pattern itself, so the dialog
                // carries its shared element properties alongside the pattern fields.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else // new pattern entity
            {
                // The owner id comes from the parent only when one is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new pattern has no stored element data yet, so these are initialized from the
                // parent rather than queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
            }
            // Built in both cases; for a new pattern all three come from the empty lists created
            // at the start.
            resultViewData.Placeholders = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogPlaceholderViewData>(session, placeholders, depth, filter);
            resultViewData.PatternElementConfigurations = ViewDataServiceFactory.QueryViewDataCollection<PatternElementConfigurationViewData>(session, patternElementConfigurations, depth, filter);
            resultViewData.EntitiesWithPlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogEntityPlaceholderViewData>(session, entitiesWithPlaceholders, depth, filter);
        }

        /// <summary>
        /// Writes the dialog back into the pattern and saves it; the pattern must exist already,
        /// for example from CreateEntity.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Pattern targetEntity, PatternDialogData sourceViewData)
        {
            // Settings, placeholders and element configurations are updated first, before any
            // pattern field is overwritten.
            CopyDataToEntity(session, targetEntity, sourceViewData);

            targetEntity.Rationale = sourceViewData.Rationale;
            targetEntity.Name = sourceViewData.Name;
            // The three references are replaced every time by whatever is queried for the id in
            // the dialog, unlike Element and ElementVariation below, which are only applied when
            // present.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            targetEntity.PatternKind = sourceViewData.PatternKind;
            targetEntity.ElementToEditAfterApplyPattern =  EntityService.QueryEntity<IElement>(session,sourceViewData.ElementToEditAfterApplyPatternId);
            targetEntity.FormToEditAfterApplyPattern = EntityService.QueryEntity<Form>(session, sourceViewData.FormToEditAfterApplyPatternId);

            targetEntity.ApplyCommandIsTopLevelCommandInContextMenu = sourceViewData.ApplyCommandIsTopLevelCommandInContextMenu;
            targetEntity.ApplyCommandContextMenuGroupName = sourceViewData.ApplyCommandContextMenuGroupName;
            targetEntity.ApplyCommandContextMenuWeight = sourceViewData.ApplyCommandContextMenuWeight;
            targetEntity.ApplyCommandLocalizations = sourceViewData.ApplyCommandLocalizations;
            targetEntity.ApplyCommandIcon = sourceViewData.ApplyCommandIcon;
            targetEntity.ApplyWithoutDialog = sourceViewData.ApplyPatternWithoutDialog;

            // A missing Element or ElementVariation leaves the pattern's matching properties as
            // they are.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }

            // Saved only after every field and sub-view data has been applied.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new pattern attached to its parent. A package becomes the pattern's
        /// ParentAsPackage, while an element takes the pattern into its owned elements. A wrapper
        /// is unwrapped and handled again by this method. Any other parent gives null, and a null
        /// parent throws at GetType.
        /// </summary>
        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern parentPattern = null;
            // Packages are tested before elements, so a parent that is both is treated as a
            // package.
            if (parentEntity is IPackage) // parent entity is a package
            {
                var parentEntityAsPackage = (IPackage)parentEntity;
                parentPattern = new Pattern();
                parentPattern.ParentAsPackage = parentEntityAsPackage;
            }
            else if (parentEntity is IElement) // parent entity is a element
            {
                var parentEntityAsElement = (IElement)parentEntity;
                parentPattern = new Pattern();
                parentEntityAsElement.AddItemToOwnedElements(parentPattern);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                parentPattern = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return parentPattern;

        }

        /// <summary>
        /// Revision variant: there is no parent check, no dialog settings and no context ids, and
        /// the placeholder lists stay empty.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PatternDialogData resultViewData, Object parentEntity, PatternRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<object> placeholders = new List<object>();
            IEnumerable<object> patternElementConfigurations = new List<object>();
            IEnumerable<object> entitiesWithPlaceholders = new List<object>();

            // Element configurations come from the revision's own configuration service, set
            // before the null check.
            patternElementConfigurations = new PatternRevisionConfigurationService(session, sourceEntity).InitPatternElementConfigurations();
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Rationale = sourceEntity.Rationale;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.PatternKind = sourceEntity.PatternKind;
                resultViewData.ApplyCommandIsTopLevelCommandInContextMenu = sourceEntity.ApplyCommandIsTopLevelCommandInContextMenu;
                resultViewData.ApplyCommandContextMenuGroupName = sourceEntity.ApplyCommandContextMenuGroupName;
                resultViewData.ApplyCommandContextMenuWeight = sourceEntity.ApplyCommandContextMenuWeight;
                resultViewData.ApplyCommandLocalizations = sourceEntity.ApplyCommandLocalizations;
                resultViewData.ApplyCommandIcon = sourceEntity.ApplyCommandIcon;
                resultViewData.ApplyPatternWithoutDialog = sourceEntity.ApplyWithoutDialog;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.FormToEditAfterApplyPattern != null)
                {
                    resultViewData.FormToEditAfterApplyPatternFormExecutionKind = sourceEntity.FormToEditAfterApplyPattern.FormExecutionKind;
                    resultViewData.FormToEditAfterApplyPatternId = EntityService.GetEntityId(session, sourceEntity.FormToEditAfterApplyPattern);
                    if (sourceEntity.FormToEditAfterApplyPattern.ContextStereoType != null)
                    {
                        resultViewData.FormToEditAfterApplyPatternContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FormToEditAfterApplyPattern.ContextStereoType);
                        resultViewData.FormToEditAfterApplyPatternContextStereoTypeName = sourceEntity.FormToEditAfterApplyPattern.ContextStereoType.Name;
                    }

                    resultViewData.FormToEditAfterApplyPatternName = sourceEntity.FormToEditAfterApplyPattern.Name;
                }

                if (sourceEntity.ElementToEditAfterApplyPattern != null)
                {
                    resultViewData.ElementToEditAfterApplyPatternId = EntityService.GetEntityId(session, sourceEntity.ElementToEditAfterApplyPattern);
                    resultViewData.ElementToEditAfterApplyPatternName = sourceEntity.ElementToEditAfterApplyPattern.Name;
                }

                // Overload without entityType, as revisions are queried by the revision object
                // alone.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, depth, filter);
            }
            resultViewData.Placeholders = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogPlaceholderViewData>(session, placeholders, depth, filter);
            resultViewData.PatternElementConfigurations = ViewDataServiceFactory.QueryViewDataCollection<PatternElementConfigurationViewData>(session, patternElementConfigurations, depth, filter);
            resultViewData.EntitiesWithPlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternDialogEntityPlaceholderViewData>(session, entitiesWithPlaceholders, depth, filter);
        }


        #region Private Methods

        /// <summary>
        /// Saves the dialog settings, then updates placeholders and element configurations from the
        /// view data through one chained update service.
        /// </summary>
        private void CopyDataToEntity(RiaSession session, Pattern targetEntity, PatternDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            // Placeholders are updated before element configurations, in chain order.
            PatternConfigurationService.
                CreateServiceForUpdate(session, targetEntity, sourceViewData).
                UpdatePlaceholders().
                UpdatePatternElementConfigurations()
            ;
        }

        /// <summary>
        /// Only a package parent can be inside a pattern here; a null parent or any other type
        /// gives false.
        /// </summary>
        private bool IsInPattern(Object parentEntity)
        {
            var parentElement = parentEntity as IPackage;
            if (parentElement is null)
            {
                return false;
            }
            return parentElement.IsInPattern();
        }

        /// <summary>
        /// Sets the context element id only when exactly one candidate matches; zero or several
        /// matches, for example two, leave it unset.
        /// </summary>
        private void SetPatternContextElementEntityId(RiaSession session, PatternDialogData resultViewData, Pattern contextPattern, IElement contextProjectOrOrganization)
        {
            if (contextPattern == null)
            {
                return;
            }

            // Candidates come from the pattern's available context elements, filtered to those
            // that count as pattern context element for the given project or organization.
            var list = contextPattern.GetAvailableContextElements(session, false, false).
                Where(e => e.IsPatternContextElement(contextProjectOrOrganization)).
                ToList();

            if (list.Count != 1)
            {
                return;
            }

            resultViewData.PatternContextElementEntityId = EntityService.GetEntityId(session, list[0]);
        }

        #endregion

    }
}
