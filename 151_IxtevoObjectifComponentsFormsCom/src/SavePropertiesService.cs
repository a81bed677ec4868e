using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices
{
    /// <inheritdoc />
    public class SavePropertiesService : IModelService
    {
        /// <summary>
        /// This Dictionary holds a cache with Dictionaries, for each Type of element.
        /// So, one Dictionary per different element type. Each dictionary has the instance id as key, and the element as value.
        /// </summary>
        private IDictionary<string, object> referenceElementsCache;

        /// <inheritdoc />
        /// <remarks>
        /// Types of ViewData supported:
        /// * Save: QueryPropertiesViewData
        /// </remarks>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas,
                                       IEnumerable<RiaFilter.Filter> filter)
        {
            // Initialize output.
            ViewData result = null;

            // The referenceElementsCache field is never filled or read here; each Save call builds
            // its own SaveEntityService from the session, context entity and view data.
            if (operationId == "Save")
            {
                // Only the first input view data is used; the cast throws if it is not a
                // QueryPropertiesViewData, and an empty input passes null on to Save.
                result = Save(session, contextEntity, (QueryPropertiesViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                // Any operation id other than "Save" is rejected, so the match is exact and
                // case-sensitive.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            // Return output.
            return result;
        }

        /// <summary>
        /// Saves changes to database.
        /// </summary>
        /// <param name="session">Riasession. (_MANDATORY_)</param>
        /// <param name="contextEntity">One and only one QueryElement to save the QueryViewData changes. (_MANDATORY_)</param>
        /// <param name="inputViewData">QueryViewData containing changes to save. (_MANDATORY_)</param>
        /// <param name="filter">No filters used in this method.</param>
        /// <returns>null</returns>
        public ViewData Save(RiaSession session, object contextEntity, QueryPropertiesViewData inputViewData,
                             IEnumerable<RiaFilter.Filter> filter)
        {
            // Instantiate
            SaveEntityService saveEntityService = new SaveEntityService(session, contextEntity, inputViewData);

            // Save changes in the inputViewData.
            saveEntityService.Save();

            // Return null as this method don't have any output.
            return null;
        }
    }
}
