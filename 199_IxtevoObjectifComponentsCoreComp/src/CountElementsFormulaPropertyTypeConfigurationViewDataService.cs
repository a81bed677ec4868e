/*
 * Fills count-elements formula configuration view data: the inherited formula configuration part
 * is filled first through the factory, then the stereotype, state and property type child
 * collections are each queried from their own list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for CountElementsFormulaPropertyTypeConfigurationViewData.
    /// </summary>
    public class CountElementsFormulaPropertyTypeConfigurationViewDataService : EntityViewDataServiceBase<CountElementsFormulaPropertyTypeConfigurationViewData, object>
    {
        #region Protected Methods

        /// <summary>
        /// This method copies the properties from the transient object entity to the CountElementsFormulaPropertyTypeConfigurationViewData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, CountElementsFormulaPropertyTypeConfigurationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Fills the members this view data shares with FormulaConfigurationContentViewData
            // from the source entity, at the full depth and filter, before the child collections
            // are set.
            ViewDataServiceFactory.QueryBaseViewData<FormulaConfigurationContentViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
            // Clamps the reduced depth at zero, so depth 1 and depth 0 both give 0.
            int newDepth = Math.Max(0, depth - 1);
            // Get children list
            IEnumerable<object> stereoTypes = new List<object>();
            IEnumerable<object> states = new List<object>();
            IEnumerable<object> propertyTypes = new List<object>();

            // All three lists start empty and are passed as they are, each at the caller's depth
            // and filter; each collection is queried as its own view data type.
            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<CountElementsConfigurationStereoTypeViewData>(session, stereoTypes, depth, filter);
            resultViewData.States = ViewDataServiceFactory.QueryViewDataCollection<CountElementsConfigurationStateViewData>(session, states, depth, filter);
            resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<CountElementsConfigurationPropertyTypeViewData>(session, propertyTypes, depth, filter);
        }
        #endregion
    }
}
