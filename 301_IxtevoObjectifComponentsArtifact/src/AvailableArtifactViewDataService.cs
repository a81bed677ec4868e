/*
 * Builds the list of create forms offered for new artifacts under a context element.
 * CopyFromEntity reads a FormsQueryContextInfo, copies the context element's id, name and
 * stereotype, and gathers candidate forms. An HQL query picks stereotype aggregations whose parent
 * stereotype hierarchy id prefixes the element's. Their child stereotypes supply create forms for
 * the element's project or organization, duplicates are dropped, and the stereotype access scope
 * filters the rest. AfterCopyFromEntity reads the AvailableForms that CopyFromEntity built, groups
 * them by context stereotype, and sets IsDefault on the form matching each stereotype's default
 * create form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using FormsQueryContextInfo = Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects.FormsQueryContextInfo;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices.DataObjects;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    /// <summary>
    /// ViewDataService for top level <see cref="AvailableArtifactViewData"/>.
    /// </summary>
    public partial class AvailableArtifactViewDataService : EntityViewDataServiceBase<AvailableArtifactViewData, object>
    {
        /// <summary>
        /// Gets the <see cref="AvailableArtifactViewData"/> from the specified <see cref="RiaSession"/>.
        /// </summary>
        /// <param name="session">The session to load the <see cref="AvailableArtifactViewData"/> </param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, AvailableArtifactViewData resultViewData, object parentEntity, object sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<object> availableForms = new List<object>();

            // Any other source object, or a context info without ContextElement, leaves the
            // context ids unset and yields an empty form collection.
            FormsQueryContextInfo queryContextInfo = sourceEntity as FormsQueryContextInfo;
            if (queryContextInfo != null && queryContextInfo.ContextElement != null)
            {
                resultViewData.ContextElementId = EntityService.GetEntityId(session, queryContextInfo.ContextElement);
                resultViewData.ContextElementName = queryContextInfo.ContextElement.Name;


                // The stereo type fields are set only when the context element has a stereo type.
                if (queryContextInfo.ContextElement.StereoType != null)
                {
                    resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, queryContextInfo.ContextElement.StereoType);
                    resultViewData.ContextElementStereoTypeName = queryContextInfo.ContextElement.StereoType.Name;
                }

                // The FormInfo objects returned here are mapped by QueryViewDataCollection into
                // ArtifactAvailableFormViewData items.
                availableForms = GetAvailableForms(session, queryContextInfo, filter);
            }

            resultViewData.AvailableForms = ViewDataServiceFactory.QueryViewDataCollection<ArtifactAvailableFormViewData>(
                session, availableForms, depth, filter);
        }

        protected override void AfterCopyFromEntity(RiaSession session, AvailableArtifactViewData resultViewData, object parentEntity, object sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Get the context element from the found forms and mark the form that is default for artifact creation per stereo type
            IEnumerable<IGrouping<EntityId, ArtifactAvailableFormViewData>> formsGroupedByContext =
             resultViewData.AvailableForms.Items.GroupBy(i => i.ContextStereoTypeId);

            // Each group key is a stereotype id taken from ContextStereoTypeId. Forms carrying
            // three distinct ids cause three stereotype lookups, and any id that resolves to no
            // stereotype is skipped.
            foreach (IGrouping<EntityId, ArtifactAvailableFormViewData> group in formsGroupedByContext)
            {
                IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, group.Key);

                if (stereoType == null)
                {
                    continue;
                }

                // All forms in one group must share a single element context; mixed contexts or a
                // missing context throw.
                IElement contextElement = GetElementContextOfAvailableForms(session, group);

                Type contextObjectifType = stereoType.GetObjectifTypeType();
                MarkDefaultForm(session, contextElement, resultViewData, contextObjectifType, stereoType);
            }
        }

        private IElement GetElementContextOfAvailableForms(RiaSession session, IEnumerable<ArtifactAvailableFormViewData> availableForms)
        {
            IElement contextElement = null;

            // Each form is loaded by FormId to read its element context. Contexts [A, A] give A,
            // and [A, B] throws. A null followed by A gives A, because the check is skipped while
            // contextElement is still null. An all-null or empty group throws below.
            foreach (ArtifactAvailableFormViewData formViewData in availableForms)
            {
                IElement formContextElement = EntityService.QueryEntity<Form>(session, formViewData.FormId).GetElementContext();

                if ((contextElement != null) && (contextElement != formContextElement))
                {
                    throw new Exception("Forms of different contexts found");
                }

                contextElement = formContextElement;
            }

            if (contextElement == null)
            {
                throw new Exception("Context for Forms could not be found");
            }

            return contextElement;
        }

        /// <summary>
        /// The create forms of the artifact stereotypes the context element can own, in the
        /// element's project or organization, that the user's functional scopes allow.
        /// </summary>
        private IEnumerable<object> GetAvailableForms(RiaSession session, FormsQueryContextInfo queryContextInfo, IEnumerable<Filter> filter)
        {
            // The element's project or organization serves as the HQL context, the scope for
            // create forms, and the scope for access checks.
            IElement contextProjectOrOrganization = queryContextInfo.ContextElement.GetElementContext(session);

            return GetAvailableFormsForContext(session, contextProjectOrOrganization, queryContextInfo.ContextElement, filter)
                .Where(form => IsFormAvailableInFunctionalScopes(session, form, contextProjectOrOrganization))
                .ToList();
        }

        private IList<FormInfo> GetAvailableFormsForContext(RiaSession session, IElement contextProjectOrOrganization,
          IElement parentEntity, IEnumerable<Filter> filter)
        {
            IList<FormInfo> formInfo = new List<FormInfo>();

            // This flag chooses whether the HQL compares the child stereotype's project parent or
            // its organization parent with the context id.
            bool isExecutionInProject = contextProjectOrOrganization is Project;

            IList<StereoTypeAggregation> stereoTypeAggregations = GetChildStereoTypeAggregations(session,
                contextProjectOrOrganization, isExecutionInProject, parentEntity);

            foreach (StereoTypeAggregation aggr in stereoTypeAggregations)
            {
                foreach (Form form in aggr.ChildElementStereoType.GetAvailableCreateForms(session, contextProjectOrOrganization))
                {
                    Form formToCheck = form;
                    StereoTypeAggregation aggregationToCheck = aggr;

                    // A form offered twice for the same child stereotype is added once. The same
                    // form under a different child stereotype gets a second entry, so each form
                    // appears once per child stereotype.
                    if (formInfo.FirstOrDefault(af => af.Form == formToCheck && af.EntityContextStereoType == aggregationToCheck.ChildElementStereoType)
                        == null)
                    {
                        formInfo.Add(new FormInfo() { Form = form, EntityContextStereoType = aggr.ChildElementStereoType });
                    }
                }
            }

            return formInfo;
        }

        /// <summary>
        /// An aggregation matches when its child stereotype has neither a project nor an
        /// organization parent, or belongs to the context. Its parent stereotype's
        /// HierarchicalSuperStereotypeId must also be a prefix of the parent entity's stereotype
        /// value. For example, a parent value "12" matches "12" and "1234" but not "13". Only the
        /// column name is inserted with string.Format, chosen from two fixed literals; both values
        /// are bound as parameters.
        /// </summary>
        private static IList<StereoTypeAggregation> GetChildStereoTypeAggregations(RiaSession session, IElement executionContext, 
            bool isExecutionInProject, IElement parentEntity)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT stereoAggr FROM StereoTypeAggregation AS stereoAggr");
            sb.AppendLine("INNER JOIN stereoAggr.ChildElementStereoType AS childStereo");
            sb.AppendLine("INNER JOIN stereoAggr.ParentElementStereoType AS parentStereo");
            sb.AppendLine("WHERE ((childStereo.ParentAsProject IS NULL AND childStereo.ParentAsOrganization IS NULL) OR");
            sb.AppendLine(string.Format("        childStereo.{0} =  :contextId) AND",
                (isExecutionInProject ? "ParentAsProject.Id" : "ParentAsOrganization.Id")));
            sb.AppendLine("      :hierarchyId LIKE parentStereo.HierarchicalSuperStereotypeId + '%'");

            string hql = sb.ToString();

            IList<StereoTypeAggregation> result = session.GetNHibernateSession().CreateQuery(hql)
                .SetParameter("contextId", executionContext.Id)
                .SetParameter("hierarchyId", parentEntity.StereoType.HierarchicalSuperStereotypeId)
                .List<StereoTypeAggregation>();

            return result;
        }

        private bool IsFormAvailableInFunctionalScopes(RiaSession session, FormInfo form, IElement context)
        {
            // Without a stereotype access scope, the default hierarchy access is used. Otherwise
            // access is looked up by context id, user id and the form's child stereotype id as a
            // string.
            AccessKind accessKind = AccessScope.StereoTypeAccessScope == null
                ? StereoTypeAccessInfo.DefaultHierarchyAccessInfo
                : AccessScope.StereoTypeAccessScope.GetAccessKind(context.Id, session.SessionInfo.UserId,
                    form.EntityContextStereoType.Id.ToString());

            // NotDefined counts as allowed. Any other value must carry the Create flag, possibly
            // alongside others, to pass.
            return accessKind == AccessKind.NotDefined ||
                   accessKind.HasFlag(AccessKind.Create);
        }

        private static void MarkDefaultForm(RiaSession session, IElement contextProjectOrOrganization,
          AvailableArtifactViewData resultViewData, System.Type objectifType, IStereoType contextStereoType)
        {
            // Get the default create form
            Form defaultForm =
              contextStereoType.GetDefaultFormForEntityType(session, objectifType, contextProjectOrOrganization, true);

            // With no default form for this stereotype, nothing is marked.
            if (defaultForm == null)
            {
                return;
            }

            // Mark exactly one form as the default one for its stereo type
            var defaultArtifactForm =
                resultViewData.AvailableForms.Items.Find(
                    i => i.EntityId.KeyEquals(defaultForm.Id));
            if (defaultArtifactForm != null)
            {
                defaultArtifactForm.IsDefault = true;
            }
        }
    }
}
