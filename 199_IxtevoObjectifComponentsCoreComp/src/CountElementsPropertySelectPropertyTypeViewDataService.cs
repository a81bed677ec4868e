/*
 * Fills the property type selection view data for count elements by querying a
 * SelectPropertyTypeViewData collection from a list of property types through the
 * ViewDataServiceFactory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for CountElementsPropertySelectPropertyTypeViewData.
    /// </summary>
    public class CountElementsPropertySelectPropertyTypeViewDataService : EntityViewDataServiceBase<CountElementsPropertySelectPropertyTypeViewData, object>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient object entity to the CountElementsPropertySelectPropertyTypeViewData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, CountElementsPropertySelectPropertyTypeViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth one less than the caller's, clamped at zero: depth 2 gives 1, depth 0 gives 0.
            int newDepth = Math.Max(0, depth - 1);
            // Get children list
            IEnumerable<IPropertyType> propertyTypes = new List<IPropertyType>();
            // The list is created empty and passed as it is, so the collection is built from no
            // items, at the caller's depth and filter.
            resultViewData.PropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<SelectPropertyTypeViewData>(session, propertyTypes, depth, filter);
        }

        #endregion
    }
}
