/*
 * Builds the view data that lists the forms available for a context element and flags which of
 * them is the default. CopyFromEntity reads a FormsQueryContextInfo source and fills the element's
 * id, name, stereotype id and stereotype name. It then picks edit forms or create forms according
 * to IsEditContext and turns them into AvailableFormViewData items. AfterCopyFromEntity works on
 * those items. In an edit context it marks the default form of the element's own stereotype;
 * otherwise it groups the items by stereotype and marks one default per group. Both passes resolve
 * the element's context and stop unless it is a Project or an Organization.
 */
using FC = Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class AvailableElementViewDataService : EntityViewDataServiceBase<AvailableElementViewData, object>
    {
        /// <summary>
        /// When the source is not a usable query context, the forms collection is built from an
        /// empty list and the four context fields stay unset.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            AvailableElementViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            IEnumerable<FC.EntityComponent.Entities.Form> avaliableForms = new List<FC.EntityComponent.Entities.Form>();
            avaliableForms = InitResultViewDataAndGetAvailableForms(session, sourceEntity, resultViewData);
            // depth and filter are passed unchanged to the nested query for the form items.
            resultViewData.AvailableForms = ViewDataServiceFactory.QueryViewDataCollection<AvailableFormViewData>(
                session,
                avaliableForms,
                depth,
                filter);
        }

        /// <summary>
        /// Returns an empty list without touching resultViewData when the source is not a
        /// FormsQueryContextInfo or has no ContextElement. Otherwise the context fields are set
        /// before the forms are looked up, so they are filled even when GetAvailableForms later
        /// finds no project or organization.
        /// </summary>
        private IEnumerable<FC.EntityComponent.Entities.Form> InitResultViewDataAndGetAvailableForms(RiaSession session, object sourceEntity, 
            AvailableElementViewData resultViewData)
        {
            FormsQueryContextInfo formQueryContext = sourceEntity as FormsQueryContextInfo;
            if (formQueryContext == null)
                return new List<FC.EntityComponent.Entities.Form>();

            if (formQueryContext.ContextElement == null)
            {
                return new List<FC.EntityComponent.Entities.Form>();
            }

            resultViewData.ContextElementId = EntityService.GetEntityId(session, formQueryContext.ContextElement);
            resultViewData.ContextElementName = formQueryContext.ContextElement.Name;
            resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, formQueryContext.ContextElement.StereoType);
            resultViewData.ContextElementStereoTypeName = formQueryContext.ContextElement.StereoType.Name;

            return GetAvailableForms(session, formQueryContext);
        }

        /// <summary>
        /// Only a context that is a Project or an Organization qualifies; any other context yields
        /// an empty list. An edit context asks the element's stereotype for its edit forms. Any
        /// other context asks EntityQueryService for the create forms of that element within the
        /// context, and ToList materialises the result.
        /// </summary>
        private IEnumerable<FC.EntityComponent.Entities.Form> GetAvailableForms(RiaSession session, FormsQueryContextInfo sourceEntityAsQueryInfo)
        {
            var contextElement = sourceEntityAsQueryInfo.ContextElement.GetElementContext(session);
            FC.EntityComponent.Entities.Project project = contextElement as FC.EntityComponent.Entities.Project;
            // When the context is a Project, organization stays null. The null check below
            // therefore only needs to know that one of the two matched.
            FC.EntityComponent.Entities.Organization organization = (contextElement as FC.EntityComponent.Entities.Project == null) ? contextElement as FC.EntityComponent.Entities.Organization : null;
            if (project == null && organization == null)
            {
                return new List<FC.EntityComponent.Entities.Form>();
            }

            if (sourceEntityAsQueryInfo.IsEditContext)
            {
                return sourceEntityAsQueryInfo.ContextElement.StereoType.GetAvailableEditForms(session, contextElement);
            }

            return FC.CoreComponent.CoreServices.Utils.EntityQueryService.GetAvailableCreateFormsForContext(session, sourceEntityAsQueryInfo.ContextElement, contextElement).ToList();
        }


        /// <summary>
        /// Runs after CopyFromEntity has filled AvailableForms and only changes IsDefault on items
        /// already in that list. It repeats the source and context checks, so a source that
        /// produced no forms returns here without touching anything.
        /// </summary>
        protected override void AfterCopyFromEntity(
            RiaSession session, 
            AvailableElementViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            FormsQueryContextInfo formQueryContext = sourceEntity as FormsQueryContextInfo;
            if (formQueryContext == null || formQueryContext.ContextElement == null)
                return;

            var contextElement = formQueryContext.ContextElement.GetElementContext(session);
            FC.EntityComponent.Entities.Project contextProject = contextElement as FC.EntityComponent.Entities.Project;
            FC.EntityComponent.Entities.Organization contextOrg = (contextElement as FC.EntityComponent.Entities.Project == null) ? contextElement as FC.EntityComponent.Entities.Organization : null;
            if (contextProject == null && contextOrg == null)
            {
                return;
            }


            var queryContextElement = formQueryContext.ContextElement;


            if (formQueryContext.IsEditContext)
            {
                System.Type entityTypeType = queryContextElement.StereoType.GetObjectifTypeType();
                MarkDefaultForm(session, contextElement, resultViewData, entityTypeType, queryContextElement.StereoType, false);
                return;
            }

            // Create context: items are grouped by ContextStereoTypeId so that each stereotype
            // gets its own default. For example, items with stereotype ids A, A and B form two
            // groups, so at most two items are marked.
            var formsByStereoType = resultViewData.AvailableForms.Items.GroupBy(i => i.ContextStereoTypeId);


            foreach (var item in formsByStereoType)
            {
                // If a group key no longer resolves to a stereotype, that group is skipped and
                // gets no default.
                FC.EntityComponent.Entities.IStereoType stereoType = EntityService.QueryEntity<FC.EntityComponent.Entities.IStereoType>(session, item.Key);
                if (stereoType == null)
                    continue;

                Type objectifType = stereoType.GetObjectifTypeType();
                MarkDefaultForm(session, contextElement, resultViewData, objectifType, stereoType, true);
            }

        }

        /// <summary>
        /// Asks the stereotype for its default form of the given type in the project or
        /// organization, with isCreateForm choosing between the create and edit default. It then
        /// flags the first listed item whose EntityId matches that form's Id. Nothing changes when
        /// there is no default or when the default is not among the available forms, and this
        /// method only ever sets IsDefault to true.
        /// </summary>
        private static void MarkDefaultForm(RiaSession session, IElement contextProjectOrOrganization, AvailableElementViewData resultViewData, Type objectifType, 
            FC.EntityComponent.Entities.IStereoType contextStereoType, bool isCreateForm)
        {
            var defaultForm = contextStereoType.GetDefaultFormForEntityType(session, objectifType, contextProjectOrOrganization, isCreateForm);
            if(defaultForm == null)
                return;

            var markDefaultFormAvailableForm = resultViewData.AvailableForms.Items.Find(i => i.EntityId.KeyEquals(defaultForm.Id));
            if (markDefaultFormAvailableForm == null)
                return;

            markDefaultFormAvailableForm.IsDefault = true;
        }
    }
}
