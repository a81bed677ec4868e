/*
 * Pairs a source value key with the name of the property value it maps to.
 */
using System;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations
{
    [Serializable]
    public class RestApiArtifactPropertyValueMappingConfiguration
    {
        public string SourceKey { get; set; }

        public string MappedPropertyValueName { get; set; }
    }
}
