/*
 * Links an aggregation, by its Guid, to the Guid of its parent element stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos
{
    class StereotypeAggregationInfo
    {
        public Guid Uuid { get; set; }

        public Guid ParentElementStereoTypeUuid { get; set; }
    }
}
