using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices
{
    /// <summary>
    /// Provides services for form designer functionality.
    /// </summary>
    public class FormDesignerService : IModelService
    {
        /// <inheritdoc/>
        public ViewData QueryWindow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only a Form context is accepted; any other type, including null, fails before a
            // layout is loaded.
            Form form = contextEntity as Form;
            if (form == null)
            {
                throw new ArgumentException("contextEntity must be a Form.", "contextEntity");
            }

            // LoadLayout is called with both trailing arguments null, and its result is cast
            // directly, so a layout of another type throws InvalidCastException here.
            FormLayoutViewData layout = (FormLayoutViewData)new LayoutService().LoadLayout(session, form, null, null);
            // The designer data and the layout are fetched separately, and the layout is attached
            // afterwards so the window is returned as one view data.
            var result = ViewDataServiceFactory.QueryViewData<FormDesignerWindowData>(session, form);
            result.Layout = layout;
            return result;
        }

        /// <inheritdoc/>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData returnViewData = null;

            // Operation ids are matched exactly and are case-sensitive; each one maps onto a
            // public method of the same name.
            switch (operationId)
            {
                case "QueryWindow":
                    returnViewData = this.QueryWindow(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryQueryInstance":
                    returnViewData = this.QueryQueryInstance(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryHierarchicalQuery":
                    returnViewData = this.QueryHierarchicalQuery(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    // An unrecognised id throws rather than returning null, so callers never see a
                    // null result from this switch.
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnViewData;
        }

        /// <summary>
        /// Represents a service that queries query instance. 
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/> to use.</param>
        /// <param name="contextEntity">The context object.</param>
        /// <param name="inputViewDatas">Collection of view data to take input.</param>
        /// <param name="filter">The query filter conditions that filter query data.</param>
        /// <returns>Returns a View data contains query instance data.</returns>
        public ViewData QueryQueryInstance(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Any context that is not a QueryInstance, including null, is rejected with
            // ArgumentException.
            var queryInstance = contextEntity as QueryInstance ?? throw new ArgumentException("contextEntity must be a QueryInstance.", "contextEntity");

            var viewDatas = new List<QueryInstanceQueryPropertyViewData>();

            // Each query property must have an ElementPosition, because its Position is read with
            // no null check.
            foreach (var queryProperty in queryInstance.QueryProperties)
            {
                viewDatas.Add(
                    new QueryInstanceQueryPropertyViewData
                    {
                        DisplayName = queryProperty.DisplayName,
                        ElementPositionId = EntityService.GetEntityId(session, queryProperty.ElementPosition),
                        ElementPositionPosition = queryProperty.ElementPosition.Position
                    });
            }

            // An instance with no query properties still returns a view data, holding an empty
            // collection.
            return new FormReferenceViewData
            {
                QueryInstanceId = EntityService.GetEntityId(session, queryInstance),
                QueryInstanceName = queryInstance.Name,
                QueryProperties = new ViewDataCollection<QueryInstanceQueryPropertyViewData>(viewDatas)
            };
        }

        /// <summary>
        /// Represents a service that queries hierarchical query info.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/> to use.</param>
        /// <param name="contextEntity">The context object.</param>
        /// <param name="inputViewDatas">Collection of view data to take input.</param>
        /// <param name="filter">The query filter conditions that filter query data.</param>
        /// <returns>Returns a View data contains hierarchical query data.</returns>
        public ViewData QueryHierarchicalQuery(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var query = contextEntity as HierarchicalQuery ?? throw new ArgumentException("contextEntity must be a HierarchicalQuery.", "contextEntity");

            // This list is never filled, so hierarchical queries always report an empty property
            // collection.
            var viewDatas = new List<QueryInstanceQueryPropertyViewData>();

            return new FormReferenceViewData
            {
                HierarchicalQueryId = EntityService.GetEntityId(session, query),
                HierarchicalQueryName = query.Name,
                QueryProperties = new ViewDataCollection<QueryInstanceQueryPropertyViewData>(viewDatas)
            };
        }
    }
}
