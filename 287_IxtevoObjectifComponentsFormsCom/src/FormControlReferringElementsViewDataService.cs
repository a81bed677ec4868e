/*
 * Builds view data for a control that lists referring elements, for an entity or a revision. Each
 * path first fills the labeled-control part of resultViewData through QueryBaseViewData, then sets
 * QueryColumns from the factory. The two paths differ only in the element type of the source list
 * and in whether an entity type is passed.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlReferringElementsViewDataService : EntityAndRevisionViewDataServiceBase<
                            FormControlReferringElementsViewData,
                            object,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormControlReferringElementsViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // The base part is filled first, and QueryColumns is assigned afterwards.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
            // The column source is a new empty list of QueryProperty. As a result, QueryColumns is
            // built from no columns whatever sourceEntity holds.
            IEnumerable<QueryProperty> queryColumns = new List<QueryProperty>();
            resultViewData.QueryColumns = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceQueryPropertyViewData>(
                session,
                queryColumns,
                depth,
                filter);

        }

        protected override void CopyFromEntityRevision(
            RiaSession session, 
            FormControlReferringElementsViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);

            // The revision path uses an empty list of QueryPropertyRevision instead, and it
            // likewise yields no columns.
            IEnumerable<QueryPropertyRevision> queryColumns = new List<QueryPropertyRevision>();
            resultViewData.QueryColumns = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceQueryPropertyViewData>(
                session,
                queryColumns,
                depth,
                filter);

        }
    }
}
