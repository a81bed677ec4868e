/*
 * Gathers the properties and joins that a form's select-property dialog can offer, together with
 * the form's context stereotype and owner. For a live form, the usage kind chooses the source of
 * these candidates. A query-filter form takes the filterable properties and joins of the query
 * type behind its context query instance. Any other form takes those found by
 * FormPropertyCollector. Candidates are gathered only when depth is above zero, and the revision
 * path never gathers any. The resulting lists become child view data through
 * ViewDataServiceFactory.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
    using Ixtevo.RiaFramework.RiaServices;

    using FormsServices.FormProperties;

#pragma warning disable SA1649 // File name must match first type name
    public class FormSelectPropertyDialogDataService : EntityAndRevisionViewDataServiceBase<FormSelectPropertyDialogData, Form, FormRevision>
#pragma warning restore SA1649 // File name must match first type name
    {
        protected override void CopyFromEntity(RiaSession session, FormSelectPropertyDialogData resultViewData, object parentEntity, Form sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            int queryDepth = System.Math.Max(0, depth - 1);
            IEnumerable<object> formProperties = new List<object>();
            IEnumerable<object> formJoins = new List<object>();

            // With depth 0 or no form, both lists stay empty, and only the header fields below are
            // filled.
            if (sourceEntity != null && depth > 0)
            {
                IElement context = sourceEntity.GetElementContext(session);

                if (sourceEntity.UsageKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormUsageKind.EditQueryFilter)
                {
                    // collect all available properties
                    if (sourceEntity.ContextQueryInstance != null)
                    {
                        // The query type's view data is requested at depth 0, and only its
                        // QueryProperties and QueryJoins.Items are read from it.
                        QueryTypePropertySelectionViewData queryViewData = ViewDataServiceFactory.QueryViewData<QueryTypePropertySelectionViewData>(session, sourceEntity.ContextQueryInstance.QueryType, 0);
                        formProperties = QueryInstanceFilterPropertyService.GetAvailableFilterPropertiesForQueryInstance(queryViewData.QueryProperties);
                        formJoins = queryViewData.QueryJoins.Items;
                    }
                }
                else
                {
                    // collect all non associations of the containing element / stereotype
                    FormPropertyCollector formPropertyCollector = new FormPropertyCollector(session, sourceEntity);
                    formProperties = formPropertyCollector.GetAvailableFormProperties();
                    formJoins = formPropertyCollector.GetAvailableFormJoins();
                }
            }

            // get grandchild counts
            if (sourceEntity != null)
            {
                // Grandchild counts are requested from the base only when depth is exactly 1,
                // keyed by the form's own entity id.
                if (depth == 1)
                {
                    var formId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, formId);
                }

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                // The owner id is filled only for a live form, never in the revision path below.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Shortcoming: Elements should NOT initialize the OwnerEntityId during CopyFromEntity() since
                // the Owner may not be persisted yet (e.g. during CopyFromParentEntity()). This breaks
                // the use case of containment-dependent initializers of querying the owner entity id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            // Child view data are built at the full incoming depth, whichever branch produced the
            // lists.
            resultViewData.FormProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, formProperties, depth, filter);
            resultViewData.FormJoins = ViewDataServiceFactory.QueryViewDataCollection<FormJoinViewData>(session, formJoins, depth, filter);
        }

        /// <summary>
        /// Revision variant: it reads only the context stereotype and, at depth 1, the grandchild
        /// counts. The property and join lists stay empty, and no owner id is set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormSelectPropertyDialogData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            int queryDepth = System.Math.Max(0, depth - 1);
            IEnumerable<object> formProperties = new List<object>();
            IEnumerable<object> formJoins = new List<object>();

            // get grandchild counts
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var formId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, formId);
                }

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
            }

            // Empty lists still go through the factory, so both collections are assigned just as
            // in the live path.
            resultViewData.FormProperties = ViewDataServiceFactory.QueryViewDataCollection<FormPropertyViewData>(session, formProperties, depth, filter);
            resultViewData.FormJoins = ViewDataServiceFactory.QueryViewDataCollection<FormJoinViewData>(session, formJoins, depth, filter);
        }
    }
}
