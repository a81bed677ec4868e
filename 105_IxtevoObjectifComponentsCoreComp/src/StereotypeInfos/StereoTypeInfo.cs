/*
 * Describes a stereotype: flags, its Guid, optional Guids for a parent, source and target
 * stereotype, a name and type text, and lists of aggregations, user properties and variation
 * assets.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.StereotypeInfos
{
    class StereoTypeInfo
    {
        public bool IsGlobal { get; set; }

        public bool Abstract { get; set; }

        public Guid Uuid { get; set; }

        public Guid? ParentUuid { get; set; }

        public Guid? SourceStereotypeUuid { get; set; }

        public Guid? TargetStereotypeUuid { get; set; }

        /// <summary>
        /// None of the collection properties is initialised, so each stays null until a caller
        /// assigns it.
        /// </summary>
        public List<StereotypeAggregationInfo> StereotypeAggregationInfos { get; set; }

        public string Name { get; set; }

        public string ObjectifType { get; set; }

        public List<UserPropertyInfo> UserProperties { get; set; }

        public Dictionary<string, IEnumerable<string>> VariationAssets { get; set; }
    }
}
