/*
 * Fills a ConfigurationPropertyViewData from a ConfigurationProperty entity, and
 * EntityViewDataServiceBase calls it when it builds view data. The entity parameter is typed as
 * object, so a runtime type test is the only gate. After it, the question, tooltip, position,
 * name, property type, typed values and text format are copied field by field. The two collections
 * are turned into new lists.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Class that takes care of creating ConfigurationPropertyViewData instances based on ConfigurationProperty instances.
    /// </summary>
    public class ConfigurationPropertyViewDataService : EntityViewDataServiceBase<ConfigurationPropertyViewData, object>
    {
        /// <summary>
        /// Actual Create ViewData From Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConfigurationPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source, or any object that is not a ConfigurationProperty, fails this pattern
            // match. The method then returns and leaves the view data exactly as the caller passed
            // it in.
            if (!(sourceEntity is ConfigurationProperty sourceEntityAsConfigurationProperty))
            {
                return;
            }

            resultViewData.Question = sourceEntityAsConfigurationProperty.Question;
            resultViewData.RequestReplacement = sourceEntityAsConfigurationProperty.RequestReplacement;
            resultViewData.ToolTip = sourceEntityAsConfigurationProperty.ToolTip;
            // ToList always builds a new List, so later changes to the view data's list do not
            // reach the entity's collection. A null collection here would make ToList throw
            // ArgumentNullException.
            resultViewData.ContextOrganizationsOrProjects = sourceEntityAsConfigurationProperty.ContextOrganizationOrProjectsUuids.ToList();
            resultViewData.Position = sourceEntityAsConfigurationProperty.Position;

            resultViewData.Name = sourceEntityAsConfigurationProperty.Name;
            resultViewData.PropertyType = sourceEntityAsConfigurationProperty.PropertyType;
            // All five ValueAs fields are copied whatever PropertyType says, and no slot is chosen
            // here.
            resultViewData.ValueAsBool = sourceEntityAsConfigurationProperty.ValueAsBool;
            resultViewData.ValueAsDateTime = sourceEntityAsConfigurationProperty.ValueAsDateTime;
            resultViewData.ValueAsDouble = sourceEntityAsConfigurationProperty.ValueAsDouble;
            resultViewData.ValueAsLong = sourceEntityAsConfigurationProperty.ValueAsLong;
            resultViewData.ValueAsText = sourceEntityAsConfigurationProperty.ValueAsText;
            // As with the context ids, the enum values are copied into a new list, and a null
            // source collection would throw.
            resultViewData.AvailableEnumValues = sourceEntityAsConfigurationProperty.AvailableEnumValues.ToList();
            resultViewData.LargeTextFormat = sourceEntityAsConfigurationProperty.LargeTextFormat;
        }
    }
}
