/*
 * Routes an operation id to one of four query methods, each turning a single input view data into
 * a freshly queried view data of the same type. Every query method takes the first input view
 * data, checks that it has the expected type, reads a uuid from it and hands that uuid to a shared
 * static helper. The helper finds the entity with that uuid in the session and asks the view data
 * factory for a view data of the requested type built on that entity. No state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// This custom service is used for retrieving view datas of activities from remote server instance.
    /// </summary>
public class RemoteActivityQueryService : IModelService
    {
        #region RiaFramework Calls

        /// <summary>
        /// Matches operationId against four exact, case-sensitive strings and returns the chosen
        /// method's result; a null or unmatched id falls through to the exception below.
        /// </summary>
        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Stays null only when the chosen query method itself returns null, because the final
            // branch throws instead of assigning.
            ViewData returnValue = null;

            if (operationId == "QueryCumulativeFlowDiagramExchangeViewData")
            {
                returnValue = QueryCumulativeFlowDiagramExchangeViewData(
                    session,
                    contextEntity,
                    inputViewDatas,
                    filter);

            }

            else if (operationId == "QueryActivityReferenceEarnedValueExchangeViewData")
            {
                returnValue = QueryActivityReferenceEarnedValueExchangeViewData(
                    session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }

            else if (operationId == "QueryActivityReferenceExchangeViewData")
            {
                returnValue = QueryActivityReferenceExchangeViewData(
                    session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }

            else if (operationId == "QuerySelectRemoteActivityViewData")
            {
                returnValue = QuerySelectRemoteActivityViewData(
                    session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }

            else
            {
                throw new Exception(string.Format(
                    "Unknown operation id: {0}",
                    operationId));
            }

            return returnValue;
        }



        public ViewData QueryCumulativeFlowDiagramExchangeViewData(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Only the first element is read, so an empty sequence or a first element of another
            // type both yield null through FirstOrDefault and the as cast.
            CumulativeFlowDiagramExchangeViewData inputViewData = inputViewDatas.FirstOrDefault() as CumulativeFlowDiagramExchangeViewData;

            if (inputViewData == null)
            {
                // A missing or mistyped input gives a null result rather than an exception, which
                // ExecuteCommand passes straight back to its caller.
                return null;
            }

            // The uuid is turned into a string for the lookup, and the entity is resolved as an
            // IElement while the result keeps the input's view data type.
            return QueryViewDataByUuid<CumulativeFlowDiagramExchangeViewData, IElement>(
                session,
                inputViewData.ExchangeRemoteElementUuid.ToString());
        }



        public ViewData QueryActivityReferenceEarnedValueExchangeViewData(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ActivityReferenceEarnedValueExchangeViewData inputViewData = inputViewDatas.FirstOrDefault() as ActivityReferenceEarnedValueExchangeViewData;

            if (inputViewData == null)
            {
                return null;
            }

            // Resolves an Activity from the same remote activity uuid property as the plain
            // reference query below, differing only in the view data type requested.
            return QueryViewDataByUuid<ActivityReferenceEarnedValueExchangeViewData, Activity>(
                session,
                inputViewData.ExchangeRemoteActivityUuid.ToString());
        }



        public ViewData QueryActivityReferenceExchangeViewData(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ActivityReferenceExchangeViewData inputViewData = inputViewDatas.FirstOrDefault() as ActivityReferenceExchangeViewData;

            if (inputViewData == null)
            {
                return null;
            }

            return QueryViewDataByUuid<ActivityReferenceExchangeViewData, Activity>(
                session,
                inputViewData.ExchangeRemoteActivityUuid.ToString());
        }



        public ViewData QuerySelectRemoteActivityViewData(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            SelectRemoteActivityViewData inputViewData = inputViewDatas.FirstOrDefault() as SelectRemoteActivityViewData;

            if (inputViewData == null)
            {
                return null;
            }

            // Here the uuid names a project, so the selection view data is built on a Project
            // entity rather than on an activity.
            return QueryViewDataByUuid<SelectRemoteActivityViewData, Project>(
                session,
                inputViewData.ExchangeRemoteProjectUuid.ToString());
        }

        #endregion



        /// <summary>
        /// TViewData fixes the view data type the factory builds, and TEntity fixes the entity type
        /// the uuid is resolved to.
        /// </summary>
        private static ViewData QueryViewDataByUuid<TViewData, TEntity>(RiaSession session, string contextUuid)
            where TViewData : ViewData
            where TEntity : class
        {
            TEntity entity = LocateElementsServices.GetEntityByUuid<TEntity>(session, contextUuid);
            if( entity == null )
            {
                // An unknown uuid throws, unlike a wrong input type, which the callers turn into a
                // null result.
                throw new Exception("Could not find Entity");
            }

            ViewData returnValue = ViewDataServiceFactory.QueryViewData<TViewData>(
                session,
                entity,
                0);

            // The factory's result is returned unchanged, so a null from it reaches the caller as
            // null.
            return returnValue;
        }
    }
}
