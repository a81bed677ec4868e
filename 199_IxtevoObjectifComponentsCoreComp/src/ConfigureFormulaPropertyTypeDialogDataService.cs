/*
 * Builds the configure formula property type dialog data, filling its FormulaConfigurationContent
 * through the ViewDataServiceFactory when a source object for that content is set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for ConfigureFormulaPropertyTypeDialogData.
    /// </summary>
    public class ConfigureFormulaPropertyTypeDialogDataService : EntityViewDataServiceBase<ConfigureFormulaPropertyTypeDialogData, object>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient object entity to the ConfigureFormulaPropertyTypeDialogData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, ConfigureFormulaPropertyTypeDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth for the nested query is one less than the caller's, clamped at zero: depth 3
            // gives 2, while depth 1 and depth 0 both give 0.
            int newDepth = Math.Max(0, depth - 1);
            object entity = null;
            if (entity != null)
            {
                // The nested content is queried with the same session and filter as this call, but
                // at the lowered depth.
                resultViewData.FormulaConfigurationContent = ViewDataServiceFactory.QueryViewData<FormulaConfigurationContentViewData>(session, entity, newDepth, filter);
            }
        }
        #endregion
    }
}
